/*
 * Keeps the player's persistent progress and settings in static fields of GameData, read from and
 * written to Unity PlayerPrefs. loadData reads each key with a first-run default and marks every
 * character in Main.instance.allCharacters as unlocked or locked. It also picks the selected and
 * sample-bundle skins and seeds the gift and task timestamps on first launch. saveData writes the
 * same keys back and flushes them. The helper methods turn counters into gift values, wait times
 * and prompt decisions. SeasonalDate and CustomExtraPart are serialized configuration for seasonal
 * content.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Data;
using Helpers;
using Game;

namespace Data
{
    class GameData
    {
        /// <summary>
        /// Minimum number of unlocked characters before canShowRate can return true.
        /// </summary>
        public const int rateCharacterNum=3;

        public static bool tutorialCompleted = false;
        public static bool tutorialRunCompleted = false;
        public static bool tutorialJumpCompleted = false;
        public static bool tutorialSurvivorCompleted = false;
        public static bool everyplayInited = false;

        public static bool shareGameplayVideo = false;
        public static bool shareVideoHiQuality = false;
        public static bool shareVideoWithFacecam = false;

        /// <summary>
        /// All three timestamps are persisted as DateTime tick strings; timeStartToNextGift is
        /// where the gift countdown measured against nextGiftDuration begins.
        /// </summary>
        public static DateTime firstTimeStart;
        public static DateTime timeStartToNextGift;
        public static DateTime timeStartTask;

        public static int mineStepped = 0;
        public static int numGift = 0;
        public static float nextGiftDuration = 0;
        public static int numPlay = 0;
        public static int money = 0;
        public static float bestTimer = 0;
        public static int numSurvivorSaved = 0;
        /// <summary>
        /// UnlockCharacter sets this to 15, and haveSampleBundle offers a bundle only when it is
        /// zero or below.
        /// </summary>
        public static int muteSampleBundle = 0;

        public static bool sfxMute = false;
        public static bool bgmMute = false;
        public static bool bestGraphics = true;
        public static bool askForRate = true;


        /// <summary>
        /// Its count drives the unlock achievements in UnlockCharacter and the rate-prompt gate in
        /// canShowRate.
        /// </summary>
        public static List<string> unlockedCharsID = new List<string>();

        public static string selectedCharacter;
        public static string sampleBundleCharacter;
        public static int sampleBundleTriesLeft = 0;

        public static string currentLanguange;
        public static bool SaveSurvivorTaskTutorial = true;
        public static bool CollectToiletPaperTaskTutorial = true;
        public static bool KnockBoomboxTaskTutorial = true;
        public static bool KnockFlamingoTaskTutorial = true;
        public static bool ActivateFireworkTaskTutorial = true;
        public static bool CollectWaterBottleTaskTutorial = true;
        /// <summary>
        /// Loads data from disk and populates static values
        /// </summary>
        public static void loadData()
        {
            // Booleans are stored as 0/1 ints, so the GetInt default chooses the first-run value,
            // e.g. askForRate defaults to 1 and reads as true.
            tutorialCompleted = PlayerPrefs.GetInt("TutorialCompleted", 0) == 1;            
            money = PlayerPrefs.GetInt("money", 0);
            numGift = PlayerPrefs.GetInt("numGift", 0);
            bestTimer = PlayerPrefs.GetFloat("bestTimer", 0);
            numPlay = PlayerPrefs.GetInt("numPlay", 0);           
            // Derived from numGift, so it must come after numGift is loaded or it would use the
            // previous value.
            nextGiftDuration = getNextGiftPlayTime();
            sampleBundleTriesLeft = PlayerPrefs.GetInt("sampleBundleTriesLeft", 0);
            // When the key is missing this reads as an empty string, which the null-or-empty check
            // after the character loop replaces with the default character.
            selectedCharacter = PlayerPrefs.GetString("selectedCharacter");
            sampleBundleCharacter = PlayerPrefs.GetString("sampleBundleCharacter");
            currentLanguange = PlayerPrefs.GetString("currentLanguange");
            numSurvivorSaved = PlayerPrefs.GetInt("numSurvivorSaved", 0);
            mineStepped = PlayerPrefs.GetInt("mineStepped", 0);
            askForRate = PlayerPrefs.GetInt("askForRate", 1) == 1;
            sfxMute = PlayerPrefs.GetInt("sfxMute", 0)==1;
            bgmMute = PlayerPrefs.GetInt("bgmMute", 0)==1;
            bestGraphics = PlayerPrefs.GetInt("bestGraphics", 1)==1;
            SaveSurvivorTaskTutorial = PlayerPrefs.GetInt("SaveSurvivorTaskTutorial", 1)==1;
            CollectToiletPaperTaskTutorial = PlayerPrefs.GetInt("CollectToiletPaperTaskTutorial", 1)==1;
            KnockBoomboxTaskTutorial = PlayerPrefs.GetInt("KnockBoomboxTaskTutorial", 1)==1;
            KnockFlamingoTaskTutorial = PlayerPrefs.GetInt("KnockFlamingoTaskTutorial", 1)==1;
            ActivateFireworkTaskTutorial = PlayerPrefs.GetInt("ActivateFireworkTaskTutorial", 1)==1;
            CollectWaterBottleTaskTutorial = PlayerPrefs.GetInt("CollectWaterBottleTaskTutorial", 1)==1;


            shareVideoHiQuality = PlayerPrefs.GetInt("shareVideoHiQuality", 0) == 1;
            shareVideoWithFacecam = PlayerPrefs.GetInt("shareVideoWithFacecam", 0) == 1;
            shareGameplayVideo = PlayerPrefs.GetInt("shareGameplayVideo", 0) == 1;

            //set the skin that was unlocked by player
            for (int i = 0; i < Main.instance.allCharacters.Length; i++)
            {
                HumanBaseData curData = Main.instance.allCharacters[i];
                // Each character's unlock flag is stored under its own characterID as the key, the
                // same key UnlockCharacter writes.
                if (PlayerPrefs.GetInt(curData.characterID, 0) == 1)
                {
                    unlockedCharsID.Add(curData.characterID);
                    curData.Unlocked = true;
                }
                else
                {
                    curData.Unlocked = false;
                }

                //set selected character for character select
                if(selectedCharacter == curData.characterID)
                {
                    Main.selectedSkin = curData;
                }

                //set character to sample bundle
                if(sampleBundleCharacter == curData.characterID)
                {
                    Main.sampleBundleSkin = curData;
                }
            }

            // Guarantees at least one playable character; the default character's flag is not
            // written to PlayerPrefs here, so this is re-derived on each load while nothing else
            // is unlocked.
            if(unlockedCharsID.Count==0)
            {
                Main.instance.defaultCharacter.Unlocked = true;
                unlockedCharsID.Add(Main.instance.defaultCharacter.characterID);
            }
            // Only the ID string falls back here; Main.selectedSkin is set only inside the loop
            // above.
            if(string.IsNullOrEmpty(selectedCharacter))
            {
                selectedCharacter = Main.instance.defaultCharacter.characterID;
            }


            string firstTimeStartS = PlayerPrefs.GetString("firstTimeStart");
            // A missing firstTimeStart marks the first launch: all three timers start at the same
            // UTC instant and are stored at once, so gift and task countdowns begin at install.
            if (string.IsNullOrEmpty(firstTimeStartS))
            {
                firstTimeStart = DateTime.UtcNow;
                timeStartToNextGift = timeStartTask = firstTimeStart;
                PlayerPrefs.SetString("firstTimeStart", firstTimeStart.Ticks.ToString());
                PlayerPrefs.SetString("timeStartToNextGift", firstTimeStart.Ticks.ToString());
                PlayerPrefs.SetString("timeStartTask", firstTimeStart.Ticks.ToString());
            }
            else
            {
                firstTimeStart = parseTime("firstTimeStart");
                timeStartToNextGift = parseTime("timeStartToNextGift");
                timeStartTask = parseTime("timeStartTask");
            }
            // Pending local notifications are dropped while the game runs; setupLocalNotifs
            // cancels and schedules them again.
            if (UM_NotificationController.Instance != null) UM_NotificationController.Instance.CancelAllLocalNotifications();  
       
        }
        /// <summary>
        /// Reads a stored tick string; if it is missing or not a valid long, it returns the current
        /// local time (DateTime.Now), not UTC.
        /// </summary>
        private static DateTime parseTime(string saveID)
        {
            long ticks = 0;
            if (long.TryParse(PlayerPrefs.GetString(saveID), out ticks))
            {
                return new DateTime(ticks);
            }
            return DateTime.Now;
        }


        /// <summary>
        /// Saves actual players date on disk
        /// </summary>
        public static void saveData()
        {
            // Writes the same keys loadData reads, so a key renamed in one method must be renamed
            // in the other.
            PlayerPrefs.SetInt("TutorialCompleted", tutorialCompleted ? 1 : 0);

            PlayerPrefs.SetInt("sfxMute", sfxMute ? 1 : 0);
            PlayerPrefs.SetInt("bgmMute", bgmMute ? 1 : 0);
            PlayerPrefs.SetInt("bestGraphics", bestGraphics ? 1 : 0);
            PlayerPrefs.SetInt("askForRate", askForRate ? 1 : 0);
            PlayerPrefs.SetInt("money", money);
            PlayerPrefs.SetInt("numGift", numGift);
            PlayerPrefs.SetInt("mineStepped", mineStepped);
            PlayerPrefs.SetInt("numSurvivorSaved", numSurvivorSaved);
            PlayerPrefs.SetInt("sampleBundleTriesLeft", sampleBundleTriesLeft);
            PlayerPrefs.SetFloat("bestTimer", bestTimer);
            PlayerPrefs.SetInt("numPlay", numPlay);

            PlayerPrefs.SetString("firstTimeStart", firstTimeStart.Ticks.ToString());
            PlayerPrefs.SetString("timeStartToNextGift", timeStartToNextGift.Ticks.ToString());
            PlayerPrefs.SetString("timeStartTask", timeStartTask.Ticks.ToString());

            PlayerPrefs.SetInt("SaveSurvivorTaskTutorial", SaveSurvivorTaskTutorial ? 1 : 0);
            PlayerPrefs.SetInt("CollectToiletPaperTaskTutorial", CollectToiletPaperTaskTutorial ? 1 : 0);
            PlayerPrefs.SetInt("KnockBoomboxTaskTutorial", KnockBoomboxTaskTutorial ? 1 : 0);
            PlayerPrefs.SetInt("KnockFlamingoTaskTutorial", KnockFlamingoTaskTutorial ? 1 : 0);
            PlayerPrefs.SetInt("ActivateFireworkTaskTutorial", ActivateFireworkTaskTutorial ? 1 : 0);
            PlayerPrefs.SetInt("CollectWaterBottleTaskTutorial", CollectWaterBottleTaskTutorial ? 1 : 0);
            PlayerPrefs.SetInt("shareGameplayVideo", shareGameplayVideo ? 1 : 0);
            PlayerPrefs.SetInt("shareVideoHiQuality", shareVideoHiQuality ? 1 : 0);
            PlayerPrefs.SetInt("shareVideoWithFacecam", shareVideoWithFacecam ? 1 : 0);

            // Reads Main.selectedSkin.characterID, so Main.selectedSkin must be set before saving.
            PlayerPrefs.SetString("selectedCharacter", Main.selectedSkin.characterID);
            // A null sample bundle is stored as an empty string, which matches no characterID on
            // the next load, so Main.sampleBundleSkin is left unassigned.
            if(Main.sampleBundleSkin==null)
            {
                PlayerPrefs.SetString("sampleBundleCharacter", string.Empty);
            }
            else
            {
                PlayerPrefs.SetString("sampleBundleCharacter", Main.sampleBundleSkin.characterID);

            }
            
            PlayerPrefs.SetString("currentLanguange", Localization.LanguangeManager.ActiveLanguange.languange);
            // Runs before PlayerPrefs.Save, so anything the task manager writes to PlayerPrefs is
            // flushed in the same save.
            GameTaskManager.Instance.Save();
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Marks the skin unlocked, holds back sample-bundle offers by setting muteSampleBundle to
        /// 15, and records the ID only once. The first achievement fires only at exactly 4 unlocks,
        /// while the others fire on every new unlock past their threshold; for example, the 9th
        /// unlock calls unlock2 again. Re-unlocking a known ID skips all achievement checks.
        /// </summary>
        public static void UnlockCharacter(HumanBaseData skin)
        {
            skin.Unlocked = true;
            muteSampleBundle = 15;            
            if (!unlockedCharsID.Contains(skin.characterID))
            {
               
                unlockedCharsID.Add(skin.characterID);
                if (unlockedCharsID.Count == 4)
                {
                    GameServicesManager.GetAchievement(AchievementID.unlock1);
                }
                if (unlockedCharsID.Count >= 8)
                {
                    GameServicesManager.GetAchievement(AchievementID.unlock2);
                }
                if (unlockedCharsID.Count >= 12)
                {
                    GameServicesManager.GetAchievement(AchievementID.unlock3);
                }
                if (unlockedCharsID.Count >= 25)
                {
                    GameServicesManager.GetAchievement(AchievementID.unlock4);
                }
                if (unlockedCharsID.Count >= 50)
                {
                    GameServicesManager.GetAchievement(AchievementID.unlock5);
                }
            }
            // Persisted and flushed immediately, independent of saveData.
            PlayerPrefs.SetInt(skin.characterID, 1);
            PlayerPrefs.Save();
        }
        /// <summary>
        /// Gift coins shrink as more gifts are claimed. Random.Range with ints excludes the max, so
        /// numGift 0 or 1 gives 200 to 219, and numGift 7 or more (or a negative count) gives 70 to
        /// 119.
        /// </summary>
        public static int getFreeGiftValue()
        {
            switch (numGift)
            {
                case 0:
                case 1:
                    return UnityEngine.Random.Range(200, 220);
                case 2:
                    return UnityEngine.Random.Range(160, 180);
                case 3:
                    return UnityEngine.Random.Range(100, 150);
                case 4:
                    return UnityEngine.Random.Range(90, 110);
                case 5:
                    return UnityEngine.Random.Range(50, 70);
                case 6:
                    return UnityEngine.Random.Range(80, 100);
                default:
                    return UnityEngine.Random.Range(70, 120);
            }
        }
        /// <summary>
        /// Never offers while sampleBundleTriesLeft is positive. Otherwise, once muteSampleBundle
        /// is zero or below, it offers on every fifth play: numPlay 10 gives true, 11 gives false,
        /// and 0 gives false.
        /// </summary>
        public static bool haveSampleBundle()
        {
            Debug.LogFormat("Tries left: {0} muteSampleBundle: {1} numplay: {2}", sampleBundleTriesLeft,muteSampleBundle, numPlay);
            if(sampleBundleTriesLeft>0)
            {
                return false;
            }
            if (muteSampleBundle <=0 && numPlay > 0)
            {
                return numPlay % 5 == 0;
            }
            return false;
        }
        /// <summary>
        /// Wait in seconds before the next gift, as setupLocalNotifs divides elapsed ticks by
        /// TicksPerSecond. The first gift is immediate (numGift 0), and the wait grows to 21600
        /// seconds from numGift 7 onward.
        /// </summary>
        public static float getNextGiftPlayTime()
        {
            switch (numGift)
            {
                case 0:
                    return 0;
                case 1:
                case 2:
                    return 120;
                case 3:
                    return 300;
                case 4:
                    return 1800;
                case 5:
                    return 3600;
                case 6:
                    return 10800;
                default:
                    return 21600;

            }
        }
        /// <summary>
        /// Tiered by how many refreshes have happened: 0 to 1 gives 300, 2 to 4 gives 600, 5 to 7
        /// gives 1200, 8 to 10 gives 2400, and 11 or more (or a negative count) gives 7200.
        /// </summary>
        public static float getTaskWaitRefreshTime(int numTaskRefresh)
        {
            switch(numTaskRefresh)
            {
                case 0:
                case 1:
                    return 300;

                case 2:
                case 3:
                case 4:
                    return 600;

                case 5:
                case 6:
                case 7:
                    return 1200;

                case 8:
                case 9:
                case 10:
                    return 2400;

                default:
                    return 7200;

            }
        }

        

        /// <summary>
        /// All three must hold: the player hasn't declined, at least rateCharacterNum characters
        /// are unlocked, and a connection is reported.
        /// </summary>
        public static bool canShowRate()
        {
            return askForRate && unlockedCharsID.Count >= rateCharacterNum && GameSettings.haveInternetConnection;
        }

        public static void setupLocalNotifs()
        {
            if (UM_NotificationController.Instance != null)
            {
                UM_NotificationController.Instance.CancelAllLocalNotifications();
                // Gift notifications are scheduled only from the fifth gift on, when the wait is
                // at least 3600 seconds.
                if (GameData.numGift >= 5)
                {
                    // Remaining seconds equal the gift wait minus the whole seconds elapsed since
                    // the countdown started, using truncating integer division; for example, a
                    // 3600 wait started 1000.7 s ago leaves 2600.
                    float duration = GameData.nextGiftDuration - (DateTime.UtcNow.Ticks - GameData.timeStartToNextGift.Ticks) / TimeSpan.TicksPerSecond;
                    // Skips scheduling when the gift is already available or less than a second
                    // away.
                    if (duration >= 1)
                    {
                        // Random.Range(0, 3) picks description key variant 0, 1 or 2.
                        UM_NotificationController.Instance.ScheduleLocalNotification(Localization.LanguangeManager.getTranslation("notification_bonus_title"), Localization.LanguangeManager.getTranslation(string.Format("notification_bonus_desc{0}", UnityEngine.Random.Range(0, 3))), (int)duration, 0);
                    }
                }
                if (GameTaskManager.Instance != null)
                {
                    GameTaskManager.Instance.SetupNotifications();
                }
            }
        }
    }

    /// <summary>
    /// Asset describing a seasonal window by start and end day and month, plus the level setting,
    /// weather, music, spawns, extra parts, title and tiles used for that season.
    /// </summary>
    [CreateAssetMenu(menuName = ("SeasonalData"))]
    public class SeasonalDate : ScriptableObject
    {
        public Season SeasonID;

        public int StartDate;

        public int StartMonth;

        public int EndDate;

        public int EndMonth;


        public PlayerLevelSetting levelSetting;

        public Weather weather;

        public GameObject[] CustomSpawns;

        public ResourceAudioClip panicBgm;

        public ResourceAudioClip normalBgm;

        public CustomExtraPart[] CustomExtraParts;

        public ResourceSprite CustomTitle;

        public Map.TileData customTileData;

        /// <summary>
        /// Limited to 0 to 1 by the inspector slider.
        /// </summary>
        [Range(0,1)]
        public float customTileChance = 0.5f;

    }

    /// <summary>
    /// Pairs a seasonal extra part with the IDs it must not be applied to.
    /// </summary>
    [System.Serializable]
    public class CustomExtraPart
    {
        [SerializeField]
        private string[] ExcludedID;
        public ResourceHumanBaseExtra CustomPart;

        /// <summary>
        /// Linear scan with exact string equality; returns true on the first match and false for an
        /// empty list.
        /// </summary>
        public bool IsExcluded(string id)
        {
            for(int i=0;i<ExcludedID.Length;i++)
            {
                if(ExcludedID[i] ==id )
                {
                    return true;
                }
            }
            return false;
        }
    }
}
