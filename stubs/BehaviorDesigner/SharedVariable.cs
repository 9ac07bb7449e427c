// Stand-in for Behavior Designer's shared variables (BehaviorDesigner.Runtime: SharedVariable, SharedVariable<T>, SharedFloat/Bool/Int/String/Vector3).
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>A named value a tree shares between its tasks. A task field holding a variable with a Name is bound, when the tree
    /// starts, to the tree's variable of that name (see Behavior).</summary>
    public abstract class SharedVariable
    {
        [SerializeField] string mName;
        [SerializeField] bool mIsShared;
        [SerializeField] bool mIsGlobal;

        public string Name { get => mName; set => mName = value; }
        public bool IsShared { get => mIsShared; set => mIsShared = value; }
        public bool IsGlobal { get => mIsGlobal; set => mIsGlobal = value; }
        /// <summary>True for a shared field that names no variable ("(None)" in the editor).</summary>
        public bool IsNone => mIsShared && string.IsNullOrEmpty(mName);

        public abstract object GetValue();
        public abstract void SetValue(object value);
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        [SerializeField] protected T mValue;

        public T Value { get => mValue; set => mValue = value; }

        public override object GetValue() => mValue;

        public override void SetValue(object value)
        {
            if (value is SharedVariable v) value = v.GetValue();
            mValue = value == null ? default : value is T t ? t : (T)Convert.ChangeType(value, typeof(T));
        }

        public override string ToString() => mValue == null ? "(null)" : mValue.ToString();
    }

    [Serializable] public class SharedFloat : SharedVariable<float> { public static implicit operator SharedFloat(float value) => new SharedFloat { mValue = value }; }
    [Serializable] public class SharedBool : SharedVariable<bool> { public static implicit operator SharedBool(bool value) => new SharedBool { mValue = value }; }
    [Serializable] public class SharedInt : SharedVariable<int> { public static implicit operator SharedInt(int value) => new SharedInt { mValue = value }; }
    [Serializable] public class SharedString : SharedVariable<string> { public static implicit operator SharedString(string value) => new SharedString { mValue = value }; }
    [Serializable] public class SharedVector3 : SharedVariable<Vector3> { public static implicit operator SharedVector3(Vector3 value) => new SharedVector3 { mValue = value }; }
}
