/*
 * Picks a child by comparing the unit's Life against a list of thresholds sorted from low to high.
 * The child at the index of the first threshold the Life does not exceed is run. The same
 * execution-status flag as the other selectors lets only one child run until OnEnd or an abort
 * resets it.
 */
using BehaviorDesigner.Runtime.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// Lifeによって子タスクを選択する.
    /// </summary>
    [TaskDescription("1.子タスクの配列ルールは左から順番に「Life」低い方から高い方に配列する（順番によって判定結果は違う可能性がある） 2.そして、Inspectorで「Life」のリストを設定する。順番は同じ上から順番に「Life」低い方から高い方に配列する")]
    [TaskName("Life選択器")]
    public class LifeStatusSelector : CompositeBase
    {
        /// <summary>
        /// Lifeの区切り
        /// </summary>
        public List<int> Life;

        private TaskStatus executionStatus = TaskStatus.Inactive;

        public override int CurrentChildIndex()
        {
            for (int i = 0; i < Life.Count; i++)
            {
                var life = Life[i];
                // First match wins, so the order matters. With Life = [1, 3, 5] and a current Life
                // of 2, index 1 is chosen.
                if (figureData_.Life <= life)
                {
                    return i;
                }
            }

            // Reached when Life is above every threshold or the list is empty. For example, Life 6
            // against [1, 3, 5] logs this error and falls back to child 0.
            Logger.LogError("Lifeに応じたツリーがない。", "BTree");
            return 0;
        }

        public override bool CanExecute()
        {
            // Blocks running when there are fewer children than thresholds, or once a child has
            // already reported in this activation.
            return (children.Count >= Life.Count) && (executionStatus == TaskStatus.Inactive);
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
