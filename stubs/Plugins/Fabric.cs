// Stands in for Fabric's Answers and Crashlytics kits: they keep (and Answers prints) what is sent.
using System.Collections.Generic;

namespace Fabric.Answers
{
	public static class Answers
	{
		public static readonly List<string> Events = new List<string>();

		/// <summary>
		/// Custom attributes are dropped here, unlike Fabric's Answers, which sends them along with
		/// the event.
		/// </summary>
		public static void LogCustom(string eventName, Dictionary<string, object> customAttributes) => PluginHost.Keep(Events, "Answers", "Custom " + eventName);

		public static void LogLevelStart(string level, Dictionary<string, object> customAttributes) => PluginHost.Keep(Events, "Answers", "LevelStart " + level);

		public static void LogLevelEnd(string level, double? score, bool? success, Dictionary<string, object> customAttributes) => PluginHost.Keep(Events, "Answers", "LevelEnd " + level);

		public static void LogContentView(string contentName) => PluginHost.Keep(Events, "Answers", "ContentView " + contentName);

		public static void LogPurchase(decimal? price, string currency, bool? success) => PluginHost.Keep(Events, "Answers", "Purchase " + price + " " + currency + " " + success);
	}
}

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		public static readonly List<string> Logs = new List<string>();

		public static void Log(string message) => Logs.Add(message);
	}
}
