// Stands in for the Unity engine's services: Time, Input (touches and keys the host sets), Screen, Application,
// Debug, PlayerPrefs (in memory, saved to a file), Resources (a registry the host fills) and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>Advanced by EngineHost.Frame: deltaTime = unscaledDeltaTime * timeScale.</summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
		internal static double scaled, unscaled; // summed in double so long runs do not drift
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

	public static class Input
	{
		public static int touchCount => EngineHost.touches.Length;
		public static Touch[] touches => (Touch[])EngineHost.touches.Clone();
		/// <summary>A touch counts as a held key (the mouse button a touch stands for).</summary>
		public static bool anyKey => EngineHost.touches.Length > 0;
		public static bool GetKeyUp(KeyCode key) => EngineHost.keysUp.Contains(key);
	}

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
	public static class Screen
	{
		/// <summary>
		/// Screen size starts at a fixed 1080 by 1920 portrait size and changes only when the host
		/// sets it, whereas Unity reports the real window or display size.
		/// </summary>
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>The GAME_DATA_PATH environment variable, else a "data" folder beside the program.</summary>
		public static string persistentDataPath
		{
			// Unity builds this path from the platform and the company and product names instead
			// of an environment variable or the program folder.
			get { var p = Environment.GetEnvironmentVariable("GAME_DATA_PATH"); return string.IsNullOrEmpty(p) ? Path.Combine(AppContext.BaseDirectory, "data") : p; }
		}
		/// <summary>Recorded in EngineHost.OpenedURLs.</summary>
		public static void OpenURL(string url) => EngineHost.OpenedURLs.Add(url);
		/// <summary>Sets EngineHost.QuitRequested; the host stops.</summary>
		public static void Quit() => EngineHost.QuitRequested = true;
		internal static void Clear() { logMessageReceived = null; targetFrameRate = -1; }
		internal static void Raise(string condition, string stackTrace, LogType type)
		{
			try { logMessageReceived?.Invoke(condition, stackTrace, type); } catch (Exception) { }
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null", "");
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null", "");
		public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null", "");
		public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

		/// <summary>Prints (Log not when EngineHost.Quiet), records errors in EngineHost.Errors, raises Application.logMessageReceived.</summary>
		static void Write(LogType type, string text, string stack)
		{
			if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) EngineHost.Errors.Add(text);
			if (type != LogType.Log || !EngineHost.Quiet)
				Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text + (stack.Length > 0 ? "\n" + stack : ""));
			Application.Raise(text, stack, type);
		}
	}

	/// <summary>Kept in memory; Save writes PlayerPrefs.json in Application.persistentDataPath, read back at start.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints;
		static Dictionary<string, float> floats;
		static Dictionary<string, string> strings;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals };
		static PlayerPrefs() { Reload(); }

		internal static void Reload()
		{
			ints = new Dictionary<string, int>(); floats = new Dictionary<string, float>(); strings = new Dictionary<string, string>();
			if (!File.Exists(FilePath)) return;
			var saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(FilePath), options);
			ints = saved.ints ?? ints; floats = saved.floats ?? floats; strings = saved.strings ?? strings;
		}
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(new Saved { ints = ints, floats = floats, strings = strings }, options));
		}
		class Saved
		{
			public Dictionary<string, int> ints { get; set; }
			public Dictionary<string, float> floats { get; set; }
			public Dictionary<string, string> strings { get; set; }
		}

		public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => floats.TryGetValue(key, out var v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => strings.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) { DeleteKey(key); ints[key] = value; }
		public static void SetFloat(string key, float value) { DeleteKey(key); floats[key] = value; }
		public static void SetString(string key, string value) { DeleteKey(key); strings[key] = value; }
		public static void DeleteKey(string key) { ints.Remove(key); floats.Remove(key); strings.Remove(key); }
	}

	/// <summary>Loads what the host registered with EngineHost.AddResource.</summary>
	public static class Resources
	{
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type systemTypeInstance)
		{
			var o = EngineHost.Resource(path);
			if (o is GameObject g && typeof(Component).IsAssignableFrom(systemTypeInstance)) return g.GetComponent(systemTypeInstance);
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
		public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { asset = Load(path, type) };
		/// <summary>
		/// Nothing is unloaded here, and the returned operation is already done; Unity frees assets
		/// that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>At the end of the frame every scene object is destroyed and EngineHost.SceneLoader builds the scene.</summary>
		public static void LoadScene(int sceneBuildIndex) => EngineHost.LoadScene(sceneBuildIndex);
	}
}
