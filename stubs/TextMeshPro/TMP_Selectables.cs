// Stand-in for TextMeshPro's input field and dropdown (TMPro: TMP_InputField, TMP_Dropdown).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>The host types by setting text.</summary>
    public class TMP_InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    /// <summary>The host picks an option by setting value.</summary>
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            public string text { get => m_Text; set => m_Text = value; }
        }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        public List<OptionData> options { get => m_Options; set => m_Options = value; }
        public int value { get => m_Value; set => m_Value = m_Options.Count == 0 ? m_Value : Mathf.Clamp(value, 0, m_Options.Count - 1); }
        public void AddOptions(List<OptionData> options) => m_Options.AddRange(options);
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; }
    }
}
