/*
 * When the task starts, sets the named blackboard frame timer, with optional random jitter, and
 * succeeds on update. When CanOverwrite is false an existing timer is left as it is; otherwise the
 * timer is reset and given the new frame count.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("汎用的なタイマーです。名前によってそれぞれの時間を計ることができます。\n【Success】: 常に。")]
    [TaskName("タイマーを設置")]
    [TaskIcon("{SkinColor}WaitIcon.png")]
    public class SetTimer : ActionBase
    {
        /// <summary> タイムカウンターのタイマー名 </summary>
        [Header("タイマーの名前")]
        public string TimerName = "";

        /// <summary> カウンターしたいフレーム数 </summary>
        [Header("カウンターしたいフレーム数")]
        public int Frame = 0;

        /// <summary> 誤差フレーム数 </summary>
        [Header("誤差フレーム数")]
        public int ToleranceFrame = 0;

        /// <summary> 上書きできるようにするか </summary>
        [Header("上書きでか")]
        public bool CanOverwrite = true;
        public override void OnStart()
        {
            int frame = Frame;
            if (ToleranceFrame != 0)
            {
            	// Random.Range's integer upper bound is exclusive. Example: Frame 30 and
            	// ToleranceFrame 5 give 25..34. The roll happens even when the overwrite check
            	// then returns.
            	frame = UnityEngine.Random.Range(Frame - ToleranceFrame, Frame + ToleranceFrame);
            }
            if (blackBoard_.Timer.Contains(TimerName) && CanOverwrite == false) {
                return ;
            }
            // Reset runs before SetFrame, so the timer counts from the new start.
            blackBoard_.Timer.ResetTimer(TimerName);
            blackBoard_.Timer.SetFrame(TimerName, frame);
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }
}
