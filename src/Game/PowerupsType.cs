namespace Game
{
    /// <summary>
    /// None means no powerup is running.
    /// </summary>
    public enum PowerupsType
    {
        None,
        Dash,
        Shield,
        Magnet,
        Slowmo
    }
}
