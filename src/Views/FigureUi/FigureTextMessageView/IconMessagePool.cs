/*
 * Pooled icon element. Clones of this template show a sprite that is either passed in or loaded by
 * address through Toybox. They can follow a visibility predicate every frame and fade the image
 * alpha over a given time.
 */
using System;
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.UI;


namespace Views.FigureUi.FigureTextMessageView
{
    public class IconMessagePool : BrowserUiPool<IconMessagePool>
    {
        [SerializeField, Label("アイコン")]
        private Image icon_;
        
        public void SetIcon(Sprite sprite) => icon_.SetSprite(sprite);

        /// <summary>
        /// Starts the load without waiting, so the sprite appears later; the load is cancelled if
        /// this object is destroyed.
        /// </summary>
        public void SetIcon(string iconAddress)
        {
            setIcon(iconAddress).Forget();
        }

        private async UniTask setIcon(string address)
        {
            var sprite = await Toybox.Instance.LoadAsset<Sprite>(address, this.GetCancellationTokenOnDestroy());
            SetIcon(sprite);
        }
        
        
        public IconMessagePool CreateNewMessage(Sprite sprite, bool setNativeSize = false)
        {
            var newIcon = CloneSelf();
            newIcon.SetIcon(sprite);
            if (setNativeSize)
            {
                newIcon.SetIconNativeSize();
            }
            return newIcon;
        }
        
        /// <summary>
        /// Works like the sprite overload, except the icon is assigned asynchronously, possibly
        /// after the clone has been returned.
        /// </summary>
        public IconMessagePool CreateNewMessage(string iconAddress, bool setNativeSize = false)
        {
            var newIcon = CloneSelf();
            newIcon.SetIcon(iconAddress);
            if (setNativeSize)
            {
                newIcon.SetIconNativeSize();
            }
            return newIcon;
        }

        /// <summary>
        /// Never returns normally: at each end of frame it sets the active state from canDisplay,
        /// until the wait is cancelled by destruction of this object.
        /// </summary>
        public async UniTask CheckDisplay(Func<bool> canDisplay)
        {
            while (true)
            {
                gameObject.SetActiveEx(canDisplay());
                await UniTask.WaitForEndOfFrame(gameObject.GetCancellationTokenOnDestroy());
            }
        }

        public void SetIconNativeSize() => icon_.SetNativeSize();


        public async UniTask FadeIn(float second, System.Threading.CancellationToken cancellationToken)
        {
            await fade(0f, 1f, second, cancellationToken);
        }

        public async UniTask FadeOut(float second, System.Threading.CancellationToken cancellationToken)
        {
            await fade(1f, 0f, second, cancellationToken);
        }

        /// <summary>
        /// rate is the elapsed fraction. With second 0.5 and 0.2 s gone, 0.3 s remain, rate is 0.4,
        /// and a fade-in sets alpha 0.4. A second of 0 or less skips the loop, and the last line
        /// sets alpha to endValue exactly.
        /// </summary>
        private async UniTask fade(float startValue, float endValue, float second, System.Threading.CancellationToken cancellationToken)
        {
            var goalTime = Time.time + second;
            while (Time.time < goalTime)
            {
                var rate = 1 - (goalTime - Time.time) / second;
                var newAlpha = Mathf.Lerp(startValue, endValue, rate);
                icon_.SetAlpha(newAlpha);
                await UniTask.WaitForEndOfFrame(cancellationToken);
            }
            icon_.SetAlpha(endValue);
        }
    }
}
