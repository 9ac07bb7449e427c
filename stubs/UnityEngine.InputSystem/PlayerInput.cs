// Stand-in for the Input System's PlayerInput and InputSystemUIInputModule (UnityEngine.InputSystem, UnityEngine.InputSystem.UI).
using System;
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
    /// While enabled on the EventSystem's GameObject: when the d-pad or an arrow key is pressed this frame, the selection
    /// moves to the selected Selectable's neighbour that way (Selectable.FindSelectableOn*); when Enter, keypad Enter or
    /// the gamepad's south button is pressed this frame, the selected object gets OnSubmit (a Button runs onClick).
    /// </summary>
    public class InputSystemUIInputModule : BaseInputModule
    {
        static readonly string[] s_Submit = { "<Keyboard>/enter", "<Keyboard>/numpadEnter", "<Gamepad>/buttonSouth" };
        static readonly (string[] Paths, Func<UnityEngine.UI.Selectable, UnityEngine.UI.Selectable> Find)[] s_Move =
        {
            (new[] { "<Gamepad>/dpad/up", "<Keyboard>/upArrow" }, s => s.FindSelectableOnUp()),
            (new[] { "<Gamepad>/dpad/down", "<Keyboard>/downArrow" }, s => s.FindSelectableOnDown()),
            (new[] { "<Gamepad>/dpad/left", "<Keyboard>/leftArrow" }, s => s.FindSelectableOnLeft()),
            (new[] { "<Gamepad>/dpad/right", "<Keyboard>/rightArrow" }, s => s.FindSelectableOnRight()),
        };

        static bool pressed(string[] paths) =>
            paths.SelectMany(InputSystem.Resolve).OfType<ButtonControl>().Any(c => c.device.enabled && c.wasPressedThisFrame);

        public override void Process()
        {
            InputSystem.Init();
            var es = eventSystem;
            var selected = es == null ? null : es.currentSelectedGameObject;
            if (selected == null) return;
            foreach (var (paths, find) in s_Move)
            {
                if (!pressed(paths) || !selected.TryGetComponent(out UnityEngine.UI.Selectable from)) continue;
                var to = find(from);
                if (to != null && to.IsActive()) to.Select();
                return;
            }
            if (pressed(s_Submit))
                EventSystem.Send<ISubmitHandler>(selected, h => h.OnSubmit(new BaseEventData(es)));
        }
    }
}
