/*
 * Composite that runs the child matching the first active abnormal status in StatusTemplateIds,
 * where list index equals child index. CanExecute lets it run only when at least one listed status
 * is active and no child result has been recorded yet, so it runs a single child per start. A
 * conditional abort or OnEnd clears the recorded result.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// 異常状態Selectorタスク
    /// </summary>
    public class FigureStatusSelector : CompositeBase
    {
        [Tooltip("指定された異常状態の順序(左から順番に)")]
        public List<string> StatusTemplateIds;

        /// <summary>
        /// 子タスクが実行中かどうか
        /// </summary>
        private TaskStatus executionStatus = TaskStatus.Inactive;

        //-------------------------------------------------
        // 実行可能か判定する。
        //-------------------------------------------------
        public override bool CanExecute()
        {
            // Fewer children than listed ids blocks execution, which keeps CurrentChildIndex
            // within the children.
            return children.Count >= StatusTemplateIds.Count && executionStatus == TaskStatus.Inactive &&
                   checkStatus();
        }

        /// <summary>
        /// 状態チェック
        /// </summary>
        /// <returns>有効か</returns>
        private bool checkStatus()
        {
            foreach (string s in StatusTemplateIds)
            {
                // Returns at the first active status; an empty list gives false, and the selector
                // then never runs.
                if (figureData_.Status.HasStatusActive(s))
                {
                    return true;
                }
            }
            
            return false;
        }

        //-------------------------------------------------
        // 現在のindexを返す関数。
        //-------------------------------------------------
        public override int CurrentChildIndex()
        {
            // Order matters: with ids Poison then Sleep and both active, child 0 runs.
            for (int i = 0; i < StatusTemplateIds.Count; i++)
            {
                if (figureData_.Status.HasStatusActive(StatusTemplateIds[i]))
                {
                    return i;
                }
            }

            // Fallback when no listed status is active; child 0 is chosen.
            return 0;
        }

        //-------------------------------------------------
        // 子からの終了応答を受けて呼び出される関数。
        //-------------------------------------------------
        public override void OnChildExecuted(TaskStatus childStatus)
        {
            //結果がわかったときに子になったタスクの結果が入ってくる。
            executionStatus = childStatus;
        }

        //-------------------------------------------------
        // Abortにより子の実行が中断された際に呼び出される関数。
        //-------------------------------------------------
        public override void OnConditionalAbort(int childIndex)
        {
            //サーチ系Attackのオプションの条件判定により、子タスクの実行が
            //中断された際に呼び出される
            executionStatus = TaskStatus.Inactive;
        }

        //-------------------------------------------------
        //
        //-------------------------------------------------
        public override void OnEnd()
        {
            executionStatus = TaskStatus.Inactive;
        }
    }
}
