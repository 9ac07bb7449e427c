/*
 * Moves the figure to the nearest field figure whose TemplateId equals FigureId, and aborts at
 * start when no such figure exists. At start it widens the stop distance to the figure's own
 * radius, then the MoveToPosition base drives the movement from calcDestination.
 */
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using Game;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
	[TaskDescription("フィギュアに近づく。\nSuccess: 移動完了.\nRunning: 移動中.\n")]
	[TaskName("Figureに近づく")]
	public class ApproachObjectAction : MoveToPosition
	{
		[Header("何のFigureに近づくか")]
		public int FigureId;

		protected override bool startAbortCond
		{
			get { return !Quabetro.Middleware.GameMaster.ReadField.Figures.Any(figure => figure.TemplateId == FigureId); }
		}

		protected override void statusStart()
		{
			blackBoard_.IsTargetInChangeableMoving = true;
			var figureRadius = navigationAi_.radius * transform.localScale.z;
			// Only raises EndReachedDis; a larger configured value is kept.
			EndReachedDis.Value = Mathf.Max(figureRadius, EndReachedDis.Value);
			base.statusStart();
		}

		private IReadOnlyFigureModel FindNearestOne()
		{
			var targets = Middleware.GameMaster.ReadField.Figures.Where(figure => figure.TemplateId == FigureId);
			// Orders the matches by distance from this figure, so First returns the nearest. First
			// throws when there is no match, which the start abort condition guards against at
			// task start.
			var nearestFirst = targets.OrderBy(
				figure=> figure.Position.Distance(figureData_.Position)); 
			return nearestFirst.First();
		}

		protected override Vector3 calcDestination()
		{
			return FindNearestOne().Position.ToUnity();
		}
	}
}
