/*
 * Condition that passes after enough matching skill events have been counted, and drives an
 * optional animator's Progress float with the running ratio.
 */
using System;
using System.Linq;
using System.Threading;
using Command;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;
using Zenject;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition
{
    public class TriggerSkillEvent : NodePathCondition<TriggerSkillEventInfo>
    {
        /// <summary>
        /// calculate progress
        /// </summary>
        private int accumulateCount_ = 0;
        private const string ANIMATOR_FLOAT_PROGRESS = "Progress";
        public TriggerSkillEvent(TriggerSkillEventInfo conditionInfo, ConditionUpdateObservable updateObservable) : base(conditionInfo, updateObservable)
        {
        }

        /// <summary>
        /// Checks every frame until the count reaches conditionInfo_.Count; a Count of zero or less
        /// passes at once.
        /// </summary>
        protected override async UniTask waitSuccess(CancellationToken cancel)
        {
            await UniTask.WaitUntil(() => accumulateCount_ >= conditionInfo_.Count, cancellationToken:cancel);
        }

        /// <summary>
        /// The subscription lasts until the observable's token ends, so events that arrive before
        /// WaitConditionCheckEnd still add to the count.
        /// </summary>
        protected override void setUpConditionUpdate()
        {
            updateObservable_.OnEventSkill
                .Subscribe(onEventSkill)
                .AddTo(updateObservable_.CancellationToken);
        }

        private void onEventSkill(EventSkillResponse res)
        {
            // Events with another key are ignored, and an empty configured key matches nothing.
            if (res.Key != conditionInfo_.Key || conditionInfo_.Key.IsNullOrEmpty())
            {
                return;
            }

            // A destroy response forwards true to OnDestroyRangeSkill and adds nothing to the
            // count.
            if (res.Destroy)
            {
                updateObservable_.OnDestroyRangeSkill.Update(true);
                return;
            }

            accumulateCount_ += res.Count;
            // Example: with Count 4, three events of count 1 give 0.75.
            var rate = (float)accumulateCount_ / conditionInfo_.Count;
            conditionInfo_.ProgressAnimator?.SetFloat(ANIMATOR_FLOAT_PROGRESS,rate);
        }
    }
}
