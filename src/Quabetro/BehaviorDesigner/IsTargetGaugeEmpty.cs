/*
 * Condition that succeeds only when the target gauge is empty, no skill is executing, no abort
 * defender is active and the figure can act.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ ターゲット変更可能か？
    /// 攻撃対象を変えるタイミングか（ターゲットゲージが空で、かつ、奥義使用中ではない）
    /// # IsTargetGaugeEmpty
    /// </summary>
    [TaskName("ターゲット変更可能？")]
    [TaskDescription("Success: ターゲットゲージが空で、スキルが使用可能ならば")]
    public class IsTargetGaugeEmpty : ConditionalBase
    {
        public override TaskStatus OnUpdate()
        {
            // Each &= clears the flag when its condition fails, so all four must hold for Success.
            bool isEmpty = figureData_.TargetGauge.IsEmpty;
            isEmpty &= !blackBoard_.IsExecutingSkill;
            isEmpty &= !blackBoard_.IsAbortDefenderActive;
            isEmpty &= figureData_.CanActionByNpc;
            return isEmpty ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
