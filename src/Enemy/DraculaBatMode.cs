using UnityEngine;

namespace Enemy
{
    /// <summary>
    /// Dracula's bat form; only GameManager.draculaBatPrefab refers to it.
    /// </summary>
    public class DraculaBatMode : MonoBehaviour
    {
    }
}
