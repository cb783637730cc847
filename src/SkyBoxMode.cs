/// <summary>
/// Three values, Day, AfterNoon and Night, stored as 0, 1 and 2.
/// </summary>
public enum SkyBoxMode
{
    Day,
    AfterNoon,
    Night
}
