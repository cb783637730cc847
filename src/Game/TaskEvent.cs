namespace Game
{
    /// <summary>
    /// What happened during a run, as reported to GameTaskManager: a coin picked up, a mine hit, a
    /// survivor saved, a trigger item (firework) set off, a task item picked up or knocked down.
    /// </summary>
    public enum TaskEvent
    {
        CollectCoin,
        PlayerHitMine,
        SurvivorSaved,
        Trigger,
        TaskObjectPick,
        TaskObjectKnockdown
    }
}
