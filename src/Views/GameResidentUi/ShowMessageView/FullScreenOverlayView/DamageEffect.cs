/*
 * Flashes a full-screen overlay when damage is taken, and can keep it pulsing while the player is
 * in danger. OnDamage stops any pulse loop, waits a few frames, shows the overlay at full alpha
 * and fades it out. If the danger flag set by SetInInDanger is on when that fade ends, it starts
 * the pulse loop. The loop's CancellationTokenSource is the shared state that tells OnDamage and
 * SetInInDanger whether a pulse is running.
 */
using Command;
using Cysharp.Threading.Tasks;
using Effects;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using Random = System.Random;

namespace Views.GameResidentUi.ShowMessageView.FullScreenOverlayView
{
    public class DamageEffect : MonoBehaviour
    {
        [SerializeField, Label("CanvasGroup")]
        private CanvasGroup canvasGroup_ = null;

        private void Awake()
        {
            canvasGroup_.alpha = 0;
        }

        public async UniTaskVoid OnDamage(DamageResponse res, bool isDying)
        {
            // Cancels the pulse first, so the loop cannot fight this flash for the same alpha.
            cancelDangerLoop();
            await UniTask.DelayFrame(6, PlayerLoopTiming.PreLateUpdate, this.GetCancellationTokenOnDestroy());
            canvasGroup_.alpha = 1;
            // A dying hit fades over 2 seconds, a normal hit over 0.75 seconds.
            await UiCommonAction.CanvasFadeOut(canvasGroup_, isDying ? 2 : 0.75f);
            
            // Setting danger on does not start the loop by itself; the loop only starts here,
            // after a damage flash ends.
            if (isInDanger_)
                inDangerLoop().Forget();
        }

        public void SetInInDanger(bool inDanger)
        {
            isInDanger_ = inDanger;
            // A non-null source means a loop is running; only then is it stopped and the overlay
            // faded out.
            if (!inDanger && inDangerLoopCts_ != null)
            {
                cancelDangerLoop();
                UiCommonAction.CanvasFadeOut(canvasGroup_, 0.75f).Forget();
            }
        }
        
        private void cancelDangerLoop()
        {
            inDangerLoopCts_?.Cancel();
            inDangerLoopCts_ = null;
        }
        
        private async UniTask inDangerLoop()
        {
            // The field is set before the first await, so cancelDangerLoop can reach this source.
            inDangerLoopCts_ = new System.Threading.CancellationTokenSource();
            // Runs until the token is cancelled; each cycle is 0.75 s in plus 0.75 s out.
            for (;;)
            {
                await UiCommonAction.CanvasFadeIn(canvasGroup_, 0.75f, inDangerLoopCts_.Token);
                await UiCommonAction.CanvasFadeOut(canvasGroup_, 0.75f, inDangerLoopCts_.Token);
            }
        }

        private bool isInDanger_ = false;

        private System.Threading.CancellationTokenSource inDangerLoopCts_;
    }
}
