/*
 * Pooled view for one subtitle line, which ItemDiffContainer clones from its template and fills
 * through Set.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;

namespace BrowserUi.Modals.CookingModal.GrowingInfo
{
    /// <summary>
    /// サブタイトル
    /// </summary>
    public class GrowingInfoSubTitle : CommonComponent.BrowserUiPool<GrowingInfoSubTitle>
    {
        /// <summary>
        /// サブのタイトル
        /// </summary>
        [SerializeField, Label("Sub Title Text")]
        private TextMeshProUGUI subTitle_;

        /// <summary>
        /// サブタイトルテキスト
        /// </summary>
        /// <param name="subTitle">設定したいサブタイトルの情報</param>
        public void Set(string subTitle)
        {
            subTitle_.text = subTitle;
        }
    }
}
