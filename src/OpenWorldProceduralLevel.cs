/*
 * Builds an endless map from square tiles in a drawDistance-wide window centred on the player.
 * init clears old tiles, picks a TileData asset (sometimes a seasonal one) and puts a starting
 * tile in the centre slot. Whenever the player enters a new grid cell, Update lets the surviving
 * tiles claim window slots, then fills each empty slot. It uses a prefab whose edge themes match
 * the neighbours, or else assembles a tile from TileBuilder parts. The spawn, weather, skin and
 * enemy queries read the chosen TileData and the live tile list.
 */
using UnityEngine;
using Enemy;
using System.Collections.Generic;
using Data;

public class OpenWorldProceduralLevel : MapBase
{
    /// <summary>
    /// The slot arrays are sized from this value in Awake. Slot 4 and cell (1,1) are used as the
    /// centre, which matches a width of 3.
    /// </summary>
    public static int drawDistance = 3;

    /// <summary>
    /// Awake sets this to -1, which puts the window origin one cell past the player on both axes,
    /// so the player sits in slot (1,1).
    /// </summary>
    private int drawDistanceShift;

    /// <summary>
    /// Per-slot flag, indexed x + y*drawDistance, set when a tile occupies that slot. It is rebuilt
    /// from scratch on every cell change.
    /// </summary>
    [HideInInspector]
    public bool[] gridData = new bool[drawDistance * drawDistance];

    [HideInInspector]
    public FixedTile[] tileData = new FixedTile[drawDistance * drawDistance];

	[SerializeField]
    private Map.TileData[] tileDatas;

    private Map.TileData activeTileData;

	[SerializeField]
	FixedTile[] testTiles;
	[SerializeField]
	FixedTile templateTile;

	[SerializeField]
	ResourceFixedTile[] tutorialTilePrefabs;

	/// <summary>
	/// Tile prefabs resolved from activeTileData in init, and used for filling once the tutorial is
	/// completed.
	/// </summary>
	FixedTile[] activeTiles;

	public MapTheme currentTheme;
	/// <summary>
	/// The maxLevel the enemy lists were last built for. init sets it to -1 so the next query
	/// rebuilds them.
	/// </summary>
	int prevLevelScan;

	/// <summary>
	/// Every tile spawned since the last init. Destroyed entries are pruned during fills.
	/// </summary>
	System.Collections.Generic.List<FixedTile> tiles = new System.Collections.Generic.List<FixedTile>();

	/// <summary>
	/// Starts different from currentTilePos, so the first Update always runs a fill.
	/// </summary>
	Vector2 prevTilePos = Vector2.one;
	public Vector2 currentTilePos = Vector2.zero;

	public List<EnemyData> validEnemy = new List<EnemyData>();
	public List<EnemyData> currentLevelEnemy = new List<EnemyData>();

	void Awake() {
		gridData = new bool[drawDistance * drawDistance];
		tileData = new FixedTile[drawDistance * drawDistance];
		drawDistanceShift = -1;
	}

