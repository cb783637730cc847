/*
 * Base map with virtual hooks for camera setup, spawn points, survivor skin, enemy data, the
 * current tile, weather and level settings. The defaults return zero, null or Undefined, so
 * subclasses override only the hooks they use.
 */
using Enemy;
using UnityEngine;

public class MapBase : MonoBehaviour {
    public CameraMode cameraMode;

    public virtual void init() {
        // The default camera follows this map's transform with an orthographic size of 9.
        GameCamera.instance.SetupCameraMode(CameraMode.FollowChar, transform);
        GameCamera.instance.cam.orthographicSize = 9f;
    }

    public virtual Vector3 getPlayerSpawnPoint() {
        return Vector3.zero;
    }

    public virtual Vector3 getEnemySpawnPoint() {
        return Vector3.zero;
    }

    public virtual Material getSurvivorSkin() {
        return null;
    }

    public virtual EnemyData getEnemyData(int maxLevel) {
        return null;
    }

    public virtual void OnEnemySpawned(EnemyBase enemy) {
    }

    public virtual FixedTile getCurrentTile() {
        return null;
    }

    public virtual Weather getWeather() {
        return Weather.Undefined;
    }

    public virtual PlayerLevelSetting getLevelSettings() {
        return null;
    }
}
