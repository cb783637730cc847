// Stands in for the Google Analytics plug-in (GoogleAnalytics.Client): keeps and prints every hit sent.
using System.Collections.Generic;

namespace GoogleAnalytics
{
	public static class Client
	{
		public static bool Tracking;
		public static readonly List<string> Hits = new List<string>();

		public static void StartTracking() => Tracking = true;

		public static void SendEventHit(string category, string action, string label = null, long value = -1, bool nonInteraction = false)
			=> PluginHost.Keep(Hits, "GA", "Event " + category + " " + action + " " + label + " " + value);

		public static void SendScreenHit(string screenName) => PluginHost.Keep(Hits, "GA", "Screen " + screenName);
	}
}
