/*
 * Holds the player and enemy spawn data arrays for a level.
 */
using UnityEngine;

public class LevelData : MonoBehaviour {
	public SpawnData[] playerSpawnData;

	public SpawnData[] enemySpawnData;
}
