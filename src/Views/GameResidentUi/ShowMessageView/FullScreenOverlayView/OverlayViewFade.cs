/*
 * Fades a full-screen overlay by first tinting its mask image and then running a canvas-group fade
 * in or out; both fades default to 0.16 s.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace Views.GameResidentUi.ShowMessageView.FullScreenOverlayView
{
    public class OverlayViewFade : MonoBehaviour
    {
        /// <summary>
        /// フェイド用板
        /// </summary>
        [Label("フェイド用板")] [SerializeField]
        private Image maskImage_;

        /// <summary>
        /// Canvas Group
        /// </summary>
        [Label("Canvas Group")] [SerializeField]
        private CanvasGroup canvasGroup_;

        /// <summary>
        /// FadeIN
        /// </summary>
        /// <param name="color">フェイド色</param>
        /// <param name="second">時間(秒)</param>
        public async UniTask FadeIn(Color color, float second = 0.16f)
        {
            // The color is applied before the fade starts, so the whole transition uses the new
            // tint.
            maskImage_.SetColor(color);
            await UiCommonAction.CanvasFadeIn(canvasGroup_,second);
        }

        /// <summary>
        ///  FadeOUT
        /// </summary>
        /// <param name="color">フェイド色</param>
        /// <param name="second">秒数</param>
        public async UniTask FadeOut(Color color, float second = 0.16f)
        {
            // The tint is set here as well, so a fade-out can use a different color from the
            // fade-in before it.
            maskImage_.SetColor(color);
            await UiCommonAction.CanvasFadeOut(canvasGroup_, second);
        }
    }
}
