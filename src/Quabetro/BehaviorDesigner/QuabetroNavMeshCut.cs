/*
 * On awake, subscribes to the field map's Completed stream and enables the assigned NavmeshCut
 * once completion is reported. Without a field it does nothing.
 */
using Quabetro.Middleware;
using Pathfinding;
using UniRx;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
	[RequireComponent(typeof(NavmeshCut))]
	public class QuabetroNavmeshCut : MonoBehaviourEx
	{
		[SerializeField] private NavmeshCut cut_;

		private void Awake()
		{
			var readField = GameMaster.ReadField;
			if (readField == null)
			{
				return;
			}

			readField.Map.Completed
				.Subscribe(onCompleted);
		}

		private void onCompleted(bool completed)
		{
			if (!completed || cut_ == null)
			{
				return;
			}

			cut_.enabled = true;
		}

		public void SetCut(NavmeshCut c) => cut_ = c;
	}
}
