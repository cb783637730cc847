namespace Helpers
{
    /// <summary>
    /// What a rewarded ad was shown for.
    /// </summary>
    public enum AdsSource
    {
        ChestMultiplier,
        SquatGame
    }
}
