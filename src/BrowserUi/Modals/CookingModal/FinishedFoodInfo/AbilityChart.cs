/*
 * Shows a set of ability values as coloured text labels and as two radar charts, one for current
 * values and one for changed values. SetAbility writes one label per value, turns each value into
 * a fraction of fillValue_ and animates the main chart toward those fractions, keeping them in
 * abilityRates_. SetAfterAbility rewrites the same labels with the changed values, animates the
 * second chart and compares its fractions with abilityRates_ to decide whether that chart is
 * shown. Awake must run first, since it captures the fallback label colour and zeroes both charts.
 */
using System.Collections.Generic;
using System.Linq;
using Common.MultiAttributeValue;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;

namespace BrowserUi.Modals.CookingModal.FinishedFoodInfo
{
    /// <summary>
    /// チャートを操作します。
    /// </summary>
    public class AbilityChart : MonoBehaviour
    {
        /// <summary>
        /// CanvasGroup
        /// </summary>
        [NaughtyAttributes.Label("CanvasGroup")]
        [SerializeField]
        private CanvasGroup canvasGroup_;

        /// <summary>
        /// 各能力値の説明文
        /// </summary>
        [NaughtyAttributes.Label("能力の説明文")]
        [SerializeField]
        private List<TMPro.TextMeshProUGUI> chartElements_;

        /// <summary>
        /// 能力値のチャート
        /// </summary>
        [NaughtyAttributes.Label("能力のチャート")]
        [SerializeField]
        private RadarChart abilityRadarChart_;
        
        /// <summary>
        /// 変更後のチャート
        /// </summary>
        [NaughtyAttributes.Label("変更後のチャート")]
        [SerializeField]
        private RadarChart afterChart_;

        /// <summary>
        /// 上限値
        /// </summary>
        [NaughtyAttributes.Label("満たす時の値")]
        [NaughtyAttributes.MinValue(0)]
        [SerializeField]
        private float fillValue_;
        
        /// <summary>
        /// 変更後の値と元値が違う時だけ表示
        /// </summary>
        [NaughtyAttributes.Label("変更後の値と元値が違う時だけ表示")]
        [SerializeField]
        private bool showAfterOnlyDiff_ = true;
        
        /// <summary>
        /// 値の段階によって文字色を変更するかフラグ
        /// </summary>
        [NaughtyAttributes.Label("値の段階による文字色調整")]
        [SerializeField]
        private bool useDiffValueColor_ = true;

        /// <summary>
        /// 値による文字色の情報
        /// </summary>
        [NaughtyAttributes.Label("説明文の色")]
        [SerializeField]
        [NaughtyAttributes.ShowIf(nameof(useDiffValueColor_))]
        [NaughtyAttributes.InfoBox("0番から確認する\n値に超えると色に設定する")]
        [NaughtyAttributes.AllowNesting]
        private List<ValueColorInfo> valueColorInfos_;
        
        /// <summary>
        /// 値更新の時間
        /// </summary>
        [NaughtyAttributes.Label("値更新の時間")]
        [SerializeField]
        private CommonTimeSetting timeSetting_;

        /// <summary>
        /// 説明文のデフォルトの色
        /// </summary>
        private Color defaultMsgColor_;

        /// <summary>
        /// 能力値チャートの目標の割合
        /// </summary>
        private List<float> abilityRates_ = new List<float>() { 0, 0, 0, 0, 0 };

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        private void Awake()
        {
            // The first label's scene colour becomes the fallback for every label; chartElements_
            // needs at least one entry, as First throws on an empty list.
            defaultMsgColor_ = chartElements_.First().color;

            // Both charts start at five zero values, so they show nothing until a set call
            // animates them.
            List<float> initListValue = new List<float>() { 0, 0, 0, 0, 0 };
            abilityRadarChart_.SetValues(initListValue);
            afterChart_.SetValues(initListValue);
        }

        /// <summary>
        /// 能力値を設定します。
        /// </summary>
        /// <param name="abilityInfo">能力</param>
        public void SetAbility(List<Info> abilityInfo)
        {
            // 各値の説明リストの作成
            List<KeyValuePair<string, Color>> valueMsg = getValueMsgList(abilityInfo);
            setMsg(valueMsg);

            // 各値を沿ったチャートを更新
            abilityRates_ = getValueRate(abilityInfo);
            // Forget starts the animation over timeSetting_.Value without waiting, so this method
            // returns at once; abilityRates_ is already stored for SetAfterAbility to compare
            // against.
            abilityRadarChart_.AsyncSetValues(abilityRates_, timeSetting_.Value).Forget();
        }

        /// <summary>
        /// 各能力値のメッセージと色の組み合わせを作ります。
        /// </summary>
        /// <param name="abilityInfo">メッセージと値情報が入っているリスト</param>
        /// <returns>コンテナに設定するメッセージと色の組み合わせ</returns>
        private List<KeyValuePair<string, Color>> getValueMsgList(List<Info> abilityInfo)
        {
            List<KeyValuePair<string, Color>> valueMsgs = new List<KeyValuePair<string, Color>>();

            // One pair per input entry, in input order, so the i-th Info ends up on the i-th label
            // in setMsg.
            foreach (Info info in abilityInfo)
            {
                Color color = getMsgColor(info.Value);
                valueMsgs.Add(new KeyValuePair<string, Color>(info.Msg, color));
            }
            return valueMsgs;
        }

