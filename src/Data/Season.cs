namespace Data
{
    /// <summary>
    /// None is 0: a character whose freeToUseSeason is None is never free by season.
    /// </summary>
    public enum Season
    {
        None,
        Halloween
    }
}
