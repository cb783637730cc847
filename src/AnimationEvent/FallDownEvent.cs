/*
 * Animator state behaviour that reports a fall to the animated object's PuppetBase: entering the
 * state calls loseBalance, and leaving it calls beganStandUp.
 */
using UnityEngine;

namespace AnimationEvent
{
    class FallDownEvent : StateMachineBehaviour
    {
        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            PuppetBase puppet = animator.GetComponent<PuppetBase>();
            // Unity's implicit bool is false when the object has no PuppetBase, so such objects
            // are skipped.
            if (puppet)
            {
                puppet.beganStandUp();
            }
            base.OnStateExit(animator, stateInfo, layerIndex);
        }

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            PuppetBase puppet = animator.GetComponent<PuppetBase>();
            if (puppet)
            {
                puppet.loseBalance();
            }
            base.OnStateEnter(animator, stateInfo, layerIndex);
        }
    }
}
