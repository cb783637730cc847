/*
 * Exercises world hazards and task items in a built game scene; each test starts a run through Run
 * and places objects relative to the runner. Time moves with Frames and Seconds, collisions and
 * triggers are injected through EngineHost, and results are read from public state, from private
 * fields through Field, and from objects left under game.temp. Every test ends by checking that
 * the host logged no errors.
 */
using System.Linq;
using Data;
using Enemy;
using Game;
using Localization;
using Map;
using Particle;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : GameTest
{
	GameManager game;
	HumanBase runner;

	/// <summary>
	/// Builds the scene with the tutorial marked done and the given stored task, clears seasonal
	/// dates and starts the run; the frames before and after StartGame let components set up before
	/// runner is read.
	/// </summary>
	void Run(int task = 0)
	{
		PlayerPrefs.SetInt("TutorialCompleted", 1);
		PlayerPrefs.SetInt("activeTask", task);
		Scenes.BuildGame();
		Main.instance.seasons = new SeasonalDate[0];
		Frames(2);
		game = GameManager.instance;
		game.StartGame();
		Frames(1);
		runner = HumanBase.activeHuman;
	}

	/// <summary>
	/// A point d units in front of the runner along the input heading, e.g. Ahead(3) is three units
	/// ahead.
	/// </summary>
	Vector3 Ahead(float d) => runner.transform.position + GameInput.targetRotation * Vector3.forward * d;

	/// <summary>
	/// Searches only direct children of t, unlike GetComponentsInChildren, so deeper objects under
	/// game.temp are not counted.
	/// </summary>
	T[] Under<T>(Transform t) => Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).GetComponent<T>()).Where(c => c != null).ToArray();

	[Fact]
	public void Mine_explodes_and_knocks_over_the_puppets_near_it()
	{
		Run();
		// Starting at 9 makes this step the tenth, which must unlock bemine.
		GameData.mineStepped = 9;
		Mine mine = (Mine)Object.Instantiate(game.sourceMine, Ahead(1), Quaternion.identity);
		// The zombie 3 units ahead is within the blast and the one at 30 is not.
		EnemyBase near = game.addZombie(Ahead(3), game.getEnemydata()).enemyBase, far = game.addZombie(Ahead(30), game.getEnemydata()).enemyBase;
		Frames(1);
		EngineHost.Collide(runner.puppet.GetComponentInChildren<CharDispatchCollision>().gameObject, new Collision(mine.GetComponent<Collider>(), Vector3.zero));
		Assert.True(mine.IsExploded);
		Assert.Equal(1, runner.fallBehaviour.Activations);
		Assert.Equal(1, near.fallBehaviour.Activations);
		Assert.Equal(0, far.fallBehaviour.Activations);
		Assert.Equal(10, GameData.mineStepped);
		Assert.Contains("bemine", UM_GameServiceManager.Achievements);
		Frames(1);
		Assert.True(mine == null);
		Assert.Single(game.temp.GetComponentsInChildren<ParticleRemover>(), p => p.name == "Explosion(Clone)");
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Vehicle_charges_honks_explodes_when_its_engine_clip_ends_and_drops_zombies()
	{
		Run();
		// A one-second engine clip makes the car explode by 1.1 seconds.
		AudioManager.instance.carEngine.length = 1;
		game.spawnVehicles = true;
		GameManager.maxEnemy = 30;
		Frames(1);
		ExplodingVehicles car = Under<ExplodingVehicles>(game.temp).Single();
		Vector3 from = car.transform.position;
		// The car appears 40 units from the runner, to the nearest unit, and honks.
		Assert.Equal(40, Vector3.Distance(from, runner.transform.position), 0);
		Assert.Contains(Under<SoundObject>(car.transform), s => s.clip == AudioManager.instance.carHorn);
		Seconds(1.1f);
		Assert.True(Vector3.Distance(car.transform.position, runner.transform.position) < Vector3.Distance(from, runner.transform.position));
		Assert.False(Field<bool>(car, "alive"));
		Assert.Contains(Under<ParticleRemover>(game.temp), p => p.name == "Explosion(Clone)");
		Seconds(1);
		// A second after the blast three zombies have fallen once each.
		Assert.Equal(3, game.enemies.Count(e => e.fallBehaviour.Activations == 1));

		// A car placed directly, not spawned, stays alive.
		ExplodingVehicles parked = Object.Instantiate(game.currentExplodingVehicle[0], Ahead(100), GameInput.targetRotation);
		Frames(2);
		Assert.True(Field<bool>(parked, "alive"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Vehicle_armour_is_used_up_only_by_hits_on_things_without_a_rigidbody()
	{
		Run();
		game.spawnVehicles = true;
		Frames(2);
		ExplodingVehicles car = Under<ExplodingVehicles>(game.temp).Single();
		EnemyBase zombie = game.enemies[0];
		Collider body = zombie.GetComponent<CharacterController>(), limb = zombie.puppet.GetComponentInChildren<Rigidbody>().GetComponent<Collider>();
		// Two hits on the rigidbody-less CharacterController use up the armour; the faster hit on
		// a rigidbody limb between them does not count.
		EngineHost.Collide(car.gameObject, new Collision(body, new Vector3(6, 0, 0)));
		EngineHost.Collide(car.gameObject, new Collision(limb, new Vector3(30, 0, 0)));
		Assert.True(Field<bool>(car, "alive"));
		EngineHost.Collide(car.gameObject, new Collision(body, new Vector3(0, 0, 6)));
		Assert.False(Field<bool>(car, "alive"));
		Assert.Equal(12, car.gameObject.layer);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Helicopter_comes_at_step_1_and_drops_three_zombies()
	{
		Run();
		runner.setChase();
		// Pushing speedUpTimer to 20 makes the first speed-up step happen on the next frame, which
		// brings the helicopter.
		Set(game, "speedUpTimer", 20f);
		Frames(1);
		Assert.Equal(1, game.speedUpCount);
		DropHeli heli = Under<DropHeli>(game.temp).Single();
		GameManager.maxEnemy = 30;
		var known = new System.Collections.Generic.HashSet<EnemyBase>(game.enemies);
		int dropped = 0;
		for (int i = 0; i < 90; i++)
		{
			Frames(1);
			// known.Add runs first, so each new enemy is recorded on first sight and counts only
			// if it is then at the helicopter's position; over 90 frames exactly three must.
			dropped += game.enemies.Count(e => known.Add(e) && e.transform.position == heli.transform.position);
		}
		Assert.Equal(3, dropped);
		Assert.True(Field<bool>(heli, "flyOff"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Missile_launcher_near_the_runner_fires_and_knocks_it_over()
	{
		Run();
		MissileLauncher launcher = (MissileLauncher)Object.Instantiate(game.sourceMissile, Ahead(10), Quaternion.identity);
		// In 1.7 seconds the launcher 10 units ahead fires, disables itself and knocks the runner
		// over once.
		Seconds(1.7f);
		Assert.False(launcher.enabled);
		Assert.Equal(1, runner.fallBehaviour.Activations);
		Assert.Contains(Under<ParticleRemover>(game.temp), p => p.name == "Explosion(Clone)");
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Trapped_survivors_are_freed_follow_in_a_chain_drop_coins_and_count_rescues()
	{
		Run();
		GameData.SaveSurvivorTaskTutorial = false;
		// Two rescues take the count from 3 to 5, which must unlock rescue1.
		GameData.numSurvivorSaved = 3;
		TrappedSurvivor a = (TrappedSurvivor)Object.Instantiate(game.sourceTrappedSurvivor, Ahead(3), Quaternion.identity),
			b = (TrappedSurvivor)Object.Instantiate(game.sourceTrappedSurvivor, Ahead(6), Quaternion.identity);
		Frames(3);
		Assert.True(a == null && b == null);
		// Followers form a chain: the first follows the runner, the second follows the first.
		CharacterTrapped first = runner.survivorsFollow[0], second = runner.survivorsFollow[1];
		Assert.Same(runner.transform, first.followTarget);
		Assert.Same(first.transform, second.followTarget);
		Seconds(2);
		Assert.Equal(5, GameData.numSurvivorSaved);
		Assert.Contains("rescue1", UM_GameServiceManager.Achievements);
		Assert.Equal(8, Under<CoinHandler>(game.temp).Length);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Firework_launches_when_the_runner_comes_near_and_bursts()
	{
		Run();
		GameObject rocket = (GameObject)Object.Instantiate(game.sourceFirework, Ahead(8), Quaternion.identity);
		Frames(2);
		// Two frames in, the rocket 8 units ahead has not launched; a second later its tail is on,
		// and 1.6 seconds after that it is gone, leaving one spark effect.
		Assert.False(Field<bool>(rocket.GetComponent<FireworkHandler>(), "launched"));
		Seconds(1);
		Assert.True(Field<ParticleSystem>(rocket.GetComponent<FireworkHandler>(), "tailParticle").gameObject.activeSelf);
		Seconds(1.6f);
		Assert.True(rocket == null);
		Assert.Single(Under<ParticleSystem>(game.temp), p => p.name == "FireworkSpark(Clone)");
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Task_item_prompt_pans_the_camera_to_it_then_the_runner_picks_it_up()
	{
		Run(1);
		TaskObjectHandler paper = Object.Instantiate(game.sourceToiletPaper, Ahead(8), Quaternion.identity);
		Frames(1);
		ControlScreen control = Main.instance.controlScreen;
		// Seeing the item pauses time and shows its prompt while its tutorial flag is still false.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(LanguangeManager.getTranslation("task_tutorial_toilet_paper"), Field<Text>(control, "taskTutorialText").text);
		Assert.False(GameData.CollectToiletPaperTaskTutorial);
		Frames(16);
		// After 16 frames the camera sits 38.5 units from the paper on each axis.
		Assert.Equal(paper.transform.position + new Vector3(38.5f, 38.5f, 38.5f), GameCamera.instance.transform.position);
		control.ConfirmTutorialTask();
		Seconds(1.7f);
		Assert.Equal(1, Time.timeScale);
		EngineHost.Trigger(paper.gameObject, runner.GetComponent<CharacterController>());
		// The pickup counts at once as 1/3, while the paper is removed only on the next frame.
		Assert.Equal(1f / 3, GameTaskManager.Instance.activeTask.Progress());
		Frames(1);
		Assert.True(paper == null);
		Assert.Empty(EngineHost.Errors);
	}

	[Theory]
	[InlineData(6)]
	[InlineData(7)]
	public void Water_bottle_and_boombox_tasks_put_their_items_on_the_task_points_and_prompt_near_one(int task)
	{
		Run(task);
		// Task 6 places water bottles and task 7 boomboxes under every point named TaskObject.
		bool bottle = task == 6;
		Transform[] points = game.temp.GetComponentsInChildren<Transform>().Where(t => t.name == "TaskObject").ToArray();
		Assert.NotEmpty(points);
		Assert.All(points, p => Assert.True(bottle ? p.GetComponentInChildren<TaskObjectHandler>() : p.GetComponentInChildren<BoomboxKnock>()));
		Object.Instantiate(bottle ? game.sourceWaterBottle : game.sourceBoombox, Ahead(8), Quaternion.identity);
		Frames(1);
		Assert.Equal(LanguangeManager.getTranslation(bottle ? "task_tutorial_water_bottle" : "task_tutorial_boombox"), Field<Text>(Main.instance.controlScreen, "taskTutorialText").text);
		Assert.False(bottle ? GameData.CollectWaterBottleTaskTutorial : GameData.KnockBoomboxTaskTutorial);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Flamingo_is_knocked_down_only_by_a_runner_part_with_a_rigidbody()
	{
		Run(2);
		GameObject flamingo = (GameObject)Object.Instantiate(game.sourceFlamingo, Ahead(30), Quaternion.identity);
		Frames(1);
		Collider pelvis = runner.puppet.GetComponentInChildren<Rigidbody>().GetComponent<Collider>();
		// Hits from the runner's CharacterController and from a zombie's rigidbody part both leave
		// progress at 0.
		EngineHost.Collide(flamingo, new Collision(runner.GetComponent<CharacterController>(), Vector3.one));
		EngineHost.Collide(flamingo, new Collision(game.enemies[0].puppet.GetComponentInChildren<Rigidbody>().GetComponent<Collider>(), Vector3.one));
		Assert.Equal(0, GameTaskManager.Instance.activeTask.Progress());
		EngineHost.Collide(flamingo, new Collision(pelvis, Vector3.one));
		// The repeated hit is not counted again, so progress stays at 1/3.
		EngineHost.Collide(flamingo, new Collision(pelvis, Vector3.one));
		Assert.Equal(1f / 3, GameTaskManager.Instance.activeTask.Progress());
		Frames(1);
		// The flamingo stays in the scene but loses its knockDownItem component.
		Assert.True(flamingo != null && flamingo.GetComponent<knockDownItem>() == null);
		Assert.Empty(EngineHost.Errors);
	}
}
