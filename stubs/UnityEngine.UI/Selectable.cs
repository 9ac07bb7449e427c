// Stand-in for uGUI's selectables (UnityEngine.UI: Selectable, Navigation, Button, Toggle, Slider, Dropdown, ScrollRect).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [Flags] public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        [SerializeField] Mode m_Mode;
        [SerializeField] Selectable m_SelectOnUp, m_SelectOnDown, m_SelectOnLeft, m_SelectOnRight;
        public Mode mode { get => m_Mode; set => m_Mode = value; }
        public Selectable selectOnUp { get => m_SelectOnUp; set => m_SelectOnUp = value; }
        public Selectable selectOnDown { get => m_SelectOnDown; set => m_SelectOnDown = value; }
        public Selectable selectOnLeft { get => m_SelectOnLeft; set => m_SelectOnLeft = value; }
        public Selectable selectOnRight { get => m_SelectOnRight; set => m_SelectOnRight = value; }
    }

    /// <summary>
    /// Interactable unless it or an enclosing CanvasGroup says no; Select makes it the EventSystem's selected object (as
    /// does a left pointer press on it); a move event selects its neighbour that way (FindSelectableOn*).
    /// </summary>
    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler, IPointerDownHandler, IMoveHandler
    {
        [SerializeField] Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
        [SerializeField] bool m_Interactable = true;

        public Navigation navigation { get => m_Navigation; set => m_Navigation = value; }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        internal bool Usable => IsActive() && m_Interactable && CanvasGroup.Allows(transform, g => g.interactable);

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && Usable && m_Navigation.mode != Navigation.Mode.None) Select();
        }
        public virtual void OnMove(AxisEventData eventData)
        {
            var to = eventData.moveDir switch
            {
                MoveDirection.Up => FindSelectableOnUp(),
                MoveDirection.Down => FindSelectableOnDown(),
                MoveDirection.Left => FindSelectableOnLeft(),
                MoveDirection.Right => FindSelectableOnRight(),
                _ => null,
            };
            if (to != null && to.IsActive()) to.Select();
        }

        /// <summary>
        /// The neighbour an Explicit navigation names; with Automatic (or Horizontal/Vertical on that axis) navigation the
        /// usable selectable (navigation not None) whose centre lies furthest that way from this one's edge relative to
        /// its squared distance (dot / sqrMagnitude), as Unity picks; of equally placed ones the last made (the layer on top).
        /// </summary>
        public virtual Selectable FindSelectableOnUp() => Find(Navigation.Mode.Vertical, m_Navigation.selectOnUp, Vector3.up);
        public virtual Selectable FindSelectableOnDown() => Find(Navigation.Mode.Vertical, m_Navigation.selectOnDown, Vector3.down);
        public virtual Selectable FindSelectableOnLeft() => Find(Navigation.Mode.Horizontal, m_Navigation.selectOnLeft, Vector3.left);
        public virtual Selectable FindSelectableOnRight() => Find(Navigation.Mode.Horizontal, m_Navigation.selectOnRight, Vector3.right);

        Selectable Find(Navigation.Mode axis, Selectable explicitPick, Vector3 localDir)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return explicitPick;
            if ((m_Navigation.mode & axis) == 0) return null;
            var dir = transform.rotation * localDir;
            var rect = transform as RectTransform;
            var from = transform.TransformPoint(rect == null ? Vector3.zero : (Vector3)(rect.rect.center + rect.rect.size * (Vector2)localDir * 0.5f));
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (var sel in FindObjectsOfType<Selectable>())
            {
                if (sel == this || !sel.Usable || sel.m_Navigation.mode == Navigation.Mode.None) continue;
                var center = sel.transform is RectTransform r ? (Vector3)r.rect.center : Vector3.zero;
                var v = sel.transform.TransformPoint(center) - from;
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0) continue;
                float score = dot / v.sqrMagnitude;
                if (score >= bestScore) (bestScore, best) = (score, sel);
            }
            return best;
        }
    }

    public class Button : Selectable, ISubmitHandler, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        /// <summary>Submit (the host pressing submit while this is selected) or a left click invokes onClick if active and interactable.</summary>
        public virtual void OnSubmit(BaseEventData eventData) => Press();
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
        void Press() { if (Usable) m_OnClick.Invoke(); }
    }

    public class Toggle : Selectable, ISubmitHandler, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn { get => m_IsOn; set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
        public virtual void OnSubmit(BaseEventData eventData) => Flip();
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Flip(); }
        void Flip() { if (Usable) isOn = !isOn; }
    }

    /// <summary>Left and right (a move) step its value by a tenth of its range; a left pointer press sets it from where the pointer is across its rect (left: min).</summary>
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        /// <summary>Setting it clamps the value again (and may raise onValueChanged), as in Unity.</summary>
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue == value) return; m_MaxValue = value; this.value = m_Value; } }
        /// <summary>Clamped to min..max; raises onValueChanged when it changes.</summary>
        public virtual float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
                if (m_Value == v) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
        public override Selectable FindSelectableOnLeft() => navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnLeft();
        public override Selectable FindSelectableOnRight() => navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnRight();
        public override void OnMove(AxisEventData eventData)
        {
            var step = eventData.moveDir == MoveDirection.Right ? 1 : eventData.moveDir == MoveDirection.Left ? -1 : 0;
            if (step != 0 && Usable && (step > 0 ? FindSelectableOnRight() : FindSelectableOnLeft()) == null) value += step * (m_MaxValue - m_MinValue) * 0.1f;
            else base.OnMove(eventData);
        }
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (eventData.button != PointerEventData.InputButton.Left || !Usable || !(transform is RectTransform r)) return;
            var x = r.InverseTransformPoint(eventData.position).x;
            value = Mathf.Lerp(m_MinValue, m_MaxValue, (x - r.rect.xMin) / r.rect.width);
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            public OptionData(string text) { m_Text = text; }
            public string text { get => m_Text; set => m_Text = value; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set => m_Options = value; }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        /// <summary>Clamped to the options; raises onValueChanged when it changes (the host picks an option by setting it).</summary>
        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                m_OnValueChanged.Invoke(m_Value);
            }
        }
        public void AddOptions(List<string> options) { foreach (var o in options) m_Options.Add(new OptionData(o)); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; }
    }

    /// <summary>Holds the content and viewport; no dragging or inertia.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content, m_Viewport;
        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
    }
}
