/*
 * On each update calls Reset on the assigned SequentialSelector and succeeds; TargetTask must be
 * set, since it is used without a null check.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    [TaskDescription("ResetSequentialSelector を一番左から実行するようにするSuccess: 常に.")]
    [TaskName("SequentialSelector のリセット")]
    public class ResetSequentialSelector : ActionBase
    {
        public SequentialSelector TargetTask;

        public override TaskStatus OnUpdate()
        {
            TargetTask.Reset();

            return TaskStatus.Success;
        }
    }
}
