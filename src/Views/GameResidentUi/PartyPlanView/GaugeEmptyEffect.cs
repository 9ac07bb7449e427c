/*
 * Pulses a CanvasGroup's alpha between 1 and 0.3 while shown, and fades it to 0 when hidden. Every
 * fade awaits the current cancel_ token, so resetCancel replacing that token stops whatever fade
 * is running.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using System.Threading;
using UnityEngine;

namespace Views.GameResidentUi.PartyPlanView
{
    public class GaugeEmptyEffect : MonoBehaviour
    {
        [SerializeField, Label("Canvas Group")]
        private CanvasGroup canvasGroup_ = default;
        [SerializeField, Label("ループ時間")]
        private float displaySecond_ = default;

        private CancellationTokenSource cancel_;
        private bool isDisplaying_ = false;

        public void Show()
        {
            // While displaying, further Show calls do nothing, so only one loop runs.
            if (isDisplaying_)
            {
                return;
            }

            isDisplaying_ = true;
            resetCancel();
            keepHint().Forget();
        }

        private void resetCancel()
        {
            cancel_?.Cancel();
            cancel_ = new CancellationTokenSource();
        }

        private async UniTask keepHint()
        {
            while (!cancel_.IsCancellationRequested)
            {
                await halfHint(1);
                await halfHint(0.3f);
            }
        }

        private async UniTask halfHint(float goalValue)
        {
            await alphaSetting(goalValue);

            await UniTask.WaitForEndOfFrame(cancel_.Token);
        }

        public void Hide()
        {
            resetCancel();
            // The fade to 0 runs on the fresh token, so a later Show stops it.
            halfHint(0).Forget();
            isDisplaying_ = false;
        }

        private async UniTask alphaSetting(float goalValue)
        {
            // Each half of a pulse takes half of displaySecond_. With 2, alpha moves to the goal
            // over 1 second; halfway from 1 toward 0.3 it is 0.65.
            float time = displaySecond_ / 2;

            float goalTime = Time.time + time;

            float oriValue = canvasGroup_.alpha;

            while (Time.time < goalTime)
            {
                var rate = 1 - (goalTime - Time.time) / time;
                var alpha = Mathf.Lerp(oriValue, goalValue, rate);
                canvasGroup_.alpha = alpha;
                await UniTask.WaitForEndOfFrame(cancel_.Token);
            }

            // Sets the exact goal, since the lerp in the last frame stops short of it.
            canvasGroup_.alpha = goalValue;
        }
    }
}
