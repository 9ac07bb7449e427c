/*
 * Drives a figure's stamina bar and dying alert from its figure data. The bar is set up and shown
 * only for player figures. The alert is toggled through a polled subscription that lasts as long
 * as the GameObject. Update refreshes the bar's visibility and current value every frame.
 */
using Command;
using Game;
using NaughtyAttributes;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Views.GameResidentUi.PartyPlanView;

namespace Views.FigureUi
{
    public class FigureStaminaView : FigureCommandResponseHandler
    {
        [SerializeField, Label("スタミナバー")]
        public HorizontalGauge StaminaBar = default;
        [SerializeField, Label("瀕死状態のアラート")]
        private Image dyingAlert_ = default;
        [SerializeField, Label("瀕死状態の回復上限"), Range(0, 1)]
        private float dyingMaxRatio_ = 0;
        
        /// <summary>
        /// True only for a player figure whose stamina gauge is not full, so a full gauge hides the
        /// bar.
        /// </summary>
        private bool toShow_ => figureData_.IsPlayer && !figureData_.StaminaGauge.IsFull;
        
        protected override void afterInit()
        {
            if (!figureData_.IsPlayer)
            {
                return;
            }

            StaminaBar.SetMax(figureData_.StaminaGauge.MaxValue);
            // For example, a dyingMaxRatio_ of 0.3 gives a fill of 0.7.
            dyingAlert_.fillAmount = 1 - dyingMaxRatio_;
        }

        public override void SetupSubscribe()
        {
            figureData_.ObserveEveryValueChanged(f => f.StaminaGauge.MaxValue)
                .Subscribe(value => StaminaBar.SetMax(value))
                .AddTo(this.gameObject);

            figureData_.ObserveEveryValueChanged(f => f.IsDying)
                .Subscribe(onDyingChange)
                .AddTo(this.gameObject);
        }

        void Update()
        {
            StaminaBar.gameObject.SetActiveEx(toShow_);
            
            if (toShow_)
            {
                StaminaBar.SetCurrent(figureData_.StaminaGauge.Value);
            }
        }

        private void onDyingChange(bool isDying)
        {
            dyingAlert_.enabled = isDying;
        }
    }
}
