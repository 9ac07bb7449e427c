/*
 * Rebuilds a set of button hints from a list of message and icon pairs. It empties the
 * ButtonInfoPool, then clones one hint per entry in list order.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UiAction;
using static UiAction.GamePadIconFactory;
using UnityEngine;
using UniRx;

namespace BrowserUi.CommonComponent
{
    /// <summary>
    /// ボタンの傍に表示する 説明とボタンIcon
    /// </summary>
    public class ButtonInfoContainer : MonoBehaviour
    {
        /// <summary>
        /// ボタン情報の設定
        /// </summary>
        /// <param name="infoStructs">情報</param>
        public void SetInfo(List<ButtonInfoStruct> infoStructs)
        {
            // Releasing first means a second call replaces the hints rather than adding to them,
            // and an empty list leaves no hints.
            buttonInfoPool_.ReleaseAll();
    
            foreach (var structInfo in infoStructs)
            {
                // Each hint comes from the serialized pool element and takes the entry's message
                // and icon type.
                var instance = buttonInfoPool_.CloneSelf();
                instance.Set(structInfo.Message, structInfo.ButtonType);
            }
        }

        /// <summary>
        /// ボタンと説明の情報
        /// </summary>
        public struct ButtonInfoStruct
        {
            // 入力ボタンと関連づけてあるIcon
            public QuabetroGamePadIconType ButtonType;
            // ボタンの説明
            public string Message;
        }

        /// <summary>
        /// ボタンヒントのPool
        /// </summary>
        [Label("ボタンヒントのPool")]
        [SerializeField] private ButtonInfoPool buttonInfoPool_;
    }    
}
