namespace Helpers
{
    /// <summary>
    /// The member names are the store's achievement IDs (GameServicesManager sends id.ToString()).
    /// </summary>
    public enum AchievementID
    {
        unlock1,
        unlock2,
        unlock3,
        unlock4,
        unlock5,
        bemine,
        rescue1,
        rescue2,
        rescue3,
        rescue4,
        rescue5
    }
}
