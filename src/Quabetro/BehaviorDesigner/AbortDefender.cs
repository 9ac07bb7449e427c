/*
 * Decorator that lets its child run again only while the last child result is none or Failure, and
 * sets IsAbortDefenderActive on the shared blackboard while it is active. OnStart sets the flag. A
 * conditional abort or OnEnd clears both the flag and the stored status, so the next start begins
 * from Inactive.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("中断(Abort)防衛器" + "\n")]
    [TaskName("中断防衛器")]
    public class AbortDefender : DecoratorBase
    {
        /// <summary>
        /// 子タスクが実行中かどうか
        /// </summary>
        private TaskStatus executionStatus = TaskStatus.Inactive;

        public override void OnStart()
        {
            blackBoard_.IsAbortDefenderActive = true;
        }

        //-------------------------------------------------
        // 実行できるか
        //-------------------------------------------------
        public override bool CanExecute()
        //条件付き中断が走った場合はInactiveになる。
        {
            // Once the child reports Success or Running, this returns false, so the child is not
            // started again until the status is reset.
            return executionStatus == TaskStatus.Inactive || executionStatus == TaskStatus.Failure;
        }

        //-------------------------------------------------
        //
        //-------------------------------------------------
        public override void OnChildExecuted(TaskStatus childStatus)
        {
            executionStatus = childStatus;
        }
        
        //-------------------------------------------------
        // サーチ系Attackのオプションの条件判定により、子タスクの実行が
        // 中断された際に呼び出される
        //-------------------------------------------------
        public override void OnConditionalAbort()
        {
            executionStatus = TaskStatus.Inactive;
            blackBoard_.IsAbortDefenderActive = false;
        }

        public override void OnEnd()
        {
            executionStatus = TaskStatus.Inactive;
            blackBoard_.IsAbortDefenderActive = false;
        }
    }
}
