/*
 * Holds the game's compile-time constants and a few static flags that other classes set and read
 * at runtime.
 */
using UnityEngine;

namespace Helpers
{
public class GameSettings
{
    public const string appName = "Help!! Zombies";
    public const string packageName = "com.synenex.helpzombies";

	public const string LeaderboardRunningID = "top_survivors";
	public const string LeaderboardSquatsID = "best_squats";

	public const string twitterURL = "https://twitter.com/synenex";
	public const string facebookURL = "https://www.facebook.com/helpzombies/?ref=aymt_homepage_panel";

	public const int uniqueCharacterCount = 5;
    public const int sampleBundleTriesNum = 5;

    /// <summary>
    /// The three rarity weights add up to TotalWeight: 94 + 5 + 1 = 100.
    /// </summary>
    public const float commonWeight = 94.0f;
    public const float RareWeight = 5.0f;
    public const float EpicWeight = 1.0f;
    public const float TotalWeight = 100.0f;


	public const int giftCost = 200;
	public const int powerupCost = 50;

	public const float ScorePerSecond = 1.0f;
	public const int RewardSquat = 5;

	public const int CoinPerStar = 40;

	public const int NumPlayBeforeUnityAds = 25;
	public const int NumTasksMax = 5;

    // zombiegame
	public const float SpawnDistanceX = 18f;
	/// <summary>
	/// Base spawn distances; GetRandomPointOutsideCamera adds up to 5 units to each.
	/// </summary>
	public const float SpawnDistanceY = 40f;

    // graphics settings
    public const int NORMAL_GRAPHICS_INDEX = 0;
    /// <summary>
    /// Quality level indices; UpdateQualitySetting picks the first when bestGraphics is set.
    /// </summary>
    public const int FAST_GRAPHICS_INDEX = 1;

    public const int GiftNotificationID = 0;
    public const int TaskNotificationID = 1;

    /// <summary>
    /// These flags are read and written by other classes; haveInApp is set from the billing
    /// connection result.
    /// </summary>
    public static bool haveInternetConnection = true;
	public static bool haveGameService = false;
    public static bool haveInApp = false;

	public static bool disableTask = false;
}
}
