/*
 * Picks one child task from the unit's health. Each HealthStatus entry names the HP band that the
 * child at the same position handles. CurrentChildIndex first gives a dying unit the entry marked
 * One. Otherwise it looks for an entry that matches the gauge's current remaining state exactly.
 * Failing that, it takes the first entry at or above that state, and as a last resort child 0.
 * executionStatus lets one child run per activation, and OnEnd or a conditional abort clears it.
 */
using BehaviorDesigner.Runtime.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// HPケースによって子タスクを選択する.
    /// </summary>
    [TaskDescription(@"特定のHPになっているか
【注意】子タスクは左から低いです。
● Zero: HP = 0%
● Low: HP < 50%
● Middle: HP >= 50%
● High: HP >= 75%
● Full: HP = 100%
【Success】: なっている.
【Failure】: なっていない.")]
    [TaskName("HP状況選択器")]
    public class HealthStatusSelector : CompositeBase
    {
        /// <summary>
        /// Values are ordered from lowest to highest HP. One is not mapped to a gauge state and is
        /// only chosen through the dying check.
        /// </summary>
        public enum RemainingState
        {
            Zero      = 0,
            One       = 1,
            Low       = 2,
            Middle    = 3,
            High      = 4,
            Full      = 5,
        }

        /// <summary>
        /// HP余裕状態
        /// </summary>
        public List<RemainingState> HealthStatus;

        /// <summary>
        /// Stays Inactive until a child reports, which lets CanExecute refuse a second child within
        /// the same activation.
        /// </summary>
        private TaskStatus executionStatus = TaskStatus.Inactive;

        public override int CurrentChildIndex()
        {
            // The dying flag takes priority over the gauge. If the list holds several One entries,
            // IndexOf picks the first of them.
            if (figureData_.IsDying
                && HealthStatus.Contains(RemainingState.One))
            {
                return HealthStatus.IndexOf(RemainingState.One);
            }

            // 現在の状態と等しいタスクを探す
            for (int i = 0; i < HealthStatus.Count; i++)
            {
                var state = HealthStatus[i];
                // One has no gauge counterpart, and its case was already handled above.
                if (state == RemainingState.One) continue; // Oneのステートは瀕死になった時が現れるので、飛ばして良い

                // 余裕状態
                var currentState = figureData_.HealthGauge.CurrentRemainingState;
                // The enum is shifted down by one to line up with the gauge enum. Zero stays 0,
                // Low 2 becomes 1, Middle 3 becomes 2, High 4 becomes 3 and Full 5 becomes 4. For
                // example, a Middle entry matches a gauge state of 2.
                var targetState  = (Game.PointGauge.RemainingState)(state == 0 ? 0 : state - 1);// Zeroはそのまま、それ以外は1つ下のゲージ状態に対応させる

                if (currentState == targetState)
                {
                    return i;
                }
            }

            // 現在の状態以上のStateを探す
            for (int i = 0; i < HealthStatus.Count; i++)
            {
                var state = HealthStatus[i];
                if (state == RemainingState.One) continue;

                // 余裕状態
                var currentState = figureData_.HealthGauge.CurrentRemainingState;
                var targetState  = (Game.PointGauge.RemainingState)(state == 0 ? 0 : state - 1);

                // Relies on the enum ordering. With entries [Low, High] and a gauge state of 2,
                // Low (1) is below 2, so High (3) is returned at index 1.
                if (currentState <= targetState)
                {
                    return i;
                }
            }

            // どれにも当てはまらない場合、配列の一番左のタスクを実行
            return 0;
        }

        public override bool CanExecute()
        {
            // Needs at least as many children as entries, so that every index returned can be run.
            return (children.Count >= HealthStatus.Count) && (executionStatus == TaskStatus.Inactive);
        }

        public override void OnChildExecuted(TaskStatus childStatus)
        {
            executionStatus = childStatus;
        }

        public override void OnConditionalAbort(int childIndex)
        {
            executionStatus = TaskStatus.Inactive;
        }

        public override void OnEnd()
        {
            executionStatus = TaskStatus.Inactive;
        }
    }
}
