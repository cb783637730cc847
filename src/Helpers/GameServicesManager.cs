/*
 * Connects the game service and, once a player is connected, loads achievement and leaderboard
 * info. That happens at Start if already connected, or later through the static OnPlayerConnected
 * event. The static helpers unlock achievements, show the achievement or leaderboard UI, and
 * submit scores. When not connected, the show calls start a connection and return without showing
 * anything, so the user must ask again.
 */
using UnityEngine;
using SA.Pattern;

namespace Helpers
{
	public class GameServicesManager : MonoBehaviour 
	{
			
		private static GameServicesManager _instance = null;

		public static GameServicesManager instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<GameServicesManager>();
				}
				return _instance;
			}
		}

		// Use this for initialization
		void Start () 
		{
			_instance = this;

			if(Singleton<UM_GameServiceManager>.Instance.IsConnected) 
			{
				OnUserConnected();
			} 
			else
			{
				// With no internet, no connection is tried here, but the subscription below still
				// lets a later Connect from ShowAchievements or ShowLeaderboard trigger the
				// loading.
				if(GameSettings.haveInternetConnection)
                    Singleton<UM_GameServiceManager>.Instance.Connect();
				UM_GameServiceManager.OnPlayerConnected += OnUserConnected;
			}
		}	

		void OnDestroy()
		{
			// The event is static, so a destroyed manager must not stay subscribed.
			UM_GameServiceManager.OnPlayerConnected -= OnUserConnected;
		}


		void OnUserConnected() 
		{
			Debug.Log ("Connected player event");
			Singleton<UM_GameServiceManager>.Instance.LoadAchievementsInfo();
            Singleton<UM_GameServiceManager>.Instance.LoadLeaderboardsInfo();
		}
    	
        #region Static Access

		/// <summary>
		/// Gets the achievement.
		/// </summary>
		/// <param name="id">Index.</param>
		public static void GetAchievement(AchievementID id)
		{
			// The enum member's name is passed as the achievement ID string.
			Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(id.ToString());
		}


        private UM_Leaderboard loadedLeaderBoard = null;
        private string leaderboardID = string.Empty;

        public static void ShowAchievements()
		{
			if(!Singleton<UM_GameServiceManager>.Instance.IsConnected) 
			{
                Singleton<UM_GameServiceManager>.Instance.Connect();
				return;
			}
            
            Singleton<UM_GameServiceManager>.Instance.ShowAchievementsUI();
		}

		/// <summary>
		/// Shows the leaderboard.
		/// </summary>
        public static void ShowLeaderboard(string leaderboardID)
		{
            if(!Singleton<UM_GameServiceManager>.Instance.IsConnected) 
            {
                Singleton<UM_GameServiceManager>.Instance.Connect();
                return;
            }

            Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardUI(leaderboardID);
		}

        public static void SubmitScore(string id, float value)
        {
            // Scores are dropped unless connected; running scores also need a run of at least 60 s.
            if(!Singleton<UM_GameServiceManager>.Instance.IsConnected || (id == GameSettings.LeaderboardRunningID && GameManager.instance.duration < 60f)) 
                return;
            
            // The cast truncates, for example 75.9 becomes 75.
            long lVal = (long)value;

            if(id == GameSettings.LeaderboardRunningID)
            {
                // Running scores are scaled by 1000, so a value of 75.9 is submitted as 75000.
                lVal *= 1000L;
            }

            Singleton<UM_GameServiceManager>.Instance.SubmitScore(id, lVal);
        }
        #endregion
    }
}
