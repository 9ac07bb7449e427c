/*
 * Composite that picks a child by comparing the owner's current HP percentage against the
 * HealthPercent thresholds, where threshold index equals child index. A recorded child result
 * stops further execution until a conditional abort or OnEnd resets it to Inactive.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("現在のHPに基づいて支線を選択し\nHPが設定値以下であればこの状態を選択します。\nすべての設定値が満たされていなければ、左端の支線が選択されています。 \n【注意】子タスクは左から低いです。\n【Success】: なっている.\n【Failure】: なっていない.")]
    [TaskName("HP%選択器")] //Nodeの表示名
    public class HealthPercentSelector : CompositeBase
    {
        public List<int> HealthPercent;
        
        /// <summary>
        /// 子タスクが実行中かどうか
        /// </summary>
        private TaskStatus executionStatus = TaskStatus.Inactive;
        
        //-------------------------------------------------
        //
        //-------------------------------------------------
        public override int CurrentChildIndex()
        {
            // ValueRatio is multiplied by 100 so it compares directly with the integer percentages
            // in HealthPercent.
            float hpPercent = figureData_.HealthGauge.ValueRatio * 100;
            
            for (int i = 0; i < HealthPercent.Count; i++)
            {
                // The first threshold at or above the HP wins, so thresholds go lowest first. With
                // [30, 60, 100] and 45% HP, 30 fails and 60 matches, giving child 1; at 20% child
                // 0 runs.
                if (hpPercent <= HealthPercent[i])
                {
                    return i;
                }
            }

            // HP above every threshold falls back to the leftmost child.
            return 0;
        }

        //-------------------------------------------------
        // Selectorを実行できるか判定する。
        //-------------------------------------------------
        public override bool CanExecute()
        {
            // Requiring at least as many children as thresholds keeps the returned index inside
            // the child list.
            return children.Count >= HealthPercent.Count && executionStatus == TaskStatus.Inactive;
        }
        
        
        //-------------------------------------------------
        // 子の実行終了結果を受け取る
        //-------------------------------------------------
        public override void OnChildExecuted(TaskStatus childStatus)
        {
            //結果がわかったときに子になったタスクの結果が入ってくる。
            executionStatus = childStatus;
        }
        
        //-------------------------------------------------
        // 条件付きアボートによる中斷応答を受ける。
        //-------------------------------------------------
        public override void OnConditionalAbort(int childIndex)
        {
            //サーチ系Attackのオプションの条件判定により、子タスクの実行が
            //中断された際に呼び出される
            executionStatus = TaskStatus.Inactive;
        }

        //-------------------------------------------------
        // 終了応答を返す。
        //-------------------------------------------------
        public override void OnEnd()
        {
            executionStatus = TaskStatus.Inactive;
        }
    }
}
