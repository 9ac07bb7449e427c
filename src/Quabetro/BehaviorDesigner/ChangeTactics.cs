/*
 * Switches the figure to the tactics named in TacticsName and always returns Success.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// 作戦変更タスク.
    /// 指定した作戦に変更する.
    /// </summary>
    [TaskDescription("作戦を変更する. \n" +
                     "Success: 常に.\n")]
    [TaskName("作戦変更")]
    public class ChangeTactics : ActionBase
    {
        [Header("実行したい作戦")]
        public string TacticsName;

        public override TaskStatus OnUpdate()
        {
            // The lowercased name is written back to the field; a null name throws
            // NullReferenceException here.
            TacticsName = TacticsName.ToLower();
            figureAi_.ChangeTactics(TacticsName);

            return TaskStatus.Success;
        }
    }

}
