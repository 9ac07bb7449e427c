/*
 * A pooled gauge row for one debuff that shows while its value changes and hides itself after a
 * pause. Init sets colour, maximum and icon, and leaves the object inactive. UpdateValue picks a
 * path from the value. At zero, a visible gauge is hidden. At maximum, a hidden gauge is shown and
 * then hidden. Any other value shows the gauge and leaves it up. Hide and show share hideCts_:
 * Hide waits, fades and deactivates, and show cancels a pending Hide and restores full opacity.
 */
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using System.Threading;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace Views.FigureUi.FigureDebuffStatusView
{
    public class DebuffGauge : BrowserUiPool<DebuffGauge>
    {
        [SerializeField, Label("ゲージ")] private HorizontalGauge gaugeUi_;
        [SerializeField, Label("Canvas Group")] private CanvasGroup gaugeCanvasGroup_;
        [SerializeField, Label("アイコンの表示")] private Image icon_;
        
        /// <summary>
        /// Non-null once a Hide has started, so repeated Hide calls do not stack. Only cancelHide
        /// sets it back to null.
        /// </summary>
        CancellationTokenSource hideCts_ = null;

        public void Init(Color gaugeColor, Sprite icon, int maxValue)
        {
            gaugeUi_.SetColor(gaugeColor);
            gaugeUi_.SetMax(maxValue);

            icon_.SetSprite(icon, true);

            gameObject.SetActiveEx(false);
        }

        public void SetMaxValue(int maxValue)
          => gaugeUi_.SetMax(maxValue);

        public void UpdateValue(int currentValue)
        {
            gaugeUi_.SetCurrent(currentValue);

            if(currentValue == 0)
            {
                if(gameObject.activeSelf)
                {
                    Hide().Forget();
                }
                return;
            }

            // A hidden gauge is shown first so the full bar is seen for the two-second wait before
            // it fades.
            if(currentValue == gaugeUi_.MaxValue)
            {
                if (gameObject.activeSelf)
                {
                    Hide().Forget();
                }
                else
                {
                    show();
                    Hide().Forget();
                }
                return;
            }

            show();
        }

        private void show()
        {
            cancelHide();
            // A Hide that was interrupted may have left alpha partly faded, so opacity is set back
            // before reactivating.
            gaugeCanvasGroup_.alpha = 1f;
            gameObject.SetActiveEx(true);
        }

        private void cancelHide()
        {
            if (hideCts_ == null) { return; }
            hideCts_.Cancel();
            hideCts_ = null;
        }

        public async UniTask Hide()
        {
            if(hideCts_ != null) { return; }

            hideCts_ = new CancellationTokenSource();

            // The wait and the fade also stop if gaugeUi_ is destroyed. A cancellation ends Hide
            // with an exception, so the deactivation below is skipped.
            await UniTask.Delay(2000, cancellationToken: hideCts_.Token).AttachExternalCancellation(gaugeUi_.GetCancellationTokenOnDestroy());

            await UiCommonAction.CanvasFadeOut(gaugeCanvasGroup_, 0.5f, hideCts_.Token).AttachExternalCancellation(gaugeUi_.GetCancellationTokenOnDestroy());

            gameObject.SetActiveEx(false);
        }
    }
}
