/*
 * Waits a configured delay, then plays a sound effect and an Open then Close animation. If
 * forceDisplay_ is set, it plays at once; otherwise it is queued on the shared UI task scheduler
 * to run in turn with other queued UI tasks.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UIPlayables;
using UnityEngine;

namespace Views.GameResidentUi.ShowMessageView.FullScreenOverlayView
{
    public class DelayAnimationMessage: MonoBehaviour
    {
        [Label("Ui Playable"), SerializeField]
        private UIPlayable uiPlayable_ = null;

        [Label("ディレイ秒数"), SerializeField]
        private float delaySecond_;

        [Label("再生SE"), SerializeField]
        private string se_;
        
        [Label("強制的に再生"), SerializeField]
        private bool forceDisplay_ = false;

        public async UniTaskVoid Play()
        {
            // Seconds are turned into milliseconds and truncated, so 1.25 gives 1250; the wait
            // ends if the object is destroyed.
            await UniTask.Delay((int)(delaySecond_ * 1000), false, PlayerLoopTiming.Update, gameObject.GetCancellationTokenOnDestroy());
            if (forceDisplay_)
                await show();
            else
                UiTaskScheduler.Instance.Scheduler.AddUnitask(() => show());
        }

        private async UniTask show()
        {
            // The sound starts first; Close only begins after Open has finished.
            MonoSingleton<AudioSystem>.Instance.PlaySe(se_);
            await uiPlayable_.PlayAsync("Open");
            await uiPlayable_.PlayAsync("Close");
        }
    }
}
