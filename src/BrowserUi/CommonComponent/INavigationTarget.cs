using UiAction;
using UnityEngine.UI;

namespace BrowserUi.CommonComponent
{
    /// <summary>
    /// CustomizedNavigator でナビゲーションされる対象
    /// </summary>
    public interface INavigationTarget
    {
        /// <summary>
        /// ナビゲーター
        /// </summary>
        CustomizedNavigator Navigator { get; set; }

        /// <summary>
        /// ハンドラ
        /// </summary>
        UiCommonAction Handler { get; set; }

        /// <summary>
        /// 自分自身
        /// </summary>
        Selectable Self { get; set; }

        /// <summary>
        /// 自身のナビゲーションをCustomizedNavigatorへ移す
        /// </summary>
        /// <param name="handler">ハンドラ</param>
        public void ChangeToCustomizedNavigation(UiCommonAction handler)
        {
            // Neighbours are copied before Unity's own navigation is switched off, so moving the
            // cursor goes only through the navigator and never through both.
            Navigator.CloneFrom(Self.navigation);
            Self.navigation = new Navigation()
            {
                mode = Navigation.Mode.None
            };
            // The handler must be set here before any Select method is called, because those
            // methods pass it straight on.
            Handler = handler;
        }

        /// <summary>
        /// 左の選択
        /// </summary>
        public void SelectLeft() => Navigator.SelectLeft(Handler);

        /// <summary>
        /// 右の選択
        /// </summary>
        public void SelectRight() => Navigator.SelectRight(Handler);

        /// <summary>
        /// 上の選択
        /// </summary>
        public void SelectUp() => Navigator.SelectUp(Handler);

        /// <summary>
        /// 下の選択
        /// </summary>
        public void SelectDown() => Navigator.SelectDown(Handler);
    }
}
