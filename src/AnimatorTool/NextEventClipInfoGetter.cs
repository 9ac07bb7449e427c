/*
 * Variant of EventClipInfoGetter that reads a layer's next state, the one being transitioned into,
 * and its clips.
 */
using System.Collections.Generic;
using AnimationEventSystem;
using UnityEngine;

namespace AnimatorTool
{
    public class NextEventClipInfoGetter : EventClipInfoGetter
    {
        public NextEventClipInfoGetter(LayerAnimationEventMachine selfMachine) : base(selfMachine)
        {
        }

        protected override void getClipInfo(Animator animator, int layerIndex, List<AnimatorClipInfo> outputContainer)
        {
            // Fills the caller's list with the next state's clip infos.
            animator.GetNextAnimatorClipInfo(layerIndex, outputContainer);
        }

        protected override AnimatorStateInfo getStateInfo(Animator animator, int layerIndex)
        {
            return animator.GetNextAnimatorStateInfo(layerIndex);
        }
    }
}
