public enum Direction
{
    Front,
    Back,
    Left,
    Right
}
