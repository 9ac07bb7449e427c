/*
 * Base for look-at wrappers: it fades an abstract Weight to 1 or 0 over time and tracks the phase.
 * SetActive cancels any fade still running and starts a new one. That fade updates once per frame
 * until its end time, then snaps to the goal, sets Active or InActive and calls the callback.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using RootMotion.FinalIK;

namespace Views.FigureResponseHandler.FigureIk.LookAt.QuabetroLookAt
{
	public abstract class QuabetroLookAt
	{
		public enum LookAtPhase
		{
			Active,
			InActive,
			Changing,
		}
		public LookAtPhase CurrentPhase { get; private set; }

		/// <summary>
		/// Those implement need expose a 'weight'
		/// </summary>
		public abstract float Weight { get; protected set; }

		public float WeightChangeSecond { get; set; }
		private CancellationTokenSource changeActiveStateCancellation_;

		public void SetActive(bool active, CancellationToken outSideCancellation, System.Action onComplete)
		{
			if(CurrentPhase == LookAtPhase.Changing)
			{
				// Override current state change
				changeActiveStateCancellation_.Cancel();
			}

			changeActiveStateCancellation_ = new CancellationTokenSource();
			ChangeActiveState(active, outSideCancellation, onComplete).Forget();
		}

		private async UniTask ChangeActiveState(bool active, CancellationToken outSideCancellationToken, System.Action onComplete)
		{
			CurrentPhase = LookAtPhase.Changing;

			float oriValue = Weight;
			int goalValue = active ? 1 : 0;
			// The duration scales with the remaining distance. With WeightChangeSecond 2, a weight
			// of 0.25 going to 1 takes 0.75 × 2 = 1.5 seconds.
			float difference = Mathf.Abs(goalValue - oriValue);
			float costSecond = difference * WeightChangeSecond;
			float startTime = Time.time;
			float goalTime = startTime + costSecond;

			// Link the two token, if any one cancel, then the LookAt won't continue update
			CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(outSideCancellationToken, changeActiveStateCancellation_.Token);

			// A zero duration skips the loop, so Weight is set straight to the goal and the
			// division below never runs with 0.
			while (Time.time < goalTime)
			{
				float currentRate = (Time.time - startTime) / costSecond;
				float newWeight = Mathf.Lerp(oriValue, goalValue, currentRate);
				Weight = newWeight;

				// A cancelled wait throws out of this method, leaving the phase at Changing and
				// the callback uncalled. SetActive relies on that phase to cancel the fade.
				await UniTask.WaitForEndOfFrame(cts.Token);
			}

			Weight = goalValue;
			CurrentPhase = Weight == 0 ? LookAtPhase.InActive : LookAtPhase.Active;
			onComplete?.Invoke();
		}
	}
}
