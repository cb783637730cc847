/*
 * Holds upward and forward launch power values, editable in the inspector.
 */
using UnityEngine;

namespace Character
{
    public class ZombieLauncher : MonoBehaviour
    {
		public float launchPowerUp = 5f;
		public float launchPowerFoward = 10f;
        
    }
}
