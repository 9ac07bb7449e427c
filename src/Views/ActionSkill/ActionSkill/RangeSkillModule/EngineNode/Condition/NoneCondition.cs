/*
 * A condition that is already met: waitSuccess returns a completed task, so a path using it
 * proceeds at once, and it subscribes to no update events. Its info class carries no settings, so
 * Clone only makes a new instance.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition
{
    public class NoneCondition : NodePathCondition<NoneConditionInfo>
    {
        public NoneCondition(NoneConditionInfo conditionInfo, ConditionUpdateObservable updateObservable) : base(
            conditionInfo, updateObservable)
        {
        }

        protected override UniTask waitSuccess(CancellationToken cancel)
        {
            return UniTask.CompletedTask;
        }
    }

    public class NoneConditionInfo : ConditionInfoBase, INodeElementImplement<NoneCondition>
    {
        public override IConditionInfo Clone() => new NoneConditionInfo();
    }
}
