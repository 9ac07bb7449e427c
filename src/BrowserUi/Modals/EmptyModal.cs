using Quabetro.Middleware;
using TMPro;
using UnityEngine;

namespace BrowserUi.Modals
{
    /// <summary>
    /// 空のModal
    /// テスト用
    /// </summary>
    public class EmptyModal : Modal
    {
        /// <summary>
        /// UIに表示するメッセージ
        /// </summary>
        [SerializeField]

        private TextMeshProUGUI title_;

        /// <summary>
        /// Uiに表示する文章
        /// </summary>
        private string testText_ = "Default";

        /// <summary>
        /// 生成時に引数で受け取ったStringをUIに表示
        /// </summary>
        /// <param name="Option">Stringを渡してください</param>
        public override void OnActivateWidget( ModalOption Option )
        {
            // A non-string param keeps the previous text, which is "Default" at first.
            if ( Option.Param is string param )
            {
                testText_ = param;
            }

            title_.text = testText_;
        }

        /// <summary>
        /// Modalの戻り値
        /// </summary>
        /// <param name="Option"></param>
        public override void OnFinishWidget( ModalOption Option )
        {
            // The result is the shown text, set when the widget finishes.
            ModalResult = testText_;
        }

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        public void Close()
        {
            Close( null );
        }
    }
}
