/*
 * Swaps the Prepare object for Activate once the player's plan task matching PlanTaskId is
 * complete, checked at Awake and otherwise on each later required-plan-task update until this
 * object is destroyed.
 */
using Game;
using System.Linq;
using UniRx;
using UnityEngine;

public class ChantMagicCircle : MonoBehaviour
{
	public int PlanTaskId;
	public GameObject Prepare;
	public GameObject Activate;

	private void Awake()
	{
		if (Quabetro.Middleware.GameMaster.Player.IsCompletePlanTask(PlanTaskId))
		{
			Prepare.SetActive(false);
			Activate.SetActive(true);
			return;
		}

		Activate.SetActive(false);

		Quabetro.Middleware.GameMaster.Player.OnUpdateRequiredPlanTask.Subscribe(res =>
		{
			if (res.Any(task => task.PlanTaskId == PlanTaskId && task.Completed))
			{
				Prepare.SetActive(false);
				Activate.SetActive(true);
			}
		}).AddTo(gameObject);
	}
}
