// The start: plays Unity's part for the game. Builds scene 0 (the preloader), which loads scene 1, and runs
// frames at 30 a second until Application.Quit or --seconds N, printing the log and, on every change, what the
// player would see. PlayerPrefs live in GAME_DATA_PATH, else in a "data" folder beside the program.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Data;
using Localization;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		int at = Array.IndexOf(args, "--seconds");
		double seconds = at >= 0 && at + 1 < args.Length ? double.Parse(args[at + 1], CultureInfo.InvariantCulture) : double.PositiveInfinity;
		Scenes.Start();
		string shown = null;
		Stopwatch clock = Stopwatch.StartNew();
		for (int frame = 0; !EngineHost.QuitRequested && frame < seconds * 30; frame++)
		{
			int ahead = frame * 1000 / 30 - (int)clock.ElapsedMilliseconds;
			if (ahead > 0) Thread.Sleep(ahead);
			EngineHost.Frame();
			string now = Seen();
			if (now != shown) Console.WriteLine("[host] " + (shown = now));
		}
		// On quit Unity sends OnApplicationQuit and writes the PlayerPrefs.
		EngineHost.SendToAll("OnApplicationQuit");
		PlayerPrefs.Save();
		Console.WriteLine($"[host] stopped after {Time.unscaledTime:0.0} s, {EngineHost.Errors.Count} errors");
		return EngineHost.Errors.Count == 0 ? 0 : 1;
	}

	/// <summary>The scene, and once Main has started: the saved data it read, the language, the screens shown and the music.</summary>
	static string Seen()
	{
		if (Scenes.Preloader) return "scene 0: PreloaderScreen, showing " + Shown<CanvasGroup>(Scenes.Preloader);
		global::Main main = global::Main.instance;
		HumanBaseData skin = global::Main.activeSkin;
		if (!main || skin == null) return "scene 1: Main";
		AudioClip music = AudioManager.instance.bgm.clip;
		return $"scene 1: Main started | saved: money {GameData.money}, plays {GameData.numPlay}, best {GameData.bestTimer:0.00}, selected {GameData.selectedCharacter}, "
			+ $"tutorial done {GameData.tutorialCompleted}, first start {GameData.firstTimeStart:u} | language {LanguangeManager.ActiveLanguange?.languange} "
			+ $"| skin {skin.characterID} | screens {Shown<MenuBase>(main)} | music {(music ? music.name : "none")}";
	}

	/// <summary>The names of the owner's T fields whose objects are shown.</summary>
	static string Shown<T>(object owner) where T : Component =>
		string.Join(", ", owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Select(f => f.GetValue(owner) as T).Where(c => c && c.gameObject.activeInHierarchy).Select(c => c.name));
}
