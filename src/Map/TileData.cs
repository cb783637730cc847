/*
 * Asset describing one procedural level variant: its level settings, enemy pool, tile prefabs,
 * theme, weather, tile builders and survivor skins.
 */
using UnityEngine;

namespace Map
{
	[CreateAssetMenu(menuName="Tile Data")]
    public class TileData : ScriptableObject
    {
        public PlayerLevelSetting levelSettings;
        public Enemy.EnemyData[] enemyData;
        public ResourceFixedTile[] ResourceTiles;
	    public MapTheme theme = MapTheme.Farm;
	    public Weather weather = Weather.Clear;
        public TileBuilder[] tileBuilders;
        public Material[] survivorSkins;
    }
}