        /// <summary>
        /// 各値の説明を設定します。
        /// </summary>
        /// <param name="valueMsg">値に沿った説明文リスト</param>
        private void setMsg(List<KeyValuePair<string, Color>> valueMsg)
        {
            // The loop runs over labels, not messages: messages beyond the label count are
            // dropped, and labels without a message are blanked and reset to the default colour,
            // so text from an earlier, longer list does not remain.
            for (int i = 0; i < chartElements_.Count; i++)
            {
                string msg = string.Empty;
                Color color = defaultMsgColor_;

                // 表示する文章が残っているなら、
                if (i < valueMsg.Count)
                {
                    msg = valueMsg[i].Key;
                    color = valueMsg[i].Value;
                }
                setMsgText(chartElements_[i], msg, color);
            }
        }

        /// <summary>
        /// テキストを設定します。
        /// </summary>
        /// <param name="target">設定するテキスト</param>
        /// <param name="msg">設定する文章</param>
        /// <param name="color">設定する文字の色</param>
        private void setMsgText(TMPro.TextMeshProUGUI target, string msg, Color color)
        {
            target.text = msg;
            target.color = color;
        }

        /// <summary>
        /// メッセージの値によって色を取得します。
        /// </summary>
        /// <param name="msgValue">メッセージの値</param>
        /// <returns>色</returns>
        private Color getMsgColor(float msgValue)
        {
            // もし色を変更しないなら、デフォルトの色を設定
            if (!useDiffValueColor_)
            {
                // With colouring off every label uses the colour captured in Awake.
                return defaultMsgColor_;
            }
            // 0番から確認する値に超えるなら、色を変更する
            foreach (ValueColorInfo info in valueColorInfos_)
            {
                // Thresholds are checked in list order and the first one the value reaches wins,
                // so larger thresholds must come first to ever apply; with 80 then 50, a value of
                // 60 skips 80 and takes the 50 colour, while a list of 50 then 80 would give 90
                // the 50 colour too.
                if (msgValue >= info.Value)
                {
                    return info.MsgColor;
                }
            }

            // 該当する値がなければ、デフォルトの色を設定
            return defaultMsgColor_;
        }
        
        /// <summary>
        /// 表示状態を切り替えます。
        /// </summary>
        /// <param name="visible">表示状態</param>
        public void SetVisible(bool visible)
        {
            // Only alpha changes; the object stays active and the charts keep their values.
            canvasGroup_.alpha = visible ? 1 : 0;
        }

        /// <summary>
        /// 変更後の能力値を表示します。
        /// </summary>
        /// <param name="afterAbilityInfo">変更後の能力</param>
        public void SetAfterAbility(List<Info> afterAbilityInfo)
        {
            // 各値の説明リストの作成
            List<KeyValuePair<string, Color>> valueMsg = getValueMsgList(afterAbilityInfo);
            // The same labels SetAbility filled are overwritten, so after this call they show the
            // changed values.
            setMsg(valueMsg);

            // 現在の値に沿ったチャートを更新
            var afterRates = getValueRate(afterAbilityInfo);
            afterChart_.AsyncSetValues(afterRates, timeSetting_.Value).Forget();
            // フラグにより変更後と現在の値が同じなら非表示にする
            bool visible = !showAfterOnlyDiff_ || !afterRates.SequenceEqual(abilityRates_);
            // The chart shows unless showAfterOnlyDiff_ is set and every fraction equals the
            // stored one; SequenceEqual also needs equal counts, so lists of different length
            // always show it. Before any SetAbility call the comparison is against the five zeros
            // of the field initializer.
            afterChart_.SetVisible(visible);
        }

        /// <summary>
        /// 変更後の能力値を非表示設定にします。
        /// </summary>
        public void HideAfterAbility()
        {
            afterChart_.SetVisible(false);
        }

        /// <summary>
        /// 値の割合情報に変換する
        /// </summary>
        /// <param name="abilityInfo">表示したい能力値情報</param>
        /// <returns>能力の割合</returns>
        private List<float> getValueRate(List<Info> abilityInfo)
        {
            List<float> rates = new List<float>();
            foreach (Info info in abilityInfo)
            {
                // With fillValue_ 200, a value of 150 gives 0.75 and 300 gives 1.5, as nothing
                // here clamps the fraction to 1.
                float rate = info.Value / fillValue_;
                rates.Add(rate);
            }
            return rates;
        }

        /// <summary>
        /// 表示情報
        /// </summary>
        public struct Info
        {
            /// <summary>
            /// メッセージ
            /// </summary>
            public string Msg;
            /// <summary>
            /// 値
            /// </summary>
            public float Value;
        }
        
        /// <summary>
        /// 値に応じた文章情報
        /// </summary>
        [System.Serializable]
        private struct ValueColorInfo
        {
            /// <summary>
            /// 値
            /// </summary>
            [SerializeField, Label("値"), NaughtyAttributes.AllowNesting]
            public float Value;

            /// <summary>
            /// 文字色
            /// </summary>
            [SerializeField, Label("値に超える色"), NaughtyAttributes.AllowNesting]
            public Color MsgColor;
        }
    }
}
