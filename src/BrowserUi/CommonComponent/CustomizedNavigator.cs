using UiAction;
using UnityEngine.UI;

namespace BrowserUi.CommonComponent
{
    /// <summary>
    /// ナビゲーションを行う
    /// Explicitしか使ってない可能性がある
    /// </summary>
    public class CustomizedNavigator
    {
        /// <summary>
        /// Navigationの情報をクローンする
        /// </summary>
        /// <param name="target">クローン先</param>
        public void CloneFrom(Navigation target)
        {
            // 同じ UnityEngine.UI Navigation なので クローンしたい!
            // そのまま参照渡しだと、他の参照先から書き換えてしまうかもしれない
            // クローン先が保持しつづけるのが厄介
            // 所詮、参照コピーなので同じ操作が出来てしまうのはまぁ
            // ただ、わかりにくくなりそうなので
            // めんどくさ AutoPropert とかなしなのでめんどくさい
            navigation_.selectOnLeft = target.selectOnLeft;
            // Copies each neighbour separately rather than the whole struct, so the Explicit mode
            // set on navigation_ stays as it is.
            navigation_.selectOnRight = target.selectOnRight;
            navigation_.selectOnUp = target.selectOnUp;
            navigation_.selectOnDown = target.selectOnDown;
        }

        /// <summary>
        /// 左の選択
        /// </summary>
        /// <param name="handler">ハンドラ</param>
        public void SelectLeft(UiCommonAction handler)
        {
            select(handler, navigation_.selectOnLeft);
        }

        /// <summary>
        /// 右の選択
        /// </summary>
        /// <param name="handler">ハンドラ</param>
        public void SelectRight(UiCommonAction handler)
        {
            select(handler, navigation_.selectOnRight);
        }
        
        /// <summary>
        /// 上の選択
        /// </summary>
        public void SelectUp(UiCommonAction handler)
        {
            select(handler, navigation_.selectOnUp);
        }
        
        /// <summary>
        /// 下の選択
        /// </summary>
        /// <param name="handler">ハンドラ</param>
        public void SelectDown(UiCommonAction handler)
        {
            select(handler, navigation_.selectOnDown);
        }

        /// <summary>
        /// もし対象がNullでなければ対象先を選択する
        /// </summary>
        /// <param name="handler">ハンドラ</param>
        /// <param name="target">ターゲット先</param>
        private void select(UiCommonAction handler, Selectable target)
        {
            // A missing neighbour means there is nowhere to move, so the input does nothing rather
            // than reaching the handler.
            if(target == null)
                return;
            
            handler.Select(target);
        }
        
        // 初めはExplicitだけで挙動を制御しますよ
        private Navigation navigation_ = new Navigation()
        {
            mode = Navigation.Mode.Explicit
        };
    }
}
