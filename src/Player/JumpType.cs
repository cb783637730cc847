/*
 * Declares seven jump kinds as implicit ints, Normal at 0 and RollerSkateJump at 6.
 */
namespace Player
{
    public enum JumpType
    {
        Normal,
        FrontFlip,
        Skate,
        DiveRoll,
        KendoJump,
        CuteJump,
        RollerSkateJump
    }
}
