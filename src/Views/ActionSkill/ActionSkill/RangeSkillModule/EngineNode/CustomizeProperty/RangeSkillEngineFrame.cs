/*
 * A time length counted in frames: Delay waits FrameCount Update frames through UniTask.DelayFrame
 * and stops early if the token is cancelled. Clone copies FrameCount into a new instance, so the
 * copy can be edited separately.
 */
using System;
using Cysharp.Threading.Tasks;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EditorSupport.ICloneable;
namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.CustomizeProperty
{
    [Serializable]
    public class RangeSkillEngineFrame : IRangeSKillEngineTime, IRangeSkillEngineCloneable<IRangeSKillEngineTime>
    {
        public int FrameCount;
        public async UniTask Delay(System.Threading.CancellationToken ct)
        {
            await UniTask.DelayFrame(FrameCount, PlayerLoopTiming.Update, ct);
        }
        public RangeSkillEngineTimeType TimeType => RangeSkillEngineTimeType.Frame;
        public IRangeSKillEngineTime Clone() => new RangeSkillEngineFrame()
        {
            FrameCount = FrameCount
        };
    }
}
