/*
 * Behavior tree condition that compares the blackboard's last hit direction with the configured
 * direction and logs both.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Quabetro.Ai;

namespace Quabetro.BehaviorDesigner
{
	[TaskName("指定方向から来たの攻撃か")]
	[TaskDescription("前回攻撃された時の攻撃された方向を判定する.\nSuccess: 指定方向と一致する.\nFailure: 指定方向と違う.")]
	public class IsHitFrom : ConditionalBase
	{
		public enum Directions
		{
			Center = 0,
			Front = 1,
			Right = 16,
			Back = 256,
			Left = 4096,
		}

		[Tooltip("指定方向")]
		public Directions BeHitFrom;

		public override TaskStatus OnUpdate()
		{
			Logger.Log(string.Format("Hit from = {0}, want from ={1}]", blackBoard_.BeHitDirection, BeHitFrom), "OnSkillHit");
			// This is exact integer equality, not a bit test, so both enums must share numeric
			// values; Right matches only a stored value of 16.
			if ((int)blackBoard_.BeHitDirection == (int)BeHitFrom)
			{
				return TaskStatus.Success;
			}
			return TaskStatus.Failure;
		}
	}
}
