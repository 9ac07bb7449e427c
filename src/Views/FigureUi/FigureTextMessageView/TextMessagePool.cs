/*
 * Pooled text label: clones carry a message and color, resize their RectTransform to the text's
 * preferred size, start with the background hidden, and fade through the CanvasGroup alpha.
 */
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using TMPro;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace Views.FigureUi.FigureTextMessageView
{
    public class TextMessagePool : BrowserUiPool<TextMessagePool>
    {
        [SerializeField, Label("Canvas Group")]
        private CanvasGroup canvasGroup_;

        [SerializeField, Label("文字")]
        private TextMeshProUGUI message_;
        [SerializeField, Label("背景")]
        private Image background_;

        [SerializeField, Label("デフォルト色")]
        private Color defaultColor_;

        /// <summary>
        /// The serialized default color is replaced at startup by the text component's color, so
        /// the one-argument overloads use the text's own starting color.
        /// </summary>
        private void Awake()
        {
            defaultColor_ = message_.color;
        }


        public void SetMessage(string msg)  => SetMessage(msg, defaultColor_);
        

        /// <summary>
        /// Size is read after the text is assigned, so the rect matches the new string.
        /// </summary>
        public void SetMessage(string msg, Color color)
        {
            message_.text = msg;
            message_.color = color;
            transform.RectTransform().SetSize(message_.preferredWidth, message_.preferredHeight);
        }
        
        
        public TextMessagePool CreateNewMessage(string msg) => CreateNewMessage(msg, defaultColor_);
        
        
        /// <summary>
        /// New clones keep the background off until SetBackground(true) is called.
        /// </summary>
        public TextMessagePool CreateNewMessage(string msg, Color color)
        {
            var newMessage = CloneSelf();
            newMessage.SetMessage(msg, color);
            newMessage.SetBackground(false);
            return newMessage;
        }

        public void SetBackground(bool active)
        {
            background_.enabled = active;
        }
        
        
        
        public async UniTask FadeIn(float second, System.Threading.CancellationToken cancellationToken)
        {
            await fade(0f, 1f, second, cancellationToken);
        }

        public async UniTask FadeOut(float second, System.Threading.CancellationToken cancellationToken)
        {
            await fade(1f, 0f, second, cancellationToken);
        }

        /// <summary>
        /// Same timing as the icon fade, but applied to the whole CanvasGroup. Fading out over 1 s,
        /// at 0.25 s elapsed rate is 0.25 and alpha is 0.75.
        /// </summary>
        private async UniTask fade(float startValue, float endValue, float second, System.Threading.CancellationToken cancellationToken)
        {
            var goalTime = Time.time + second;
            while (Time.time < goalTime)
            {
                var rate = 1 - (goalTime - Time.time) / second;
                var newAlpha = Mathf.Lerp(startValue, endValue, rate);
                canvasGroup_.alpha = newAlpha;
                await UniTask.WaitForEndOfFrame(cancellationToken);
            }
            canvasGroup_.alpha = endValue;
        }
    }
}
