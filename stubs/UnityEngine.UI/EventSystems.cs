// Stand-in for uGUI's event system (UnityEngine.EventSystems: EventSystem, event data, handler interfaces, EventTrigger, input module, raycasters).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }

    public enum MoveDirection { Left = 0, Up = 1, Right = 2, Down = 3, None = 4 }

    public class BaseEventData
    {
        /// <summary>
        /// The event system passed in is dropped, while Unity keeps it on the event data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
        public MoveDirection moveDir { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
        public int depth;
        public int sortingOrder;
        public float distance;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        [NonSerialized] GameObject m_Selected;
        [NonSerialized] bool m_Selecting;
        [NonSerialized] internal int m_SelectedFrame = -1;

        /// <summary>The first enabled EventSystem.</summary>
        public static EventSystem current => s_Systems.Count > 0 ? s_Systems[0] : null;
        public GameObject currentSelectedGameObject => m_Selected;
        internal bool alreadySelecting => m_Selecting;

        protected override void OnEnable() { base.OnEnable(); s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }

        /// <summary>Sends OnDeselect to the old selected object's handlers and OnSelect to the new one's.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_Selecting)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_Selecting = true;
            try
            {
                if (selected == m_Selected) return;
                var data = new BaseEventData(this);
                Send<IDeselectHandler>(m_Selected, h => h.OnDeselect(data));
                m_Selected = selected;
                m_SelectedFrame = Time.frameCount;
                Send<ISelectHandler>(m_Selected, h => h.OnSelect(data));
            }
            finally { m_Selecting = false; }
        }

        /// <summary>Runs <paramref name="call"/> on every enabled component of <paramref name="target"/> that handles <typeparamref name="T"/>.</summary>
        internal static void Send<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            if (target == null) return;
            foreach (var h in target.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList())
            {
                try { call(h); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>The object at or above <paramref name="target"/> that has an enabled <typeparamref name="T"/> handler, or null.</summary>
        internal static GameObject GetEventHandler<T>(GameObject target) where T : IEventSystemHandler
        {
            for (var t = target == null ? null : target.transform; t != null; t = t.parent)
                if (t.GetComponents<Component>().Any(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled))) return t.gameObject;
            return null;
        }

        /// <summary>
        /// Raycasts with every enabled raycaster (GraphicRaycaster) and sorts the hits front to back: by their raycasters' sort
        /// order priority, their sorting order, the nearer, then the one drawn later.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var r in BaseRaycaster.s_All.ToArray())
                if (r.IsActive()) r.Raycast(eventData, raycastResults);
            // Unity's comparer also weighs the event camera's depth, render order priority and
            // sorting layer, and for hits from the same root raycaster it puts depth ahead of
            // distance; this stub does neither.
            raycastResults.Sort((a, b) => a.module.sortOrderPriority != b.module.sortOrderPriority ? b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority)
                : b.sortingOrder != a.sortingOrder ? b.sortingOrder.CompareTo(a.sortingOrder) : a.distance != b.distance ? a.distance.CompareTo(b.distance) : b.depth.CompareTo(a.depth));
        }

        /// <summary>Each frame the first enabled input module on this GameObject processes input.</summary>
        protected virtual void Update()
        {
            if (current != this) return;
            // Unity also calls UpdateModule on every module and picks the first that is active and
            // returns true from ShouldActivateModule; this stub only calls Process on the first
            // active one.
            GetComponents<BaseInputModule>().FirstOrDefault(m => m.IsActive())?.Process();
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem => GetComponent<EventSystem>();
        public abstract void Process();
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> s_All = new List<BaseRaycaster>();
        /// <summary>Ranks its hits among other raycasters' (higher first).</summary>
        public virtual int sortOrderPriority => int.MinValue;
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        protected override void OnEnable() { base.OnEnable(); s_All.Add(this); }
        protected override void OnDisable() { s_All.Remove(this); base.OnDisable(); }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14, Submit = 15, Cancel = 16
    }

    /// <summary>Runs its entries' callbacks for the events this stand-in delivers (select, deselect, submit).</summary>
    public class EventTrigger : MonoBehaviour, ISelectHandler, IDeselectHandler, ISubmitHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates;
        public List<Entry> triggers { get => m_Delegates ??= new List<Entry>(); set => m_Delegates = value; }

        void Run(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var e in triggers.ToArray()) if (e.eventID == id) e.callback?.Invoke(eventData);
        }
        public virtual void OnSelect(BaseEventData eventData) => Run(EventTriggerType.Select, eventData);
        public virtual void OnDeselect(BaseEventData eventData) => Run(EventTriggerType.Deselect, eventData);
        public virtual void OnSubmit(BaseEventData eventData) => Run(EventTriggerType.Submit, eventData);
    }
}
