using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Counts characters inside the trigger and updates plan tasks when a character enters or leaves.
/// </summary>
public class PartyPlanArea : MonoBehaviour
{
	[Serializable]
	public class CheckData
	{
		public string Desc;
		public int FigureTemplateId;
		public int PlanTaskId;
		public int Count = 1;
		public ExprType ExprType;
	}

	public enum ExprType
	{
		Set,
		AddSub,
	}

	public CheckData[] CheckDataList;

	private HashSet<int> currentFoundList_ = new HashSet<int>();
	private HashSet<int> beforeFoundList_ = new HashSet<int>();

	private bool dirty_;

	/// <summary>
	/// The found set is filled anew every physics step while colliders stay inside, then compared
	/// once in Update.
	/// </summary>
	private void OnTriggerStay(Collider other)
	{
		if (tryGetFigureId(other, out var figureId))
		{
			currentFoundList_.Add(figureId);
		}

		// Dirty is set even for colliders that are not characters.
		dirty_ = true;
	}

	private bool tryGetFigureId(Collider collider, out int figureId)
	{
		figureId = 0;

		if (AppUtil.TryGetFigureByFigureTag(collider.gameObject, out var figure))
		{
			figureId = figure.FigureId;
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Marks the sets for comparison after each physics step, so that a step with no trigger-stay
	/// calls still reports the characters that left.
	/// </summary>
	private void FixedUpdate()
	{
		dirty_ = true;
	}

	/// <summary>
	/// An Update with no physics step since the last pass does nothing; after a step with no
	/// trigger-stay calls, every character that was inside is reported as gone.
	/// </summary>
	private void Update()
	{
		if (!dirty_)
		{
			return;
		}

		dirty_ = false;

		// New arrivals: Set writes Count; AddSub adds Count.
		foreach (var figureId in currentFoundList_.Where(id => !beforeFoundList_.Contains(id)))
		{
			var figure = Quabetro.Middleware.GameMaster.ReadField.GetFigure(figureId);
			foreach (var data in CheckDataList)
			{
				if (figure.TemplateId == data.FigureTemplateId)
				{
					switch (data.ExprType)
					{
						case ExprType.Set:
							Quabetro.Middleware.GameMaster.Player.SetPlanTask(data.PlanTaskId, data.Count);
							break;
						case ExprType.AddSub:
							Quabetro.Middleware.GameMaster.Player.AddSubPlanTask(data.PlanTaskId, data.Count);
							break;
					}
				}
			}
		}

		// Departures undo the arrival: Set goes back to 0; AddSub subtracts Count.
		foreach (var figureId in beforeFoundList_.Where(id => !currentFoundList_.Contains(id)))
		{
			var figure = Quabetro.Middleware.GameMaster.ReadField.GetFigure(figureId);
			foreach (var data in CheckDataList)
			{
				if (figure.TemplateId == data.FigureTemplateId)
				{
					switch (data.ExprType)
					{
						case ExprType.Set:
							Quabetro.Middleware.GameMaster.Player.SetPlanTask(data.PlanTaskId, 0);
							break;
						case ExprType.AddSub:
							Quabetro.Middleware.GameMaster.Player.AddSubPlanTask(data.PlanTaskId, -data.Count);
							break;
					}
				}
			}
		}

		// This set is swapped in, not copied; a fresh set collects the next frame.
		beforeFoundList_ = currentFoundList_;
		currentFoundList_ = new HashSet<int>();
	}
}
