/*
 * Behavior tree condition that succeeds only when an event has been received and the current
 * tactics command appears in the linked selector's command list. On success it also copies a
 * stored Vector3 into the owner's MovePosition variable.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
	[TaskName("作戦変更があった？")]
	[TaskDescription("自分が関係する作戦変更があったか.\nSuccess: あった.\nFailure: なかった.")]
	public class HasReceivedTacticsInstructionEvent : HasReceivedEventBase
	{
		[Tooltip("命令リストのタスク")]
		public ActionInstructionSelector ActionInstructionSelector;

		public override TaskStatus OnUpdate()
		{
			validateRegistered();

			if (!eventReceived)
			{
				return TaskStatus.Failure;
			}

			Ai.Tactics tactics = characterAi_.BlackBoard.Tactics;
			string command = tactics.Current;
			// The name match is exact and case-sensitive.
			var isCondition = ActionInstructionSelector.Commands.Exists(v => v.Name.Equals(command));
			if (isCondition)
			{
				if (storedValue1 is SharedVector3 moveTo)
				{
					AppUtil.SetVariableSafe(Owner, "MovePosition", moveTo);
				}
				
				return TaskStatus.Success;
			}
			else
			{
				return TaskStatus.Failure;
			}
		}
	}
}
