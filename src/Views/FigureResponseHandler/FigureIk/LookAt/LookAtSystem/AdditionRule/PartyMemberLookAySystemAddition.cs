/*
 * Makes a party member look at the player whenever it is neither fighting nor moving, with no
 * distance check. A per-frame watcher on that condition sets the player as the LookAtSystem's
 * high-priority aim when it turns true, and removes it when it turns false.
 */
using System;
using UniRx;
using UnityEngine;

namespace Views.FigureResponseHandler.FigureIk.LookAt.LookAtSystem.AdditionRule
{
    public class PartyMemberLookAySystemAddition : BaseAdditionRule
    {
        private Func<bool> getCondition_;
        private Transform playerTransform_;
        /// <summary>
        /// This is false when no figure data was given, so the rule then only ever removes the aim.
        /// </summary>
        private bool condition_ => getCondition_ != null ? getCondition_() : false;
        private IObservable<bool> onUpdateLookAtPlayer_ => this.ObserveEveryValueChanged(f => f.condition_);
        protected override void selfSetUp(Info info)
        {
            playerTransform_ = info.PlayerTransform;
            if (info.FigureData != null)
            {
                getCondition_ = () => !info.FigureData.Infight && !info.FigureData.IsMoving;
            }
            onUpdateLookAtPlayer_.Subscribe(onUpdateLookAtPlayer).AddTo(gameObject);
        }
        
        private void onUpdateLookAtPlayer(bool toLook)
        {
            if (toLook)
            {
                lookAtSystem_.SetHighPriorityLookAtAim(playerTransform_);
            }
            else
            {
                lookAtSystem_.RemoveHighPriorityLookAtAim();
            }
        }
    }
}
