/*
 * One unit of a ValueUnitInfo row, taken from and returned to a pool. It holds a main fill image
 * and a tracing fill image, and plays Flash, FlashIn and FlashFadeOut through a UIPlayable.
 * IsFlashing marks the appear and disappear animations, so that playFlash and ValueUnitInfo's
 * tracing do not disturb them.
 */
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Views.GameResidentUi.PartyPlanView
{
    public class ValueUnitObject : BrowserUiPool<ValueUnitObject>
    {
        [SerializeField, Label("メインアイコン")]
        private Image mainIcon_ = default;
        [SerializeField, Label("fill amount 減少演出用アイコン")]
        private Image tracingMainIconFillAmountIcon_ = default;
        [SerializeField, Label("fill amount 減少演出用光アイコン")]
        private Image tracingFlashIconFillAmountIcon_ = default;
        [SerializeField, Label("Ui Playable")]
        private UIPlayable uiPlayable_ = default;

        private CancellationTokenSource tracingCts_;

        public bool IsFlashing { get; private set; } = false;

        void Awake()
        {
            Init();
        }

        /// <summary>
        /// ValueUnitInfo also calls this right after CloneSelf, so each unit handed out starts with
        /// both fills at zero.
        /// </summary>
        public void Init()
        {          
            mainIcon_.fillAmount = 0;
            tracingMainIconFillAmountIcon_.fillAmount = 0;
        }

        public void SetFillValue(float fillValue)
        {
            // Skips unchanged values, so the per-frame refill from ValueUnitInfo flashes only when
            // the fill actually changes.
            if (fillValue == mainIcon_.fillAmount)
            {
                return;
            }

            playFlash();

            mainIcon_.fillAmount = fillValue;
        }

        public void SetFill() => SetFillValue(1);

        public void SetTracingEffectFillValue(float fillValue)
        {
            tracingMainIconFillAmountIcon_.fillAmount = fillValue;
        }

        public void SetTracingEffectFill() => SetTracingEffectFillValue(1);

        private void playFlash()
        {
            // No Flash is started on top of FlashIn or FlashFadeOut.
            if (IsFlashing)
            {
                return;
            }

            uiPlayable_?.Play("Flash");
        }

        /// <summary>
        /// ユニット消滅演出を再生
        /// </summary>
        public async UniTask PlayFlashFadeOut()
        {
            // Without a UIPlayable, the call returns at once and IsFlashing never becomes true.
            if (uiPlayable_ == null)
            {
                return;
            }

            IsFlashing = true;
            await uiPlayable_.PlayAsync("FlashFadeOut");
            IsFlashing = false;
        }

        /// <summary>
        /// ユニット出現演出を再生
        /// </summary>
        public async UniTask PlayFlashIn()
        {
            if (uiPlayable_ == null)
            {
                return;
            }

            IsFlashing = true;
            await uiPlayable_.PlayAsync("FlashIn");
            IsFlashing = false;
        }
    }
}
