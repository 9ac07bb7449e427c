// Stand-in for the Input System's actions (InputAction, CallbackContext, InputActionMap, InputActionAsset, InputBinding, composites, hold interaction).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    /// <summary>A binding of an action: path as added, action the action's name; an override (ApplyBindingOverride) replaces the path used.</summary>
    public struct InputBinding
    {
        public string path { get; set; }
        public string action { get; set; }
        /// <summary>
        /// These four fields are internal here, so only the stub's own code can read or set them;
        /// Unity's InputBinding exposes name, overridePath, isComposite and isPartOfComposite as
        /// public properties.
        /// </summary>
        internal string name, overridePath;
        internal bool isComposite, isPartOfComposite;
        internal string effectivePath => overridePath ?? path;
    }

    public sealed class InputAction
    {
        internal string m_Name;
        internal InputActionType m_Type;
        internal float m_HoldTime;
        internal InputActionMap m_Map;
        internal readonly List<InputBinding> m_Bindings = new List<InputBinding>();
        internal InputActionPhase m_Phase = InputActionPhase.Disabled;
        internal InputControl m_Control;
        internal object m_Value;
        internal double m_StartTime;

        public InputAction(string name = null, InputActionType type = default, string binding = null, string interactions = null)
        {
            m_Name = name;
            m_Type = type;
            var hold = string.IsNullOrEmpty(interactions) ? null : interactions.Split(';').FirstOrDefault(i => i.Trim().StartsWith("hold", StringComparison.OrdinalIgnoreCase));
            if (hold != null)
            {
                int eq = hold.IndexOf("duration=", StringComparison.OrdinalIgnoreCase);
                m_HoldTime = eq < 0 ? 0.4f : float.Parse(hold.Substring(eq + 9).TrimEnd(')', ' '), CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(binding)) AddBinding(binding);
        }

        public string name => m_Name;
        public IReadOnlyList<InputBinding> bindings => m_Bindings;
        public bool enabled => m_Phase != InputActionPhase.Disabled;
        public InputActionPhase phase => m_Phase;
        public override string ToString() => m_Map == null ? m_Name : m_Map.name + "/" + m_Name;

        public event Action<CallbackContext> started, performed, canceled;

        public void Enable()
        {
            if (enabled) return;
            InputSystem.Init();
            m_Phase = InputActionPhase.Waiting;
            InputSystem.s_EnabledActions.Add(this);
        }
        public void Disable()
        {
            if (!enabled) return;
            if (m_Phase == InputActionPhase.Started || m_Phase == InputActionPhase.Performed) Fire(InputActionPhase.Canceled, m_Control, m_Value);
            m_Phase = InputActionPhase.Disabled;
            InputSystem.s_EnabledActions.Remove(this);
        }

        public void AddBinding(string path) => m_Bindings.Add(new InputBinding { path = path, action = m_Name });
        /// <summary>Composites: "2DVector" (parts Up/Down/Left/Right), "ButtonWithOneModifier" (Button, Modifier), "ButtonWithTwoModifiers" (Button, Modifier1, Modifier2).</summary>
        public CompositeSyntax AddCompositeBinding(string composite)
        {
            m_Bindings.Add(new InputBinding { path = composite, action = m_Name, isComposite = true });
            return new CompositeSyntax(this);
        }
        /// <summary>Overrides the path of every binding of the action (composite parts too; the composite keeps its kind).</summary>
        public void ApplyBindingOverride(string newPath)
        {
            for (int i = 0; i < m_Bindings.Count; i++) { var b = m_Bindings[i]; b.overridePath = newPath; m_Bindings[i] = b; }
        }

        public struct CompositeSyntax
        {
            readonly InputAction m_Action;
            internal CompositeSyntax(InputAction action) { m_Action = action; }
            public CompositeSyntax With(string name, string binding)
            {
                m_Action.m_Bindings.Add(new InputBinding { name = name, path = binding, action = m_Action.m_Name, isPartOfComposite = true });
                return this;
            }
        }

        /// <summary>What the action reports when its callbacks run: a copy taken at that moment.</summary>
        public struct CallbackContext
        {
            internal InputAction m_Action;
            internal InputControl m_Control;
            internal InputActionPhase m_Phase;
            internal object m_Value;
            internal double m_Time;

            public InputAction action => m_Action;
            public InputControl control => m_Control;
            public InputActionPhase phase => m_Phase;
            public bool started => m_Phase == InputActionPhase.Started;
            public bool performed => m_Phase == InputActionPhase.Performed;
            public bool canceled => m_Phase == InputActionPhase.Canceled;
            public double time => m_Time;
            /// <summary>The value when the callback ran: float for buttons, Vector2 for sticks and 2DVector; another type throws, as in Unity.</summary>
            public TValue ReadValue<TValue>() where TValue : struct
            {
                if (m_Value == null) return default;
                if (m_Value is TValue v) return v;
                throw new InvalidOperationException($"Cannot read value of type '{typeof(TValue).Name}' from control '{m_Control}' bound to action '{m_Action}' (value is a '{m_Value.GetType().Name}')");
            }
        }

        /// <summary>Re-reads the bound controls after <paramref name="changed"/> controls changed (null: a time step for hold) and runs the phase changes.</summary>
        internal void Evaluate(HashSet<InputControl> changed)
        {
            float mag = 0;
            object value = null;
            InputControl control = null;
            bool hit = false;
            for (int i = 0; i < m_Bindings.Count; i++)
            {
                var b = m_Bindings[i];
                if (b.isPartOfComposite) continue;
                if (b.isComposite)
                {
                    int end = i + 1;
                    while (end < m_Bindings.Count && m_Bindings[end].isPartOfComposite) end++;
                    var (m, v, c, h) = Composite(b.path, m_Bindings.Skip(i + 1).Take(end - i - 1).ToList(), changed);
                    hit |= h;
                    if (m > mag || value == null) { mag = m; value = v; control = c ?? control; }
                    continue;
                }
                foreach (var c in InputSystem.Resolve(b.effectivePath))
                {
                    if (!c.device.enabled) continue;
                    bool isHit = changed != null && changed.Contains(c);
                    hit |= isHit;
                    float m = c.EvaluateMagnitude();
                    if (m > mag || value == null || isHit && m >= mag) { mag = m; value = c.ReadValueAsObject(); control = c; }
                }
            }
            if (changed != null && !hit) return;
            if (hit && control != null) m_Control = control;
            var old = m_Value;
            m_Value = value;
            bool on = m_Type == InputActionType.Value && m_HoldTime <= 0 ? mag > 0 : mag >= 0.5f;
            if (m_HoldTime > 0)
            {
                if (m_Phase == InputActionPhase.Waiting && on) { Fire(InputActionPhase.Started, m_Control, value); }
                else if ((m_Phase == InputActionPhase.Started || m_Phase == InputActionPhase.Performed) && !on) Fire(InputActionPhase.Canceled, m_Control, value);
                else if (m_Phase == InputActionPhase.Started && Now - m_StartTime >= m_HoldTime) Fire(InputActionPhase.Performed, m_Control, value);
            }
            else if (m_Type == InputActionType.PassThrough) Fire(InputActionPhase.Performed, m_Control, value);
            else if (m_Phase == InputActionPhase.Waiting && on)
            {
                Fire(InputActionPhase.Started, m_Control, value);
                if (m_Phase == InputActionPhase.Started) Fire(InputActionPhase.Performed, m_Control, value);
                if (m_Type == InputActionType.Value && m_Phase == InputActionPhase.Performed) m_Phase = InputActionPhase.Started;
            }
            else if ((m_Phase == InputActionPhase.Started || m_Phase == InputActionPhase.Performed) && !on) Fire(InputActionPhase.Canceled, m_Control, value);
            else if (m_Type == InputActionType.Value && m_Phase == InputActionPhase.Started && !Equals(old, value))
            {
                Fire(InputActionPhase.Performed, m_Control, value);
                if (m_Phase == InputActionPhase.Performed) m_Phase = InputActionPhase.Started;
            }
        }

        static double Now => Time.realtimeSinceStartup;

        void Fire(InputActionPhase phase, InputControl control, object value)
        {
            m_Phase = phase;
            if (phase == InputActionPhase.Started) m_StartTime = Now;
            var ctx = new CallbackContext { m_Action = this, m_Control = control, m_Phase = phase, m_Value = value, m_Time = Now };
            var handler = phase == InputActionPhase.Started ? started : phase == InputActionPhase.Performed ? performed : canceled;
            if (handler != null)
                foreach (Action<CallbackContext> h in handler.GetInvocationList())
                {
                    try { h(ctx); } catch (Exception e) { Debug.LogException(e); }
                }
            if (phase == InputActionPhase.Canceled && m_Phase == InputActionPhase.Canceled) m_Phase = InputActionPhase.Waiting;
        }

        /// <summary>2DVector (Up/Down/Left/Right), ButtonWithOneModifier (Button, Modifier), ButtonWithTwoModifiers (Button, Modifier1, Modifier2).</summary>
        static (float mag, object value, InputControl control, bool hit) Composite(string kind, List<InputBinding> parts, HashSet<InputControl> changed)
        {
            bool hit = false;
            InputControl control = null;
            float Part(string name)
            {
                float best = 0;
                foreach (var p in parts)
                    if (string.Equals(p.name, name, StringComparison.OrdinalIgnoreCase))
                        foreach (var c in InputSystem.Resolve(p.effectivePath))
                        {
                            if (!c.device.enabled) continue;
                            float m = c.EvaluateMagnitude();
                            if (changed != null && changed.Contains(c)) { hit = true; control = c; }
                            if (m > best) { best = m; if (control == null) control = c; }
                        }
                return best;
            }
            if (string.Equals(kind, "2DVector", StringComparison.OrdinalIgnoreCase))
            {
                // Each part adds its own magnitude, so a part actuated to 0.3 contributes 0.3
                // before the vector is clamped to length 1. Unity's 2DVector defaults to its
                // DigitalNormalized mode, which reads each part as pressed or not pressed and then
                // normalizes.
                var v = new Vector2(Part("Right") - Part("Left"), Part("Up") - Part("Down"));
                if (v.sqrMagnitude > 1) v = v.normalized;
                return (v.magnitude, v, control, hit);
            }
            // Any kind other than 2DVector lands here and is read as a button with one or two
            // modifiers. This stub does not model Unity's other composites, such as 1DAxis.
            float button = Part("Button");
            bool mods = kind.IndexOf("Two", StringComparison.OrdinalIgnoreCase) >= 0
                ? Part("Modifier1") >= 0.5f & Part("Modifier2") >= 0.5f
                : Part("Modifier") >= 0.5f;
            float val = mods ? button : 0f;
            return (val, val, control, hit);
        }
    }

    public sealed class InputActionMap
    {
        internal string m_Name;
        internal readonly List<InputAction> m_Actions = new List<InputAction>();

        public InputActionMap(string name = null) { m_Name = name; }
        public string name => m_Name;
        public IReadOnlyList<InputAction> actions => m_Actions;
        /// <summary>The bindings of all its actions, in order.</summary>
        public IReadOnlyList<InputBinding> bindings => m_Actions.SelectMany(a => a.m_Bindings).ToList();
        public bool enabled => m_Actions.Any(a => a.enabled);
        public override string ToString() => m_Name;

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            // Only names are compared here. Unity also finds an action by its id, and this stub
            // gives actions no id.
            var a = m_Actions.FirstOrDefault(x => string.Equals(x.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
            if (a == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in '{this}'", nameof(actionNameOrId));
            return a;
        }

        /// <summary>interactions: "hold(duration=0.5)" makes a hold (started on press, performed after the duration, canceled on release); others are ignored.</summary>
        public InputAction AddAction(string name, InputActionType type = default, string binding = null, string interactions = null)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Action must have name", nameof(name));
            if (enabled) throw new InvalidOperationException($"Cannot add action '{name}' to map '{this}' while it the map is enabled");
            if (FindAction(name) != null) throw new InvalidOperationException($"Cannot add action with duplicate name '{name}' to set '{m_Name}'");
            var a = new InputAction(name, type, binding, interactions) { m_Map = this };
            m_Actions.Add(a);
            return a;
        }

        public void Enable() { foreach (var a in m_Actions) a.Enable(); }
        public void Disable() { foreach (var a in m_Actions) a.Disable(); }
    }

    public class InputActionAsset : ScriptableObject
    {
        /// <summary>
        /// Because the field is NonSerialized, the maps are neither saved with the asset nor copied
        /// by Object.Instantiate. Unity's InputActionAsset serializes its maps.
        /// </summary>
        [NonSerialized] internal readonly List<InputActionMap> m_Maps = new List<InputActionMap>();
        public IReadOnlyList<InputActionMap> actionMaps => m_Maps;

        public InputActionMap AddActionMap(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(nameof(name));
            if (FindActionMap(name) != null) throw new InvalidOperationException($"An action map called '{name}' already exists in the asset");
            var m = new InputActionMap(name);
            m_Maps.Add(m);
            return m;
        }
        public void RemoveActionMap(InputActionMap map)
        {
            if (map.enabled) throw new InvalidOperationException("Cannot remove an action map from the asset while it is enabled");
            m_Maps.Remove(map);
        }
        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            // Maps are matched by name only; Unity also accepts a map id here.
            var m = m_Maps.FirstOrDefault(x => string.Equals(x.name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (m == null && throwIfNotFound) throw new ArgumentException($"Cannot find action map '{nameOrId}' in '{this}'", nameof(nameOrId));
            return m;
        }
        /// <summary>"map/action" looks in that map; a plain name looks in every map.</summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction a = null;
            int slash = actionNameOrId.IndexOf('/');
            if (slash > 0) a = FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
            if (a == null) a = m_Maps.Select(m => m.FindAction(actionNameOrId)).FirstOrDefault(x => x != null);
            if (a == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in '{this}'", nameof(actionNameOrId));
            return a;
        }
        public void Enable() { foreach (var m in m_Maps) m.Enable(); }
        public void Disable() { foreach (var m in m_Maps) m.Disable(); }
    }
}
