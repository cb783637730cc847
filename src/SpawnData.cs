using UnityEngine;

/// <summary>
/// A spawn marker placed on a level or tile; its spawn point is where it stands in the world.
/// </summary>
public class SpawnData : MonoBehaviour
{
    public Vector3 getSpawnPoint()
    {
        return transform.position;
    }
}
