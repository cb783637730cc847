/*
 * A debug panel of button handlers for testing ads, social sharing, gallery saving, analytics,
 * in-app purchases, leaderboards, achievements, local notifications and game-service sign-in.
 * `Start` prepares a readable copy of a test texture that the share actions send. Each remaining
 * method calls a single plugin or service.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    class DebugScreen : MonoBehaviour
    {
        [SerializeField]
        private Texture2D testImage;
        [SerializeField]
        private Text networkStatus;

        private Texture2D m_testImage;

        public void Start()
        {
            // this is a duplicated copy of the original since the original does not have readonly pixel data access.
            m_testImage = new Texture2D(testImage.width, testImage.height, TextureFormat.RGB24, false);
            // The pixels are copied into a new RGB24 texture without mipmaps and uploaded with
            // `Apply`. The share actions send this copy, while `SaveToGallery` passes the
            // serialized texture.
            m_testImage.SetPixels(testImage.GetPixels());
            m_testImage.Apply();

            // From now on, every interstitial that finishes loading is shown at once, so
            // `InitAdMob` ends with an ad on screen when loading succeeds.
            UM_AdManager.OnInterstitialLoaded += UM_AdManager.ShowInterstitialAd;

        }

        public void Show(bool isShow)
        {
            gameObject.SetActive(isShow);
            if (isShow)
            {
                // Refreshed each time the panel opens, so it shows whether a Unity ad is ready at
                // that moment.
                networkStatus.text = string.Format("Unity ads: {0}", UnityEngine.Advertisements.Advertisement.IsReady().ToString());
            }
        }

        public void InitAdMob()
        {
            // The first press only initializes the ad manager; later presses load an interstitial,
            // which the `Start` handler then shows.
            if (UM_AdManager.IsInited)
            {
                UM_AdManager.LoadInterstitialAd();
            }
            else
            {
                UM_AdManager.Init();
            }
        }

        public void InitUnityAds()
        {
            // Does nothing when no ad is ready yet.
            if (UnityEngine.Advertisements.Advertisement.IsReady())
            {
                UnityEngine.Advertisements.Advertisement.Show();
            }
        }

        public void ShareToTwitter()
        {
            UM_ShareUtility.TwitterShare(string.Empty, m_testImage);
        }

        public void ShareToFacebook()
        {
            UM_ShareUtility.FacebookShare(string.Empty, m_testImage);
        }

        public void ShareToInstagram()
        {
            UM_ShareUtility.InstagramShare(string.Empty, m_testImage);
        }

        public void SaveToGallery()
        {
            UM_Camera.Instance.SaveImageToGalalry(testImage);
        }

        public void TestAnalytics()
        {
            // google analytics
            GoogleAnalytics.Client.SendEventHit("DebugEvent", "TestAnalytics", string.Empty, -1, false);
        }

        public void IAPTest()
        {
            // Each press starts a purchase for only the first locked character in `allCharacters`
            // order, then stops searching.
            for (int i = 0; i < Main.instance.allCharacters.Length; i++)
            {
                HumanBaseData _data = Main.instance.allCharacters[i];
                if (!_data.Unlocked)
                {
                    Helpers.BillingManager.Purchase(_data);
                    break;
                }
            }
        }

        public void ShowLeaderboard()
        {
            Debug.Log("debug show leaderboards" + UM_GameServiceManager.Instance.ConnectionSate);
            Helpers.GameServicesManager.ShowLeaderboard(Helpers.GameSettings.LeaderboardRunningID);
        }

        public void ShowAchievements()
        {
            Debug.Log("debug show achievements " + UM_GameServiceManager.Instance.ConnectionSate);
            Helpers.GameServicesManager.ShowAchievements();
        }

        public void TestNotifications()
        {
            // Schedules a local notification with fixed test text.
            UM_NotificationController.Instance.ScheduleLocalNotification(
                "Test Title",
                "test desc",
                10
            );
        }

        public void LoginGoogleplay()
        {
            Debug.Log("connect");
            UM_GameServiceManager.Instance.Connect();
        }

        public void LogoutGoogleplay()
        {
            Debug.Log("disconnect");
            UM_GameServiceManager.Instance.Disconnect();
        }
    }
}
