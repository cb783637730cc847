/*
 * Checks how the game reaches outside services: ads, in-app purchases, leaderboards and
 * achievements, the rate prompt, the debug screen's test buttons, analytics and crash logging,
 * gameplay video recording, and seasonal content. Each test starts the scene and then reads the
 * requests, shows and events recorded by the service classes. Blocking reads the private isShow
 * flag of Main's blocker. It should be up while a service call is pending and down once the answer
 * arrives a frame or two later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Helpers;
using Localization;
using UI;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : GameTest
{
	static bool Blocking => Field<bool>(Main.instance.blocker, "isShow");

	[Fact]
	public void Ads_are_Unity_Ads_after_25_plays_else_an_interstitial_and_report_back_under_the_blocker()
	{
		Start();
		var heard = new List<string>();
		// Each callback appends a word so the order of the answers can be compared.
		AdsOptions options = new AdsOptions { onAdsStartedSuccess = () => heard.Add("started"), onAdsCompletedSuccess = () => heard.Add("rewarded"), onAdsCompletedFailed = () => heard.Add("failed") };
		AdsManager.Instance.showAds(options);
		// The blocker rises at once and falls when the ad reports back two frames later, after the
		// start and reward callbacks have run.
		Assert.True(Blocking);
		Frames(2);
		Assert.Equal(new[] { "started", "rewarded" }, heard);
		Assert.Equal(1, UM_AdManager.Shows);
		Assert.False(Blocking);
		// Past 25 plays, with askForRate off, the ad goes through Unity Ads instead: the
		// interstitial count stays at 1 and one Unity Ads show is recorded, with the same
		// callbacks.
		GameData.numPlay = 26;
		GameData.askForRate = false;
		AdsManager.Instance.showAds(options);
		Frames(1);
		Assert.Single(Advertisement.Shows);
		Assert.Equal(new[] { "started", "rewarded", "started", "rewarded" }, heard);
		Assert.Equal(1, UM_AdManager.Shows);
		Assert.False(Blocking);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Purchase_answers_unpaid_and_restore_unlocks_what_the_store_owns()
	{
		Start();
		Frames(1);
		Assert.True(GameSettings.haveInApp);
		HumanBaseData ninja = Main.instance.GetHumanData("ninja");
		// The purchase comes back unpaid, so ninja stays locked and an unpaid Purchase event is
		// logged. Restoring then unlocks what the store lists as bought and saves 1 under the
		// character id.
		BillingManager.Purchase(ninja);
		Assert.True(Blocking);
		Frames(1);
		Assert.False(ninja.Unlocked);
		Assert.Contains("Purchase 0  False", Fabric.Answers.Answers.Events);
		Assert.False(Blocking);
		UM_InAppPurchaseManager.Bought.Add("ninja");
		BillingManager.instance.RestorePurchase();
		Frames(1);
		Assert.True(ninja.Unlocked);
		Assert.Equal(1, PlayerPrefs.GetInt("ninja"));
		Assert.False(Blocking);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Game_services_load_on_connect_take_scores_from_runs_of_a_minute_and_connect_before_showing()
	{
		Start();
		Frames(1);
		Assert.Equal(new[] { "Connect", "LoadAchievementsInfo", "LoadLeaderboardsInfo" }, UM_GameServiceManager.Requests);
		GameManager.instance.duration = 59;
		// A 59 s run sends no score, while 61.7 s is sent as 61000. The squats score of 20 goes in
		// unchanged.
		GameServicesManager.SubmitScore(GameSettings.LeaderboardRunningID, 59);
		GameManager.instance.duration = 61.7f;
		GameServicesManager.SubmitScore(GameSettings.LeaderboardRunningID, 61.7f);
		GameServicesManager.SubmitScore(GameSettings.LeaderboardSquatsID, 20);
		Assert.Equal(new[] { ("top_survivors", 61000L), ("best_squats", 20L) }, UM_GameServiceManager.Scores);
		GameServicesManager.ShowLeaderboard(GameSettings.LeaderboardSquatsID);
		// After the disconnect, showing achievements first reconnects, so Connect is the last
		// request recorded.
		UM_GameServiceManager.Instance.Disconnect();
		GameServicesManager.ShowAchievements();
		Assert.Equal(new[] { "ShowLeaderBoardUI best_squats", "Disconnect", "Connect" }, UM_GameServiceManager.Requests.Skip(3));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Rate_prompt_asks_again_after_remind_and_stops_once_rated()
	{
		Start();
		// The first Init shows the translated ask_rate_title under the blocker. With the default
		// answer, askForRate stays true so the prompt can come again. Answering RATED clears it,
		// saves it as 0 and opens the store page for the package.
		NativeRate.Init();
		Assert.Equal(LanguangeManager.getTranslation("ask_rate_title"), MobileNativeRateUs.Shown.Single().title);
		Assert.True(Blocking);
		Frames(1);
		Assert.True(GameData.askForRate);
		Assert.False(Blocking);
		MobileNativeRateUs.Answer = MNDialogResult.RATED;
		NativeRate.Init();
		Frames(1);
		Assert.False(GameData.askForRate);
		Assert.Equal(0, PlayerPrefs.GetInt("askForRate"));
		Assert.Equal("market://details?id=" + GameSettings.packageName, EngineHost.OpenedURLs.Single());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Debug_screen_buttons_reach_each_service_and_the_screenshot_camera_renders_once()
	{
		Start();
		Frames(1);
		// Each debug button is pressed once, then one frame lets the answers arrive. The answers
		// are three shares of the test image, one gallery save, an analytics event, a test
		// notification due in 10 s, a purchase request for nurse, and the running leaderboard.
		DebugScreen debug = Scenes.DebugPanel;
		debug.Show(true);
		Frames(1);
		Assert.Equal("Unity ads: True", Field<Text>(debug, "networkStatus").text);
		debug.ShareToTwitter();
		debug.ShareToFacebook();
		debug.ShareToInstagram();
		debug.SaveToGallery();
		debug.TestAnalytics();
		debug.TestNotifications();
		debug.IAPTest();
		debug.ShowLeaderboard();
		Frames(1);
		Texture2D image = Field<Texture2D>(debug, "m_testImage");
		Assert.Equal(new[] { ("Twitter", "", image), ("Facebook", "", image), ("Instagram", "", image) }, UM_ShareUtility.Shares);
		Assert.Same(Field<Texture2D>(debug, "testImage"), UM_Camera.Saved.Single());
		Assert.Contains("Event DebugEvent TestAnalytics  -1", GoogleAnalytics.Client.Hits);
		Assert.Contains(("Test Title", "test desc", 10, 0), UM_NotificationController.Scheduled);
		Assert.Contains("Purchase nurse", UM_InAppPurchaseManager.Requests);
		Assert.Contains("ShowLeaderBoardUI top_survivors", UM_GameServiceManager.Requests);

		Texture2D shot = null;
		// capture renders once into an image 512 pixels wide, hands it to ImageReady and turns the
		// screenshot camera off.
		ScreenshotCamera.instance.ImageReady = t => shot = t;
		ScreenshotCamera.instance.capture(Vector3.up * 5, Vector3.zero);
		Frames(1);
		Assert.Equal(512, shot.width);
		Assert.False(ScreenshotCamera.instance.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);

		// AdsManager hears this interstitial's close too and, having no options, throws (see the report).
		debug.InitAdMob();
		// A second InitAdMob and one InitUnityAds still leave one show of each kind after two
		// frames.
		debug.InitAdMob();
		debug.InitUnityAds();
		Frames(2);
		Assert.Equal(1, UM_AdManager.Shows);
		Assert.Single(Advertisement.Shows);
	}

	[Fact]
	public void Analytics_hear_the_run_and_only_errors_go_to_the_crash_log()
	{
		Start();
		Frames(1);
		// StartGame reports the current theme both as a GameEvent hit and as a LevelStart event.
		string theme = GameManager.instance.CurrentTheme().ToString();
		GameManager.instance.StartGame();
		Assert.Contains("Event GameEvent LevelTheme " + theme + " -1", GoogleAnalytics.Client.Hits);
		Assert.Contains("LevelStart " + theme, Fabric.Answers.Answers.Events);
		// Only the error reaches the crash log, with an "Error: " prefix. The plain and warning
		// logs add nothing, so Single passes.
		Debug.Log("plain");
		Debug.LogWarning("warned");
		Debug.LogError("broken");
		Assert.StartsWith("Error: broken | ", Fabric.Crashlytics.Crashlytics.Logs.Single());
	}

	[Fact]
	public void Video_recording_follows_the_settings_and_gets_the_runs_metadata()
	{
		// With both settings on, StartGame starts recording with a facecam session. EndRecording
		// ends the facecam, counts one recording, and sets the translated survivor name and the
		// score in whole seconds, 42 for 42.4.
		PlayerPrefs.SetInt("shareGameplayVideo", 1);
		PlayerPrefs.SetInt("shareVideoWithFacecam", 1);
		Start();
		Frames(1);
		Assert.True(GameData.everyplayInited);
		Assert.True(Everyplay.LowMemoryDevice);
		GameManager game = GameManager.instance;
		game.StartGame();
		Assert.True(Everyplay.IsRecording && Everyplay.FaceCamSession);
		game.duration = 42.4f;
		game.EndRecording();
		Assert.Equal(1, Everyplay.Recordings);
		Assert.False(Everyplay.FaceCamSession);
		Assert.Equal(LanguangeManager.getTranslation("survivor_name"), Everyplay.Metadata["playerName"]);
		Assert.Equal("42", Everyplay.Metadata["playerScore"]);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Season_of_today_brings_its_music_weather_title_tiles_spawns_extras_and_free_character()
	{
		PlayerPrefs.SetInt("TutorialCompleted", 1);
		Scenes.BuildGame();
		SeasonalDate halloween = Main.instance.seasons[0];
		// The season is moved to a single day, today, and custom tiles are forced on before the
		// frames in which Main picks the active season.
		halloween.StartMonth = halloween.EndMonth = DateTime.Now.Month;
		halloween.StartDate = halloween.EndDate = DateTime.Now.Day;
		halloween.customTileChance = 1;
		Frames(3);
		Assert.Same(halloween, Main.instance.activeSeason);
		Assert.Same(halloween.normalBgm.Get(), AudioManager.instance.bgm.clip);
		Assert.True(GameManager.instance.fallParticle.activeSelf);
		Assert.Same(halloween.CustomTitle.Get(), Field<Image>(Main.instance.controlScreen, "gameTitle").sprite);
		Assert.Equal(MapTheme.Forest, Scenes.World.currentTheme);
		// The season adds pumpkins to the world and a witch hat to the runner's skeleton. The
		// vampire shown in character select gets no hat.
		Assert.Contains(GameManager.instance.temp.GetComponentsInChildren<Transform>(), t => t.name == "Pumpkin(Clone)");
		Assert.Contains(Field<List<HumanBaseExtra>>(HumanBase.activeHuman.mainChar.skeleton, "extras"), e => e.name == "WitchHat(Clone)");
		GameManager.instance.StartGame();
		HumanBase.activeHuman.setChase();
		Assert.Same(halloween.panicBgm.Get(), AudioManager.instance.bgm.clip);

		HumanBaseData vampire = Main.instance.GetHumanData("vampire");
		Main.instance.initCharSelect();
		Main.instance.characterSelect.updateCharSelection(vampire);
		Assert.Same(vampire, Main.activeSkin);
		Assert.DoesNotContain(Field<List<HumanBaseExtra>>(Field<Skeleton>(Main.instance.characterSelect, "skeleton"), "extras"), e => e.name == "WitchHat(Clone)");
		Assert.Empty(EngineHost.Errors);
	}
}
