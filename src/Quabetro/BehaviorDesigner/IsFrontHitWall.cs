/*
 * Behavior tree condition that succeeds when a forward ray hits a Field-layer collider within
 * RayDis.
 */
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
	[TaskName("壁をぶつかるか？")]
	[TaskDescription("自身の目の前にRayを打ち、壁をぶつかるとSuccessを返す")]
	public class IsFrontHitWall : ConditionalBase
	{
		public float RayDis = 1;
		public override TaskStatus OnUpdate()
		{
			var height = figureAi_.RichAIAgent.height;
			// The start is raised by the agent height, so height 2 and RayDis 1 probe one unit
			// ahead at two units up.
			Vector3 start = transform.position + Vector3.up * height;
			Vector3 direction = transform.forward;
			int layerMask = LayerMask.GetMask(new string[] { "Field" });
			if (Physics.Raycast(start, direction, out RaycastHit hit, RayDis, layerMask))
			{
				return TaskStatus.Success;
			}
			return TaskStatus.Failure;
		}
	}
}
