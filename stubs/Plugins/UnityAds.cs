// Stands in for the Unity Ads SDK (UnityEngine.Advertisements, Ads 2/3 API): supported and always ready;
// Show plays the video and reports Finished to the ShowOptions callback on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static readonly List<string> Shows = new List<string>();   // placement of each video shown

		public static bool isSupported => true;

		public static bool IsReady() => true;

		public static void Show() => Show(string.Empty, null);

		public static void Show(string placementId, ShowOptions options)
		{
			PluginHost.Keep(Shows, "UnityAds", placementId);
			if (options != null)
				PluginHost.Later(() => options.resultCallback?.Invoke(ShowResult.Finished));
		}
	}
}
