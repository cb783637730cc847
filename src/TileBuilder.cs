/*
 * Asset holding, for one theme, a road piece and an empty piece for each side. The procedural
 * level assembles tiles from these when no prefab fits.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Tile Builder")]
public class TileBuilder : ScriptableObject
{
	public GameObject backRoad;
	public GameObject backEmpty;
	public GameObject frontRoad;
	public GameObject frontEmpty;
	public GameObject leftRoad;
	public GameObject leftEmpty;
	public GameObject rightRoad;
	public GameObject rightEmpty;
	public MapTheme Theme = MapTheme.Any;
}
