/*
 * A debug panel with a description and a text field. SetUp stores a callback and a label, Open and
 * Close move the panel on or off screen, and Invoke passes the typed text to the callback and then
 * closes.
 */
using System;
using TMPro;
using UnityEngine;

namespace RenriRia.Debug
{
    public class InputArgumentField : MonoBehaviour
    {
        [SerializeField, Header("説明")]
        private TextMeshProUGUI text_;
        [SerializeField, Header("入力フィールド")]
        private TMP_InputField inputField_;
        private Action<string> action_;
        readonly Vector2 minSize = new Vector2(300, 200);
        private RectTransform rect_;
        void Awake()
        {
            rect_ = GetComponent<RectTransform>();
        }
        void Update()
        {
             // Width follows the description's preferred width, never below 300, and height stays
             // 200.
             rect_.sizeDelta = (text_.preferredWidth > minSize.x) ? new Vector2(text_.preferredWidth , minSize.y) : minSize;
        }
        public void SetUp(Action<string> action, string text)
        {
            text_.text = text;
            action_ = action;
        }
        public void Invoke()
        {
            // action_ is null until SetUp runs, so Invoke must follow SetUp.
            action_.Invoke(inputField_.text);
            Close();
        }
        public void Open()
        {
            rect_.anchoredPosition = new Vector2(20, -500);
        }
        public void Close()
        {
            // Close clears only the description; the input field keeps its text.
            text_.text = string.Empty;
            rect_.anchoredPosition = new Vector2(-1200, -500);
        }
    }

}