	void Update() {
		if (HumanBase.activeHuman != null)
		{
			// Floor rounds down rather than toward zero, so a position at -0.5 grid sizes falls in
			// cell -1, not 0.
			currentTilePos.x = Mathf.Floor(HumanBase.activeHuman.transform.position.x / FixedTile.GRID_SIZE);
			currentTilePos.y = Mathf.Floor(HumanBase.activeHuman.transform.position.z / FixedTile.GRID_SIZE);
		}

		// With no active human the cell stays unchanged, so no fill happens.
		if (!currentTilePos.Equals(prevTilePos))
		{
			Vector2 mapPos = currentTilePos - new Vector2(drawDistanceShift, drawDistanceShift);

			for (int i = 0; i < gridData.Length; i++)
            {
				gridData[i] = false;
				tileData[i] = null;
			}

			for (int i = 0; i < tiles.Count; i++)
			{
				FixedTile tile = tiles[i];

				// Destroyed tiles compare equal to null under Unity's equality operator. The index
				// steps back after removal so the next tile isn't skipped.
				if (tile == null)
				{
					tiles.RemoveAt(i);
					i--;
				}
				else
				{
					// Each surviving tile receives the window origin and both slot arrays. Slots
					// still false afterwards get a new tile below.
					tile.fillGrids(mapPos, gridData, tileData);
				}
			}

			for (int i = 0; i < gridData.Length; i++)
			{
				if (!gridData[i])
				{
					// Example: with drawDistance 3, slot 5 is x 2, y 1.
					int x = i % drawDistance;
					int y = Mathf.FloorToInt(i/(float)drawDistance);

					// Any means no constraint. It is replaced only by an existing neighbour's
					// edge, and tiles placed earlier in this same pass count as neighbours.
					MapTheme leftTheme = MapTheme.Any;
					MapTheme rightTheme = MapTheme.Any;
					MapTheme frontTheme = MapTheme.Any;
					MapTheme backTheme = MapTheme.Any;

					GameObject backObject = null;
					GameObject frontObject = null;

					if (x < drawDistance - 1)
					{
						FixedTile tile = getTileData(x+1, y);

						if (tile != null)
						{
							rightTheme = tile.connectRightTheme;
						}
					}
					if (x > 0)
					{
						FixedTile tile = getTileData(x-1, y);

						if (tile != null)
						{
							leftTheme = tile.connectLeftTheme;
						}
					}
					if (y < drawDistance - 1)
					{
						FixedTile tile = getTileData(x, y+1);
						if (tile != null)
						{
							frontTheme = tile.connectFrontTheme;
							frontObject = tile.gameObject;
						}
					}
					if (y > 0)
					{
						FixedTile tile = getTileData(x, y-1);
						if (tile != null)
						{
							backObject = tile.gameObject;
							backTheme = tile.connectBackTheme;
						}
					}

					System.Collections.Generic.List<FixedTile> tileList = new System.Collections.Generic.List<FixedTile>();
					FixedTile[] sourceTiles;
					// Before the tutorial is completed, the tutorial prefabs are resolved again
					// for each empty slot.
					if (GameData.tutorialCompleted)
						sourceTiles = activeTiles;
					else
                        sourceTiles = ParseResourceTiles(tutorialTilePrefabs);
					for (int j = 0; j < sourceTiles.Length; j++)
					{
						FixedTile tile = sourceTiles[j];

						bool match = true;

						// A candidate must match each neighbour's same-named edge on its own
						// opposite edge; for example, its left edge is checked against the right
						// neighbour's connectRightTheme.
						if (rightTheme != MapTheme.Any && !tile.connectLeftTheme.Equals(rightTheme))
						{
							match = false;
						}

						if (match && leftTheme != MapTheme.Any && !tile.connectRightTheme.Equals(leftTheme))
						{
							match = false;
						}

						if (match && frontTheme != MapTheme.Any && !tile.connectBackTheme.Equals(frontTheme))
						{
							match = false;
						}

						if (match && backTheme != MapTheme.Any && !tile.connectFrontTheme.Equals(backTheme))
						{
							match = false;
						}

						if (match)
						{
							tileList.Add(tile);
						}
					}

					// Slot x and y count down from mapPos. Example: with the player in cell (5,7),
					// mapPos is (6,8), and slot (2,0) lands in cell (4,8).
					Vector3 pos = new Vector3((mapPos.x-x) * FixedTile.GRID_SIZE, 0, (mapPos.y-y) * FixedTile.GRID_SIZE);

					FixedTile generatedTile = null;

					if (tileList.Count > 0)
					{
						generatedTile = Instantiate(tileList[Random.Range(0, tileList.Count)], pos, Quaternion.identity);
					}
					else
					{
						// When no prefab fits, a tile is assembled from builder parts and then
						// moved into place.
						generatedTile = generateTile(backTheme, frontTheme, leftTheme, rightTheme);
						generatedTile.transform.position = pos;
					}

					StaticBatchingUtility.Combine(generatedTile.gameObject);

					generatedTile.transform.SetParent(GameManager.instance.temp);
					generatedTile.updatePos();
					
					this.tiles.Add(generatedTile);

					// The slot is marked at once so later empty slots in this pass treat the new
					// tile as a neighbour.
					gridData[i] = true;
					tileData[i] = generatedTile;

					// The neighbour from the slot's front side is stored as back, and the one from
					// the back side as front.
					generatedTile.back = frontObject;
					generatedTile.front = backObject;
				}
			}

			prevTilePos = currentTilePos;
		}
	}

