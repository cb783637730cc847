using System.Collections.Generic;
using Data;
using Localization;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	static CharacterSelectButton Button(CharacterSelect select, string id) =>
		Field<List<CharacterSelectButton>>(select, "charButtons").Find(b => b.data.characterID == id);

	[Fact]
	public void J8_character_select_previews_buys_unlocks_and_selects()
	{
		Main main = Start();
		Frames(2);
		CharacterSelect select = main.characterSelect;
		main.initCharSelect();
		Frames(1);
		Skeleton preview = Field<Skeleton>(select, "skeleton");
		Assert.Same(main.defaultCharacter, preview.activeLookData);
		Assert.False(Button(select, "survivor").padlock.activeSelf);
		Assert.True(Button(select, "ninja").padlock.activeSelf);

		Text name = Field<Text>(select, "charNameText"), label = Field<Text>(select, "selectCharText");
		Button(select, "ninja").CharacterSelected();
		Assert.Same(main.GetHumanData("ninja"), preview.activeLookData);
		Assert.Equal("Ninja", name.text);
		Assert.Equal(Field<Color>(select, "rareColor"), name.color);
		Assert.Equal("Buy", label.text);
		select.SelectCharacter();
		Assert.Contains("Purchase ninja", UM_InAppPurchaseManager.Requests);
		Frames(2);
		Assert.False(main.GetHumanData("ninja").Unlocked);
		Assert.Same(main.defaultCharacter, Main.activeSkin);

		Button(select, "twitter_guy").CharacterSelected();
		Assert.True(Field<GameObject>(select, "socialUI").activeSelf);
		Assert.False(label.gameObject.activeSelf);
		Assert.Equal(Field<Color>(select, "legendaryColor"), name.color);
		select.SelectCharacter();
		Assert.True(main.GetHumanData("twitter_guy").Unlocked);
		Assert.Single(EngineHost.OpenedURLs);
		Assert.Equal("Start", label.text);
		select.SelectCharacter();
		Assert.Equal("twitter_guy", PlayerPrefs.GetString("selectedCharacter"));
		Assert.Same(main.GetHumanData("twitter_guy"), Main.selectedSkin);
		Assert.False(select.gameObject.activeSelf);
		Assert.True(main.controlScreen.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void J8_two_hundred_coins_buy_a_random_unlock_shown_by_the_reveal()
	{
		Main main = Start();
		main.setMoney(250);
		main.initCharSelect();
		Frames(1);
		CharUnlockScreen reveal = main.charUnlockScreen;
		Field<Transform>(reveal, "camLocationEnd").position = new Vector3(0, 10, 0);
		Field<Transform>(reveal, "camLocationPreview").position = new Vector3(0, 2, 5);
		main.characterSelect.purchaseGift();
		Assert.Equal(50, GameData.money);
		Assert.True(reveal.gameObject.activeSelf);
		HumanBaseData won = Main.activeSkin;
		Assert.True(won.Unlocked);
		Assert.NotEqual("survivor", won.characterID);
		Assert.Equal(1, PlayerPrefs.GetInt(won.characterID));
		Skeleton body = Field<Skeleton>(reveal, "skeleton");
		Transform cam = GameCamera.instance.transform;
		Seconds(0.75f);
		Assert.InRange(cam.position.y, 3, 7);
		Seconds(1.25f);
		Assert.True(Field<Light>(reveal, "glowLight").range > 0);
		Assert.Equal(30, body.transform.position.y);
		Seconds(1.7f);
		Assert.InRange(body.transform.position.y, -1.1f, 0);
		Assert.True(body.animator.GetCurrentAnimatorStateInfo(0).IsName("GetUpProne"));
		Assert.Null(Main.BackButtonHandler);
		Seconds(3.2f);
		Assert.Equal(new Vector3(0, 2, 5), cam.position);
		EngineHost.KeyUp(KeyCode.Escape);
		Frames(1);
		Assert.True(main.characterSelect.gameObject.activeSelf);
		Assert.Same(won, Field<Skeleton>(main.characterSelect, "skeleton").activeLookData);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Season_promo_frees_a_character_only_in_its_season_and_gifts_are_unique_until_six_unlocks()
	{
		// five drawable characters owned; the default's key is never written
		string[] owned = { "nurse", "farmer", "detective", "ninja", "astronaut" };
		foreach (string id in owned) PlayerPrefs.SetInt(id, 1);
		Main main = Start();
		CharacterSelect select = main.characterSelect;
		main.activeSeason = main.seasons[0];
		main.initCharSelect();
		Button(select, "vampire").CharacterSelected();
		Assert.False(Button(select, "vampire").padlock.activeSelf);
		Assert.Equal("vampire", Main.activeSkin.characterID);
		main.activeSeason = null;
		main.initCharSelect();
		Assert.True(Button(select, "vampire").padlock.activeSelf);
		Assert.Equal("Buy", Field<Text>(select, "selectCharText").text);

		Button(select, "survivor").CharacterSelected();
		main.setMoney(199);
		select.purchaseGift();
		Assert.Equal(199, GameData.money);
		Assert.False(main.charUnlockScreen.gameObject.activeSelf);
		Assert.Equal(5, GameData.unlockedCharsID.Count);
		main.setMoney(400);
		select.purchaseGift();
		string won = Main.activeSkin.characterID;
		Assert.Contains(won, new[] { "mechanic", "chef" });
		Assert.Equal(6, GameData.unlockedCharsID.Count);
		GameData.UnlockCharacter(main.GetHumanData(won == "chef" ? "mechanic" : "chef"));
		main.initCharSelect();
		select.purchaseGift();
		Assert.Equal(0, GameData.money);
		Assert.Contains(GoogleAnalytics.Client.Hits, h => h.StartsWith("Event GameEvent CharUnlockRepeat"));
		Assert.Equal(7, GameData.unlockedCharsID.Count);
	}

	[Fact]
	public void J12_settings_sound_graphics_video_language_credits_and_quit_follow_the_back_key()
	{
		Main main = Start();
		SettingsScreen settings = Scenes.Settings;
		main.InitSettings();
		Frames(1);
		Assert.True(settings.gameObject.activeSelf);
		SoundObject sound = AudioManager.instance.playSfx2D(AudioManager.instance.carEngine, main.transform);
		Frames(1);
		Field<Toggle>(settings, "sfxToggle").isOn = false;
		Field<Toggle>(settings, "bgmToggle").isOn = false;
		Assert.True(sound.source.mute && AudioManager.instance.bgm.mute);
		Assert.True(AudioManager.instance.playSfx2D(AudioManager.instance.carEngine, main.transform).source.mute);
		Field<Toggle>(settings, "graphicToggle").isOn = false;
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Field<Toggle>(settings, "recordVideoToggle").isOn = true;
		Field<Toggle>(settings, "recordQualityToggle").isOn = true;
		Assert.True(GameData.shareGameplayVideo && GameData.shareVideoHiQuality && !Everyplay.LowMemoryDevice);

		settings.toggleLanguange();
		Assert.Equal("Empezar", Object.FindObjectOfType<LocalizedText>().GetComponent<Text>().text);
		Assert.Equal("Español", Field<Text>(settings, "currentLanguangeText").text);

		GameObject credits = Field<PanelAnimatorMovement>(settings, "creditsPanel").gameObject, quit = Field<GameObject>(settings, "quitPromptObject");
		settings.CreditInit();
		Assert.True(credits.activeSelf);
		Back();
		Seconds(1.5f);
		Assert.False(credits.activeSelf);
		settings.SettingsInit();
		Back();
		Assert.Equal(settings.Close, Main.BackButtonHandler);
		Back();
		Seconds(1.5f);
		Assert.False(Field<PanelAnimator>(settings, "mainPanel").gameObject.activeInHierarchy);
		Assert.True(main.controlScreen.gameObject.activeInHierarchy);
		Back();
		Assert.True(quit.activeInHierarchy);
		Back();
		Assert.False(quit.activeSelf);
		main.initGame();
		Back();
		Assert.True(quit.activeInHierarchy);
		settings.QuitPromptConfirm();
		Assert.True(EngineHost.QuitRequested);
		Assert.Empty(EngineHost.Errors);
	}

	static void Back()
	{
		EngineHost.KeyUp(KeyCode.Escape);
		Frames(1);
	}
}
