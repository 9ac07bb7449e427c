/*
 * Condition that looks up a named timer on the blackboard and, depending on CheckType, reports
 * whether it has ended or is still running. A name the blackboard does not contain logs a warning
 * and returns according to NoTimerReturnSuccess. For an existing timer, InTime gives the exact
 * opposite result of TimeOver.
 */
using System;
using System.Threading;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// ■ タイマーの値はまだ0になるか?
    /// 初回はタイマーが設置して、すぐ成立
    /// そのあと、指定された時間が経つまで、成立しない。
    /// 
    /// # IsTimer 
    /// </summary>
    [TaskName("タイマーチェッカー")]
    [TaskDescription("タイマーが計時完了しているか、指定時間内であるかを確認する " + 
    "\n● CheckType: チェックの仕方 。" +
    "\n● TimerName: タイマーの名前。" +
    "\n【Success】: ＜TimeOver＞指定時間が経過した。/ ＜InTime＞まだ指定時間内です。" + 
    "\n【Failure】: ＜TimeOver＞まだ指定時間が経過しない。/ ＜InTime＞指定時間が経過した。")]
    public class IsTimer : ConditionalBase
    {
        public enum CheckTypes
        {
            TimeOver,
            InTime,
        }

        [Tooltip("チェックの仕方 ")]
        public CheckTypes CheckType;

        [Tooltip("タイマーの名前")]
        public string TimerName = "";

        /// <summary>
        /// This decides the result only when TimerName is absent from the blackboard. Otherwise it
        /// has no effect.
        /// </summary>
        [Tooltip("タイマーがない際に成功を返事か")]
        public bool NoTimerReturnSuccess = false;

        public override TaskStatus OnUpdate()
        {
            // The existence check runs before IsEndFrame, so an unknown name never reaches the
            // end-frame check.
            if(!blackBoard_.Timer.Contains(TimerName))
            {
                Logger.LogWarning($"【" + TimerName + "】このタイマーは設置したことがありません。", "IsTimer");
                return NoTimerReturnSuccess ? TaskStatus.Success : TaskStatus.Failure;
            }

            bool timerEnded = blackBoard_.Timer.IsEndFrame(TimerName);
            switch (CheckType)
            {
                case CheckTypes.TimeOver:
                    return (timerEnded) ? TaskStatus.Success : TaskStatus.Failure;
                case CheckTypes.InTime:
                    return (!timerEnded) ? TaskStatus.Success : TaskStatus.Failure;
            }

            // This line is reached only for a CheckType outside the two handled values.
            return TaskStatus.Failure;
        }
    }
}
