/*
 * Base for selectors that map a string to a child index. Subclasses store the string through
 * setString and decide the index in getIndex. CurrentChildIndex is sealed, so every lookup goes
 * through getIndex with the stored string. The same one-child-per-activation status flag is used
 * here as in the other selectors.
 */
using BehaviorDesigner.Runtime.Tasks;
using JetBrains.Annotations;

namespace Quabetro.BehaviorDesigner
{
    public abstract class StringCompareSelector : CompositeBase
    {
        #region 非公開フィールド
        /// <summary>
        /// Null until setString is first called, so getIndex has to cope with null.
        /// </summary>
        private string current_;        // 入力値
        #endregion

        /// <summary>
        /// 文字列から対象indexを割り出す.
        /// </summary>
        protected abstract int getIndex(string current);

        /// <summary>
        /// strとして解釈する時の値を設定する
        /// </summary>
        protected void setString(string newString)
        {
            current_ = newString;
        }

        /// <summary>
        /// 対象indexが何もなかった場合は、-1を返却.
        /// </summary>
        public sealed override int CurrentChildIndex()
        {
            // The result is passed through unchanged, so the -1 "no match" result comes from the
            // subclass's getIndex.
            return getIndex(current_);
        }

        public override bool CanExecute()
        {
            // Blocks further children once one has reported, until OnEnd or a conditional abort
            // resets the status to Inactive.
            return (executionStatus == TaskStatus.Inactive);
        }

        private TaskStatus executionStatus = TaskStatus.Inactive;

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
