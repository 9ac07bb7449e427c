/*
 * Renders one before/after comparison row and colours the result. Set accepts any IDiffInfo: a
 * plain DiffInfo supplies its own colour, while a NumberDiffInfo has its colour chosen from its
 * two values, using the serialized up and down colours.
 */
using BrowserUi.CommonComponent;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.Modals.DiffInfoModal
{
    public class DiffInfoView : BrowserUiPool<DiffInfoView>
    {
        [SerializeField][Label("差分の項目説明")] private TextMeshProUGUI desc_;
        [SerializeField][Label("変更前")] private TextMeshProUGUI before_;
        [SerializeField][Label("変更後")] private TextMeshProUGUI after_;
        [SerializeField][Label("変化アイコン")] private Image changeIcon_;
        [SerializeField][Label("値アップの色")] private Color valueUpColor_;
        [SerializeField][Label("値減少の色")] private Color valueDownColor_;

        public void Set(IDiffInfo info, bool isShowDesc)
        {
            desc_.text = info.Desc;
            desc_.gameObject.SetActiveEx(isShowDesc);
            before_.text = info.Before;
            after_.text = info.After;

            var color = info.DiffColor;
            
            // `info`が`NumberDiffInfo`の場合
            if (info is NumberDiffInfo numberDiffInfo)
            {
                // Numeric diffs override DiffColor. A change from 10 to 8 takes the down colour,
                // while 8 to 10 and an unchanged 5 to 5 both take the up colour, because only a
                // strict decrease counts as down.
                color = numberDiffInfo.BeforeValue > numberDiffInfo.AfterValue
                    ? valueDownColor_
                    : valueUpColor_;
            }

            // A default all-zero Color means no colour was given; the after text and the icon then
            // keep whatever colour they already had.
            if (color != default)
            {
                after_.SetColor(color);
                changeIcon_.SetColor(color);
            }
        }
        
        /// <summary>
        /// 意味のない比較なので、帰る差分を表示する項目
        /// </summary>
        public struct DiffInfo : IDiffInfo
        {
            public string Desc { get;set; }
            public string Before { get;set; }
            public string After { get;set; }
            public Color DiffColor { get; set; }
        }

        /// <summary>
        /// 数値での差分を出力するのなら、こちらを使用  
        /// </summary>
        public struct NumberDiffInfo : IDiffInfo
        {
            /// <summary>
            /// Raw values: Set compares these fields directly, and Before and After are their
            /// ToString forms.
            /// </summary>
            public float BeforeValue;
            public float AfterValue;
            
            public string Desc { get; set; }
            public string Before => BeforeValue.ToString();
            public string After => AfterValue.ToString();
            public Color DiffColor { get; set; }
        }
        
        /// <summary>
        /// 数値を比較して可視化するためのDiff情報
        /// </summary>
        public interface IDiffInfo 
        {
            string Desc { get; }
            string Before { get; }
            string After { get;  }
            Color DiffColor { get; }
        }
    }
}
