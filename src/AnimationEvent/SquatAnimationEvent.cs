/*
 * Raises Trigger once per entry into an animator state, when the state's first full playback ends,
 * and passes the inspector flag isSquatUp so listeners can tell the states apart.
 */
using System;
using UnityEngine;

namespace AnimationEvent
{
    public class SquatAnimationEvent : StateMachineBehaviour
    {
        [SerializeField]
        bool isSquatUp = false;

        public Action<bool> Trigger;
        bool canTrigger = true;

        float normalizedTime;

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            normalizedTime = stateInfo.normalizedTime;
            // normalizedTime counts loops: it is 1.0 at the end of the first pass and 2.3 during
            // the third. canTrigger blocks repeats until OnStateEnter sets it again.
            if (canTrigger && normalizedTime >= 1)
            {
                Trigger?.Invoke(isSquatUp);
                canTrigger = false;
            }

            base.OnStateUpdate(animator, stateInfo, layerIndex);
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            canTrigger = true;
            base.OnStateEnter(animator, stateInfo, layerIndex);
        }
    }
}
