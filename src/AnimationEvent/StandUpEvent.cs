/*
 * Calls PuppetBase.regainBalance when the stand-up state is left, but only if layer 0 has then
 * reached the state named Idle.
 */
using UnityEngine;

namespace AnimationEvent
{
    class StandUpEvent : StateMachineBehaviour
    {
        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                PuppetBase puppet = animator.GetComponent<PuppetBase>();
                if (puppet)
                {
                    puppet.regainBalance();
                }
            }
            base.OnStateExit(animator, stateInfo, layerIndex);
        }
    }
}
