// Stand-in for the Input System's InputSystem class (devices, processors, input updates); the host presses binding paths with InputSystem.Press.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.XInput;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        static readonly List<InputDevice> s_Devices = new List<InputDevice>();
        static readonly Dictionary<string, Type> s_Processors = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        static readonly List<(InputControl control, object value, int frame, int frames)> s_Queue = new List<(InputControl, object, int, int)>();
        internal static readonly List<InputAction> s_EnabledActions = new List<InputAction>();
        static int s_UpdatedFrame = -1;
        static bool s_Init;

        /// <summary>Starts the input update and adds the host's devices: a Keyboard, a Mouse and an XInput gamepad ("XInputControllerWindows").</summary>
        internal static void Init()
        {
            if (s_Init) return;
            s_Init = true;
            EngineLoop.Subscribe(EnginePhase.PreUpdate, Update);
            AddDevice<Keyboard>();
            AddDevice<Mouse>();
            AddDevice<XInputController>("XInputControllerWindows");
        }

        public static IReadOnlyList<InputDevice> devices { get { Init(); return s_Devices; } }
        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        public static T AddDevice<T>(string name = null) where T : InputDevice, new()
        {
            Init();
            var d = new T();
            var n = name ?? typeof(T).Name;
            d.m_Name = n;
            for (int i = 1; s_Devices.Any(x => x.name == d.m_Name); i++) d.m_Name = n + i;
            d.Build();
            s_Devices.Add(d);
            d.MakeCurrent();
            onDeviceChange?.Invoke(d, InputDeviceChange.Added);
            return d;
        }
        public static void RemoveDevice(InputDevice device)
        {
            if (!s_Devices.Remove(device)) return;
            device.OnRemoved();
            onDeviceChange?.Invoke(device, InputDeviceChange.Removed);
        }
        public static void EnableDevice(InputDevice device) => SetEnabled(device, true);
        public static void DisableDevice(InputDevice device) => SetEnabled(device, false);
        static void SetEnabled(InputDevice device, bool on)
        {
            if (device.m_Enabled == on) return;
            device.m_Enabled = on;
            onDeviceChange?.Invoke(device, on ? InputDeviceChange.Enabled : InputDeviceChange.Disabled);
        }

        public static void RegisterProcessor<T>(string name = null) => s_Processors[name ?? typeof(T).Name] = typeof(T);
        public static Type TryGetProcessor(string name) => s_Processors.TryGetValue(name, out var t) ? t : null;

        /// <summary>
        /// Stand-in only: the host presses a control by binding path ("&lt;Keyboard&gt;/space", "&lt;Gamepad&gt;/buttonSouth", "/Keyboard/enter")
        /// for <paramref name="frames"/> frames: actuated in the next input update (this frame's, if it has not run yet; at once if it has),
        /// released <paramref name="frames"/> frames later (never if frames &lt;= 0). Every enabled action bound to it runs started/performed/canceled.
        /// </summary>
        public static void Press(string bindingPath, int frames = 1) => Queue(bindingPath, 1f, frames);
        /// <summary>Stand-in only: as Press, with a value for a stick, d-pad or pointer position (e.g. "&lt;Gamepad&gt;/leftStick").</summary>
        public static void Press(string bindingPath, Vector2 value, int frames = 1) => Queue(bindingPath, value, frames);

        static void Queue(string path, object value, int frames)
        {
            Init();
            var controls = Resolve(path).ToList();
            if (controls.Count == 0) throw new ArgumentException($"No control matches '{path}'", nameof(path));
            bool now = EngineLoop.CurrentPhase != null && s_UpdatedFrame == Time.frameCount;
            foreach (var c in controls)
            {
                if (now) Apply(c, value, Time.frameCount, frames);
                else s_Queue.Add((c, value, -1, frames));
            }
        }

        static void Update()
        {
            s_UpdatedFrame = Time.frameCount;
            var due = s_Queue.Where(q => q.frame <= Time.frameCount).ToList();
            s_Queue.RemoveAll(q => q.frame <= Time.frameCount);
            foreach (var q in due) Apply(q.control, q.value, Time.frameCount, q.frames);
            foreach (var a in s_EnabledActions.ToArray()) if (a.m_HoldTime > 0 && a.m_Phase == InputActionPhase.Started) a.Evaluate(null);
        }

        static void Apply(InputControl control, object value, int frame, int frames)
        {
            if (frames > 0) s_Queue.Add((control, value is Vector2 ? (object)Vector2.zero : 0f, frame + frames, 0));
            if (!control.device.enabled) return;
            control.SetValue(value);
            control.device.MakeCurrent();
            var changed = new HashSet<InputControl>();
            for (var c = control; c != null; c = c.m_Parent) changed.Add(c);
            AddChildren(control, changed);
            foreach (var a in s_EnabledActions.ToArray()) if (a.enabled) a.Evaluate(changed);
        }
        static void AddChildren(InputControl c, HashSet<InputControl> set) { foreach (var k in c.m_Children) { set.Add(k); AddChildren(k, set); } }

        /// <summary>Controls matching a binding path: first part "&lt;Layout&gt;", device name or "*", then child names.</summary>
        internal static IEnumerable<InputControl> Resolve(string path)
        {
            if (string.IsNullOrEmpty(path)) yield break;
            var parts = path.TrimStart('/').Split('/');
            foreach (var d in s_Devices)
            {
                if (!DeviceMatches(d, parts[0])) continue;
                InputControl c = d;
                for (int i = 1; i < parts.Length && c != null; i++) c = c.Child(parts[i]);
                if (c != null) yield return c;
            }
        }
        static bool DeviceMatches(InputDevice d, string part)
        {
            if (part == "*" || string.Equals(d.name, part, StringComparison.OrdinalIgnoreCase)) return true;
            if (part.Length < 3 || part[0] != '<' || part[part.Length - 1] != '>') return false;
            var layout = part.Substring(1, part.Length - 2);
            for (var t = d.GetType(); t != typeof(InputControl); t = t.BaseType)
                if (string.Equals(t.Name, layout, StringComparison.OrdinalIgnoreCase)) return true;
            return string.Equals(d.name, layout, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>Registered by name with InputSystem.RegisterProcessor; bindings here do not run processors.</summary>
    public abstract class InputProcessor<TValue> where TValue : struct
    {
        public abstract TValue Process(TValue value, InputControl control);
    }
}
