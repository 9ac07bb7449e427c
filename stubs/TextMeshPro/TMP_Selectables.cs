// Stand-in for TextMeshPro's input field and dropdown (TMPro: TMP_InputField, TMP_Dropdown).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>The keyboard's typed characters (Input.inputString) reach it while it is selected, a backspace erasing the last one.</summary>
    public class TMP_InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }

        /// <summary>
        /// Characters are always appended at the end, with no caret, character limit, validation or
        /// onValueChanged event, unlike TextMeshPro's field, which inserts at the caret and raises
        /// its events.
        /// </summary>
        void Update()
        {
            if (Input.inputString.Length == 0 || EventSystem.current == null || EventSystem.current.currentSelectedGameObject != gameObject) return;
            foreach (var c in Input.inputString) m_Text = c == '\b' ? m_Text.Substring(0, Math.Max(0, m_Text.Length - 1)) : m_Text + c;
        }
    }

    /// <summary>
    /// Its caption shows the chosen option. Submit or a click opens its list, a button an option (the chosen one selected,
    /// the d-pad moving between them); choosing one sets value and closes the list. The host may also set value.
    /// </summary>
    public class TMP_Dropdown : Selectable, ISubmitHandler, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            public string text { get => m_Text; set => m_Text = value; }
        }

        [SerializeField] TMP_Text m_CaptionText;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [NonSerialized] GameObject m_List;
        public TMP_Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get => m_Options; set => m_Options = value; }
        /// <summary>
        /// Setting value raises no onValueChanged event, unlike TextMeshPro's dropdown, which
        /// invokes it when the value changes.
        /// </summary>
        public int value { get => m_Value; set { m_Value = m_Options.Count == 0 ? m_Value : Mathf.Clamp(value, 0, m_Options.Count - 1); RefreshShownValue(); } }
        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
        public void RefreshShownValue() { if (m_CaptionText != null) m_CaptionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : ""; }
        public virtual void OnSubmit(BaseEventData eventData) { if (Usable) Show(); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (Usable) Show(); }

        /// <summary>
        /// Builds bare 200 by 30 buttons under the dropdown rather than cloning a template as
        /// TextMeshPro does, and adds no blocker, so a click outside the list does not close it.
        /// </summary>
        public void Show()
        {
            if (m_List != null || m_Options.Count == 0) return;
            m_List = new GameObject("Dropdown List", typeof(RectTransform));
            m_List.transform.SetParent(transform, false);
            var items = new List<Button>();
            for (int i = 0; i < m_Options.Count; i++)
            {
                var item = new GameObject("Item " + i, typeof(RectTransform), typeof(TextMeshProUGUI), typeof(Button));
                var rect = (RectTransform)item.transform;
                rect.SetParent(m_List.transform, false);
                rect.sizeDelta = new Vector2(200f, 30f);
                rect.anchoredPosition = new Vector2(0f, -30f * (i + 1));
                item.GetComponent<TextMeshProUGUI>().text = m_Options[i].text;
                int index = i;
                items.Add(item.GetComponent<Button>());
                items[i].onClick.AddListener(() => { value = index; Hide(); Select(); });
            }
            for (int i = 0; i < items.Count; i++)
                items[i].navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = i > 0 ? items[i - 1] : null, selectOnDown = i + 1 < items.Count ? items[i + 1] : null };
            items[m_Value].Select();
        }

        public void Hide()
        {
            if (m_List != null) Destroy(m_List);
            m_List = null;
        }
    }
}
