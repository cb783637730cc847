/*
 * Each time the object is enabled, sets the animator's Animation_int parameter to the configured
 * idle value.
 */
using UnityEngine;

namespace Character
{
    class NPCAnimatorControl : MonoBehaviour
    {
        [SerializeField]
        private int idleAnim;

        [SerializeField]
        private Animator anim;

        void OnEnable()
        {
            anim.SetInteger("Animation_int", idleAnim);
        }
    }
}
