/*
 * Runs the children one per activation in rotation. The index advances in OnEnd and wraps back to
 * 0 in OnStart.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// 1回目は一番左、2回目は左から2番目...という順に子タスクを実行する.
    /// 最後まで実行したら一番左に戻る.
    ///
    /// return: 子タスクの実行結果.
    /// </summary>
    [TaskDescription("1回目は一番左、2回目は左から2番目...という順に子タスクを実行する.")]
    [TaskName("呼ばれるたびに子タスクを左から順に実行")]
    public class SequentialSelector : CompositeBase
    {
        /// <summary>
        /// Kept across activations, which is what makes the rotation continue from call to call.
        /// </summary>
        private int currentChildIndex_;

        public override void OnStart()
        {
            // Wrapping here rather than in OnEnd means the index can temporarily equal
            // children.Count. With 3 children, runs go 0, 1, 2, then OnEnd sets 3 and the next
            // OnStart returns it to 0.
            if (currentChildIndex_ >= children.Count)
            {
                currentChildIndex_ = 0;
            }
        }

        public override int CurrentChildIndex()
        {
            return currentChildIndex_;
        }

        public override bool CanExecute()
        {
            // Allows only one child per activation. Once a child reports a status, CanExecute
            // refuses further children.
            return executionStatus == TaskStatus.Inactive;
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

            // Advances after every end, including one that follows a conditional abort, if the
            // framework calls OnEnd then.
            ++currentChildIndex_;
        }

        /// <summary>
        /// Lets outside code restart the rotation from the leftmost child.
        /// </summary>
        public void Reset() => currentChildIndex_ = 0;
    }
}
