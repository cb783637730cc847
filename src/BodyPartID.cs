/// <summary>
/// Which body part a collider forwards hits for (CharDispatchCollision).
/// </summary>
public enum BodyPartID
{
    Body,
    Favor
}
