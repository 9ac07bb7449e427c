/*
 * Pulses a full-screen overlay while the player is dying. A looping DOTween writes alpha_, and
 * Update copies it to the CanvasGroup each frame only while inDying is set.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

namespace Views.GameResidentUi.ShowMessageView.FullScreenOverlayView
{
    public class DyingEffect: MonoBehaviour
    {
        [Label("Canvas Group")]
        [SerializeField] private CanvasGroup canvasGroup_ = null;
        
        public void SetIsDying(bool isDying)
        {
            inDying = isDying;
            
            if (isDying)
            {
                // Each loop goes from 1 to 0.4 over 1.5 s with a sine ease, and Yoyo makes it come
                // back up; -1 loops means it never ends until killed.
                tweener = DOTween.To(() => 1, x => alpha_ = x, 0.4f, 1.5f)
                    .SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            }
            else
            {
                // Both the cached value and the canvas are zeroed, so no stale alpha shows if
                // dying is set again.
                alpha_ = 0;
                canvasGroup_.alpha = 0;
                tweener.Kill();
            }
        }

        private void Update()
        {
            // Outside the dying state this forces alpha to 0 every frame.
            if (inDying)
                canvasGroup_.alpha = alpha_;
            else
                canvasGroup_.alpha = 0;
        }

        private float alpha_ = 0;
        private bool inDying = false;
        
        DG.Tweening.Tweener tweener;
    }
}
