/*
 * Behavior tree condition that checks for a non-null drop part entry under Key, on this
 * character's blackboard or on the party leader's.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Quabetro.BehaviorDesigner
{
	[TaskName("落とす部位がある?")]
	[TaskDescription("")]
	public class IsDropPartExist : ConditionalBase
	{
		public enum Targets
		{
			Self,
			PartyLeader,
		}
		public Targets Target;

		public string Key;
		public override TaskStatus OnUpdate()
		{
			BlackBoard blackBoard = blackBoard_;

			if (Target == Targets.PartyLeader)
			{
				blackBoard = figureAi_.GetFigure(FigureAi.TargetType.PartyLeader).BlackBoard;
			}

			if (blackBoard.DropParts.ContainsKey(Key))
			{
				// A key that is present but maps to null counts as absent.
				return blackBoard.DropParts[Key] != null? TaskStatus.Success: TaskStatus.Failure;
			}
			return TaskStatus.Failure;
		}
	}
}
