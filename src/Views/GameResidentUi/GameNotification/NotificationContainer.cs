/*
 * Plays one notification: it fills the text and icons, runs the Open animation, holds for 1.5
 * seconds, then runs Close. The task returned by Show completes after Close.
 */
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Views.GameResidentUi.GameNotification
{
    public class NotificationContainer : MonoBehaviour
    {
        [SerializeField, Label("Main Icon")]
        private Image mainIcon_ = default;
        [SerializeField, Label("Sub Icon")]
        private Image subIcon_ = default;
        [SerializeField, Label("メッセージ")]
        private TextMeshProUGUI message_ = default;
        [SerializeField, Label("Ui Playable")]
        private UIPlayable uiPlayable_ = default;
            
        public async UniTask Show(DisplayInfo info)
        {
            message_.text = info.Message;

            // アイコンをセットする
            setIconSprite(mainIcon_, info.MainIconSprite);
            setIconSprite(subIcon_, info.SubIconSprite);
            
            await uiPlayable_.PlayAsync("Open");

            // 少しは待機する
            await UniTask.Delay(1500, cancellationToken: this.GetCancellationTokenOnDestroy());

            await uiPlayable_.PlayAsync("Close");
        }

        /// <summary>
        /// A null sprite disables the Image instead of leaving an earlier sprite visible; a
        /// non-null sprite is assigned and the Image is enabled.
        /// </summary>
        private void setIconSprite(Image icon, Sprite sprite)
        {
            if (sprite != null)
            {
                icon.SetSprite(sprite);
            }

            icon.enabled = sprite != null;
        }
        
        /// <summary>
        /// Sprites left at their default null value are hidden by setIconSprite.
        /// </summary>
        public struct DisplayInfo
        {
            public Sprite MainIconSprite;
            public Sprite SubIconSprite;
            public string Message;
        }
    }
}
