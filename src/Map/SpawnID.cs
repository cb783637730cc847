namespace Map
{
    /// <summary>
    /// What an ObjectSpawner point spawns. Serialized on the spawners, so append new kinds only.
    /// </summary>
    public enum SpawnID
    {
        Coin,
        Coin2x2,
        Mine,
        Missiles,
        Firework,
        Survivor,
        RescuePad,
        TaskObject,
        ExplodingCar,
        SeasonalItem,
        ThrillerZombie,
        SurvivorTutorial
    }
}
