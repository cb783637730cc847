/*
 * Checks the game's rules one at a time. The rules covered are touch handling in GameInput, each
 * powerup's effect and expiry, weighted random character draws, inclusive season date ranges, and
 * timer text. The gift, task and sample-bundle schedules in GameData are covered too, ending with
 * the reminders scheduled on pause. Touch replaces the active touches for the frames that follow,
 * and most tests then step frames and assert on static state or on private fields read by name.
 * The schedule tests call GameData helpers directly without starting a scene.
 */
using System;
using System.Linq;
using Data;
using Game;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
	/// <summary>
	/// Replaces every active touch with one touch at the given point and phase. Its fingerId stays
	/// at the default 0.
	/// </summary>
	static void Touch(float x, float y, TouchPhase phase) => EngineHost.SetTouches(new Touch { position = new Vector2(x, y), phase = phase });

	[Fact]
	public void GameInput_tap_jumps_drag_steers_and_edges_are_ignored()
	{
		EngineHost.BuildScene(() => new GameObject("GameInput").AddComponent<GameInput>());
		// A Began and then an Ended at the same point, one frame each, make a tap. The tap sets
		// both HaveJumped and doubleTap.
		Touch(540, 900, TouchPhase.Began);
		Frames(1);
		Touch(540, 900, TouchPhase.Ended);
		Frames(1);
		EngineHost.SetTouches();
		Assert.True(GameInput.HaveJumped && GameInput.doubleTap);
		// doubleTap lasts only briefly and is gone three frames later. HaveJumped is not cleared
		// this way, so it is reset by hand below.
		Frames(3);
		Assert.False(GameInput.doubleTap);

		GameInput.HaveJumped = false;
		Touch(540, 900, TouchPhase.Began);
		Frames(1);
		Touch(543, 902, TouchPhase.Moved);
		Frames(1);
		Assert.True(GameInput.InputPressed);
		// A move of (3, 2) pixels is reported as is in touchDistance. The direction becomes
		// Vector2.right, the axis of the larger component.
		Assert.Equal(new Vector2(3, 2), GameInput.touchDistance);
		Assert.Equal(Vector2.right, GameInput.direction);
		Touch(540, 1000, TouchPhase.Moved);
		Frames(6);
		Assert.Equal(new Vector2(0, 1), GameInput.direction);
		// After the finger moves 100 pixels up, the direction is straight up. The reported drag
		// settles at (0, 30), not the raw 100.
		Assert.Equal(new Vector2(0, 30), GameInput.touchDistance);
		// A second finger tapping while the first holds still counts as a jump. The steering
		// direction stays unchanged, even though that finger ends 100 pixels from where it began.
		EngineHost.SetTouches(new Touch { position = new Vector2(540, 1000), phase = TouchPhase.Stationary },
			new Touch { position = new Vector2(200, 200), phase = TouchPhase.Began, fingerId = 1 });
		Frames(1);
		EngineHost.SetTouches(new Touch { position = new Vector2(540, 1000), phase = TouchPhase.Stationary },
			new Touch { position = new Vector2(100, 100), phase = TouchPhase.Ended, fingerId = 1 });
		Frames(1);
		Assert.True(GameInput.HaveJumped);
		Assert.Equal(new Vector2(0, 1), GameInput.direction);
		GameInput.HaveJumped = false;
		Touch(540, 1000, TouchPhase.Ended);
		Frames(1);
		Assert.False(GameInput.HaveJumped || GameInput.InputPressed);

		// Gestures that start near either side, at x 29 and at x 1050, neither press, jump nor
		// change the direction set earlier.
		foreach (float x in new[] { 29f, 1050f })
		{
			Touch(x, 900, TouchPhase.Began);
			Frames(1);
			Touch(x, 1100, TouchPhase.Moved);
			Frames(1);
			Touch(x, 1100, TouchPhase.Ended);
			Frames(1);
			Assert.False(GameInput.InputPressed || GameInput.HaveJumped);
		}
		Assert.Equal(new Vector2(0, 1), GameInput.direction);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Each_powerup_works_until_it_expires()
	{
		PlayerPrefs.SetInt("TutorialCompleted", 1);
		Main main = Start();
		Frames(1);
		GameManager.instance.StartGame();
		HumanBase runner = HumanBase.activeHuman;
		Animator anim = runner.GetComponent<Animator>();
		// Applies the powerup of that type from main.allPowerups and checks its duration in
		// seconds: Dash 5, Shield 10, Magnet 15, Slowmo 4.
		void Use(PowerupsType type, float seconds)
		{
			runner.UsePowerups(main.allPowerups.First(p => p.Type == type));
			Assert.Equal(seconds, Field<float>(runner, "powerupDuration"));
		}
		// Cuts the remaining time to 0.01 s so that a single frame ends the powerup instead of
		// waiting out its full duration.
		void Expire()
		{
			Set(runner, "powerupDuration", .01f);
			Frames(1);
			Assert.Null(runner.currentPowerup);
		}
		// Returns the distance moved in one frame. At normal speed this is about 0.3 units, and
		// Dash doubles it to about 0.6.
		float Step()
		{
			Vector3 from = runner.transform.position;
			Frames(1);
			return (runner.transform.position - from).magnitude;
		}

		// 30 frames pass before the baseline step is measured.
		Frames(30);
		Assert.Equal(.3f, Step(), 2);
		Use(PowerupsType.Dash, 5);
		Frames(1);
		Assert.Equal(2, anim.GetFloat("RunAnimSpeed"));
		Assert.Equal(.6f, Step(), 2);
		Expire();
		// The run animation speed is back to 1 a few frames after expiry, so five frames pass
		// before it is checked.
		Frames(5);
		Assert.Equal(1, anim.GetFloat("RunAnimSpeed"));
		Assert.Equal(.3f, Step(), 2);

		Use(PowerupsType.Shield, 10);
		Frames(1);
		Assert.True(GameManager.GodMode);
		Assert.Equal(5500, runner.puppetBehaviour.collisionResistance.value);
		Assert.Equal(999, runner.puppetBehaviour.knockOutDistance);
		Expire();
		Assert.False(GameManager.GodMode);
		Assert.Equal(600, runner.puppetBehaviour.collisionResistance.value);
		Assert.Equal(.5f, runner.puppetBehaviour.knockOutDistance);

		// Within 15 frames of Magnet, the coin 15 units ahead is pulled to within 1 unit of the
		// runner. The coin 25 units to the side stays exactly where it was.
		CoinHandler near = GameManager.instance.dropCoin(runner.transform.position + runner.transform.forward * 15);
		CoinHandler far = GameManager.instance.dropCoin(runner.transform.position + runner.transform.right * 25);
		Vector3 farAt = far.transform.position;
		Use(PowerupsType.Magnet, 15);
		Frames(15);
		Assert.True((near.transform.position - runner.transform.position).magnitude < 1);
		Assert.Equal(farAt, far.transform.position);
		Expire();

		// Slowmo sets Time.timeScale to 0.5, and expiry puts it back to 1.
		Use(PowerupsType.Slowmo, 4);
		Frames(3);
		Assert.Equal(.5f, Time.timeScale);
		Expire();
		Frames(3);
		Assert.Equal(1, Time.timeScale);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Random_characters_come_from_the_rarity_pools_by_weight()
	{
		Main main = Start();
		// Counts the rarity of 3000 draws. Only Common, Rare and Epic may appear, and the accepted
		// bands (2760–2880, 110–190 and 12–50) leave room for random spread.
		var drawn = Enumerable.Range(0, 3000).Select(_ => main.getRandomCharacter().rarity).GroupBy(r => r).ToDictionary(g => g.Key, g => g.Count());
		Assert.Equal(new[] { CharacterRarity.Common, CharacterRarity.Rare, CharacterRarity.Epic }, drawn.Keys.OrderBy(r => r));
		Assert.InRange(drawn[CharacterRarity.Common], 2760, 2880);
		Assert.InRange(drawn[CharacterRarity.Rare], 110, 190);
		Assert.InRange(drawn[CharacterRarity.Epic], 12, 50);

		HumanBaseData nurse = main.GetHumanData("nurse");
		// Over 100 draws with farmer unlocked, getRandomCharacter only has to avoid the character
		// passed in. getUniqueCharacter must also avoid farmer and survivor.
		GameData.unlockedCharsID.Add("farmer");
		for (int i = 0; i < 100; i++)
		{
			Assert.NotEqual("nurse", main.getRandomCharacter(nurse).characterID);
			Assert.DoesNotContain(main.getUniqueCharacter(nurse).characterID, new[] { "nurse", "farmer", "survivor" });
		}
	}

	[Fact]
	public void Season_dates_include_both_ends()
	{
		Main main = Start();
		SeasonalDate christmas = ScriptableObject.CreateInstance<SeasonalDate>();
		christmas.StartDate = 20; christmas.StartMonth = 12; christmas.EndDate = 31; christmas.EndMonth = 12;
		// Calls the private checkSeasonDate by name, always with the year 2024.
		bool In(SeasonalDate season, int month, int day) => (bool)Call(main, "checkSeasonDate", new DateTime(2024, month, day), season);
		SeasonalDate halloween = main.seasons[0];
		// The first season spans 20 October to 2 November, both ends included, across a month
		// boundary. The made-up range runs from 20 to 31 December within one month.
		Assert.True(In(halloween, 10, 20) && In(halloween, 10, 31) && In(halloween, 11, 1) && In(halloween, 11, 2));
		Assert.False(In(halloween, 10, 19) || In(halloween, 11, 3) || In(halloween, 9, 25) || In(halloween, 12, 1));
		Assert.True(In(christmas, 12, 20) && In(christmas, 12, 31));
		Assert.False(In(christmas, 12, 19) || In(christmas, 11, 25));
	}

	[Fact]
	public void Timer_strings_show_the_time_and_the_largest_unit()
	{
		Start();
		// 3725.5 s shows as hours, minutes, seconds and hundredths: 01:02:05:50. Under an hour,
		// 65.25 s shows as 01:05:25. Passing false drops the hundredths, so 59.99 shows as 00:59.
		Assert.Equal("01:02:05:50", Main.getTimerString(3725.5f));
		Assert.Equal("01:05:25", Main.getTimerString(65.25f));
		Assert.Equal("00:59", Main.getTimerString(59.99f, false));
		// getTimerFormatted keeps only the largest whole unit and truncates: 179 s is "2 min" and
		// 59.9 s is "59 s". Under one second it gives an empty string.
		Assert.Equal("1 h", Main.getTimerFormatted(3725));
		Assert.Equal("2 min", Main.getTimerFormatted(179));
		Assert.Equal("59 s", Main.getTimerFormatted(59.9f));
		Assert.Equal("", Main.getTimerFormatted(.5f));
	}

	[Fact]
	public void Gift_waits_and_values_follow_the_gift_count()
	{
		// Index n is numGift. Each entry holds the gift wait in seconds and the inclusive value
		// band for that count; counts 7 and 8 share both.
		float[] waits = { 0, 120, 120, 300, 1800, 3600, 10800, 21600, 21600 };
		int[] low = { 200, 200, 160, 100, 90, 50, 80, 70, 70 }, high = { 219, 219, 179, 149, 109, 69, 99, 119, 119 };
		for (int n = 0; n < waits.Length; n++)
		{
			GameData.numGift = n;
			Assert.Equal(waits[n], GameData.getNextGiftPlayTime());
			// 40 draws for each count, because the value is random within its band.
			for (int i = 0; i < 40; i++) Assert.InRange(GameData.getFreeGiftValue(), low[n], high[n]);
		}
	}

	[Fact]
	public void Task_waits_grow_in_bands_and_the_sample_bundle_comes_every_fifth_play()
	{
		// Refresh counts map to waits that grow in bands: 0–1 give 300 s, 2–4 give 600, 5–7 give
		// 1200, 8–10 give 2400, and 11 and 40 give 7200.
		int[] refreshes = { 0, 1, 2, 4, 5, 7, 8, 10, 11, 40 };
		float[] waits = { 300, 300, 600, 600, 1200, 1200, 2400, 2400, 7200, 7200 };
		Assert.Equal(waits, refreshes.Select(GameData.getTaskWaitRefreshTime));

		bool Bundle(int tries, int mute, int plays)
		{
			GameData.sampleBundleTriesLeft = tries;
			GameData.muteSampleBundle = mute;
			GameData.numPlay = plays;
			return GameData.haveSampleBundle();
		}
		// The bundle comes only on a play count that is a positive multiple of 5, with no tries
		// left and no mute. Plays 0 and 6 fail, as does any try or mute left.
		Assert.True(Bundle(0, 0, 5) && Bundle(0, 0, 10));
		Assert.False(Bundle(0, 0, 0) || Bundle(0, 0, 6) || Bundle(1, 0, 5) || Bundle(0, 1, 5));
	}

	[Fact]
	public void Pause_reminds_of_a_late_gift_still_waiting_and_of_the_next_task()
	{
		Start();
		// The scheduled list is refilled at every pause, so it can come back empty after an
		// earlier pause scheduled something.
		var scheduled = UM_NotificationController.Scheduled;
		void Pause(int gifts, int secondsGone)
		{
			GameData.numGift = gifts;
			GameData.nextGiftDuration = GameData.getNextGiftPlayTime();
			GameData.timeStartToNextGift = DateTime.UtcNow.AddSeconds(-secondsGone);
			EngineHost.SendToAll("OnApplicationPause", true);
		}
		// With four gifts taken, no reminder is set. With five, the 3600 s wait minus the 1000 s
		// already gone gives a reminder in about 2600 s. After 4000 s the gift is already due, so
		// none is set.
		Pause(4, 0);
		Assert.Empty(scheduled);
		Pause(5, 1000);
		Assert.InRange(Assert.Single(scheduled).seconds, 2599, 2600);
		Pause(5, 4000);
		Assert.Empty(scheduled);

		// With no active task and the task clock started 100 s ago, a reminder with id 1 is set
		// for about 200 s, which fits the 300 s first task wait.
		GameTaskManager.Instance.activeTask = null;
		GameData.timeStartTask = DateTime.UtcNow.AddSeconds(-100);
		Pause(0, 0);
		var task = Assert.Single(scheduled);
		Assert.Equal(1, task.id);
		Assert.InRange(task.seconds, 199, 200);
	}
}
