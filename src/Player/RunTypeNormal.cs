/*
 * Declares nine run styles as implicit ints, Normal at 0 through RollerSkater at 8.
 */
namespace Player
{
    public enum RunTypeNormal
    {
        Normal,
        Ninja,
        MoonWalk,
        Skate,
        WolfRun,
        Sneak,
        Silly,
        WithBox,
        RollerSkater
    }
}
