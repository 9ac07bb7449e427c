/*
 * Decorator that runs its child once and ends with Success as soon as the task's transform comes
 * within WallCheckDis of Field-layer colliders. Each read of hitWallCheck overlaps a sphere of
 * that radius. Reevaluation through OnUpdate reports Failure on contact, while OverrideStatus maps
 * contact to Success and otherwise passes the child's status through.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    [TaskCategory("Quabetro")]
    [TaskName("壁をぶつかったか")]
    [TaskDescription("もし壁をぶつかったと、あの時点で success を戻る")]
    public class WallChecker : DecoratorBase
    {
        [Header("壁に検査する長さ")]
        public int WallCheckDis = 1;
        
        private TaskStatus executionStatus = TaskStatus.Inactive;
        
        private bool hitWallCheck =>
                Physics.OverlapSphere(transform.position, WallCheckDis, LayerMask.GetMask("Field"))
                       .AnyFast();

        // 毎フレーム実行
        public override bool CanReevaluate()
        {
            return true;
        }

        public override bool CanExecute()
        {
            // After the child finishes, executionStatus holds its Success or Failure and blocks
            // another run until OnEnd restores Inactive.
            return executionStatus == TaskStatus.Inactive || executionStatus == TaskStatus.Running;
        }

        // 再検査(CanReevaluateがtrueな場合のみ実行)
        public override TaskStatus OnUpdate()
        {
            return hitWallCheck ? TaskStatus.Failure : TaskStatus.Success;
        }

        // すべてのチェック通過して最後の戻る値
        public override TaskStatus OverrideStatus(TaskStatus status)
        {
            return hitWallCheck ? TaskStatus.Success : status;
        }
        
        // 他のタスクが実行が終わると呼ばれる
        public override void OnChildExecuted(TaskStatus childStatus)
        {
            executionStatus = childStatus;
        }
        
        // 子タスクの実行終了したら、値をセットする
        public override void OnEnd()
        {
            executionStatus = TaskStatus.Inactive;
        }
    }
}
