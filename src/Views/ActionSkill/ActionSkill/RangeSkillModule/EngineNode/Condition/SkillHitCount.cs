/*
 * Counts skill-hit events from the update observable and succeeds once the tally reaches the
 * configured Count. waitSuccess polls the tally each frame. For example, with Count 3 it completes
 * on the first poll after the third hit.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UniRx;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition
{
    public class SkillHitCount : NodePathCondition<SkillCountInfo>
    {
        /// <summary>
        /// Never reset, so hits that arrive before waitSuccess starts are counted too.
        /// </summary>
        private int accumulateCount_ = 0;
        public SkillHitCount(SkillCountInfo conditionInfo, ConditionUpdateObservable updateObservable) : base(conditionInfo, updateObservable)
        {
        }
        protected override async UniTask waitSuccess(CancellationToken cancel)
        {
            // A Count of zero or below is met on the first check.
            await UniTask.WaitUntil(() => accumulateCount_ >= conditionInfo_.Count, 
                cancellationToken: cancel);
        }

        protected override void setUpConditionUpdate()
        {
            updateObservable_.OnSkillHit
                .Subscribe(addCount)
                .AddTo(updateObservable_.CancellationToken);
        }

        private void addCount()
        {
            accumulateCount_++;
        }
    }

    public class SkillCountInfo : ConditionInfoBase, INodeElementImplement<SkillHitCount>
    {
        public int Count;

        public override IConditionInfo Clone() => new SkillCountInfo()
        {
            Count = Count
        };
    }
}
