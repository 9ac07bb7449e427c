/*
 * Shows how a value changes, for example the forecast after a strengthening. The before value is
 * always shown; when the value differs, an arrow and an after value colored by direction are shown
 * too. Set writes the title and then calls CheckValue, which compares the two floats. A rise or
 * fall sends both values and the up or down color to setValue, while equal values show only the
 * before value. Each path ends by switching on the whole group, which Hide switches off again.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BrowserUi.CommonComponent
{
    /// <summary>
    /// 値の変更を表示するスクリプト
    /// 主に強化の予想値の表示に用いる
    /// </summary>
    public class ValueDiffChecker : MonoBehaviour
    {
        /// <summary>
        /// Group
        /// </summary>
        [SerializeField]
        [Label("Group")]
        [AllowNesting]
        private GameObject diffContentGroup_;
        /// <summary>
        /// Titleの文字
        /// </summary>
        [SerializeField]
        [Label("Titleの文字")]
        [AllowNesting]
        private TextMeshProUGUI titleText_;
        /// <summary>
        /// 変更前の値の文字
        /// </summary>
        [SerializeField]
        [Label("変更前の値の文字")]
        [AllowNesting]
        private TextMeshProUGUI beforeValueText_;
        /// <summary>
        /// 矢印
        /// </summary>
        [SerializeField]
        [Label("矢印")]
        [AllowNesting]
        private Image arrow_;
        /// <summary>
        /// 変更後の値の文字
        /// </summary>
        [SerializeField]
        [Label("変更後の値の文字")]
        [AllowNesting]
        private TextMeshProUGUI afterValueText_;
        /// <summary>
        /// 値上昇の色
        /// </summary>
        [SerializeField]
        [Label("値上昇の色")]
        [AllowNesting]
        private Color valueUpColor_;
        /// <summary>
        /// 値減少の色
        /// </summary>
        [SerializeField]
        [Label("値減少の色")]
        [AllowNesting]
        private Color valueDownColor_;
        
        /// <summary>
        /// 非表示にする
        /// </summary>
        public void Hide()
        {
            // Hides the whole group; the inner texts and arrow keep their last state until
            // CheckValue runs again.
            diffContentGroup_.SetActiveEx(false);
        }
        
        /// <summary>
        /// 値の変化を確認する
        /// </summary>
        /// <param name="beforeValue">変更前の値</param>
        /// <param name="afterValue">変更後の値</param>
        /// <param name="titleText">タイトルの文字</param>
        public void Set(float beforeValue, float afterValue, string titleText = "")
        {
            // titleText defaults to empty, so Set without a title clears the earlier one.
            SetTitle(titleText);
            CheckValue(beforeValue, afterValue);
        }

        /// <summary>
        /// タイトルを設定する
        /// </summary>
        /// <param name="titleText">タイトルの文字</param>
        public void SetTitle(string titleText)
        {
            titleText_.text = titleText;
        }

        /// <summary>
        /// 値の変化を確認する
        /// </summary>
        /// <param name="beforeValue">変更前の値</param>
        /// <param name="afterValue">変更後の値</param>
        public void CheckValue(float beforeValue, float afterValue)
        {
            // Floats are compared exactly, so 0.5 and 0.50001 count as a rise.
            if (afterValue > beforeValue)
            {
                valueUp(beforeValue, afterValue);
            }
            else if (afterValue < beforeValue)
            {
                valueDown(beforeValue, afterValue);
            }
            else
            {
                // Equal values hide the arrow and the after text, which an earlier rise or fall
                // may have left visible.
                valueNotChange(beforeValue);
            }
            // Reached on every branch, so a group hidden by Hide appears again on the next
            // CheckValue.
            diffContentGroup_.SetActiveEx(true);
        }
        
        /// <summary>
        /// 値が上昇時の処理
        /// </summary>
        /// <param name="beforeValue">変更前の値</param>
        /// <param name="afterValue">変更後の値</param>
        private void valueUp(float beforeValue, float afterValue)
        {
            // The before text keeps its existing color; only the after text takes valueUpColor_.
            setValue(beforeValue, afterValue, valueUpColor_);
            arrow_.gameObject.SetActiveEx(true);
        }

        /// <summary>
        /// 値が減少変更時の処理
        /// </summary>
        /// <param name="beforeValue">変更前の値</param>
        /// <param name="afterValue">変更後の値</param>
        private void valueDown(float beforeValue, float afterValue)
        {
            // The before text keeps its existing color; only the after text takes valueDownColor_.
            setValue(beforeValue, afterValue, valueDownColor_);
            arrow_.gameObject.SetActiveEx(true);
        }

        /// <summary>
        /// 値が変化がない
        /// </summary>
        /// <param name="value">値</param>
        private void valueNotChange(float value)
        {
            // The before text is shown in its existing color, with no arrow.
            setTextValue(beforeValueText_, value);
            arrow_.gameObject.SetActiveEx(false);
            afterValueText_.gameObject.SetActiveEx(false);
        }

        /// <summary>
        /// 値の変更を表示用Textに設定する
        /// </summary>
        /// <param name="beforeValue">変更前の値</param>
        /// <param name="afterValue">変更後の値</param>
        /// <param name="color">文字色</param>
        private void setValue(float beforeValue, float afterValue, Color color)
        {
            // setValue also makes both texts active, because setTextValue activates its target.
            setTextValue(beforeValueText_, beforeValue);
            setTextValue(afterValueText_, afterValue, color);
        }
        
        /// <summary>
        /// 表示用Textに値を設定する
        /// </summary>
        /// <param name="target">値を設定する対象</param>
        /// <param name="value">値</param>
        private void setTextValue(TextMeshProUGUI target, float value)
        {
            // Uses float's default ToString, so 12.5 shows as "12.5" and 3 as "3", with no fixed
            // decimal places.
            target.text = value.ToString();
            target.gameObject.SetActiveEx(true);
        }

        /// <summary>
        /// 表示Textに値を設定する(色指定バージョン)
        /// </summary>
        /// <param name="target">値を設定する対象</param>
        /// <param name="value">値</param>
        /// <param name="color">色</param>
        private void setTextValue(TextMeshProUGUI target, float value, Color color)
        {
            // The color is set before the text and the activation, which go through the plain
            // overload.
            target.SetColor(color);
            setTextValue(target, value);
        }
    }
}
