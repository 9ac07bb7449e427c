/*
 * Returns the status set in ReturnStatus, which lets a branch of the tree be forced during
 * testing.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
    [TaskName("デバッグ用Conditional")]
    public class DebugConditional : ConditionalBase
    {
        public TaskStatus ReturnStatus = default;
        
        public override TaskStatus OnUpdate()
        {
            return ReturnStatus;
        }
    }
}