	/// <summary>
	/// Clones the template tile and adds four edge parts. Each getTileBuilderPart call also records
	/// that edge's connect theme on the tile. Passing false to SetParent keeps each part's
	/// prefab-local offset.
	/// </summary>
	FixedTile generateTile(MapTheme frontTheme, MapTheme backTheme, MapTheme rightTheme, MapTheme leftTheme) {
		FixedTile tile = Instantiate<FixedTile>(templateTile);
		GameObject front = Instantiate<GameObject>(getTileBuilderPart(tile, frontTheme, Direction.Front));
		front.transform.SetParent(tile.transform, false);
		GameObject back = Instantiate<GameObject>(getTileBuilderPart(tile, backTheme, Direction.Back));
		back.transform.SetParent(tile.transform, false);
		GameObject right = Instantiate<GameObject>(getTileBuilderPart(tile, rightTheme, Direction.Right));
		right.transform.SetParent(tile.transform, false);
		GameObject left = Instantiate<GameObject>(getTileBuilderPart(tile, leftTheme, Direction.Left));
		left.transform.SetParent(tile.transform, false);

		StaticBatchingUtility.Combine(tile.gameObject);

		return tile;
	}

	GameObject getTileBuilderPart(FixedTile tile, MapTheme theme, Direction direction)
	{
		bool empty = false;

		// Entry 0 is the fallback builder; the loop below never tests its Theme.
		TileBuilder tileBuilderReference = activeTileData.tileBuilders[0];

		//decide which kind
		if (theme == MapTheme.Any) {
			// An unconstrained edge is left empty about one time in five.
			empty = Random.value > 0.8f;
			// An integer Range excludes the upper bound, so the theme is one of enum values 1 to
			// 4. None still picks a random theme, but that theme only chooses the builder.
			theme = (MapTheme)Random.Range(1, 5);
		} else if (theme == MapTheme.None) {
			empty = true;
			theme = (MapTheme)Random.Range(1, 5);
		}

		//decide which option picked from tileBuilders
		if (activeTileData.tileBuilders.Length > 1) {
			// If several builders match, the last one wins.
			for(int i = 1; i < activeTileData.tileBuilders.Length; i++) {
				TileBuilder tileBuilder = activeTileData.tileBuilders[i];

				if (tileBuilder.Theme == theme) {
					tileBuilderReference = tileBuilder;
				}
			}
		}

		switch (direction) {
			case Direction.Front: 
				if (empty) {
					tile.connectFrontTheme = MapTheme.None;
					return tileBuilderReference.frontEmpty;
				} else {
					tile.connectFrontTheme = theme;
					return tileBuilderReference.frontRoad;
				}
			case Direction.Back:
				// Empty edges record None, so neighbours built later see a closed edge.
				if (empty) {
					tile.connectBackTheme = MapTheme.None;
					return tileBuilderReference.backEmpty;
				} else {
					tile.connectBackTheme = theme;
					return tileBuilderReference.backRoad;
				}
			case Direction.Left:
				if (empty) {
					tile.connectLeftTheme = MapTheme.None;
					return tileBuilderReference.leftEmpty;
				} else {
					tile.connectLeftTheme = theme;
					return tileBuilderReference.leftRoad;
				}
			default:
				if (empty) {
					tile.connectRightTheme = MapTheme.None;
					return tileBuilderReference.rightEmpty;
				} else {
					tile.connectRightTheme = theme;
					return tileBuilderReference.rightRoad;
				}
		}
	}

	/// <summary>
	/// No bounds check: callers keep x and y within 0 to drawDistance-1.
	/// </summary>
	FixedTile getTileData(int x, int y) {
		return tileData[x+y*drawDistance];
	}

