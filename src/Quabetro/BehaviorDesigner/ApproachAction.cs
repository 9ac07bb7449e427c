/*
 * Moves the figure toward a chosen target. The target is either a figure picked through
 * FigureAi.TargetType or a dropped part stored under Key in this figure's blackboard or its party
 * leader's. statusStart checks that the target exists, widens EndReachedDis to the combined radii,
 * sets a destination and hands over to the base CalcPath state. During each move step the
 * destination may be refreshed for an offset target, facing is forced when the angle grows too
 * large, and movement ends once AbortDis has been travelled.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Color = UnityEngine.Color;

namespace Quabetro.BehaviorDesigner
{
	[TaskDescription("目標に近づく.\nSuccess: 移動完了.\nRunning: 移動中.\n")]
	[TaskName("目標に接近する")]
	public class ApproachAction : MoveToTarget
	{
		[Header("なにに近づくか")]
		public Targets Target;

		public enum Targets
		{
			/// <summary>
			/// convertType parses these names into FigureAi.TargetType, so every member used with a
			/// figure must have a TargetType member of the same name, or Enum.Parse throws.
			/// </summary>
			Target = 0,
			MainCharacterOfTactics = 1,
			Player = 2,
			PlayerTarget = 3,
			NearestMapObjectInSearchRange = 4,
			NearestDeathFigure = 5,
			NearestDeathParty = 6,
			NearestDeathHumanoid = 7,
			NearestDeathHumanCorpseStripping = 8,
			NearestBoss = 9,
			PartyLeader = 10,
			DropParts = 11,
			PartyLeaderDropParts = 12,
		}

		[Header("目標先の調整(Yは無効)")]
		public Vector3 TargetPosOffset;

		[Header("止める距離(0は無効)")]
		public float AbortDis;

		[Header("回転待つ")]
		public bool IsWaitRotate;

		[Header("目標との角度が何度以上あれば目標に向かうことを放棄")]
		public float ForceFaceTowardLimitAngle;

		[Header("[無 Figure 専用]Key")]
		public string Key;

		private Vector3 startPos_;

		/// <summary>
		/// Straight-line distance from the start point, not the length of the path walked.
		/// </summary>
		private float traveledDis_ => (startPos_ - transform.position).magnitude;
		private bool overAbortDis_ => AbortDis != 0f && traveledDis_ >= AbortDis;

		/// <summary>
		/// Only the Target choice aborts at start, and only when this figure is not targeting
		/// anything.
		/// </summary>
		protected override bool startAbortCond => Target == Targets.Target && !figureData_.IsTargeting;

		protected override void statusStart()
		{
			// Set before the existence check, so it is set even when the task ends at once.
			blackBoard_.IsTargetInChangeableMoving = true;
			startPos_ = transform.position;
			figureAi_.MoveController.IsWaitRotate = IsWaitRotate;
			if (!isTargetExist())
			{
				end();
				return;
			}

			setEndReachedDis();
			var destination = calcDestination();
			// A zero destination is treated as no destination.
			if (destination.IsZero())
			{
				end();
			}
			else
			{
				// Homing without an offset follows the target transform directly. With an offset,
				// the fixed point set here is recomputed on every move step in statusMove. Dropped
				// parts always use the fixed point.
				if (IsHoming && TargetPosOffset == Vector3.zero && Target != Targets.DropParts &&
				    Target != Targets.PartyLeaderDropParts)
				{
					setDestination(getTarget());
				}
				else
				{
					setDestination(destination);
				}

				setStatus(States.CalcPath);
			}
		}

		private bool isTargetExist()
		{
			Transform target = null;
			if (Target == Targets.DropParts || Target == Targets.PartyLeaderDropParts)
			{
				var bb = Target == Targets.PartyLeaderDropParts
					? figureAi_.GetFigure(FigureAi.TargetType.PartyLeader)?.BlackBoard
					: blackBoard_;
				// Checked with ContainsKey, so a missing Key yields no target instead of an
				// indexer failure.
				target = bb != null && bb.DropParts.ContainsKey(Key) ? bb.DropParts[Key].transform : null;
			}
			else
			{
				IReadOnlyFigure fig = figureAi_.GetFigure(convertType(Target));
				// A figure without a RichAI agent counts as absent, because setEndReachedDis reads
				// that agent's radius.
				if (fig != null && fig.RichAIAgent != null)
				{
					target = figureAi_.GetFigure(convertType(Target))?.Transform;
				}
			}

			return target != null;
		}

		private void setEndReachedDis()
		{
			// Dropped parts use a fixed 0.1 radius.
			var targetRadius = 0.1f;
			if (Target != Targets.DropParts && Target != Targets.PartyLeaderDropParts)
			{
				var fig = figureAi_.GetFigure(convertType(Target));
				targetRadius = fig.RichAIAgent.radius * fig.Transform.localScale.z;
			}

			var figureRadius = navigationAi_.radius * transform.localScale.z;
			// Example: own radius 0.5 at scale 1 plus target radius 0.5 at scale 2 gives 1.5. A
			// configured value of 1 is raised to 1.5, and a larger configured value is kept.
			EndReachedDis.Value = Mathf.Max(figureRadius + targetRadius, EndReachedDis.Value);
		}

		protected override void statusMove()
		{
			checkIsAiFaceFront();
			if (IsHoming && TargetPosOffset != Vector3.zero && Target != Targets.DropParts &&
			    Target != Targets.PartyLeaderDropParts)
			{
				setDestination(calcDestination());
			}

			if (overAbortDis_)
			{
				end();
			}
			else
			{
				base.statusMove();
			}
		}

		private void checkIsAiFaceFront()
		{
			if (Target == Targets.DropParts || Target == Targets.PartyLeaderDropParts)
			{
				return;
			}
			
			if (!isTargetExist())
			{
				return;
			}

			// Faces front when the 3D angle to the target reaches the limit, so a limit of 0
			// always forces it.
			figureAi_.MoveController.IsAiFaceFront =
				Vector3.Angle(transform.forward, getTarget().position - transform.position) >=
				ForceFaceTowardLimitAngle;
		}

		private FigureAi.TargetType convertType(Targets type)
		{
			var enumType = typeof(FigureAi.TargetType);
			return (FigureAi.TargetType) System.Enum.Parse(enumType, type.ToString());
		}

		protected override Transform getTarget()
		{
			return figureAi_.GetFigure(convertType(Target)).Transform;
		}

		protected override Vector3 calcDestination()
		{
			Vector3 destination;
			if (Target == Targets.DropParts || Target == Targets.PartyLeaderDropParts)
			{
				var bb = Target == Targets.PartyLeaderDropParts
					? figureAi_.GetFigure(FigureAi.TargetType.PartyLeader).BlackBoard
					: blackBoard_;
				// Indexes directly, relying on isTargetExist having found the key at start.
				destination = bb.DropParts[Key].transform.position;
			}
			else
			{
				destination = getTarget().transform.position;
			}

			if (TargetPosOffset != Vector3.zero)
			{
				destination = calcWithOffset(destination);
			}

			return destination;
		}

		/// <summary>
		/// Rotates the offset by the target's yaw so it is applied in the target's frame. Example:
		/// a target facing +X (yaw 90) with offset (0,0,1) gives (1,0,0), one unit in front of it.
		/// </summary>
		private Vector3 calcWithOffset(Vector3 destination)
		{
			var zDir = Vector3.forward;
			var yrDir = getTarget().transform.forward;

			var up = Vector3.up;
			var zInPlane = Vector3.ProjectOnPlane(zDir, up);
			var yrInPlane = Vector3.ProjectOnPlane(yrDir, up);
			var dangYR = Vector3.SignedAngle(zInPlane, yrInPlane, up);
			// Writes into the serialized field, so the offset's Y stays zero afterwards.
			TargetPosOffset.y = 0;
			var calcDangOfs = Quaternion.AngleAxis(dangYR, Vector3.up) * TargetPosOffset;
			destination += calcDangOfs;
			return destination;
		}

		public override void OnEnd()
		{
			// Clears the forced facing that checkIsAiFaceFront may have set.
			figureAi_.MoveController.IsAiFaceFront = false;
			base.OnEnd();
		}
	}
}
