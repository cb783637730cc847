namespace Game
{
    /// <summary>
    /// Item a task asks for; ObjectSpawner's TaskObject points spawn it while that task is active.
    /// None (no item) is the default. Serialized on tasks and items, so append new kinds only.
    /// </summary>
    public enum SpawnItem
    {
        None = 0,
        Boombox,
        Firework,
        Flamingo,
        ToiletPaper,
        WaterBottle
    }
}
