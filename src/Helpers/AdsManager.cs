/*
 * Shows one full-screen ad and reports the outcome through the callbacks of the AdsOptions passed
 * in. showAds stores those options and either shows a Unity Ads video or requests an interstitial,
 * and it raises Main's input blocker when an ad starts. Provider callbacks, wired up in Start,
 * later read the stored options to report completion and close the blocker. Because only the
 * latest options are kept, a new request replaces the callbacks of one still pending.
 */
using System;
using Fabric.Answers;
using GoogleAnalytics;
using UnityEngine;
using UnityEngine.Advertisements;
using Data;
using Game;
using Helpers;

namespace Helpers {

	internal class AdsManager : MonoBehaviour
	{
		private AdsOptions currentAdsOption;

		/// <summary>
		/// One reusable option object whose result callback is attached once in Start.
		/// </summary>
		ShowOptions unityAdsOption =  new ShowOptions();


		private static AdsManager instance;

		void Start(){
			instance = this;

			UM_AdManager.OnInterstitialClosed += OnInterstitialClosed;
			UM_AdManager.OnInterstitialLoadFail += OnInterstitialLoadFail;
			UM_AdManager.OnInterstitialLoaded += OnInterstitialLoaded;

			unityAdsOption.resultCallback += OnUnityAdsShown;
		}

		public static AdsManager Instance{
			get{
				if (instance == null) {
					instance = FindObjectOfType(typeof(AdsManager)) as AdsManager;
				}

				return instance;
			}
		}	

		public void showAds(AdsOptions options)
		{
			currentAdsOption = options;

			if (!UM_AdManager.IsInited) {
				UM_AdManager.Init ();
			}

			// Unity Ads is preferred only when it is supported and ready, no rating prompt is
			// pending and the play count is above the configured threshold. Otherwise the
			// interstitial network is used if it is initialised; if neither applies, the failure
			// callback fires and no blocker is shown.
			if (Advertisement.isSupported && Advertisement.IsReady () && !GameData.askForRate && GameData.numPlay > GameSettings.NumPlayBeforeUnityAds) {
				Client.SendEventHit ("AdsEvent", "ShowUnityAds", string.Empty, -1, false);

				Advertisement.Show (string.Empty, unityAdsOption);
				Main.instance.blocker.init ();

				if (options.onAdsStartedSuccess != null)
					options.onAdsStartedSuccess.Invoke ();
			} else if (UM_AdManager.IsInited) {
				Client.SendEventHit ("AdsEvent", "ShowAdmob", string.Empty, -1, false);
				Main.instance.blocker.init ();

				// Only starts loading; OnInterstitialLoaded shows the ad, and the started callback
				// fires before anything is on screen.
				UM_AdManager.LoadInterstitialAd ();

				if (options.onAdsStartedSuccess != null)
					options.onAdsStartedSuccess.Invoke ();
			} else {
				Client.SendEventHit ("AdsEvent", "AdsUnavailable", string.Empty, -1, false);

				if (options.onAdsStartedFailed != null)
					options.onAdsStartedFailed.Invoke ();
			}
		}

		/// <summary>
		/// Only a finished view counts as success; skipped or failed views take the failure path.
		/// The blocker closes either way.
		/// </summary>
		void OnUnityAdsShown(ShowResult result){
			if (result == ShowResult.Finished) {
				if (currentAdsOption.onAdsCompletedSuccess != null)
					currentAdsOption.onAdsCompletedSuccess.Invoke ();
			} else {
				if (currentAdsOption.onAdsCompletedFailed != null)
					currentAdsOption.onAdsCompletedFailed.Invoke ();
			}

			Main.instance.blocker.close ();
		}


		void OnInterstitialLoadFail ()
		{
			if (currentAdsOption.onAdsCompletedFailed != null)
				currentAdsOption.onAdsCompletedFailed.Invoke ();

			Main.instance.blocker.close();
		}


		void OnInterstitialLoaded ()
		{
			UM_AdManager.ShowInterstitialAd();

		}

		void OnInterstitialClosed(){
			if (currentAdsOption.onAdsCompletedSuccess != null)
				currentAdsOption.onAdsCompletedSuccess.Invoke ();

			Main.instance.blocker.close();
		}
	}
	
	/// <summary>
	/// Null callbacks are skipped. The started pair fires synchronously inside showAds, and the
	/// completed pair fires later from provider events.
	/// </summary>
	public class AdsOptions {
		public AdsSource source;
        public Action onAdsStartedSuccess;
        public Action onAdsStartedFailed;
        public Action onAdsCompletedSuccess;
        public Action onAdsCompletedFailed;
	}
}
