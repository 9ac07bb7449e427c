/*
 * A single pooled button hint that clones itself through BrowserUiPool and shows a message next to
 * an input icon chosen by QuabetroGamePadIconType.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UiAction;
using static UiAction.GamePadIconFactory;
using NaughtyAttributes;

namespace BrowserUi.CommonComponent
{
    /// <summary>
    /// ボタンヒント
    /// </summary>
    public class ButtonInfoPool : BrowserUiPool<ButtonInfoPool>
    {
        /// <summary>
        /// メッセージ
        /// </summary>
        [SerializeField, Label("メッセージ")]
        private TextMeshProUGUI buttonMessageText_;

        /// <summary>
        /// ボタンIcon
        /// </summary>
        [SerializeField, Label("ボタンIcon")]
        private Image          icon_;

        /// <summary>
        /// 表示情報の設定
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="iconType">ボタンIcon</param>
        public void Set(string message, QuabetroGamePadIconType iconType)
        {
            // Both the text and the icon are overwritten, so a reused hint keeps nothing from its
            // earlier use.
            buttonMessageText_.text = message;
            UiCommonAction.SetInputIcon(this.icon_, iconType);
        }
    }
}
