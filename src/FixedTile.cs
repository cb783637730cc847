/*
 * A level tile that turns its world position into a grid cell and registers itself in a square
 * window of cells around a map origin. updatePos must run before fillGrids so that topLeft matches
 * the tile's current position. Tiles that fall outside the window destroy their GameObject.
 */
using System;
using UnityEngine;

public class FixedTile : LevelData
{
	[HideInInspector]
	public Vector2 topLeft;

	[SerializeField]
	private Transform groundCollider;

	[SerializeField]
	private MapTheme groundColliderSetting;

	[HideInInspector]
	public GameObject front;

	[HideInInspector]
	public GameObject back;

	[HideInInspector]
	public MapTheme connectLeftTheme = MapTheme.Any;

	[HideInInspector]
	public MapTheme connectRightTheme = MapTheme.Any;

	[HideInInspector]
	public MapTheme connectFrontTheme = MapTheme.Any;

	[HideInInspector]
	public MapTheme connectBackTheme = MapTheme.Any;

	public static float GRID_SIZE = 70f;

	private Vector2 size = new Vector2(7f, 7f);

	public void updatePos()
	{
		// x and z are divided by GRID_SIZE and floored, so x = 150 gives cell 2 and z = -10 gives
		// cell -1.
		topLeft = new Vector2(Mathf.Floor(base.transform.position.x / GRID_SIZE), Mathf.Floor(base.transform.position.z / GRID_SIZE));
	}

	public void fillGrids(Vector2 mapTopLeft, bool[] grids, FixedTile[] tileData)
	{
		bool outsideWindow = true;
		Vector2 offset = mapTopLeft - topLeft;
		if (offset.x >= 0f && offset.x < OpenWorldProceduralLevel.drawDistance && offset.y >= 0f && offset.y < OpenWorldProceduralLevel.drawDistance)
		{
			// Row-major index: with drawDistance 5 and offset (2, 3), the index is 2 + 3 * 5 = 17,
			// so both arrays need at least drawDistance squared entries.
			int index = (int)(offset.x + offset.y * OpenWorldProceduralLevel.drawDistance);
			grids[index] = true;
			tileData[index] = this;
			outsideWindow = false;
		}
		if (outsideWindow)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
