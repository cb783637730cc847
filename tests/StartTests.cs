/*
 * Checks start-up: the preloader handing over to the game scene, which skin becomes active, and
 * whether saved settings survive a restart. Start and Restart bring Main up from PlayerPrefs, so
 * each test writes PlayerPrefs first, or saves through GameData before restarting.
 */
using System;
using Data;
using Game;
using Localization;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void Preloader_loads_the_game_scene_and_Main_starts()
	{
		Scenes.Start();
		// 8 seconds lets the preloader load the game scene and go away.
		Seconds(8);
		Assert.False(Scenes.Preloader);
		Assert.NotNull(Main.activeSkin);
		Assert.Equal("English", LanguangeManager.ActiveLanguange.languange);
		Assert.True(Main.instance.controlScreen.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>
	/// A saved sample bundle wins over the selection once the tutorial is done. While the tutorial
	/// is still to play, a selected nurse is swapped for survivor but detective stays, and only
	/// detective adds the grayscale camera filter.
	/// </summary>
	[Theory]
	[InlineData(1, "ninja", "nurse", "ninja")]
	[InlineData(0, "", "nurse", "survivor")]
	[InlineData(0, "", "detective", "detective")]
	public void The_active_skin_is_the_sample_bundle_else_the_selection_and_the_tutorial_swaps_rolls_and_kendo_and_its_camera_effect_shows(int tutorial, string bundle, string selected, string active)
	{
		PlayerPrefs.SetInt("TutorialCompleted", tutorial);
		PlayerPrefs.SetString("sampleBundleCharacter", bundle);
		PlayerPrefs.SetString("selectedCharacter", selected);
		Start();
		Assert.Equal(active, Main.activeSkin.characterID);
		Assert.Equal(selected, Main.selectedSkin.characterID);
		Frames(1);
		Assert.Equal(active == "detective", GameCamera.instance.GetComponent<CameraFilterPack_Color_GrayScale>() != null);
	}

	[Fact]
	public void What_the_game_saves_is_what_the_next_start_loads()
	{
		Main main = Start();
		GameData.UnlockCharacter(main.GetHumanData("nurse"));
		main = Restart();
		Assert.True(main.GetHumanData("nurse").Unlocked);

		GameData.tutorialCompleted = GameData.sfxMute = GameData.shareGameplayVideo = true;
		GameData.bestGraphics = false;
		GameData.money = 321;
		GameData.numGift = 5;
		GameData.timeStartToNextGift = DateTime.UtcNow.AddSeconds(-100);
		Main.selectedSkin = main.GetHumanData("farmer");
		Main.sampleBundleSkin = main.GetHumanData("ninja");
		GameData.sampleBundleTriesLeft = 3;
		GameTaskManager.Instance.activeTask = GameTaskManager.Instance.tasks[2];
		LanguangeManager.instance.ToggleLanguange();
		// Captured before saving so the restart can be compared against them; both times must come
		// back unchanged.
		DateTime first = GameData.firstTimeStart, gift = GameData.timeStartToNextGift;
		GameData.saveData();

		main = Restart();
		Assert.True(GameData.tutorialCompleted && GameData.sfxMute && GameData.shareGameplayVideo && !GameData.bestGraphics);
		Assert.Equal(321, GameData.money);
		Assert.Equal("321", Field<UnityEngine.UI.Text>(main, "moneyText").text);
		// nextGiftDuration was never set here, so its 3600 comes from numGift 5 at load.
		Assert.Equal(3600, GameData.nextGiftDuration);
		Assert.Equal(first, GameData.firstTimeStart);
		Assert.Equal(gift, GameData.timeStartToNextGift);
		Assert.Equal(new[] { "nurse" }, GameData.unlockedCharsID);
		Assert.Equal("farmer", Main.selectedSkin.characterID);
		// With tries left on the ninja sample bundle, ninja is active over the farmer selection.
		Assert.Equal("ninja", Main.activeSkin.characterID);
		Assert.Equal(3, GameData.sampleBundleTriesLeft);
		Assert.Same(GameTaskManager.Instance.tasks[2], GameTaskManager.Instance.activeTask);
		Assert.Equal("Español", LanguangeManager.ActiveLanguange.languange);

		// Two pauses in a row still leave one notification: the gift reminder, due in 3600 s minus
		// the 100 s already gone.
		EngineHost.SendToAll("OnApplicationPause", true);
		EngineHost.SendToAll("OnApplicationPause", true);
		Assert.InRange(Assert.Single(UM_NotificationController.Scheduled).seconds, 3490, 3500);
		Assert.Empty(EngineHost.Errors);
	}
}
