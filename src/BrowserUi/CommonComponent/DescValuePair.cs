using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.CommonComponent
{
    /// <summary>
    /// キャラのステータス表示で使う一行分
    /// 説明と値を表示する
    /// </summary>
    public class DescValuePair : BrowserUiPool<DescValuePair>
    {
        /// <summary>
        /// 説明文
        /// </summary>
        [SerializeField]
        [Label("説明文")]
        private TextMeshProUGUI desc_;
        /// <summary>
        /// 値
        /// </summary>
        [SerializeField]
        [Label("値")]
        private TextMeshProUGUI value_;

        /// <summary>
        /// セットする
        /// </summary>
        /// <param name="desc">説明文</param>
        /// <param name="value">値</param>
        public void Set(string desc, float value)
        {
            // Uses the default ToString, which follows the current culture.
            Set(desc, value.ToString());
        }
        
        /// <summary>
        /// セットする
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="value"></param>
        public void Set(string desc, int value)
        {
            Set(desc, value.ToString());
        }

        /// <summary>
        /// セットする
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="value"></param>
        public void Set(string desc, string value)
        {
            desc_.text = desc;
            // Colour is not reset here, so a reused row keeps any colour set by an earlier
            // SetColor call.
            value_.text = value;
        }

        /// <summary>
        /// 文字色の設定
        /// </summary>
        /// <param name="color">文字色</param>
        public void SetColor(Color color)
        {
            desc_.color = color;
            value_.color = color;
        }

        /// <summary>
        /// 文字色を source と同じにする
        /// </summary>
        /// <param name="source">色の元</param>
        public void SetColor(DescValuePair source)
        {
            desc_.color = source.desc_.color;
            value_.color = source.value_.color;
        }
        
    }
}
