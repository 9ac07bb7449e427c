/*
 * Succeeds once the skill's owner is reported as taking damage. setUpConditionUpdate runs the base
 * setup first. It then subscribes onGetDamage to the owner-damage stream, and the subscription
 * ends when the update observable's cancellation token is cancelled. waitSuccess polls the
 * resulting flag once per frame.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Quabetro.RangeSkill;
using UniRx;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition
{
    public class SkillOwnerGetDamage : NodePathCondition<SkillOwnerGetDamageInfo>
    {
        /// <summary>
        /// Latches true on the first damage event and is never cleared, so damage taken before
        /// waitSuccess starts still satisfies the condition.
        /// </summary>
        private bool isGotDamage_ = false;
        public SkillOwnerGetDamage(SkillOwnerGetDamageInfo conditionInfo, ConditionUpdateObservable updateObservable) : base(conditionInfo, updateObservable)
        {
        }

        protected override async UniTask waitSuccess(CancellationToken cancel)
        {
            await UniTask.WaitUntil(() => isGotDamage_, cancellationToken: cancel);
        }

        protected override void setUpConditionUpdate()
        {
            base.setUpConditionUpdate();
            updateObservable_.OnSkillOwnerGetDamage
                .Subscribe(onGetDamage)
                .AddTo(updateObservable_.CancellationToken);
        }

        private void onGetDamage()
        {
            isGotDamage_ = true;
        }
    }

    public class SkillOwnerGetDamageInfo : ConditionInfoBase, INodeElementImplement<SkillOwnerGetDamage>
    {
        public override IConditionInfo Clone() => new SkillOwnerGetDamageInfo();
    }
}
