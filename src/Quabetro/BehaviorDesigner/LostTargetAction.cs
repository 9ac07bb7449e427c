/*
 * Drops the figure's current fight target by calling the view model's CancelInfight and returns
 * Success on every update; the task has no inputs and no Running state.
 */
using System;
using Game;
using BehaviorDesigner.Runtime.Tasks;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;
using Vector3 = UnityEngine.Vector3;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// 偵察リストの最も目標と判定されている要素を削除して、ターゲット解除するアクション.
    /// </summary>
    [TaskDescription("偵察リスト中にターゲットを削除して、ターゲット解除.\n" +
                     "success: 常に.")]
    [TaskName("追跡中止")]
    public class LostTargetAction : ActionBase
    {
        public override TaskStatus OnUpdate()
        {
            figureViewModel_.CancelInfight();
            return TaskStatus.Success;
        }
    }
}
