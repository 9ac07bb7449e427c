/*
 * Behavior tree condition that succeeds while the blackboard's abort defender flag is cleared and
 * fails while it is set.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
	[TaskName("中断防衛器は実行してない？")]
	[TaskDescription("中断防衛器は実行してない？")]
	public class IsNotExecuteAbortDefender : ConditionalBase
	{
		public override TaskStatus OnUpdate()
		{
			return blackBoard_.IsAbortDefenderActive == false ? TaskStatus.Success : TaskStatus.Failure;
		}
	}
}
