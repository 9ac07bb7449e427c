// Stand-in for the Input System's controls (UnityEngine.InputSystem.InputControl and UnityEngine.InputSystem.Controls).
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    /// <summary>One control of a device; its path is "/DeviceName/child/...". Values are set by InputSystem.Press.</summary>
    public abstract class InputControl
    {
        internal string m_Name;
        internal InputDevice m_Device;
        internal InputControl m_Parent;
        internal readonly List<InputControl> m_Children = new List<InputControl>();

        public string name => m_Name;
        public InputDevice device => m_Device;
        public string path => m_Parent == null ? "/" + m_Name : m_Parent.path + "/" + m_Name;
        public override string ToString() => path;

        internal abstract object ReadValueAsObject();
        /// <summary>How far the control is actuated (0 = at rest); decides presses and which control drives an action.</summary>
        internal abstract float EvaluateMagnitude();
        internal virtual void SetValue(object value) { }
        internal virtual void Build() { }
        internal T Add<T>(T child, string childName) where T : InputControl
        {
            child.m_Name = childName;
            child.m_Parent = this;
            child.m_Device = m_Device;
            m_Children.Add(child);
            child.Build();
            return child;
        }
        internal InputControl Child(string childName) => m_Children.Find(c => string.Equals(c.m_Name, childName, StringComparison.OrdinalIgnoreCase));
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct
    {
        public abstract TValue ReadValue();
        internal override object ReadValueAsObject() => ReadValue();
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class AxisControl : InputControl<float>
    {
        internal float m_Value;
        internal Func<float> m_Derived;
        public override float ReadValue() => m_Derived != null ? m_Derived() : m_Value;
        internal override float EvaluateMagnitude() => Math.Abs(ReadValue());
        internal override void SetValue(object value) => m_Value = value is Vector2 v ? v.magnitude : Convert.ToSingle(value ?? 0f);
    }

    /// <summary>Pressed at 0.5 or more; wasPressedThisFrame is true in the frame the press arrived.</summary>
    public class ButtonControl : AxisControl
    {
        internal int m_PressFrame = -1;
        public bool isPressed => ReadValue() >= 0.5f;
        public bool IsPressed() => isPressed;
        public bool wasPressedThisFrame => m_PressFrame == Time.frameCount;
        internal override void SetValue(object value)
        {
            bool was = isPressed;
            base.SetValue(value);
            if (!was && isPressed) m_PressFrame = Time.frameCount;
        }
    }

    public class KeyControl : ButtonControl { }

    public class Vector2Control : InputControl<Vector2>
    {
        internal Vector2 m_Value;
        public AxisControl x, y;
        internal override void Build()
        {
            x = Add(new AxisControl { m_Derived = () => ReadValue().x }, "x");
            y = Add(new AxisControl { m_Derived = () => ReadValue().y }, "y");
        }
        public override Vector2 ReadValue() => m_Value;
        internal override float EvaluateMagnitude() => ReadValue().magnitude;
        internal override void SetValue(object value) => m_Value = value is Vector2 v ? v : Vector2.zero;
    }

    /// <summary>A stick: setting it sets its up/down/left/right buttons.</summary>
    public class StickControl : Vector2Control
    {
        public ButtonControl up, down, left, right;
        internal override void Build()
        {
            base.Build();
            up = Add(new ButtonControl(), "up");
            down = Add(new ButtonControl(), "down");
            left = Add(new ButtonControl(), "left");
            right = Add(new ButtonControl(), "right");
        }
        internal override void SetValue(object value)
        {
            base.SetValue(value);
            var v = m_Value;
            up.SetValue(Math.Max(0, v.y)); down.SetValue(Math.Max(0, -v.y));
            left.SetValue(Math.Max(0, -v.x)); right.SetValue(Math.Max(0, v.x));
        }
    }

    /// <summary>A d-pad: its value is read from its four buttons; setting it sets them.</summary>
    public class DpadControl : StickControl
    {
        public override Vector2 ReadValue() => new Vector2(right.ReadValue() - left.ReadValue(), up.ReadValue() - down.ReadValue());
    }
}
