/*
 * Drives the task system through the test host: prefs are set before Start, frames are stepped so
 * components update, and events come either from triggered colliders or from direct
 * CustomEventTrigger calls. The tests cover a task's payout and the completed state that Restart
 * keeps, when and which next task appears, and the scene built for the firework task.
 */
using System;
using System.Linq;
using Data;
using Game;
using Helpers;
using Map;
using UnityEngine;
using Xunit;

public class TaskTests : GameTest
{
	[Fact]
	public void Task_counts_its_events_in_a_run_pays_when_done_then_waits_with_a_reminder_across_a_reload()
	{
		PlayerPrefs.SetInt("TutorialCompleted", 1);
		Start();
		// One frame lets the manager choose its task; with the tutorial marked done, tasks[0]
		// becomes active.
		Frames(1);
		GameTaskManager tasks = GameTaskManager.Instance;
		TaskBase coins = tasks.activeTask;
		Assert.Same(tasks.tasks[0], coins);
		GameManager game = GameManager.instance;
		game.StartGame();
		HumanBase runner = HumanBase.activeHuman;
		runner.setChase();
		for (int i = 0; i < 30; i++)
			EngineHost.Trigger(game.dropCoin(runner.transform.position).gameObject, runner.GetComponent<CharacterController>());
		// Thirty pickups reach the goal, yet activeTask only clears, and the star is only paid,
		// after the next frame.
		Assert.Same(coins, tasks.activeTask);
		Frames(1);
		Assert.Null(tasks.activeTask);
		Assert.True(coins.HaveCompleted);
		Assert.Equal(1, game.starGained);
		// Money is the 30 picked coins plus CoinPerStar for the one star.
		Assert.Equal(30 + GameSettings.CoinPerStar, GameData.money);
		Assert.Contains(tasks.GetComponentsInChildren<SoundObject>(), s => s.clip == AudioManager.instance.taskCompleted);
		EngineHost.SendToAll("OnApplicationPause", true);
		var reminder = UM_NotificationController.Scheduled.Single();
		// Pausing schedules exactly one reminder about 300 seconds out; the range down to 299
		// allows for time passing during the test.
		Assert.InRange(reminder.seconds, 299, 300);
		Assert.Equal(GameSettings.TaskNotificationID, reminder.id);
		Assert.Empty(EngineHost.Errors);

		// After Restart the stored state must come back: no active task, the refresh counter at 1
		// and a nonzero completion time.
		Restart();
		Assert.Null(GameTaskManager.Instance.activeTask);
		Assert.Equal(1, Field<int>(GameTaskManager.Instance, "numTaskRefresh"));
		Assert.NotEqual(0, GameTaskManager.Instance.tasks[0].LastCompleted);
	}

	[Fact]
	public void Next_task_comes_in_turn_once_the_wait_is_over_and_counts_only_its_events_in_a_run()
	{
		PlayerPrefs.SetInt("numTaskRefresh", 9);
		PlayerPrefs.SetInt("activeTask", -1);
		Start();
		Frames(1);
		GameTaskManager tasks = GameTaskManager.Instance;
		Assert.Null(tasks.activeTask);
		// With nine refreshes stored and no active task, 2399 seconds of waiting is one short; at
		// 2400 the next task appears, tasks[9 % 8], which is index 1.
		GameData.timeStartTask = DateTime.UtcNow.AddSeconds(-2399);
		tasks.SwitchToIngame(false);
		Assert.Null(tasks.activeTask);
		GameData.timeStartTask = DateTime.UtcNow.AddSeconds(-2400);
		tasks.SwitchToIngame(false);
		TaskBase paper = tasks.activeTask;
		Assert.Same(tasks.tasks[9 % 8], paper);
		tasks.CustomEventTrigger(TaskEvent.TaskObjectPick, SpawnItem.ToiletPaper);
		// A pick made before StartGame is not counted.
		Assert.Equal(0, paper.Progress());
		GameManager.instance.StartGame();
		GameSettings.disableTask = true;
		tasks.CustomEventTrigger(TaskEvent.TaskObjectPick, SpawnItem.ToiletPaper);
		GameSettings.disableTask = false;
		// After the pick made while disableTask was set, a wrong item and a wrong event are also
		// ignored, so only the next matching pick counts, giving 1/3.
		tasks.CustomEventTrigger(TaskEvent.TaskObjectPick, SpawnItem.WaterBottle);
		tasks.CustomEventTrigger(TaskEvent.TaskObjectKnockdown, SpawnItem.ToiletPaper);
		Assert.Equal(0, paper.Progress());
		tasks.CustomEventTrigger(TaskEvent.TaskObjectPick, SpawnItem.ToiletPaper);
		Assert.Equal(1f / 3, paper.Progress());
	}

	[Fact]
	public void Firework_task_puts_fireworks_on_the_task_points_and_makes_the_run_a_night_run()
	{
		PlayerPrefs.SetInt("TutorialCompleted", 1);
		PlayerPrefs.SetInt("activeTask", 3);
		Scenes.BuildGame();
		Main.instance.seasons = new SeasonalDate[0];
		Frames(3);
		Transform[] points = GameManager.instance.temp.GetComponentsInChildren<Transform>().Where(t => t.name == "TaskObject").ToArray();
		Assert.NotEmpty(points);
		Assert.All(points, p => Assert.NotNull(p.GetComponentInChildren<FireworkHandler>()));
		Assert.Equal(.3f, Field<Light>(GameManager.instance, "sun").intensity);
		Assert.Empty(EngineHost.Errors);
	}
}
