// Support for the plug-in stand-ins (no vendor of its own): answers a device gives after the call
// returns (ads, billing, game services, dialogs) come on a later frame through PluginDevice, what the
// stand-ins keep is printed, and Reset() clears all they keep, for tests.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PluginHost
{
	static readonly List<Action> pending = new List<Action>();

	internal static void Later(Action answer)
	{
		pending.Add(answer);
		PluginDevice.Instance.enabled = true;
	}

	internal static void Keep(List<string> kept, string vendor, string entry)
	{
		kept.Add(entry);
		Debug.Log("[" + vendor + "] " + entry);
	}

	public static void Reset()
	{
		pending.Clear();
		UnityEngine.Advertisements.Advertisement.Shows.Clear();
		UM_AdManager.IsInited = UM_AdManager.loaded = false;
		UM_AdManager.Loads = UM_AdManager.Shows = 0;
		UM_AdManager.OnInterstitialLoaded = UM_AdManager.OnInterstitialClosed = UM_AdManager.OnInterstitialLoadFail = null;
		UM_InAppPurchaseManager.Client = new UM_InAppPurchaseManager();
		UM_InAppPurchaseManager.Bought.Clear();
		UM_InAppPurchaseManager.Requests.Clear();
		UM_GameServiceManager.OnPlayerConnected = null;
		UM_GameServiceManager.connected = false;
		UM_GameServiceManager.Achievements.Clear();
		UM_GameServiceManager.Scores.Clear();
		UM_GameServiceManager.Requests.Clear();
		UM_NotificationController.Scheduled.Clear();
		UM_ShareUtility.Shares.Clear();
		UM_Camera.Saved.Clear();
		MobileNativeRateUs.Answer = MNDialogResult.REMIND;
		MobileNativeRateUs.Shown.Clear();
		Fabric.Answers.Answers.Events.Clear();
		Fabric.Crashlytics.Crashlytics.Logs.Clear();
		GoogleAnalytics.Client.Tracking = false;
		GoogleAnalytics.Client.Hits.Clear();
		Everyplay.ReadyForRecording = null;
		Everyplay.Inited = Everyplay.IsRecording = Everyplay.FaceCamSession = Everyplay.FaceCamPermission = Everyplay.LowMemoryDevice = false;
		Everyplay.Recordings = 0;
		Everyplay.Metadata.Clear();
	}

	// Delivers the pending answers, those queued before this frame, one at a time.
	internal class PluginDevice : SA.Pattern.Singleton<PluginDevice>
	{
		void Update()
		{
			for (int n = pending.Count; n > 0 && pending.Count > 0; n--)
			{
				Action answer = pending[0];
				pending.RemoveAt(0);
				answer();
			}
		}
	}
}
