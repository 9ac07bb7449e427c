/*
 * Fails while the blackboard marks the figure as moving and succeeds once it does not.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    [global::BehaviorDesigner.Runtime.Tasks.TaskDescription("Navigation Ai による移動が完了しているか\n" +
                    "Success: 完了\n" +
                    "Fail : 移動中")]
    [global::BehaviorDesigner.Runtime.Tasks.TaskName("移動完了した？")]
    public class HasFinishedMove : ConditionalBase
    {
        public override TaskStatus OnUpdate()
        {
            // Reads the blackboard flag rather than figureData_.IsMoving, which other conditions
            // use.
            return figureAi_.BlackBoard.IsMoving ? TaskStatus.Failure : TaskStatus.Success;
        }
    }

}
