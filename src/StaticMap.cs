/*
 * Map built from fixed level data: player and enemy spawn points are picked uniformly from its
 * spawn lists.
 */
using UnityEngine;
using Map;

public class StaticMap : MapBase {

	[SerializeField]
	LevelData levelData;

	void Start () {
	}

	public override Vector3 getPlayerSpawnPoint()
	{
		return levelData.playerSpawnData[Random.Range(0, levelData.playerSpawnData.Length)].getSpawnPoint();
	}

	public override Vector3 getEnemySpawnPoint()
	{
		return levelData.enemySpawnData[Random.Range(0, levelData.enemySpawnData.Length)].getSpawnPoint();
	}

	void Update () {
	
	}
}
