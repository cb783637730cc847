namespace Game
{
    /// <summary>
    /// How hard a task is; a tag on the task asset.
    /// </summary>
    public enum TaskDifficulty
    {
        Easy,
        Normal,
        Hard
    }
}
