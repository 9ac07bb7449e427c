using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace BrowserUi.CommonComponent
{
    /// <summary>
    /// キャラのステータス表示で使う
    /// 説明と値のセットも表示し、さらにそれを複数表示できるコンテナ
    /// </summary>
    public class DescValuePairContainer : MonoBehaviour
    {
        /// <summary>
        /// 値取得用
        /// </summary>
        public interface IValueGetter
        {
            string GetDesc();
            string GetValue();
            Color GetColor();
        }
        
        /// <summary>
        /// 値と取得する情報
        /// </summary>
        /// <typeparam name="T">取得する情報</typeparam>
        public class Info<T> : IValueGetter
        {
            /// <summary>
            /// 説明
            /// </summary>
            public string Desc;
            /// <summary>
            /// 値
            /// </summary>
            public T Value;
            public string GetDesc() => Desc;
            
            /// <summary>
            /// Value.ToString() will throw if Value is null.
            /// </summary>
            public string GetValue() => Value.ToString();
            
            public Color GetColor() => Color;
            /// <summary>
            /// 文字色(default なら行の元の色)
            /// </summary>
            public Color Color = default;
        }
        
        /// <summary>
        /// 表示UiのPool
        /// </summary>
        [SerializeField]
        [Label("表示UiのPool")]
        private DescValuePair descValuePairPool_;

        /// <summary>
        /// 非表示
        /// </summary>
        public void Hide()
        {
            // Hides the container before releasing its rows.
            gameObject.SetActiveEx(false);
            descValuePairPool_.ReleaseAll();
        }
        
        /// <summary>
        /// 情報の表示欄の設定
        /// </summary>
        /// <param name="infoList">情報</param>
        public void SetInfo(List<IValueGetter> infoList)
        {
            descValuePairPool_.ReleaseAll();
    
            foreach (var info in infoList)
            {
                var instance = descValuePairPool_.CloneSelf();
                instance.Set(info.GetDesc(), info.GetValue());
                // A default colour means the row's own colour, the one the pool's template keeps,
                // so a reused row does not keep the colour it had before.
                if (info.GetColor() != default)
                {
                    instance.SetColor(info.GetColor());
                }
                else
                {
                    instance.SetColor(descValuePairPool_);
                }
            }
            // Shown only after all rows are filled, even when the list is empty.
            gameObject.SetActiveEx(true);
            
        }
    }
}
