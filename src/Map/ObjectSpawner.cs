/*
 * Decides once, on Start, whether to spawn something at this point and picks the prefab from
 * GameManager by SpawnID. It then instantiates the prefab and removes only this component, so the
 * spawned object stays under the spawn point. A failed roll or a disabled category destroys the
 * whole spawn point. Task objects are chosen through the active task's spawn item. When the active
 * season defines custom spawns, most task points become seasonal items.
 */
using Enemy;
using Game;
using UnityEngine;

namespace Map
{
	public class ObjectSpawner : MonoBehaviour
	{
		public SpawnID ID;

		[Range(0f, 1f)]
		public float chance = 0.45f;

		private void Start()
		{
			// The inspector chance is overridden for task points: with seasonal custom spawns they
			// always spawn and 70% of them become seasonal items; otherwise the chance is 30%.
			if (ID == SpawnID.TaskObject)
			{
				if (Main.instance.activeSeason && Main.instance.activeSeason.CustomSpawns.Length != 0)
				{
					chance = 1f;
					if (Random.value < 0.7f)
					{
						ID = SpawnID.SeasonalItem;
					}
				}
				else
				{
					chance = 0.3f;
				}
			}
			// With the default chance of 0.45, the point spawns when the roll is below 0.45 and is
			// otherwise destroyed at the end of this method.
			if (Random.value < chance)
			{
				GameObject original = null;
				switch (ID)
				{
				case SpawnID.Coin:
					original = GameManager.instance.sourceCoin.gameObject;
					break;
				case SpawnID.Coin2x2:
					original = GameManager.instance.sourceCoin2x2.gameObject;
					break;
				case SpawnID.Mine:
					if (GameManager.instance.spawnMines)
					{
						original = GameManager.instance.sourceMine.gameObject;
					}
					else
					{
						// A disabled category removes the whole spawn point, not only this
						// component.
						Object.Destroy(base.gameObject);
						return;
					}
					break;
				case SpawnID.Missiles:
					if (GameManager.instance.spawnMissiles)
					{
						original = GameManager.instance.sourceMissile.gameObject;
					}
					else
					{
						Object.Destroy(base.gameObject);
						return;
					}
					break;
				case SpawnID.Firework:
					original = GameManager.instance.sourceFirework;
					break;
				case SpawnID.Survivor:
				case SpawnID.RescuePad:
					if (GameManager.instance.spawnSurvivors)
					{
						original = GameManager.instance.sourceTrappedSurvivor.gameObject;
					}
					else
					{
						Object.Destroy(base.gameObject);
						return;
					}
					break;
				case SpawnID.TaskObject:
					switch (GameTaskManager.Instance.ActiveSpawnItem())
					{
					case SpawnItem.Boombox:
						// The boombox is placed upright, because the generic instantiate below
						// uses this transform's rotation.
						base.transform.rotation = Quaternion.identity;
						original = GameManager.instance.sourceBoombox;
						break;
					case SpawnItem.Firework:
						original = GameManager.instance.sourceFirework;
						break;
					case SpawnItem.Flamingo:
						original = GameManager.instance.sourceFlamingo;
						break;
					case SpawnItem.ToiletPaper:
						original = GameManager.instance.sourceToiletPaper.gameObject;
						break;
					case SpawnItem.WaterBottle:
						original = GameManager.instance.sourceWaterBottle;
						break;
					default:
						Object.Destroy(base.gameObject);
						return;
					}
					break;
				case SpawnID.ExplodingCar:
					if (GameManager.instance.spawnVehicles)
					{
						ExplodingVehicles[] currentExplodingVehicle = GameManager.instance.currentExplodingVehicle;
						// Picks one vehicle prefab uniformly; the int overload of Random.Range
						// excludes the upper bound.
						original = currentExplodingVehicle[Random.Range(0, currentExplodingVehicle.Length)].gameObject;
					}
					else
					{
						Object.Destroy(base.gameObject);
						return;
					}
					break;
				case SpawnID.SeasonalItem:
					original = Main.instance.activeSeason.CustomSpawns[Random.Range(0, Main.instance.activeSeason.CustomSpawns.Length)];
					break;
				}
				// Thriller zombies ignore the prefab: they are added through GameManager with this
				// point's rotation, lowered one level and given idle animation 2.
				if (ID == SpawnID.ThrillerZombie)
				{
					EnemyMain enemyMain = GameManager.instance.addZombie(base.transform.position, GameManager.instance.getEnemydata());
					enemyMain.transform.rotation = base.transform.rotation;
					enemyMain.enemyBase.levelDown();
					enemyMain.enemyBase.idleAnim = 2;
				}
				else if (ID == SpawnID.Survivor)
				{
					// Survivors spawn with identity rotation, while RescuePad points reach the
					// branch below and use this point's rotation.
					GameObject survivor = Object.Instantiate(original, base.transform.position, Quaternion.identity);
					survivor.transform.SetParent(base.transform);
				}
				else
				{
					if (ID == SpawnID.SurvivorTutorial)
					{
						// SurvivorTutorial spawns nothing and returns before Destroy(this), so the
						// component stays in place.
						return;
					}
					GameObject spawned = Object.Instantiate(original, base.transform.position, base.transform.rotation);
					if (ID == SpawnID.ExplodingCar)
					{
						// Vehicles are parented to the shared temp object instead of the spawn
						// point.
						spawned.transform.SetParent(GameManager.instance.temp);
					}
					else
					{
						spawned.transform.SetParent(base.transform);
					}
					if (ID == SpawnID.Coin)
					{
						// Spawned coins get flagExpired(false).
						spawned.GetComponent<CoinHandler>().flagExpired(false);
					}
				}
				Object.Destroy(this);
			}
			else
			{
				Object.Destroy(base.gameObject);
			}
		}
	}
}
