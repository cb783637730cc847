using UnityEngine;

namespace Enemy
{
    /// <summary>
    /// Root of an enemy prefab; GameManager instantiates it and reaches the puppet through
    /// enemyBase, as CharacterMain does with humanBase.
    /// </summary>
    public class EnemyMain : MonoBehaviour
    {
        public EnemyBase enemyBase;
    }
}
