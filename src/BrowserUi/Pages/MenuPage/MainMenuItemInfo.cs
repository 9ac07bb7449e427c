/*
 * Fills one pooled main-menu item entry from an icon address, a count and an optional name. The
 * icon load is started and not awaited, so the count and name are set before the icon appears.
 */
using BrowserUi.CommonComponent;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UiAction;

namespace BrowserUi.Pages.MenuPage {
    /// <summary>
    /// メインメニューのアイテム情報
    /// </summary>
    public class MainMenuItemInfo : BrowserUiPool<MainMenuItemInfo> {
        [LabelAttribute("アイコン"), SerializeField] Image icon_ = default; // アイコン
        [LabelAttribute("個数"), SerializeField] TextMeshProUGUI count_ = default; // 所持個数
        [LabelAttribute("名前"), SerializeField] TextMeshProUGUI name_ = default; // 名前

        /// <summary>
        /// 情報を設定
        /// </summary>
        public void Set(string iconAddress, int count, string name = "") {
            UiCommonAction.SetItemIcon(icon_, iconAddress, true).Forget();
            // Counts of 0 or 1 hide the number, but the text is still written; for example 3 shows
            // "3" and 1 shows nothing.
            count_.enabled = count > 1;
            count_.text = count.ToString();
            // The name label is optional on the prefab; when it is not assigned, the name argument
            // is ignored.
            if (name_) {
                name_.enabled = !string.IsNullOrEmpty(name);
                name_.text = name;
            }
        }
    }
}
