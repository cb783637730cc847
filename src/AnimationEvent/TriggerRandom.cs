/*
 * Drives the animator float randomValue. It is set to 1 on state entry, then replaced with a new
 * Random.value between 0 and 1 every delay seconds while the state updates.
 */
using UnityEngine;

namespace AnimationEvent
{
    class TriggerRandom : StateMachineBehaviour
    {
        [SerializeField]
        float delay = 3f;
        float timer = 3f;

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, UnityEngine.Experimental.Director.AnimatorControllerPlayable controller)
        {
            animator.SetFloat("randomValue", 1);
            base.OnStateEnter(animator, stateInfo, layerIndex, controller);
        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // timer counts down by frame time and is refilled from delay once it goes negative. It
            // keeps its value across entries, so the first roll follows its initial 3 seconds.
            if (timer < 0)
            {
                timer = delay;
                animator.SetFloat("randomValue", Random.value);
            }
            else
            {
                timer -= Time.deltaTime;
            }
            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }
    }
}
