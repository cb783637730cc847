/// <summary>
/// Undefined comes first, so the first GameManager.init always applies the weather effects.
/// </summary>
public enum Weather
{
    Undefined,
    Clear,
    Rain,
    Foggy,
    Fall,
    Snow
}
