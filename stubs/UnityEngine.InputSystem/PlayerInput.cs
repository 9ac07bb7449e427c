// Stand-in for the Input System's PlayerInput and InputSystemUIInputModule (UnityEngine.InputSystem, UnityEngine.InputSystem.UI).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public enum PlayerNotifications { SendMessages, BroadcastMessages, InvokeUnityEvents, InvokeCSharpEvents }

    public class PlayerInput : MonoBehaviour
    {
        [SerializeField] InputActionAsset m_Actions;
        [SerializeField] PlayerNotifications m_NotificationBehavior;
        [NonSerialized] InputActionMap m_CurrentActionMap;

        public InputActionAsset actions
        {
            get => m_Actions;
            set
            {
                if (m_Actions == value) return;
                m_CurrentActionMap?.Disable();
                m_CurrentActionMap = null;
                m_Actions = value;
            }
        }
        public PlayerNotifications notificationBehavior { get => m_NotificationBehavior; set => m_NotificationBehavior = value; }

        /// <summary>Setting it disables the old map and enables the new one (while this component is enabled).</summary>
        public InputActionMap currentActionMap
        {
            get => m_CurrentActionMap;
            set
            {
                m_CurrentActionMap?.Disable();
                m_CurrentActionMap = value;
                if (isActiveAndEnabled) m_CurrentActionMap?.Enable();
            }
        }
        public void SwitchCurrentActionMap(string mapNameOrId) =>
            currentActionMap = m_Actions?.FindActionMap(mapNameOrId) ?? throw new ArgumentException($"Cannot find action map '{mapNameOrId}' in actions '{m_Actions}'", nameof(mapNameOrId));

        void OnEnable() => m_CurrentActionMap?.Enable();
        void OnDisable() => m_CurrentActionMap?.Disable();
    }
}

namespace UnityEngine.InputSystem.UI
{
    /// <summary>
    /// While enabled on the EventSystem's GameObject, each frame: when the d-pad or an arrow key is pressed this frame, the
    /// selected object gets OnMove that way (a Selectable selects its neighbour, FindSelectableOn*); else when Enter,
    /// keypad Enter or the gamepad's south button is pressed this frame, it gets OnSubmit (a Button runs onClick). A press
    /// acts once: an object selected in this frame (by what that press opened) takes no move or submit from it.
    /// A left click of the pointer (the host's mouse: legacy Input's position and Mouse0) raycasts: on the press the
    /// selection is cleared unless the hit's selectable holds it, and the hit's pointer-down handler (up its hierarchy;
    /// a Selectable selects itself) gets OnPointerDown; on the release that object gets OnPointerUp, and the click
    /// handler pressed gets OnPointerClick if the release is over it too (a Button runs onClick).
    /// </summary>
    public class InputSystemUIInputModule : BaseInputModule
    {
        static readonly string[] s_Submit = { "<Keyboard>/enter", "<Keyboard>/numpadEnter", "<Gamepad>/buttonSouth" };
        static readonly (string[] Paths, MoveDirection Dir)[] s_Move =
        {
            (new[] { "<Gamepad>/dpad/up", "<Keyboard>/upArrow" }, MoveDirection.Up),
            (new[] { "<Gamepad>/dpad/down", "<Keyboard>/downArrow" }, MoveDirection.Down),
            (new[] { "<Gamepad>/dpad/left", "<Keyboard>/leftArrow" }, MoveDirection.Left),
            (new[] { "<Gamepad>/dpad/right", "<Keyboard>/rightArrow" }, MoveDirection.Right),
        };
        [NonSerialized] bool m_Down;
        [NonSerialized] GameObject m_Pressed, m_Click;

        static bool pressed(string[] paths) =>
            paths.SelectMany(InputSystem.Resolve).OfType<ButtonControl>().Any(c => c.device.enabled && c.wasPressedThisFrame);

        public override void Process()
        {
            InputSystem.Init();
            var es = eventSystem;
            if (es == null) return;
            var selected = es.currentSelectedGameObject;
            if (selected != null && es.m_SelectedFrame != Time.frameCount)
            {
                var move = s_Move.FirstOrDefault(m => pressed(m.Paths));
                if (move.Paths != null) EventSystem.Send<IMoveHandler>(selected, h => h.OnMove(new AxisEventData(es) { moveDir = move.Dir }));
                else if (pressed(s_Submit)) EventSystem.Send<ISubmitHandler>(selected, h => h.OnSubmit(new BaseEventData(es)));
            }
            if (Input.GetMouseButtonDown(0) || m_Down && Input.GetMouseButtonUp(0)) ProcessClick(es);
        }

        void ProcessClick(EventSystem es)
        {
            var data = new PointerEventData(es) { position = Input.mousePosition };
            var hits = new List<RaycastResult>();
            es.RaycastAll(data, hits);
            var over = hits.FirstOrDefault().gameObject;
            if (m_Down = Input.GetMouseButtonDown(0))
            {
                if (EventSystem.GetEventHandler<ISelectHandler>(over) != es.currentSelectedGameObject) es.SetSelectedGameObject(null);
                m_Click = EventSystem.GetEventHandler<IPointerClickHandler>(over);
                m_Pressed = EventSystem.GetEventHandler<IPointerDownHandler>(over) ?? m_Click;
                EventSystem.Send<IPointerDownHandler>(m_Pressed, h => h.OnPointerDown(data));
                return;
            }
            EventSystem.Send<IPointerUpHandler>(m_Pressed, h => h.OnPointerUp(data));
            if (m_Click != null && EventSystem.GetEventHandler<IPointerClickHandler>(over) == m_Click) EventSystem.Send<IPointerClickHandler>(m_Click, h => h.OnPointerClick(data));
            m_Pressed = m_Click = null;
        }
    }
}
