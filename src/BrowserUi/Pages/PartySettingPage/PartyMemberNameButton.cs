/*
 * Pooled button that shows one party member's name, keeps that character model for click handlers,
 * and can be dimmed through a CanvasGroup. SetData stores the model and passes it to the display
 * component. The reset hook clears this button's navigation links.
 */
using BrowserUi.CommonComponent;
using NaughtyAttributes;
using TMPro;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Pages.PartySettingPage {
    /// <summary>
    /// パーティメンバーの名前ボタン
    /// ボタンの非活性は選択中とする
    /// </summary>
    public class PartyMemberNameButton : CustomizedButtonPool<PartyMemberNameButton> {
        [SerializeField, LabelAttribute("データを表示用コンポーネント")] PartyMemberButtonInfo displayInfo_ = default; // 表示用のコンポーネント
        [SerializeField, LabelAttribute("Canvas Group")] CanvasGroup canvasGroup_ = default; // フェード用
        /// <summary>
        /// データ
        /// </summary>
        public Game.IReadOnlyFigureModel FigureData { get; private set; }

        /// <summary>
        ///継承先で、コンポーネントの初期設定などをする
        /// </summary>
        protected override void customizedReset() {
            UiCommonAction.ClearNavigation(this);
        }

        /// <summary>
        /// 情報をセット
        /// </summary>
        public void SetData(Game.IReadOnlyFigureModel data) {
            FigureData = data;
            displayInfo_.SetInfo(data);
        }

        /// <summary>
        /// フェードさせるか
        /// </summary>
        public void SetFade(bool active) {
            // Fading sets alpha to 0.1, which is nearly invisible; false restores full opacity.
            canvasGroup_.alpha = active ? 0.1f : 1f;
        }
    }
}
