/*
 * Plays whole runs in the game scene: steering and jumping by touch, the chase and the speed-up,
 * the first-run tutorial, buying powerups with collected coins, and the death that opens the
 * wasted screen. StartRun saves the tutorial as done, starts the scene, waits a frame and presses
 * start. The tutorial test leaves the flag unset so that the teaching sequence plays instead.
 * Touch and Tap feed touches through EngineHost, while coins and zombie hits are sent directly to
 * the runner's collider or body.
 */
using System.Collections.Generic;
using Data;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : GameTest
{
	static void Touch(TouchPhase phase, float x = 540, float y = 900) => EngineHost.SetTouches(new Touch { phase = phase, position = new Vector2(x, y) });

	/// <summary>
	/// Clearing the touches after the Ended frame means the next gesture starts fresh.
	/// </summary>
	static void Tap()
	{
		Touch(TouchPhase.Began);
		Frames(1);
		Touch(TouchPhase.Ended);
		Frames(1);
		EngineHost.SetTouches();
	}

	/// <summary>The game scene with the tutorial done, the runner placed and the start button pressed.</summary>
	GameManager StartRun()
	{
		PlayerPrefs.SetInt("TutorialCompleted", 1);
		Start();
		// One frame passes so StartGame runs after the scene's first update.
		Frames(1);
		GameManager.instance.StartGame();
		return GameManager.instance;
	}

	/// <summary>
	/// The collider on the runner's CharDispatchCollision child; coin triggers are sent against it.
	/// </summary>
	static Collider RunnerCollider => HumanBase.activeHuman.mainChar.GetComponentInChildren<CharDispatchCollision>().GetComponent<Collider>();

	[Fact]
	public void Run_steers_jumps_is_chased_and_speeds_up()
	{
		GameManager game = StartRun();
		ControlScreen hud = Main.instance.controlScreen;
		HumanBase runner = HumanBase.activeHuman;
		Assert.Equal(9, Field<List<FixedTile>>(Scenes.World, "tiles").Count);
		Assert.Equal(Vector2.zero, Scenes.World.getCurrentTile().topLeft);
		Assert.Equal(new Vector3(35, 0, 35), runner.transform.position);

		Touch(TouchPhase.Began);
		Frames(1);
		// Dragging 200 pixels up turns the runner to face +z and carries it past z 35.5 within 10
		// frames.
		Touch(TouchPhase.Moved, 540, 1100);
		Frames(10);
		EngineHost.SetTouches();
		Assert.True(runner.transform.forward.z > .99f);
		Assert.True(runner.transform.position.z > 35.5f);

		// Up to 90 frames are allowed for the chase to begin. Once it does, the music switches to
		// the panic track.
		for (int i = 0; i < 90 && !runner.isChased; i++) Frames(1);
		Assert.True(runner.isChased);
		Assert.Equal(AudioManager.instance.gameMusicPanic, AudioManager.instance.bgm.clip);
		Tap();
		Frames(2);
		Assert.True(runner.GetComponent<Animator>().GetTrigger("JumpTrig"));
		Assert.True(runner.transform.position.y > .5f);

		Frames(20);
		// The HUD shows whole seconds and hundredths in two texts. Joined back into seconds, they
		// may trail game.duration by at most 0.05.
		float shown = float.Parse(Field<Text>(hud, "secondText").text) + float.Parse(Field<Text>(hud, "milliSecondText").text) / 100;
		Assert.InRange(game.duration - shown, 0, .05f);
		// The danger bar fills as duration / 140, so for example 14 s of run shows 0.1.
		Assert.Equal(game.duration / 140, Field<Image>(hud, "dangerMeterBar").fillAmount, 5);
		Assert.True(Field<PanelAnimator>(hud, "dangerBarAnim").gameObject.activeSelf);

		// Setting speedUpTimer to 19.99 makes one frame enough for the first speed-up. It raises
		// speedUpCount to 1, shows the first level text and skull, and lifts the music pitch to
		// 1.01.
		Set(game, "speedUpTimer", 19.99f);
		Frames(1);
		Assert.Equal(1, game.speedUpCount);
		Assert.Equal("Zombies are warming up!", Field<Text>(hud, "levelText").text);
		Assert.True(Field<PanelAnimator>(hud, "levelUpPanel").gameObject.activeSelf);
		Assert.Equal("skull1", Field<Image>(hud, "skullImage").sprite.name);
		Assert.Equal(1.01f, AudioManager.instance.bgm.pitch, 5);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void First_run_teaches_turning_and_jumping_then_starts_the_timer()
	{
		PlayerPrefs.SetInt("money", 50);
		Start();
		Frames(1);
		ControlScreen hud = Main.instance.controlScreen;
		GameObject Screen(string name) => Field<GameObject>(hud, name);
		GameManager.instance.StartGame();
		Seconds(1);
		Assert.True(Screen("turnTutorialScreen").activeSelf);
		// Holding a touch for about 2 s ends the turn lesson. The turn-complete screen follows 2.6
		// s later, and the jump lesson after 7 s more; the jump lesson stays up until a tap.
		Touch(TouchPhase.Began);
		Frames(1);
		Touch(TouchPhase.Stationary);
		Seconds(2.1f);
		EngineHost.SetTouches();
		Assert.False(Screen("turnTutorialScreen").activeSelf);
		Seconds(2.6f);
		Assert.True(Screen("turnCompleteTutorialScreen").activeSelf);
		Seconds(7);
		Assert.True(Screen("jumpTutorialScreen").activeSelf);
		Seconds(2);
		Assert.True(Screen("jumpTutorialScreen").activeSelf);
		Tap();
		Seconds(1.2f);
		Assert.False(Screen("jumpTutorialScreen").activeSelf);
		Assert.True(Screen("tutorialCompletedScreen").activeSelf);
		// tutorialCompleted is set only after the completion screen has been up for a few seconds.
		// It is saved only when the run ends: 0 before the fall, 1 after it.
		Assert.False(GameData.tutorialCompleted);
		Seconds(5);
		Assert.True(GameData.tutorialCompleted);
		Assert.True(Field<PanelAnimatorMovement>(hud, "timerPanelAnim").gameObject.activeSelf);
		Assert.True(Field<PanelAnimator>(hud, "dangerBarAnim").gameObject.activeSelf);
		Assert.True(Field<PanelAnimatorMovement>(hud, "powerupPanel").isShow);
		Assert.Equal(0, PlayerPrefs.GetInt("TutorialCompleted"));

		// Dropping the camera lock point to y -6 ends the run as a fall and opens the wasted
		// screen.
		HumanBase.activeHuman.cameraLockPuppet.position = new Vector3(0, -6, 0);
		Frames(1);
		Assert.True(Main.instance.wastedScreen.gameObject.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompleted"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Coins_pay_for_a_shuffled_powerup_and_its_expiry_offers_the_next()
	{
		PlayerPrefs.SetInt("money", 100);
		StartRun();
		ControlScreen hud = Main.instance.controlScreen;
		HumanBase runner = HumanBase.activeHuman;
		PanelAnimatorMovement offer = Field<PanelAnimatorMovement>(hud, "powerupPanel");
		Assert.True(offer.isShow);
		// This first UsePowerups comes before an offer is ready, so it takes no coins.
		hud.UsePowerups();
		Assert.Equal(100, GameData.money);

		CoinHandler coin = Object.FindObjectOfType<CoinHandler>();
		// The same coin is triggered twice but pays only once: money rises by 1, coinEarned is 1,
		// and the active task counts 1 of 30.
		EngineHost.Trigger(coin.gameObject, RunnerCollider);
		EngineHost.Trigger(coin.gameObject, RunnerCollider);
		Frames(1);
		Assert.True(coin == null);
		Assert.Equal(101, GameData.money);
		Assert.Equal(1, GameManager.instance.coinEarned);
		Assert.Equal(1 / 30f, GameTaskManager.Instance.activeTask.Progress());

		// After 3.6 s an offered powerup has been picked and its translated title shown. Buying it
		// costs 50 coins, which takes 101 down to 51.
		Seconds(3.6f);
		PowerupData picked = Field<PowerupData>(hud, "currentPowerupData");
		Assert.Equal(Localization.LanguangeManager.getTranslation(picked.descLocale), Field<Text>(hud, "powerUpTitleText").text);
		hud.UsePowerups();
		Assert.Equal(51, GameData.money);
		Assert.Same(picked, runner.currentPowerup);
		Assert.False(offer.isShow);

		// Expiry shows the offer again, but the offer is not ready to trigger at once.
		Set(runner, "powerupDuration", .01f);
		Frames(1);
		Assert.Null(runner.currentPowerup);
		Assert.True(offer.isShow);
		Assert.False(Field<bool>(hud, "powerupReadyToTrigger"));
		Assert.Empty(EngineHost.Errors);
	}

	[Theory]
	[InlineData(4, 1, 70, "01:10:00")]
	[InlineData(0, 3, 50, "01:01:50")]
	public void A_fallen_runner_hit_by_a_zombie_dies_and_the_wasted_screen_leads_on(int plays, int unlocked, float best, string bestShown)
	{
		PlayerPrefs.SetInt("numPlay", plays);
		PlayerPrefs.SetInt("shareGameplayVideo", 1);
		PlayerPrefs.SetFloat("bestTimer", best);
		// Saves the first `unlocked` ids of the three as unlocked.
		foreach (string id in new[] { "survivor", "nurse", "farmer" }[..unlocked]) PlayerPrefs.SetInt(id, 1);
		GameManager game = StartRun();
		HumanBase runner = HumanBase.activeHuman;
		Assert.True(Everyplay.IsRecording);
		CanvasGroup joystick = Field<CanvasGroup>(Main.instance.controlScreen, "joystickCanvas");
		// With zero display time, the joystick is hidden within a few frames; the next run shows
		// it again.
		Set(Main.instance.controlScreen, "showJoystickDuration", 0f);
		Frames(8);
		Assert.False(joystick.gameObject.activeSelf);
		game.duration = 61.5f;
		game.coinEarned = 7;
		GameObject body = runner.mainChar.GetComponentInChildren<CharDispatchCollision>().gameObject;
		Collider zombie = game.enemies[0].GetComponentInChildren<Collider>();
		// While the runner stands, a hit of (5, 0, 0) does not kill. Once the Falling state is
		// entered, a hit of (3, 0, 0) still does not, but a hit of (5, 0, 0) does.
		EngineHost.Collide(body, new Collision(zombie, new Vector3(5, 0, 0)));
		EngineHost.EnterState(runner.GetComponent<Animator>(), "Falling");
		EngineHost.Collide(body, new Collision(zombie, new Vector3(3, 0, 0)));
		Assert.False(runner.wasted);
		EngineHost.Collide(body, new Collision(zombie, new Vector3(5, 0, 0)));
		Assert.True(runner.wasted);
		Frames(1);

		WastedScreen wasted = Main.instance.wastedScreen;
		Assert.True(wasted.gameObject.activeSelf);
		// 61.5 s shows as 01:01:50. The leaderboard gets 61000, the whole seconds in milliseconds.
		Assert.Equal("01:01:50", Field<Text>(wasted, "timeText").text);
		Assert.Equal(bestShown, Field<Text>(wasted, "bestTimeText").text);
		Assert.Equal("7", Field<Text>(wasted, "coinText").text);
		Assert.Equal(plays + 1, PlayerPrefs.GetInt("numPlay"));
		Assert.Equal(Mathf.Max(best, 61.5f), PlayerPrefs.GetFloat("bestTimer"));
		Assert.Equal(("top_survivors", 61000L), Assert.Single(UM_GameServiceManager.Scores));
		Assert.False(Everyplay.IsRecording);
		Assert.Equal(1, Everyplay.Recordings);

		wasted.Continue();
		Frames(1);
		// Four plays become five at this death, so Continue opens the bundle offer instead of the
		// HUD. The rate prompt shows only in the case with all three characters unlocked.
		Assert.Equal(plays == 4, Scenes.Bundle.gameObject.activeSelf);
		Assert.Equal(plays != 4, Main.instance.controlScreen.gameObject.activeSelf);
		Assert.Equal(unlocked == 3 ? 1 : 0, MobileNativeRateUs.Shown.Count);
		if (plays != 4)
		{
			game.StartGame();
			Frames(1);
			Assert.True(joystick.gameObject.activeSelf);
		}
		Assert.Empty(EngineHost.Errors);
	}
}