	public override void init()
	{
        foreach (var item in tiles)
        {
		    if (item != null) 
			    Object.Destroy(item.gameObject);
        }

		tiles.Clear();

		FixedTile generatedTile = null;

		testTiles = null;

		// A seasonal TileData replaces the random pick with probability customTileChance.
		activeTileData = tileDatas[Random.Range(0, tileDatas.Length)];
		if (Main.instance.activeSeason != null && Main.instance.activeSeason.customTileData != null)
		{
			if (Random.value < Main.instance.activeSeason.customTileChance)
			{
				activeTileData = Main.instance.activeSeason.customTileData;
			}
		}

		// Unused assets are unloaded only when the theme actually changes.
		if (activeTileData.theme != currentTheme)
		{
			Resources.UnloadUnusedAssets();
			currentTheme = activeTileData.theme;
		}

		if (testTiles == null || testTiles.Length == 0)
		{
			// The skin's spawn tile is used only for the listed themes and only when it has a
			// GUID. Otherwise a random active tile is used, and the two Military themes share one
			// prefab.
			if (GameData.tutorialCompleted)
			{
				FixedTile spawnTile = null;
				ResourceFixedTile spawnPrefab = null;
				switch (activeTileData.theme)
				{
					case MapTheme.Farm:
					spawnPrefab = Main.activeSkin.SpawnTileFarm;
						break;
					case MapTheme.MilitaryDirt:
					case MapTheme.MilitaryCity:
					spawnPrefab = Main.activeSkin.SpawnTileMilitary;
						break;
					case MapTheme.City:
					spawnPrefab = Main.activeSkin.SpawnTileCity;
						break;
					case MapTheme.Forest:
					spawnPrefab = Main.activeSkin.SpawnTileForest;
						break;
					case MapTheme.Highway:
					spawnPrefab = Main.activeSkin.SpawnTileHighway;
						break;
				}
				if (spawnPrefab != null && !string.IsNullOrEmpty(spawnPrefab.GUID))
				{
					spawnTile = spawnPrefab.Get();
				}

				activeTiles = ParseResourceTiles(activeTileData.ResourceTiles);
				if (spawnTile == null)
				{
					spawnTile = activeTiles[Random.Range(0, activeTiles.Length)];
				}
				generatedTile = Instantiate<FixedTile>(spawnTile);
			}
			else
			{
				// During the tutorial the first TileData is always used, and the start tile comes
				// from the tutorial prefabs.
				activeTileData = tileDatas[0];
				currentTheme = activeTileData.theme;
				activeTiles = ParseResourceTiles(activeTileData.ResourceTiles);

				var sourceTiles = ParseResourceTiles(tutorialTilePrefabs);
				generatedTile = Object.Instantiate<FixedTile>(sourceTiles[Random.Range(0, sourceTiles.Length)]);
			}
		}
		else
		{
			generatedTile = Instantiate<FixedTile>(testTiles[Random.Range(0, testTiles.Length)]);
			activeTiles = new FixedTile[0];
		}

		GoogleAnalytics.Client.SendEventHit("GameEvent", "LevelTheme", currentTheme.ToString(), -1, false);

		StaticBatchingUtility.Combine(generatedTile.gameObject);

		generatedTile.transform.SetParent(GameManager.instance.temp);
		generatedTile.updatePos();
		tiles.Add(generatedTile);

		// Index 4 is slot (1,1), the centre of a 3-wide window, where the player starts.
		tileData[4] = generatedTile;

		prevLevelScan = -1;

		base.init();
	}

	public override PlayerLevelSetting getLevelSettings()
	{
		return activeTileData.levelSettings;
	}

	public override Weather getWeather()
	{
		return activeTileData.weather;
	}

