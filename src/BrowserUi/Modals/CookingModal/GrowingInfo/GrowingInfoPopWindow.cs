/*
 * Pop-up window for one unlocked skill's icon, name and description. Display awaits the icon call,
 * plays a sound cue, fills both texts and only then activates the object; Hide deactivates it.
 * GrowingInfo reads IsDisplaying to decide whether its next-step input dismisses this window or
 * closes the screen.
 */
using BrowserUi.CommonComponent;
using UiAction;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Modals.CookingModal.GrowingInfo
{
    /// <summary>
    /// 上昇した能力値などを表示するウィンドウ
    /// </summary>
    public class GrowingInfoPopWindow : MonoBehaviour
    {
        /// <summary>
        /// アイコン
        /// </summary>
        [SerializeField, Label("アイコン")]
        private Image icon_;

        /// <summary>
        /// 名前
        /// </summary>
        [SerializeField, Label("名前")]
        private TMPro.TextMeshProUGUI name_;
        
        /// <summary>
        /// 説明文
        /// </summary>
        [SerializeField, Label("説明文")]
        private TMPro.TextMeshProUGUI desc_;

        /// <summary>
        /// 表示状態
        /// </summary>
        public bool IsDisplaying { get; private set; } = false;
        
        /// <summary>
        /// 表示
        /// </summary>
        public async UniTask Display(Info info)
        {
            // Everything below waits for the icon call to finish, so the window appears only after
            // it completes.
            await UiCommonAction.TrySetIcon(icon_, info.IconAddress, true);
            MonoSingleton<AudioSystem>.Instance.PlayGameUI("161_Rare");
            name_.text = info.Name;
            desc_.text = info.Desc;
            gameObject.SetActiveEx(true);
            IsDisplaying = true;
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public void Hide()
        {
            // Calling Hide on a window that is already hidden just repeats the same state, as
            // GrowingInfo does when it resets.
            gameObject.SetActiveEx(false);
            IsDisplaying = false;
        }

        /// <summary>
        /// 表示情報
        /// </summary>
        public class Info
        {
            /// <summary>
            /// アイコンアドレス
            /// </summary>
            public string IconAddress;
            /// <summary>
            /// 名前
            /// </summary>
            public string Name;
            /// <summary>
            /// 説明文
            /// </summary>
            public string Desc;
        }
    }
}
