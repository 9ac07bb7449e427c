/*
 * Ends the current tactics by sending the view model's cancel-behavior signal, logs the end under
 * the TacticsInstruction filter with the figure's log header, and returns Success.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// 作戦終了タスク.
    /// </summary>
    [TaskDescription("作戦を終了する. \n" +
                     "Success: 常に.\n"
    )]
    [TaskName("作戦終了")]
    public class EndTactics : ActionBase
    {
        public override TaskStatus OnUpdate()
        {
            //戦術を終了する.
            figureViewModel_.SendCancelBehaviorSignal();
            
            //出力..
            Logger.Log($"{figureData_.LogHeader} TacticsInstruction, end", "TacticsInstruction");

            return TaskStatus.Success;
        }
    }

}
