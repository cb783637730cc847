using UnityEngine;

namespace Enemy
{
    /// <summary>
    /// One kind of zombie: the first speed-up step it may spawn at and the skins it is drawn with.
    /// </summary>
    [CreateAssetMenu(menuName = "Enemy Data")]
    public class EnemyData : ScriptableObject
    {
        public int minLevel;
        public Material[] skins;
    }
}
