/*
 * Waits for a configured time value before the node goes on. The delay comes from the
 * IRangeSKillEngineTime held in DelayData, and it uses a token that is cancelled when the skill
 * object is destroyed.
 */
using System;
using Cysharp.Threading.Tasks;
using TNRD;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.DistinguishableElement;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.CustomizeProperty;

namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    public class DelayTime:NodePathPathProcess<DelayTimeInfo,DelayTimeResult>
    {
        public DelayTime(DelayTimeInfo processInfo, ProcessInfoPack processInfoPack) : base(processInfo, processInfoPack)
        {
        }

        protected override async UniTask<DelayTimeResult> process()
        {
            var result = new DelayTimeResult();
            // The returned result carries DelayType and Value at their defaults, because nothing
            // here assigns them.
            await processInfo_.DelayData.Value.Delay(ProcessInfoPack.SkillObject.GetCancellationTokenOnDestroy());
            return result;
        }
    }

    public class DelayTimeInfo:INodePathProcessInfo<DelayTimeResult>,INodeElementImplement<DelayTime>
    {
        /// <summary>
        /// A new info defaults to a RangeSkillEngineFrame time value.
        /// </summary>
        public SerializableInterface<IRangeSKillEngineTime> DelayData = new SerializableInterface<IRangeSKillEngineTime>
        {
            Value = new RangeSkillEngineFrame() 
        };
        
        /// <summary>
        /// Unlike the other infos, the time object is cloned here rather than shared.
        /// </summary>
        public override INodePathProcessInfo Clone()
        {
            // The time value is cloned, and NeedWait is copied.
            return new DelayTimeInfo
            {
                NeedWait = NeedWait,
                DelayData = new SerializableInterface<IRangeSKillEngineTime>
                {
                    Value = DelayData.Value.Clone()
                }
            };
        }
    }

    public class DelayTimeResult : INodePathProcessResult
    {
        public RangeSkillEngineTimeType DelayType;
        public float Value;
    }
}
