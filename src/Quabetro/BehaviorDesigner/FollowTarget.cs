/*
 * Keeps the figure trailing a target figure. At start it moves only when the target is farther
 * than NeedFollowDistance, and each move step recomputes both destination and speed. When the
 * figure stands close in front of the leader, it sidesteps. Within follow plus walk range, it
 * heads for a point near the target on the line toward itself. Otherwise it aims behind the
 * leader, pushed away from nearby living party members and snapped to a walkable node. OnEnd
 * restores the facing and speed settings.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
	[TaskDescription("対象に従う。\n【イメージ図】\nP＿＿＿（従う距離）＿＿（接近距離）Npc\n" +
	                 "P＿＿＿＿＿＿＿＿＿＿＿（加速距離）Npc")]
	[TaskCategory("Movement")]
	[TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}FollowIcon.png")]
	public class FollowTarget : MoveBase
	{
		[Header("なにに近づくか")]
		public Targets Target;

		/// <summary>
		/// These names are parsed into FigureAi.TargetType, so each one needs a TargetType member
		/// of the same name.
		/// </summary>
		public enum Targets
		{
			Target,
			MainCharacterOfTactics,
			Player,
			NearestMapObjectInSearchRange,
			NearestDeathParty,
		}

		[Header("どの距離以上から従う")]
		public float NeedFollowDistance = 0.5f;

		[Header("接近する距離")]
		public float WalkRange = 0.5f;

		[Header("どの距離以上から加速")]
		public float NeedBoostDistance = 4;

		[Header("加速値(1は加速しない)")]
		public float RunBoost = 1.5f;

		/// <summary>
		/// Caches the first conversion, so changing Target after the first lookup has no effect on
		/// this task instance.
		/// </summary>
		private BlackBoard.TargetConvertor targetConvertor_;
		private float neighborDistance_ = 10f;
		/// <summary>
		/// Half of NeedFollowDistance, which is 0.25 with the defaults.
		/// </summary>
		private float leaderBehindDistance_ => NeedFollowDistance / 2;
		private float separationDistance_ => NeedFollowDistance / 2;
		private float aheadDistance_ = 2f;

		protected override void statusStart()
		{
			if (isNeedMove())
			{
				figureAi_.MoveController.IsAiFaceFront = true;
				setDestination(calcDestination());
				setStatus(States.CalcPath);
			}
			else
			{
				end();
			}
		}

		private bool isNeedMove()
		{
			if (getTarget() == null)
			{
				return false;
			}

			var distance = (getTarget().Transform.position - transform.position).magnitude;
			return distance > NeedFollowDistance;
		}

		private IReadOnlyFigure getTarget()
		{
			var type = targetConvertor_.GetTargetType(Target.ToString());
			return figureAi_.GetFigure(type);
		}

		protected override void statusMove()
		{
			// Runs the base step before checking the target, then stops when the target has gone.
			base.statusMove();
			if (getTarget() == null)
			{
				end();
				return;
			}

			var destination = calcDestination();
			decidedMoveSpeed(destination);
			blackBoard_.LeastFollowPosition = destination;
			setDestination(destination);
		}

		private void decidedMoveSpeed(Vector3 destination)
		{
			// With the defaults (0.5 + 0.5), the figure walks at boost 0.65 while within 1.0 of
			// the target.
			if ((getTarget().Transform.position - transform.position).magnitude <=
			    NeedFollowDistance + WalkRange)
			{
				figureAi_.MoveController.SetRun(false);
				figureAi_.MoveController.SpeedBoost = 0.65f;
			}
			else
			{
				figureAi_.MoveController.SetRun(true);
				if (RunBoost == 1)
				{
					figureAi_.MoveController.SpeedBoost = 1;
				}
				else
				{
					var toDestination = destination - transform.position;
					var destinationDistance = toDestination.magnitude;
					// Matches the target's speed: a target speed of 6 against own speed 4 gives
					// 1.5. Beyond NeedBoostDistance, with RunBoost 1.5, this becomes 2.25.
					var boost = getTarget().Data.MoveSpeed / figure_.Data.MoveSpeed;
					figureAi_.MoveController.SpeedBoost = destinationDistance <= NeedBoostDistance ? boost : boost * RunBoost;
				}
			}
		}

		protected override Vector3 calcDestination()
		{
			var distance = getTarget().Transform.position - transform.position;
			if (isBlockTargetView())
			{
				// Steps aheadDistance_ sideways, perpendicular to the line to the leader, further
				// toward the side of the leader the figure already stands on. Example: leader at
				// the origin facing +Z and self at (1,0,1) gives a step toward (+0.707,0,-0.707).
				var dir = Vector3.Dot(getTarget().Transform.right, distance * -1) > 0
					? Quaternion.Euler(0, 90, 0) * distance.normalized * -1
					: Quaternion.Euler(0, -90, 0) * distance.normalized * -1;
				return transform.position + dir * aheadDistance_;
			}

			if (distance.magnitude <= NeedFollowDistance + WalkRange)
			{
				var towardSelf = -distance.normalized;
				// Example: follow 2 and walk 0.5 give a point 1.5 from the target toward self.
				// With the defaults the result is 0, which is the target's own position.
				var proximal = NeedFollowDistance - WalkRange;
				return getTarget().Transform.position + towardSelf * proximal;
			}
			else
			{
				var leaderBehind = LeaderBehindPosition();
				var separation = determineSeparation();
				var point = leaderBehind + separation;

				// Restricts the snapped point to walkable nodes in this seeker's graphs, filtered
				// by the tag mask.
				var constrainData = new Pathfinding.NNConstraint()
				{
					graphMask = gameObject.GetComponent<Pathfinding.Seeker>().graphMask,
					constrainTags = true,
					tags = 1,
					constrainWalkability = true,
					walkable = true,
				};
				return AstarPath.active.GetNearest(point, constrainData).position;
			}
		}

		private bool isBlockTargetView()
		{
			var distance = (getTarget().Transform.position - transform.position).magnitude;
			// Sidesteps only when the figure is in front of the leader and closer than
			// aheadDistance_.
			return LeaderLookingAtAgent() && distance < aheadDistance_;
		}

		public bool LeaderLookingAtAgent()
		{
			var forward = getTarget().Transform.forward;
			var distance = getTarget().Transform.position - transform.position;
			// The vector is not normalized, so the -0.3 threshold admits wider angles as the
			// distance grows.
			var isBlock = Vector3.Dot(forward, distance) < -0.3f;
			return isBlock;
		}

		private Vector3 LeaderBehindPosition()
		{
			// A point half of NeedFollowDistance behind the leader's facing.
			return getTarget().Transform.position +
			       ((-getTarget().Transform.forward).normalized * leaderBehindDistance_);
		}

		/// <summary>
		/// Averages the unit directions to living party members within neighborDistance_ (self
		/// excluded), then reverses the average and scales it to separationDistance_. Example: one
		/// member straight ahead along +Z gives (0,0,-0.25) with the defaults. With no neighbours
		/// the result is zero.
		/// </summary>
		private Vector3 determineSeparation()
		{
			var direction = Vector3.zero;
			var count = 0;

			foreach (var member in figureData_.Party.Members)
			{
				if (member.Id == figure_.FigureId)
				{
					continue;
				}

				if (!member.IsAlive)
				{
					continue;
				}

				if ((member.Position.ToUnity() - transform.position).magnitude >= neighborDistance_)
				{
					continue;
				}

				direction += (member.Position.ToUnity() - transform.position).normalized;
				count++;
			}

			if (count == 0)
			{
				return Vector3.zero;
			}

			var separation = (direction / count * -1).normalized * separationDistance_;
			return separation;
		}

		/// <summary>
		/// Restores the facing and speed settings that statusStart and decidedMoveSpeed changed.
		/// </summary>
		public override void OnEnd()
		{
			base.OnEnd();
			figureAi_.MoveController.IsAiFaceFront = false;
			figureAi_.MoveController.SpeedBoost = 1;
		}
	}
}
