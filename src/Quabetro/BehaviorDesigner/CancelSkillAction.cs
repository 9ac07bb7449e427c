using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// Sends the behaviour-tree abort event first and then the engine cancel command. The task
    /// always succeeds and does not check whether a skill was running.
    /// </summary>
    [TaskDescription("アクションスキルをキャンセルする。\n" +
                     "success: 常に.")]
    [TaskName("スキル中断")]
    public class CancelSkillAction : ActionBase
    {
        public override void OnStart()
        {
            // This runs before the engine command, so sequences listening for the abort event
            // receive it in the same start call.
            cancelSequenceAction();
            sendCancelCommandToEngine();
        }

        /// <summary>
        /// Move系のシーケンスに定義したキャンセルアクションを行う.
        /// </summary>
        private void cancelSequenceAction()
        {
            //キャンセルイベント名をシーケンス先にイベントを送る.
            Owner.SendEvent(figureAi_.EventNames.GetName(FigureAi.EventName.AbortSkill));
        }

        /// <summary>
        /// engineのコマンドをstopして、キャンセル信号を送る.
        /// </summary>
        private void sendCancelCommandToEngine()
        {
            // Cancel is issued as a skill named "Cancel" facing Center, forced so that it interrupts the running action.
            aiActionInput_.UseActionSkill("Cancel", Game.Directions.Center, forceAction: true);
        }
    }
}
