/*
 * Waits a configured span of time as a skill path condition. The wait is handed to whatever time
 * value TimeData holds, counted in frames or in seconds. The cancellation token is passed through,
 * so cancelling stops the delay early.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.CustomizeProperty;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.MessageUpdateEvent;
namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition
{
    public class DelayTime : NodePathCondition<DelayTimeInfo>
    {
        public DelayTime(DelayTimeInfo conditionInfo, ConditionUpdateObservable updateObservable) : base(conditionInfo,
            updateObservable)
        {
        }

        protected override async UniTask waitSuccess(CancellationToken cancel)
            => await conditionInfo_.TimeData.Value.Delay(cancel);
    }

    public class DelayTimeInfo : ConditionInfoBase, INodeElementImplement<DelayTime>
    {
        /// <summary>
        /// Defaults to a frame-based time whose FrameCount is 0.
        /// </summary>
        public TNRD.SerializableInterface<IRangeSKillEngineTime> TimeData = new()
            {Value = new RangeSkillEngineFrame()};

        public override IConditionInfo Clone()
        {
            DelayTimeInfo clone = new DelayTimeInfo();
            // Clones the time value itself, so editing the copy's frame or second count leaves the
            // original untouched.
            clone.TimeData.Value = TimeData.Value.Clone();
            return clone;
        }
    }
}
