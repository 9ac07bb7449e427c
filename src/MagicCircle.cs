/*
 * On every required-plan-task update, shows Activate and hides Prepare if task 10004 is in the
 * list and completed, and shows Prepare otherwise; when the party plan ends, it hands its own game
 * object to Toybox.Release.
 */
using Command;
using Game;
using System.Linq;
using UniRx;
using UnityEngine;

public class MagicCircle : MonoBehaviour
{
	public GameObject Prepare;
	public GameObject Activate;

	void Awake()
	{
		Quabetro.Middleware.GameMaster.Player.OnUpdateRequiredPlanTask.Subscribe(res =>
		{
			var complete = res.Any(task => task.PlanTaskId == 10004 && task.Completed);
			if (complete)
			{
				Prepare.SetActive(false);
				Activate.SetActive(true);
			}
			else
			{
				Prepare.SetActive(true);
				Activate.SetActive(false);
			}
		}).AddTo(gameObject);

		Quabetro.Middleware.GameMaster.FigureAll.OnEndPartyPlan.Subscribe(res =>
		{
            Toybox.Release(this.gameObject);
		}).AddTo(gameObject);
	}
}
