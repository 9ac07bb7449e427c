/*
 * Checks whether a world point lies on a walkable pathfinding node, and reports the snapped node
 * position or Vector3.zero.
 */
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
	public static class AiExtensions
	{
		public static bool IsWalkable(this Vector3 self, out Vector3 resultPos)
		{
			var info = AstarPath.active.GetNearest(self);
			Vector2 targetXZ = new Vector2(self.x, self.z);
			Vector2 arrivePosXZ = new Vector2(info.position.x, info.position.z);
			// The nearest node only counts as a match within 0.1 units horizontally (squared 0.01)
			// and 0.5 units vertically.
			var isInStallArea = (arrivePosXZ - targetXZ).sqrMagnitude < 0.01f;
			var isInFloor = Mathf.Abs(self.y - info.position.y) < 0.5f;
			var isSuccess = info.node is { Walkable: true } && isInStallArea && isInFloor;
			resultPos = isSuccess ? info.position : Vector3.zero;
			return isSuccess;
		}
	}
}
