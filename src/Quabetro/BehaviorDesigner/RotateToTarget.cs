/*
 * Turns the figure in place by at most a per-update degree step. It either faces a fixed direction
 * relative to its facing on the first update, or faces a target figure's position or forward.
 * Direction takes precedence whenever it is not None. The move controller's own rotation is
 * disabled during the task and restored at the end. The task succeeds once within MaxAngle, unless
 * Forever keeps it Running.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
	[TaskDescription("対象に向き合う，XZ平面だけの角度で計算する")]
	[TaskName("対象に向き合う")]
	public class RotateToTarget : ActionBase
	{
		[Header("なにに向き合う")]
		public Targets Target;

		public enum Targets
		{
			Target,
			MainCharacterOfTactics,
			Player,
			NearestMapObjectInSearchRange,
			NearestDeathParty,
			NearestDeathFigure,
			NearestBoss
		}


		[Header("方向に向き合う(優先度高い)")]
		public Directions Direction;

		public enum Directions
		{
			None,
			Default,
			Back,
			Left,
			Right,
			FrontLeft,
			FrontRight
		}

		[Header("対象の前方で向き合うか？")]
		public bool IsRotateToTargetForward;

		[Header("回転終了の最大許容値")]
		public float MaxAngle = 120;

		[Header("回転の差(0はデフォルト)")]
		public float RotateDegree = 0f;

		[Header("無限回転")]
		public bool Forever = false;

		/// <summary>
		/// Zero means not yet chosen. It is filled on the first update and cleared in OnEnd, so
		/// each run measures from the facing it had when it began.
		/// </summary>
		private Vector3 targetDirection_;

		public override void OnStart()
		{
			figureAi_.MoveController.EnableRotation = false;
		}

		public override void OnEnd()
		{
			figureAi_.MoveController.EnableRotation = true;
			targetDirection_ = Vector3.zero;
		}

		public override TaskStatus OnUpdate()
		{
			return Direction != Directions.None ? RotateByDirection() : RotateByTarget();
		}

		private TaskStatus RotateByDirection()
		{
			// Directions are taken relative to the current facing, so Back is the opposite of the
			// initial forward.
			if (targetDirection_ == Vector3.zero)
			{
				switch (Direction)
				{
					case Directions.Default:
						// Default snaps to the spawn rotation immediately instead of turning
						// gradually.
						transform.rotation = blackBoard_.SpawnRotation;
						return TaskStatus.Success;
					case Directions.Back:
						targetDirection_ = -transform.forward;
						break;
					case Directions.Left:
						targetDirection_ = -transform.right;
						break;
					case Directions.Right:
						targetDirection_ = transform.right;
						break;
					case Directions.FrontLeft:
						targetDirection_ = Quaternion.Euler(0f, -45f, 0f) * transform.forward;
						break;
					case Directions.FrontRight:
						targetDirection_ = Quaternion.Euler(0f, 45f, 0f) * transform.forward;
						break;
					case Directions.None:
					default:
						return TaskStatus.Success;
				}
			}

			var forward = transform.forward;
			// With the default MaxAngle of 120, Left (90 degrees) succeeds at once, while Back
			// (180 degrees) turns until it is within 120 degrees.
			if (!Forever && Vector3.Angle(forward, targetDirection_) <= MaxAngle)
			{
				return TaskStatus.Success;
			}

			// A positive RotateDegree overrides the template's turn step, and each step turns at
			// most that many degrees.
			var rotateDegree = RotateDegree > 0 ? RotateDegree : figureData_.Template.TurnAroundDegree;
			var rotation =
				Quaternion.RotateTowards(
					transform.rotation, Quaternion.LookRotation(targetDirection_), rotateDegree);
			updateRotation(rotation);
			return TaskStatus.Running;
		}

		private TaskStatus RotateByTarget()
		{
			// Fails when there is no target, or when this figure is dead or cannot move.
			if (getTarget() == null || figureData_.IsDeath || figureData_.CanMoving == false)
			{
				return TaskStatus.Failure;
			}

			var direction = getTarget().Transform.position - transform.position;
			// Height is dropped so only yaw is compared and applied.
			direction.y = 0f;

			var forward = transform.forward;
			var lookRotation = IsRotateToTargetForward ? getTarget().Transform.forward : direction;
			if (!Forever && Vector3.Angle(forward, lookRotation) <= MaxAngle)
			{
				return TaskStatus.Success;
			}

			var rotateDegree = RotateDegree > 0 ? RotateDegree : figureData_.Template.TurnAroundDegree;
			var rotation =
				Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(lookRotation), rotateDegree);
			updateRotation(rotation);
			return TaskStatus.Running;
		}

		private void updateRotation(Quaternion quaternion)
		{
			transform.rotation = quaternion;
		}

		private IReadOnlyFigure getTarget()
		{
			return figureAi_.GetFigure(convertType(Target));
		}

		private FigureAi.TargetType convertType(Targets type)
		{
			var enumType = typeof(FigureAi.TargetType);
			// Every Targets name must also exist in FigureAi.TargetType, or Enum.Parse throws.
			return (FigureAi.TargetType) Enum.Parse(enumType, type.ToString());
		}
	}
}
