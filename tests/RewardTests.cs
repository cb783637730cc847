/*
 * Drives the free gift and the sample bundle through the running game scene, stepping time with
 * Frames and Seconds and reading private state by field name with Field. Played saves the tutorial
 * as completed before Start, which lets the gift popup show on the first frame. The first test
 * follows a free gift from the popup, through the chest cutscene, to an ad that doubles it. The
 * second checks when the popup may open. The third follows a sample bundle skin through its five
 * runs.
 */
using System;
using Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RewardTests : GameTest
{
	Main Played()
	{
		// Must be saved before Start. With the flag unset, the popup stays hidden at start, as the
		// second test's first check shows.
		PlayerPrefs.SetInt("TutorialCompleted", 1);
		return Start();
	}

	[Fact]
	public void J9_free_gift_cutscene_opens_a_chest_once_and_an_ad_doubles_it()
	{
		Main main = Played();
		Assert.True(main.giftPopupScreen.gameObject.activeSelf);
		CashOpeningScreen screen = Scenes.CashOpening;
		main.giftPopupScreen.AcceptGiftConfirm();
		Frames(2);
		int gift = Field<int>(screen, "freeGiftValue");
		// With no gifts taken yet, the value falls in 200–219, which is the band for gift count 0
		// in Gift_waits_and_values_follow_the_gift_count.
		Assert.InRange(gift, 200, 219);
		Assert.True(screen.gameObject.activeSelf);
		Assert.Null(Main.BackButtonHandler);
		// 4.5 seconds lets the door and camera cutscene finish, so the screen is left waiting for
		// a chest pick with every chest button shown.
		Seconds(4.5f);
		Assert.Equal(AnimationState.WaitForInput, Field<AnimationState>(screen, "state"));
		Assert.InRange(Field<Transform>(screen, "doorTransform").eulerAngles.y, 80, 90);
		Assert.Equal(Field<Transform>(screen, "lookChestsTransform").position, GameCamera.instance.transform.position);
		Assert.All(Field<PanelAnimatorMovement[]>(screen, "selectChestButtons"), b => Assert.True(b.gameObject.activeSelf));

		// The second OpenChest call has no effect: only chest 1 opens, and money equals one gift,
		// not two.
		screen.OpenChest(Scenes.Chests[1]);
		screen.OpenChest(Scenes.Chests[0]);
		Assert.Equal(gift, GameData.money);
		Assert.True(Scenes.Chests[1].GetBool("Open"));
		Assert.False(Scenes.Chests[0].GetBool("Open"));
		Assert.Equal(1, PlayerPrefs.GetInt("numGift"));
		// Taking the gift moves numGift to 1, whose wait is 120 seconds, and restarts the gift
		// clock at the current time.
		Assert.Equal(120, GameData.nextGiftDuration);
		Assert.True(DateTime.UtcNow - GameData.timeStartToNextGift < TimeSpan.FromSeconds(5));
		GameObject doubler = Field<PanelAnimator>(screen, "doubleCoinButton").gameObject;
		Assert.True(doubler.activeSelf);
		screen.DoubleChestCoins();
		Seconds(1.5f);
		Assert.Equal(2 * gift, GameData.money);
		Assert.Equal(" " + 2 * gift, Field<Text>(screen, "coinEarnedText").text);
		Assert.Equal(2 * gift, PlayerPrefs.GetInt("money"));
		Assert.False(doubler.activeSelf);

		screen.SetupPreviousScreen();
		Assert.False(screen.gameObject.activeSelf);
		Assert.True(main.controlScreen.gameObject.activeSelf);
		Assert.False(main.giftPopupScreen.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Gift_popup_waits_for_the_tutorial_and_the_gift_clock()
	{
		Main main = Start();
		Assert.False(main.giftPopupScreen.gameObject.activeSelf);
		GameData.tutorialCompleted = true;
		GameData.numGift = 3;
		GameData.nextGiftDuration = GameData.getNextGiftPlayTime();
		GameData.timeStartToNextGift = DateTime.UtcNow.AddSeconds(-298);
		main.giftPopupScreen.CheckGiftPopup();
		Assert.False(main.giftPopupScreen.gameObject.activeSelf);
		GameData.timeStartToNextGift = DateTime.UtcNow.AddSeconds(-301);
		main.giftPopupScreen.CheckGiftPopup();
		Assert.True(main.giftPopupScreen.gameObject.activeSelf);
		main.giftPopupScreen.TriggerCashOpening();
		Assert.InRange(Field<int>(Scenes.CashOpening, "freeGiftValue"), 100, 149);
	}

	[Fact]
	public void J10_sample_bundle_is_offered_every_fifth_play_and_lasts_five_runs()
	{
		PlayerPrefs.SetInt("numPlay", 4);
		Main main = Played();
		// Each initWasted followed by Continue ends one run. With numPlay saved as 4, this first
		// end reaches the fifth play, so the bundle offer appears.
		main.initWasted();
		main.wastedScreen.Continue();
		Assert.True(Scenes.Bundle.gameObject.activeSelf);
		Scenes.Bundle.pickChar2();
		HumanBaseData sample = Main.sampleBundleSkin;
		Assert.False(sample.Unlocked);
		for (int run = 1; run <= 5; run++)
		{
			Frames(1);
			Assert.Same(sample, UnityEngine.Object.FindObjectOfType<CharacterMain>().skeleton.activeLookData);
			main.initWasted();
			main.wastedScreen.Continue();
			// The sample id stays saved for runs 1 to 4 and is cleared after the fifth. After that
			// the default character is active again and sampleBundleSkin is null.
			Assert.Equal(run < 5 ? sample.characterID : "", PlayerPrefs.GetString("sampleBundleCharacter"));
		}
		Assert.Same(main.defaultCharacter, Main.activeSkin);
		Assert.Null(Main.sampleBundleSkin);
		Assert.Empty(EngineHost.Errors);
	}
}