	/// <summary>
	/// Picks a random tile, with up to three retries, until one with player spawn data is found;
	/// otherwise returns zero. It also sets the current cell from the chosen point.
	/// </summary>
	public override Vector3 getPlayerSpawnPoint()
	{
		if (tiles == null || tiles.Count == 0)
		{
			return Vector3.zero;
		}

		LevelData tile = tiles[Random.Range(0, tiles.Count)];
		int tries = 3;
		while (tile.playerSpawnData.Length == 0 && tries > 0)
		{
			tile = tiles[Random.Range(0, tiles.Count)];
			tries--;
		}

		if (tile.playerSpawnData.Length == 0)
		{
			return Vector3.zero;
		}

		Vector3 spawnPoint = tile.playerSpawnData[Random.Range(0, tile.playerSpawnData.Length)].getSpawnPoint();
		currentTilePos.x = prevTilePos.x = Mathf.Floor(spawnPoint.x / FixedTile.GRID_SIZE);
		currentTilePos.y = prevTilePos.y = Mathf.Floor(spawnPoint.z / FixedTile.GRID_SIZE);
		// Forces a mismatch with the current tile so the next Update runs a fill.
		prevTilePos.x = -1;

		return spawnPoint;
	}

	public override FixedTile getCurrentTile()
	{
		return getTileData(1, 1);
	}

	public override Vector3 getEnemySpawnPoint()
	{
		LevelData tile = getTileData(1, 1);

		// A random tile is used when the centre slot is empty, and 10% of the time anyway.
		if (tile == null || Random.value < 0.1f)
		{
			tile = tiles[Random.Range(0, tiles.Count)];
			int tries = 3;
			while ((tile == null || tile.enemySpawnData.Length == 0) && tries > 0)
			{
				tries--;
				tile = tiles[Random.Range(0, tiles.Count)];
			}
		}

		if (tile == null || tile.enemySpawnData.Length == 0)
		{
			// Fallback: a random direction 35 units from the player with the height fixed at 0.5,
			// so the ground distance is at most 35.
			Vector3 targetPos = HumanBase.activeHuman.transform.position + Random.onUnitSphere * 35f;
			targetPos.y = 0.5f;
			return targetPos;
		}

		return tile.enemySpawnData[Random.Range(0, tile.enemySpawnData.Length)].getSpawnPoint();
	}

	public override Material getSurvivorSkin()
	{
		return activeTileData.survivorSkins[Random.Range(0, activeTileData.survivorSkins.Length)];
	}

	/// <summary>
	/// Rebuilds its lists only when maxLevel changes. Example: minLevels 1, 2 and 3 with maxLevel 2
	/// give exact {2} and valid {1,2}. The level-2 enemy then comes back 70% of the time plus half
	/// of the remaining 30%, 85% in all.
	/// </summary>
	public override EnemyData getEnemyData(int maxLevel)
	{
		if (prevLevelScan != maxLevel)
		{
			validEnemy.Clear();
			currentLevelEnemy.Clear();

			prevLevelScan = maxLevel;

			for (int i = 0; i < activeTileData.enemyData.Length; i++)
			{
				var enemyData = activeTileData.enemyData[i];
				if (enemyData.minLevel == maxLevel)
				{
					currentLevelEnemy.Add(enemyData);
				}
				if (enemyData.minLevel <= maxLevel)
				{
					validEnemy.Add(enemyData);
				}
			}
		}

		if (currentLevelEnemy.Count > 0 && Random.value >= 0.3f)
		{
			return currentLevelEnemy[Random.Range(0, currentLevelEnemy.Count)];
		}
		return validEnemy[Random.Range(0, validEnemy.Count)];
	}

	public override void OnEnemySpawned(EnemyBase enemy)
	{
		// Spawned enemies aggro at once, before the base handling runs.
		enemy.forceAggro();

		base.OnEnemySpawned(enemy);
	}

	/// <summary>
	/// Resolves each resource reference in order into a new array on every call.
	/// </summary>
	FixedTile[] ParseResourceTiles(ResourceFixedTile[] resourceTiles)
	{
		var fixedTiles = new FixedTile[resourceTiles.Length];
		for (int i = 0; i < resourceTiles.Length; i++)
		{
			fixedTiles[i] = resourceTiles[i].Get();
		}
		return fixedTiles;
	}
}
