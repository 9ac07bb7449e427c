/*
 * Condition that succeeds only when the owning figure's plan gauge is empty and the blackboard
 * reports that no skill is executing.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ プラン変更可能か？
    /// 作戦を変えるタイミングか（作戦進行ゲージが空で、かつ、奥義使用中ではない）
    /// # IsPlanGaugeEmpty
    /// </summary>
    [TaskName("プラン変更可能か？")]
    [TaskDescription("Success: プランゲージが空で、スキルが使用可能ならば")]
    public class IsPlanGaugeEmpty : ConditionalBase
    {
        public override TaskStatus OnUpdate()
        {
            bool isEmpty = figureData_.PlanGauge.IsEmpty;
            // Clearing the flag while a skill runs keeps an empty gauge from reporting success in
            // the middle of a skill.
            isEmpty &= !blackBoard_.IsExecutingSkill;
            return isEmpty ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
