/*
 * Completes a skill path condition once the skill's collider reports a hit on an object whose tag
 * equals HitTargetTag. setUpConditionUpdate subscribes onHit to the update observable's
 * collider-hit stream, and the subscription is disposed when that observable's token is cancelled.
 * onHit sets a flag, and waitSuccess polls the flag each frame until it is set or the wait is
 * cancelled.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Quabetro.RangeSkill;
using UniRx;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition
{
    public class ColliderHit : NodePathCondition<ColliderHitInfo>
    {
        /// <summary>
        /// Set once and never cleared, so a matching hit that arrives before waitSuccess starts
        /// still counts.
        /// </summary>
        private bool isHitGoalTarget_ = false;
        public ColliderHit(ColliderHitInfo conditionInfo, ConditionUpdateObservable updateObservable) : base(
            conditionInfo, updateObservable)
        {
        }

        protected override async UniTask waitSuccess(CancellationToken cancel)
        {
            await UniTask.WaitUntil(() => isHitGoalTarget_, cancellationToken: cancel);
        }

        protected override void setUpConditionUpdate()
        {
            updateObservable_
                .OnColliderHit
                .Subscribe(onHit)
                .AddTo(updateObservable_.CancellationToken);
        }

        private void onHit(string hitTargetTag)
        {
            // Plain string comparison: a hit on any other tag is ignored.
            if (hitTargetTag != conditionInfo_.HitTargetTag)
            {
                return;
            }

            isHitGoalTarget_ = true;
        }
    }

    public class ColliderHitInfo : ConditionInfoBase, INodeElementImplement<ColliderHit>
    {
        public string HitTargetTag;
        
        public override IConditionInfo Clone() => new ColliderHitInfo()
        {
            HitTargetTag = HitTargetTag
        };
    }
}
