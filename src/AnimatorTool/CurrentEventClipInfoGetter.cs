/*
 * Supplies EventClipInfoGetter with an Animator layer's currently playing clips and current state.
 * The base Update calls getClipInfo for the own layer and for earlier layers with the same Menu,
 * and calls getStateInfo for the own layer.
 */
using AnimationEventSystem;
using System.Collections.Generic;
using UnityEngine;

namespace AnimatorTool
{
    /// <summary>
    /// 現在のClipQueueをぶん回す
    /// </summary>
    public class CurrentEventClipInfoGetter : EventClipInfoGetter
    {
        public CurrentEventClipInfoGetter(LayerAnimationEventMachine selfMachine) : base(selfMachine)
        {
        }

        /// <summary>
        /// Clip情報は現在のClipQueueから更新される
        /// </summary>
        protected override void getClipInfo(Animator animator, int layerIndex, List<AnimatorClipInfo> outputContainer)
        {
            // The base class passes its own reused lists here and then filters whatever this call
            // leaves in them.
            animator.GetCurrentAnimatorClipInfo(layerIndex, outputContainer);
        }
        
        /// <summary>
        /// Stateも現在のAnimatorStateInfoから
        /// </summary>
        protected override AnimatorStateInfo getStateInfo(Animator animator, int layerIndex)
        {
            // The result becomes EventClipInfoGetter.StateInfo after each Update.
            return animator.GetCurrentAnimatorStateInfo(layerIndex);
        }
    }
}
