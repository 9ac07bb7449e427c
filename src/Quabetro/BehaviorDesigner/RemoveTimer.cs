/*
 * When the task starts, removes the blackboard frame timer named TimerName; checking Contains
 * first means an unknown name does nothing.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("タイマーを削除。\n【Success】: 常に。")]
    [TaskName("タイマーを削除")]
    [TaskIcon("{SkinColor}WaitIcon.png")]
    public class RemoveTimer : ActionBase
    {
        /// <summary> タイムカウンターのタイマー名 </summary>
        [Header("タイマーの名前")]
        public string TimerName = "";
        public override void OnStart()
        {
            if (blackBoard_.Timer.Contains(TimerName)) {
                blackBoard_.Timer.RemoveFrame(TimerName);
            }
        }
    }
}
