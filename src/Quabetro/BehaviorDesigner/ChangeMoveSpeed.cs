/*
 * Sets the run motion flag and writes Speed into the move controller's SpeedBoost, finishing with
 * Success in the same update.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// 移動状態の変更タスク
    /// </summary>
    [TaskDescription("モーションや移動速度だけを制御する" +
                     "Success: ")]
    [TaskName("移動状態の切り替え")]
    //アイコンは最後のAssetsから始めて、画像ファイルのパス入力してください
    [TaskIcon("Assets/Toybox/AiBehaviorTree/TaskIcon/MoveIcon.png")]
    [TaskCategory("Quabetro/Move")]
    public class ChangeMoveSpeed : ActionBase
    {
        [Header("走るモーションを取るか")]
        public bool IsRuning;
        [Header("移動速度")]
        public float Speed;

        public override TaskStatus OnUpdate()
        {
            figureAi_.MoveController.SetRun(IsRuning);
            // The value is assigned, not added, so running this task twice with the same Speed
            // gives the same result.
            figureAi_.MoveController.SpeedBoost = Speed;
            return TaskStatus.Success;
        }
    }

}
