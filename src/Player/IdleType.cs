/*
 * Declares one enum of idle poses and dances in the Player namespace, with no explicit values
 * given.
 */
namespace Player
{
    /// <summary>
    /// Members take implicit int values from 0 in declaration order, so NormalIdle is 0 and
    /// PlayingGuitar, the 44th, is 43, and inserting or reordering shifts every later value.
    /// </summary>
    public enum IdleType
    {
        NormalIdle,
        CrossedArm,
        HandsOnHip,
        CheckWatch,
        SexyDance,
        Smoking,
        Salute,
        WipeMouth,
        LeaningAgainstWall,
        SitOnGround,
        Wave,
        Boxing,
        GangnamStyle,
        Sword,
        Arrow,
        Thriller,
        BreakDance1,
        BreakDance2,
        ChickenDance,
        Drunk,
        Female1,
        Female2,
        Sneak,
        BreakDance3,
        HokeyPokey,
        TurnDance,
        /// <summary>
        /// CuteJump here is 26, a separate constant from JumpType.CuteJump, which is 5.
        /// </summary>
        CuteJump,
        LookingAround,
        MonsterPose,
        Ninja,
        Pointing1,
        Pointing2,
        Praying,
        Roar,
        Shake,
        Shuffle,
        SillyDancing,
        Thinking,
        Victory,
        Whatever,
        YMCA,
        KickPose,
        Texting,
        PlayingGuitar
    }
}
