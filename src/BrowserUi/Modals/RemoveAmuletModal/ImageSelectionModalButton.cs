/*
 * A pooled button that shows one icon and exposes itself as a Selectable for custom navigation.
 */
using BrowserUi.CommonComponent;
using Common;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UiAction;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Modals.RemoveAmuletModal
{
    /// <summary>
    /// 画像を1枚分表示するためのボタン
    /// </summary>
    public class ImageSelectionModalButton : CustomizedButtonPool<ImageSelectionModalButton>,INavigationTarget
    {
        [Label("画像")][SerializeField] private Image icon_;
        
        public UiCommonAction Handler { get; set; }
        
        public Selectable Self { get; set; }

        protected override void Awake()
        {
            base.Awake();
            // Self is set only in Awake, so code that reads it before Awake runs sees null.
            Self = this;
        }

        public void SetIcon(string iconAddress)
        {
            UiCommonAction.SetItemIcon(icon_, iconAddress).Forget();
        }

        /// <summary>
        /// Each button gets its own navigator instance.
        /// </summary>
        public CustomizedNavigator Navigator { get; set; } = new CustomizedNavigator();
    }
}
