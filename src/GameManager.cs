/*
 * Runs one play session: it builds the level, player, weather and lighting, then spawns enemies
 * and hazards on timers that tighten as the difficulty level rises. init must run first. It clears
 * the previous run's objects, resets the counters and difficulty flags, and sets up the map, the
 * player and two starting zombies. StartGame then sets ingame, which lets Update run the session
 * loop. Update advances the speed-up schedule only while the player is being chased, but it keeps
 * spawning and culling enemies for as long as ingame holds. Most spawned objects are parented
 * under temp so clearPuppets can remove them in one pass; registered enemies are also tracked in
 * the enemies list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Helpers;
using Enemy;
using Map;
using System.Collections.Generic;
using Data;
using UnityEngine.Advertisements;
using Game;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Seconds of pause before the next regular zombie spawn after each speed-up.
	/// </summary>
	private const float REST_TIME = 2f;

	public static bool GodMode;
	/// <summary>
	/// Static cap on registered enemies; init resets it to 9 and each speed-up rewrites it, so the
	/// initializer value only holds before the first init.
	/// </summary>
	public static int maxEnemy = 5;

	/// <summary>
	/// Lazily looks the component up if Awake has not yet stored it.
	/// </summary>
	public static GameManager instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(GameManager)) as GameManager;
			}

			return _instance;
		}
	}
	public static GameManager _instance;

	public GameObject sourceExplodeEffect;
	public GameObject sourceHitEffect;
	public GameObject sourceDustEffect;
	public GameObject sourcePowerupEffect;
	[SerializeField]
	private ControlScreen control;
	[SerializeField]
	private CharacterMain sourceHuman;
	public ParticleSystem sourceFireworkSpark;
	public GameObject sourceFirework;
	public CoinHandler sourceCoin;
	public GameObject sourceCoin2x2;
	public Mine sourceMine;
	public MissileLauncher sourceMissile;
	public TrappedSurvivor sourceTrappedSurvivor;
	public Skeleton sourceSurvivorRagdoll;
	public GameObject sourceWaterBottle;
	public TaskObjectHandler sourceToiletPaper;
	public GameObject sourceBoombox;
	public GameObject sourceFlamingo;
	public GameObject draculaTransformEffectPrefab;
	public DraculaBatMode draculaBatPrefab;
	[SerializeField]
	private EnemyMain sourceDraculaPrefab;
	[SerializeField]
	private EnemyData draculaEnemyData;
	[SerializeField]
	private ExplodingVehicles[] sourceExplodingVehicleCity;
	[SerializeField]
	private ExplodingVehicles[] sourceExplodingVehicleFarm;
	[SerializeField]
	private ExplodingVehicles[] sourceExplodingVehicleForest;
	[SerializeField]
	private ExplodingVehicles[] sourceExplodingVehicleDesert;

	[NonSerialized]
	public ExplodingVehicles[] currentExplodingVehicle;
	[SerializeField]
	private EnemyMain sourceZombieBasic;
	[SerializeField]
	private IdleZombie sourceZombieIdle;
	[SerializeField]
	private DropHeli sourceHeli;
	/// <summary>
	/// Common parent for effects, coins, helis, idle zombies and vehicles; clearPuppets destroys
	/// every child of it.
	/// </summary>
	public Transform temp;
	public LayerMask jumpTriggerLayer;

	[SerializeField]
	private Shader normalShader;
	[SerializeField]
	private Shader SnowShader;
	/// <summary>
	/// The shader swap writes to these shared materials, so it changes every object that renders
	/// with them.
	/// </summary>
	[SerializeField]
	private Material[] worldMapMaterials;

	public GameObject rainParticle;
	public GameObject fallParticle;
	public GameObject fogObject;
	public GameObject snowGameObject;

	[SerializeField]
	private OpenWorldProceduralLevel currentMap;
	[NonSerialized]
	public bool spawnVehicles;
	[NonSerialized]
	public bool spawnHeli;
	[NonSerialized]
	public bool spawnMines;
	[NonSerialized]
	public bool spawnMissiles;
	[NonSerialized]
	public bool spawnSurvivors;
	[NonSerialized]
	public bool spawnDracula;


	[NonSerialized]
	public List<EnemyBase> enemies = new List<EnemyBase>();
	/// <summary>
	/// Starts at 6 so the first off-range enemy sweep happens six seconds in; after that the sweep
	/// repeats every second.
	/// </summary>
	float repositionTimer = 6f;

	[SerializeField]
	private bool haveEnemy = true;

	float enemySpawnTimer = 0f;

	public float duration;
	float speedUpTimer = 0f;
	/// <summary>
	/// Seconds per difficulty level: entry n is how long level n lasts before the next speed-up.
	/// </summary>
	[SerializeField]
	private float[] speedUpTimers;
	/// <summary>
	/// Sum of speedUpTimers, used only to normalise the progress bar; for example, timers {30, 40,
	/// 50} give 120, so 60 s of chase shows as 0.5.
	/// </summary>
	private float levelTimerTotal;
	private float nextSpeedUpTime;
	public int speedUpCount = 0;

	float dropHeliDuration = 0f;
	float dropCarDuration = 0f;
	float spawnIdleZombieDuration = 0f;
	float spawnDraculaDuration = 0f;

	private SoundObject rainSfx;
	private const int MAX_SPEED_UP = 4;

	void Awake(){
		_instance = this;
		levelTimerTotal = 0f;
		for (int i = 0; i < speedUpTimers.Length; i++) {
			levelTimerTotal += speedUpTimers[i];
		}
	}

	[HideInInspector]
	public bool ingame = false;
	public bool isRecording = false;

	public int coinEarned;

	public int starGained;

	/// <summary>
	/// Counts coins for this run and forwards the same amount to the persistent total in Main.
	/// </summary>
	public void addMoney() {
		coinEarned+=1;
		Main.instance.addMoney(1);
	}

	public void addMoney(int amount) {
		coinEarned+=amount;
		Main.instance.addMoney(amount);
	}

	public void init() {

		GameTaskManager.Instance.SwitchToIngame(false);

		// Highway shares the forest vehicles and both military themes share the desert set; any
		// other theme falls back to the city set.
		switch (currentMap.currentTheme) {
		case MapTheme.Farm:
			currentExplodingVehicle = sourceExplodingVehicleFarm;
			break;
		case MapTheme.Forest:
		case MapTheme.Highway:
			currentExplodingVehicle = sourceExplodingVehicleForest;
			break;
		case MapTheme.MilitaryCity:
		case MapTheme.MilitaryDirt:
			currentExplodingVehicle = sourceExplodingVehicleDesert;
			break;
		default:
			currentExplodingVehicle = sourceExplodingVehicleCity;
			break;
		}

		Fabric.Answers.Answers.LogCustom (string.Format ("LoadMap{0}", currentMap.currentTheme), null);

		coinEarned = 0;
		duration = 0;
		starGained = 0;
		dropHeliDuration = 0;
		dropCarDuration = 0;
		spawnIdleZombieDuration = 0;
		spawnDraculaDuration = 0;
		// Session starts with a cap of 9, the same value used after the final speed-up.
		maxEnemy = 9;
		spawnHeli = false;
		spawnVehicles = false;
		spawnMines = false;
		spawnMissiles = false;
		spawnSurvivors = false;
		spawnDracula = false;
		speedUpCount = 0;
		// Level 0 lasts speedUpTimers[0] seconds; speedUpTimer counts up toward it.
		nextSpeedUpTime = speedUpTimers [speedUpCount];
		speedUpTimer = 0;
		ingame = false;
		gameObject.SetActive (true);

		GameInput.direction = Vector2.right;
		GameInput.doubleTap = false;

		control.init ();
		// Must run before the new human is created, because it destroys the old human and nulls
		// HumanBase.activeHuman.
		clearPuppets ();
		currentMap.init ();

		///HumanHandle
		CharacterMain human = Instantiate(sourceHuman, currentMap.getPlayerSpawnPoint(), sourceHuman.transform.rotation);
		HumanBase.activeHuman = human.humanBase;

		// Load Level Level Setting
		PlayerLevelSetting currentLeveSetting = Main.activeSkin.levelSetting;

		// Lighting preset priority, lowest to highest: the skin's setting, else the map's; an
		// active season's setting overrides both; a firework task forces the night preset.
		if (currentLeveSetting == null) {
			currentLeveSetting = currentMap.getLevelSettings();
		}

		if (Main.instance.activeSeason != null &&
			Main.instance.activeSeason.levelSetting != null) {
			currentLeveSetting = Main.instance.activeSeason.levelSetting;
		}

		if (GameTaskManager.Instance.activeTask != null &&
			GameTaskManager.Instance.activeTask.spawnItem == SpawnItem.Firework) {
			currentLeveSetting = nightLevelSetting;
		}
			

		///Weather
		Weather weather = currentMap.getWeather ();
		// A clear map has a 15% chance to turn rainy; a season with non-clear weather then
		// overrides whatever was chosen.
		if (weather == Weather.Clear && UnityEngine.Random.value < .15f) {
			weather = Weather.Rain;
		}

		if (Main.instance.activeSeason != null &&
			Main.instance.activeSeason.weather != Weather.Clear) {
			weather = Main.instance.activeSeason.weather;
		}

		// currentWeather persists across runs, so effects, rain audio and shaders are rebuilt only
		// when the weather differs from the previous run.
		if (currentWeather != weather) {
			currentWeather = weather;
			fallParticle.SetActive(false);
			rainParticle.SetActive(false);
			fogObject.SetActive(false);
			snowGameObject.SetActive(false);

			if (currentWeather == Weather.Rain) {
				// The looping rain sound stays alive until a later init picks non-rain weather and
				// destroys it.
				rainSfx = AudioManager.instance.playSfx2D(AudioManager.instance.rainSfx, transform);
				rainSfx.source.loop = true;
				rainSfx.source.volume = 0.3f;
				rainParticle.SetActive(true);
			}
			else if (rainSfx != null) {
				Destroy(rainSfx.gameObject);
			}

			if (currentWeather == Weather.Foggy) {
				fogObject.SetActive(true);
			}
				
			if (currentWeather == Weather.Fall) {
				fallParticle.SetActive(true);
			}

			// Every weather except snow restores the normal shader, which undoes a snow run's
			// shader swap.
			if (currentWeather == Weather.Snow) {
				SetupMapShaders(SnowShader);
				snowGameObject.SetActive(true);
			} else {
				SetupMapShaders (normalShader);
			}

		}

		///LightSetup
		sun.transform.rotation = currentLeveSetting.SunRotation;
		// Copies the chosen preset into the scene's directional light, ambient settings and camera
		// sky.
		sun.color = currentLeveSetting.SunColor;
		sun.intensity = currentLeveSetting.SunIntensity;
		sun.bounceIntensity = currentLeveSetting.BounceIntensity;
		RenderSettings.ambientLight = currentLeveSetting.BaseColor;
		RenderSettings.ambientIntensity = currentLeveSetting.AmbientIntensity;
		GameCamera.instance.UpdateSky(currentLeveSetting.SkyBox);

		///Others
		for (int i = 0; i < 2; i++) {
			// Two zombies placed at map spawn points (no camera check) and forced to aggro at
			// once; either may be null if the tutorial is incomplete.
			EnemyMain enemyMain = addZombie(false);

			if (enemyMain != null) {
				enemyMain.enemyBase.forceAggro ();
			}
		}
	}

	public void addZombieDebug() {
		addZombie (false);
	}

	void SetupMapShaders(Shader shader) {
		for (int i = 0; i < worldMapMaterials.Length; i++) {
			worldMapMaterials [i].shader = shader;
		}
	}

	public DropHeli AddHeli(Vector3 pos) {
		DropHeli heli =  Instantiate(sourceHeli, pos, Utility.RandomRotationY ());
		heli.transform.SetParent (temp);

		return heli;
	}

	/// <summary>
	/// Picks a random point out of view around the player and spawns only if a 0.5-radius sphere at
	/// height 1 hits nothing, so it is not placed inside scenery. The zombie goes under temp and is
	/// not added to enemies, so it does not count toward maxEnemy.
	/// </summary>
	public void addZombieIdle() {
		if (HumanBase.activeHuman == null) {
			return;
		}

		Vector3 requiredPos = Utility.GetRandomPointOutsideCamera () + HumanBase.activeHuman.transform.position;
		requiredPos.y = 1;
		if (!Physics.CheckSphere (requiredPos, .5f)) {
			requiredPos.y = 0;
			addZombieIdle (requiredPos, getEnemydata ());
		}
	}

	public IdleZombie addZombieIdle(Vector3 pos, EnemyData data) {
		IdleZombie enemy = Instantiate (sourceZombieIdle, pos, Utility.RandomRotationY());
		enemy.loadEnemyData (data);
		enemy.transform.SetParent (temp);

		return enemy;
	}



	/// <summary>
	/// Registering in enemies makes the zombie count toward maxEnemy, receive levelUp and
	/// playerDead calls, and get destroyed by clearPuppets; the map is told of each spawn.
	/// </summary>
	public EnemyMain addZombie(Vector3 pos, EnemyData data) {
		EnemyMain enemy = Instantiate (sourceZombieBasic, pos, Utility.RandomRotationY());
		enemy.enemyBase.loadEnemyData (data);
		enemies.Add (enemy.enemyBase);

		currentMap.OnEnemySpawned (enemy.enemyBase);
		return enemy;
	}

	/// <summary>
	/// Same registration as addZombie but always uses the fixed Dracula data rather than the
	/// level's data.
	/// </summary>
	public EnemyMain addDracula(Vector3 pos) {
		EnemyMain enemy = Instantiate (sourceDraculaPrefab, pos, Utility.RandomRotationY());
		enemy.enemyBase.loadEnemyData (draculaEnemyData);
		enemies.Add (enemy.enemyBase);

		currentMap.OnEnemySpawned (enemy.enemyBase);

		return enemy;
	}

	/// <summary>
	/// Makes up to three placement attempts and returns the first success; returns null if every
	/// attempt fails or the tutorial is not completed. Without checkCamera it always takes a map
	/// spawn point.
	/// </summary>
	public EnemyMain addZombie(bool checkCamera) {
		if (GameData.tutorialCompleted) {
			int tryCount = 3;
			while (tryCount > 0) {
				tryCount--;
				Vector3 requiredPos = HumanBase.activeHuman.transform.position;
				bool canSpawn = true;
				if (checkCamera) {
					float valuePick = UnityEngine.Random.value;
					// 20%: a map spawn point, accepted only if it projects outside the widened
					// viewport (x outside -0.1..1.25 or y outside -0.1..1.1), so the zombie does
					// not pop in on screen.
					if (valuePick < 0.2f) {
						requiredPos = currentMap.getEnemySpawnPoint ();

						Vector3 viewportPos = GameCamera.instance.cam.WorldToViewportPoint(requiredPos);
						if (viewportPos.x < -0.1f || viewportPos.x > 1.25f || viewportPos.y < -0.1f || viewportPos.y > 1.1f) {
						} else {
							canSpawn = false;
						}

					} else if (valuePick < 0.85f) {

						// 65%: within 5 units of the point 40 units ahead, kept only if a sphere
						// at head height hits nothing; for example, a player at (0,0,0) facing +z
						// aims near (0,0,40).
						requiredPos = GetPositionInfrontOfPlayer() + UnityEngine.Random.onUnitSphere * 5;
						requiredPos.y = 1.4f;
						if (Physics.CheckSphere (requiredPos, .5f)) {
							canSpawn = false;
						} else {
							requiredPos.y = 0;
						}

					} else {
						// Remaining 15%: a random offset outside the camera around the player,
						// with the same overlap test.
						requiredPos += Utility.GetRandomPointOutsideCamera ();
						requiredPos.y = 1.3f;
						if (Physics.CheckSphere (requiredPos, .5f)) {
							canSpawn = false;
						} else {
							requiredPos.y = 0;
						}
					}
				} else {
					requiredPos = currentMap.getEnemySpawnPoint ();
				}

				if (canSpawn) {
					return addZombie (requiredPos, getEnemydata ());
				}
			}
		}


		return null;
	}

	/// <summary>
	/// Flattens forward to the ground plane before scaling, so a tilted player still yields a point
	/// 40 units away horizontally at the player's ground position.
	/// </summary>
	Vector3 GetPositionInfrontOfPlayer(){
		Vector3 pos = HumanBase.activeHuman.transform.position;
		Vector3 forward = HumanBase.activeHuman.transform.forward;

		pos.y = forward.y = 0;
		forward.Normalize ();
		forward *= 40;

		return pos + forward;
	}

	/// <summary>
	/// Enemy stats come from the map for the current difficulty level, so later spawns are tougher.
	/// </summary>
	public EnemyData getEnemydata() {
		return getEnemydata (speedUpCount);
	}

	public EnemyData getEnemydata(int level) {
		return currentMap.getEnemyData(level);
	}

	public Material getSurvivorMaterial(){
		return currentMap.getSurvivorSkin ();
	}
		
	/// <summary>
	/// The ingame guard makes repeat calls no-ops; this is the step that lets Update's session loop
	/// begin.
	/// </summary>
	public void StartGame(){
		if(!ingame){
			ingame = true;
			Fabric.Answers.Answers.LogLevelStart (currentMap.currentTheme.ToString (), null);

			GameTaskManager.Instance.SwitchToIngame(true);

			HumanBase.activeHuman.StartRunning ();
			control.startGame ();

			StartRecording ();
		}
	}

	/// <summary>
	/// Stops any running capture first, then starts a new one only when the recording library is
	/// initialised and the player enabled sharing; the face camera is added when supported and
	/// enabled.
	/// </summary>
	public void StartRecording() {
		EndRecording ();

		if (GameData.everyplayInited && GameData.shareGameplayVideo && !isRecording) {
			isRecording = true;
			Everyplay.StartRecording ();

			if (Everyplay.FaceCamIsVideoRecordingSupported () && GameData.shareVideoWithFacecam) {
				Everyplay.FaceCamStartSession ();
			}
		}
	}

	public void EndRecording() {
		if (isRecording) {
			if (GameData.everyplayInited && GameData.shareGameplayVideo) {
				Everyplay.StopRecording ();
				if (Everyplay.FaceCamIsVideoRecordingSupported () && GameData.shareVideoWithFacecam) {
					Everyplay.FaceCamStopSession ();
				}

				Everyplay.SetMetadata("playerName", Localization.LanguangeManager.getTranslation(string.Format("{0}_name", Main.activeSkin.characterID)));
				// Score metadata is the chased time formatted with no decimals, so 83.6 s becomes
				// "84".
				Everyplay.SetMetadata("playerScore", instance.duration.ToString("N0"));
			}
			isRecording = false;
		}
	}


	///////////////////////////////////  Game World Function /////////////////////

	[ContextMenu("Toggle God Mode")]
	public void toggleGodMode() {
		// Inspector-only switch; the label shows the new state.
		GodMode = !GodMode;

		if (GodMode) {
			godModeText.text = "God";
		} else {
			godModeText.text = "Pleb";
		}
	}

	public void clearPuppets() {
		ingame = false;
		int childCount = temp.childCount;
		// childCount is read once, and Destroy takes effect at end of frame, so GetChild(i) stays
		// valid while the loop runs.
		for (int i = 0; i < childCount; i++) {
			Destroy (temp.GetChild(i).gameObject);
		}

		if (HumanBase.activeHuman != null) {
			HumanBase.activeHuman.Destroy ();
			HumanBase.activeHuman = null;
		}

		// Destroys only registered enemies here; idle zombies and other temp children were already
		// handled above.
		for (int i = 0; i < enemies.Count; i++) {
			EnemyBase enemyBase = enemies [i];
			if (enemyBase != null) {
				enemyBase.Destroy ();
			}
		}
		enemies.Clear ();
	}

	/// <summary>
	/// Clearing ingame halts Update's spawning; every live enemy is then told the player died.
	/// </summary>
	public void playerDeadDispatch() {
		ingame = false;
		Fabric.Answers.Answers.LogLevelEnd (currentMap.currentTheme.ToString(), null, null, null);
		Main.instance.initWasted ();

		for (int i = 0; i < enemies.Count; i++) {
			EnemyBase enemyBase = enemies [i];
			if (enemyBase != null) {
				enemyBase.playerDead ();
			}
		}
	}

	public void playSfx2D(AudioClip clip) {
		AudioManager.instance.playSfx2D (clip, temp);
	}

	public void playSfx3D(AudioClip clip, Vector3 pos) {
		AudioManager.instance.playSfx3D (clip, pos, temp);
	}

	/// <summary>
	/// All overloads route through this one, so every effect ends up under temp and is removed by
	/// clearPuppets.
	/// </summary>
	public GameObject addEffect(GameObject prefab) {
		GameObject effect = GameObject.Instantiate(prefab);
		effect.transform.SetParent(temp);

		return effect;
	}

	public GameObject addEffect(GameObject prefab, Vector3 position) {
		GameObject effect = addEffect (prefab);

		effect.transform.position = position;

		return effect;
	}

	public GameObject addEffect(GameObject prefab, Vector3 position, Quaternion rotation) {
		GameObject effect = addEffect (prefab, position);
		effect.transform.rotation = rotation;

		return effect;
	}

	/// <summary>
	/// The coin starts moving with the given velocity; the single-argument overload leaves it at
	/// rest.
	/// </summary>
	public CoinHandler dropCoin(Vector3 pos, Vector3 velocity) {
		CoinHandler coin = Instantiate (sourceCoin, pos, Quaternion.identity);
		coin.addVelocity(velocity);
		coin.transform.SetParent(temp);

		return coin;
	}

	public CoinHandler dropCoin(Vector3 pos) {
		CoinHandler coin = Instantiate (sourceCoin, pos, Quaternion.identity);
		coin.transform.SetParent(temp);

		return coin;
	}

	public void footStep(Vector3 pos, Quaternion rot) {
		GameObject footStepInstance = Instantiate (footStepEffect, pos, rot);
		footStepInstance.transform.SetParent (temp);
	}

	public FixedTile getCurrentTile() {
		return currentMap.getCurrentTile ();
	}

	[ContextMenu("Update Level")]
	void LevelUpSpeed() {
		// Inspector shortcut that raises the level and UI only; unlike a timed speed-up it does
		// not change flags, caps or the next speed-up time.
		if (speedUpCount <= MAX_SPEED_UP) {
			speedUpCount++;
			Main.instance.controlScreen.SpeedUp (speedUpCount);
		}
	}

	void Update(){
		if (ingame) {
			// Score time and every hazard cooldown tick only while the player is being chased, so
			// spawns pause when nothing is chasing.
			if (HumanBase.activeHuman != null && HumanBase.activeHuman.isChased) {
				duration += Time.deltaTime;

				spawnDraculaDuration -= Time.deltaTime;

				dropHeliDuration -= Time.deltaTime;

				dropCarDuration -= Time.deltaTime;

				spawnIdleZombieDuration -= Time.deltaTime;

				speedUpTimer += Time.deltaTime;
				// Uses total chased time over the summed schedule, not the per-level timer, so the
				// bar fills once across the whole run.
				control.UpdateSpeedUpProgress(duration / levelTimerTotal);
				GameTaskManager.Instance.UpdateActiveTask();

				if (speedUpTimer >= nextSpeedUpTime) {

					// Each speed-up gives two seconds without regular spawns and restarts the
					// per-level timer.
					enemySpawnTimer = REST_TIME;

					speedUpTimer = 0;

					speedUpCount++;
					Main.instance.controlScreen.SpeedUp (speedUpCount);

					AudioManager.instance.playSfx2D (AudioManager.instance.breakingNews, temp);

					// Once the count reaches the schedule length, the cap is 9 and the next
					// threshold moves effectively out of reach, so no further speed-ups occur.
					if (speedUpCount >= speedUpTimers.Length) {
						maxEnemy = 9;
						nextSpeedUpTime += 9999999;
					} else {
						// Levels are cumulative; flags are never cleared here except the heli.
						// Level 1 turns on helis and survivors (cap 8). Level 2 adds mines and
						// vehicles, pauses helis (cap 6). Level 3 adds missiles and Dracula and
						// resumes helis (cap 7). Later levels keep a cap of 8.
						switch (speedUpCount) {
						case 1:
							maxEnemy = 8;
							spawnHeli = true;
							spawnSurvivors = true;
							break;

						case 2:
							spawnMines = true;
							spawnVehicles = true;

							spawnHeli = false;
							maxEnemy = 6;
							break;

						case 3:
							spawnMissiles = true;
							spawnVehicles = true;
							spawnHeli = true;
							spawnDracula = true;
							maxEnemy = 7;
							break;

						default:
							maxEnemy = 8;
							break;
						}

						// Music speeds up by 1% per level, for example pitch 1.03 at level 3.
						AudioManager.instance.bgm.pitch = 1 + (speedUpCount * 0.01f);

						for (int i = 0; i < enemies.Count; i++) {
							EnemyBase enemyBase = enemies [i];
							if (enemyBase != null) {
								enemyBase.levelUp ();
							}
						}

						// Runs after the increment, so it reads the duration of the level just
						// entered.
						nextSpeedUpTime = speedUpTimers [speedUpCount];
					}
				}

			}
			// Idle zombies appear every 1–2 s on levels 0–1 and every 1.5–4 s afterwards; a failed
			// placement still resets the cooldown.
			if (spawnIdleZombieDuration <= 0 && GameData.tutorialCompleted) {
				addZombieIdle ();
				switch (speedUpCount) {
				case 0:
				case 1:
					spawnIdleZombieDuration = UnityEngine.Random.Range (1f, 2f);
					break;
				default:
					spawnIdleZombieDuration = UnityEngine.Random.Range (1.5f, 4);
					break;
				}
			}

			// 85% of helis come in 4 units above the point ahead of the player; the integer
			// Random.Range excludes its maximum, so the gaps are 10–11 s or 15–19 s.
			if (spawnHeli && dropHeliDuration <= 0) {
				Vector3 heliPos;
				if (UnityEngine.Random.value < 0.85f) {
					heliPos = GetPositionInfrontOfPlayer () + Vector3.up * 4;
				} else {
					heliPos = HumanBase.activeHuman.transform.position + Utility.GetRandomPointOutsideCamera () + Vector3.up * 4;
				}
						
				AddHeli (heliPos);

				if (speedUpCount == 2) {
					dropHeliDuration = UnityEngine.Random.Range (10, 12);
				} else {
					dropHeliDuration = UnityEngine.Random.Range (15, 20);
				}
			}

			// The vehicle spawns at pointB facing the player, and only if a line at height 1
			// between them is unobstructed; a blocked line retries after 1 s.
			if (spawnVehicles && dropCarDuration <= 0) {
				Vector3 pointA = HumanBase.activeHuman.transform.position;
				Vector3 pointB;
				if (UnityEngine.Random.value < 0.75f) {
					pointB = GetPositionInfrontOfPlayer ();
				} else {
					pointB = pointA + Utility.GetRandomPointOutsideCamera ();
				}


				pointA.y = pointB.y = 1;
				if (!Physics.Linecast (pointA, pointB)) {
					pointA.y = 0f;
					pointB.y = 0;
					ExplodingVehicles vehicle = Instantiate (currentExplodingVehicle [UnityEngine.Random.Range (0, currentExplodingVehicle.Length)], pointB, Quaternion.LookRotation (pointA - pointB));
					vehicle.ActiveCharge ();
					vehicle.transform.SetParent (temp);

					// Integer ranges give 15–19 s at level 4, 18–24 s at level 3 and 12–17 s
					// otherwise.
					switch (speedUpCount) {
					case 4:
						dropCarDuration = UnityEngine.Random.Range (15, 20);
						break;

					case 3:
						dropCarDuration = UnityEngine.Random.Range (18, 25);
						break;

					default:
						dropCarDuration = UnityEngine.Random.Range (12, 18);
						break;
					}

				} else {
					dropCarDuration = 1;
				}


			}

			// Dracula is checked with <= maxEnemy, so it can still appear when the regular cap is
			// exactly full; the next one comes 15–17 s later.
			if (spawnDracula && spawnDraculaDuration <= 0 && enemies.Count <= maxEnemy) {
				Vector3 playerPos = HumanBase.activeHuman.transform.position;
				Vector3 draculaPos = playerPos +  Utility.GetRandomPointOutsideCamera ();
				addDracula (draculaPos);

				spawnDraculaDuration = UnityEngine.Random.Range (15, 18);
			}

			if (enemies.Count < maxEnemy) {
				if(enemySpawnTimer < 0){
					addZombie (true);
					switch (speedUpCount) {
					case 0:
					case 1:
						enemySpawnTimer = UnityEngine.Random.Range (1, 1.2f);
						break;
					default:
						// From level 2, the gap grows with the crowd and shrinks with the level,
						// with a floor of 1.2 s; for example, 6 enemies at level 2 give 4.8 - 2 =
						// 2.8 s, while 2 enemies at level 3 give -1.4, so 1.2 s.
						enemySpawnTimer = Mathf.Max (1.2f, enemies.Count * .8f - speedUpCount);
						break;
					}
				} else {
					enemySpawnTimer -= Time.deltaTime;
				}
			}


			// The once-a-second sweep drops destroyed entries and culls enemies more than 50 units
			// from the camera anchor or outside heights -10..30. Each cull zeroes the spawn timer,
			// so a replacement follows almost at once.
			if (repositionTimer < 0) {
				for (int i = 0; i < enemies.Count; i++) {
					EnemyBase enemyBase = enemies [i];
					if (enemyBase == null) {
						enemies.RemoveAt (i);
						i--;
					} else {
						Vector3 offsetFromPlayer = enemyBase.charTransform.position - HumanBase.activeHuman.cameraLockPuppet.position;

						if (offsetFromPlayer.magnitude > 50 || enemyBase.charTransform.position.y < - 10 || 
							enemyBase.charTransform.position.y > 30) {
							enemySpawnTimer = 0;
							enemies.Remove (enemyBase);
							i--;
							Destroy (enemyBase.mainChar.gameObject);
						}
					}
				}


				repositionTimer = 1;
			} else {
				repositionTimer -= Time.deltaTime;
			}
		}
	}

	public MapTheme CurrentTheme(){
		return currentMap.currentTheme;
	}

	#region Weather

	[SerializeField]
	private Light sun;

	[SerializeField]
	private PlayerLevelSetting nightLevelSetting;

	/// <summary>
	/// Left at its previous value between runs so init can detect an unchanged weather.
	/// </summary>
	private Weather currentWeather;

	#endregion

	public GameObject footStepEffect;

	[SerializeField]
	private Text godModeText;
}
