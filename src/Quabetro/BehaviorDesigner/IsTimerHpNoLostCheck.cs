/*
 * Condition that registers a handler at awake for the damaged-by-player event, which restarts the
 * timer by calling ResetTimerTask.OnStart. On each update it checks the named blackboard timer. It
 * fails while the timer is running or if the timer was never set. Once the timer has ended it
 * succeeds, or returns Running while a skill is executing.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using static FigureAi;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ 一定時間ないプレイヤーから攻撃を受けていないか?
    /// 
    /// 一定時間ないプレイヤーから攻撃を受けていないか?
    /// 初回はタイマーが設置して、すぐ失敗ー
    /// 
    /// # IsTimerHpNoLostCheck
    /// </summary>
    [TaskName("一定時間ないプレイヤーから攻撃を受けていないか?")]
    public class IsTimerHpNoLostCheck : ConditionalBase
    {
        public ActionBase ResetTimerTask;

        [Tooltip("タイマーの名前")]
        public string TimerName = "";

        protected override void onAwake()
        {
            // The handler is registered once in onAwake. ResetTimerTask must be assigned before
            // the event fires, since the handler calls into it directly.
            Owner.RegisterEvent(figureAi_.EventNames.GetName(EventName.DamagedByPlayer), () =>
            {
                ResetTimerTask.OnStart();
                Logger.Log("【" + TimerName + "】プレやから攻撃された、タイマーリセット。", "IsTimer");
            });
        }

        public override TaskStatus OnUpdate()
        {
            if(!blackBoard_.Timer.Contains(TimerName))
            {
                // Unlike IsTimer, a missing timer is logged as an error and always fails.
                Logger.LogError("【" + TimerName + "】このタイマーは設置したことがありません。", "IsTimer");
                return TaskStatus.Failure;
            }

            bool timerEnded = blackBoard_.Timer.IsEndFrame(TimerName);

            if (timerEnded)
            {
                bool isUseSkill = blackBoard_.IsExecutingSkill;
                if (isUseSkill == true)
                {
                    // Running holds the branch until the skill finishes, so an ended timer does
                    // not report success in the middle of a skill.
                    return TaskStatus.Running;
                }
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
    }
}
