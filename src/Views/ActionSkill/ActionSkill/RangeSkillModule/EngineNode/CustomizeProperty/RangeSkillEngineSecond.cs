/*
 * A time length in seconds. Delay truncates it to whole milliseconds, so 1.25 becomes 1250 and
 * 0.0004 becomes 0. Because ignoreTimeScale is false, the delay follows scaled game time. Clone
 * copies SecondCount.
 */
using System;
using Cysharp.Threading.Tasks;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.ICloneable;
namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.CustomizeProperty
{
    [Serializable]
    public class RangeSkillEngineSecond : IRangeSKillEngineTime, IRangeSkillEngineCloneable<IRangeSKillEngineTime>
    {
        public float SecondCount;
        public async UniTask Delay(System.Threading.CancellationToken ct)
        {
            await UniTask.Delay((int) (SecondCount * 1000), false, PlayerLoopTiming.Update, ct);
        }
        public RangeSkillEngineTimeType TimeType => RangeSkillEngineTimeType.Second;
        public IRangeSKillEngineTime Clone() => new RangeSkillEngineSecond()
        {
            SecondCount = SecondCount
        };
    }
}
