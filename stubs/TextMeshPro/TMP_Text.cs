// Stand-in for TextMeshPro's text components (TMPro: TMP_Text, TextMeshProUGUI, TextMeshPro, TMP_FontAsset, TextAlignmentOptions).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264, TopFlush = 272, TopGeoAligned = 288,
        Left = 513, Center = 514, Right = 516, Justified = 520, Flush = 528, CenterGeoAligned = 544,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032, BottomFlush = 1040, BottomGeoAligned = 1056,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052, BaselineJustified = 2056, BaselineFlush = 2064, BaselineGeoAligned = 2080,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100, MidlineJustified = 4104, MidlineFlush = 4112, MidlineGeoAligned = 4128,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196, CaplineJustified = 8200, CaplineFlush = 8208, CaplineGeoAligned = 8224,
        Converted = 65535
    }

    public class TMP_FontAsset : ScriptableObject
    {
        public List<TMP_FontAsset> fallbackFontAssetTable = new List<TMP_FontAsset>();
    }

    /// <summary>Keeps what is set; nothing is rendered.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        public virtual string text { get => m_text; set { if (m_text == value) return; m_text = value ?? ""; SetAllDirty(); } }
        public TMP_FontAsset font { get => m_fontAsset; set { m_fontAsset = value; SetAllDirty(); } }
        public float fontSize { get => m_fontSize; set { m_fontSize = value; SetAllDirty(); } }
        public TextAlignmentOptions alignment { get => m_textAlignment; set { m_textAlignment = value; SetAllDirty(); } }

        /// <summary>Estimated without font metrics: half an em per narrow character, one em per wide one; 1.2 em per line. Rich-text tags are skipped.</summary>
        public float preferredWidth => Measure().x;
        public float preferredHeight => Measure().y;
        /// <summary>
        /// Neither size wraps words to the rect width, as TextMeshPro does when word wrapping is
        /// on, so only a '\n' starts a new line.
        /// </summary>
        Vector2 Measure()
        {
            var lines = Regex.Replace(m_text ?? "", "<[^>]*>", "").Split('\n');
            float w = 0;
            foreach (var l in lines)
            {
                float lw = 0;
                foreach (var ch in l) lw += ch < 0x1100 ? 0.5f : 1f;
                w = Math.Max(w, lw);
            }
            return new Vector2(w * m_fontSize, lines.Length * 1.2f * m_fontSize);
        }

        public void SetText(string sourceText, bool syncTextInputBox = true) => text = sourceText;
        public void SetText(string sourceText, float arg0) => SetText(sourceText, arg0, 0, 0);
        public void SetText(string sourceText, float arg0, float arg1) => SetText(sourceText, arg0, arg1, 0);
        /// <summary>"{0}".."{2}" take the arguments; "{0:2}" gives 2 decimals, "{0:00}" pads with zeros, as in TextMeshPro.</summary>
        public void SetText(string sourceText, float arg0, float arg1, float arg2)
        {
            var args = new[] { arg0, arg1, arg2 };
            text = Regex.Replace(sourceText ?? "", @"\{([0-2])(?::([0-9.]+))?\}", m =>
            {
                float v = args[m.Groups[1].Value[0] - '0'];
                var f = m.Groups[2].Value;
                return v.ToString(f.Length == 0 ? "0.#####" : f[0] != '0' && f.IndexOf('.') < 0 ? "F" + f : f, CultureInfo.InvariantCulture);
            });
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMeshPro : TMP_Text { }
}
