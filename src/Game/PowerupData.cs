using UnityEngine;

namespace Game
{
    /// <summary>
    /// One powerup: its type, HUD icon, description key and the effect it shows on the runner.
    /// </summary>
    [CreateAssetMenu(menuName = "Powerup Data")]
    public class PowerupData : ScriptableObject
    {
        public PowerupsType Type;
        public Sprite Icon;
        public string descLocale;
        public GameObject effectPrefab;
    }
}
