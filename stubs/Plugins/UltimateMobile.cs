// Stands in for Ultimate Mobile (UM_* ads, billing, game services, notifications, share, camera) and
// its SA.Pattern.Singleton<T>. Answers come on the next frame as a device's would; what is sent is kept.
// Billing answers unpaid: a purchase fails and nothing is owned unless a test adds the id to Bought.
using System;
using System.Collections.Generic;
using UnityEngine;
using SA.Pattern;

namespace SA.Pattern
{
	// The one T: the scene's, else a new one on its own GameObject. The stand-ins keep their state in statics.
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
					instance = FindObjectOfType<T>();
				if (instance == null)
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				return instance;
			}
		}
	}
}

public static class UM_AdManager
{
	public static Action OnInterstitialLoaded, OnInterstitialClosed, OnInterstitialLoadFail;
	public static bool IsInited;
	public static int Loads, Shows;   // interstitials loaded, shown
	internal static bool loaded;

	public static void Init() => IsInited = true;

	public static void LoadInterstitialAd() => PluginHost.Later(() => { loaded = true; Loads++; OnInterstitialLoaded?.Invoke(); });

	// Shows the loaded interstitial, if any; it is closed on the next frame.
	public static void ShowInterstitialAd()
	{
		if (!loaded)
			return;
		loaded = false;
		Shows++;
		PluginHost.Later(() => OnInterstitialClosed?.Invoke());
	}
}

public class UM_InAppProduct
{
	public string id;
	public float ActualPriceValue;
	public string CurrencyCode = string.Empty;
}

public class UM_BaseResult { public bool IsSucceeded; }

public class UM_BillingConnectionResult { public bool isSuccess; }

public class UM_PurchaseResult
{
	public bool isSuccess;
	public UM_InAppProduct product;
}

public class UM_InAppPurchaseManager
{
	public static UM_InAppPurchaseManager Client = new UM_InAppPurchaseManager();
	public static readonly HashSet<string> Bought = new HashSet<string>();   // owned product ids; only a test adds one
	public static readonly List<string> Requests = new List<string>();

	public Action<UM_BillingConnectionResult> OnServiceConnected;
	public Action<UM_PurchaseResult> OnPurchaseFinished;
	public Action<UM_BaseResult> OnRestoreFinished;

	public void Connect()
	{
		PluginHost.Keep(Requests, "Billing", "Connect");
		PluginHost.Later(() => OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = true }));
	}

	public void Purchase(string productId)
	{
		PluginHost.Keep(Requests, "Billing", "Purchase " + productId);
		PluginHost.Later(() => OnPurchaseFinished?.Invoke(new UM_PurchaseResult { product = new UM_InAppProduct { id = productId } }));
	}

	public void RestorePurchases()
	{
		PluginHost.Keep(Requests, "Billing", "RestorePurchases");
		PluginHost.Later(() => OnRestoreFinished?.Invoke(new UM_BaseResult { IsSucceeded = true }));
	}

	public bool IsProductPurchased(string productId) => Bought.Contains(productId);
}

public enum UM_ConnectionState { DISCONNECTED, CONNECTED }

public class UM_Leaderboard { }

public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
	public static Action OnPlayerConnected;
	public static readonly List<string> Achievements = new List<string>();   // unlocked ids, in order
	public static readonly List<(string id, long score)> Scores = new List<(string id, long score)>();
	public static readonly List<string> Requests = new List<string>();   // connects and UI/info requests
	internal static bool connected;

	public bool IsConnected => connected;

	public UM_ConnectionState ConnectionSate => connected ? UM_ConnectionState.CONNECTED : UM_ConnectionState.DISCONNECTED;

	public void Connect()
	{
		PluginHost.Keep(Requests, "GameServices", "Connect");
		PluginHost.Later(() => { connected = true; OnPlayerConnected?.Invoke(); });
	}

	public void Disconnect()
	{
		PluginHost.Keep(Requests, "GameServices", "Disconnect");
		connected = false;
	}

	public void LoadAchievementsInfo() => PluginHost.Keep(Requests, "GameServices", "LoadAchievementsInfo");

	public void LoadLeaderboardsInfo() => PluginHost.Keep(Requests, "GameServices", "LoadLeaderboardsInfo");

	/// <summary>
	/// Only records the request; Ultimate Mobile opens the platform's achievements or leaderboard
	/// screen, which never appears here.
	/// </summary>
	public void ShowAchievementsUI() => PluginHost.Keep(Requests, "GameServices", "ShowAchievementsUI");

	public void ShowLeaderBoardUI(string leaderboardId) => PluginHost.Keep(Requests, "GameServices", "ShowLeaderBoardUI " + leaderboardId);

	public void UnlockAchievement(string achievementId) => PluginHost.Keep(Achievements, "Achievement", achievementId);

	public void SubmitScore(string leaderboardId, long score)
	{
		Scores.Add((leaderboardId, score));
		Debug.Log("[GameServices] SubmitScore " + leaderboardId + " " + score);
	}
}

public class UM_NotificationController : Singleton<UM_NotificationController>
{
	public static readonly List<(string title, string message, int seconds, int id)> Scheduled = new List<(string title, string message, int seconds, int id)>();

	public int ScheduleLocalNotification(string title, string message, int seconds, int id = 0)
	{
		Scheduled.Add((title, message, seconds, id));
		return id;
	}

	public void CancelAllLocalNotifications() => Scheduled.Clear();
}

public static class UM_ShareUtility
{
	public static readonly List<(string network, string text, Texture2D image)> Shares = new List<(string network, string text, Texture2D image)>();

	/// <summary>
	/// The share is only recorded; Ultimate Mobile opens the network's share dialog, which never
	/// appears here.
	/// </summary>
	public static void TwitterShare(string text, Texture2D image) => Shares.Add(("Twitter", text, image));

	public static void FacebookShare(string text, Texture2D image) => Shares.Add(("Facebook", text, image));

	public static void InstagramShare(string text, Texture2D image) => Shares.Add(("Instagram", text, image));
}

public class UM_Camera : Singleton<UM_Camera>
{
	public static readonly List<Texture2D> Saved = new List<Texture2D>();   // images saved to the gallery

	/// <summary>
	/// Keeps the image in Saved only; Ultimate Mobile writes it to the device gallery.
	/// </summary>
	public void SaveImageToGalalry(Texture2D image) => Saved.Add(image);
}
