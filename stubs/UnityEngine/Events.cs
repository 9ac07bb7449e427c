// Stand-in for Unity's UnityEvent/UnityAction (UnityEngine.Events; the editor's UnityEventTools, UnityEditor.Events), Assert (UnityEngine.Assertions) and ObjectPool (UnityEngine.Pool).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>
    /// Persistent calls (serialized, as the inspector sets them: a target object, its method and the argument; Instantiate copies
    /// them onto the copy's objects), invoked first, then the listeners added at run time (not copied).
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> m_Listeners = new List<Delegate>();
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        public void RemoveAllListeners() => m_Listeners.Clear();
        internal void Add(Delegate d) { if (d != null) m_Listeners.Add(d); }
        /// <summary>
        /// Removes only the most recently added entry equal to the delegate, so a listener added
        /// twice stays registered once; Unity's RemoveListener removes every matching listener.
        /// </summary>
        internal void Remove(Delegate d) { int i = m_Listeners.LastIndexOf(d); if (i >= 0) m_Listeners.RemoveAt(i); }
        /// <summary>Invokes the persistent calls and gives the run-time listeners to invoke next.</summary>
        internal Delegate[] Snapshot()
        {
            foreach (var call in m_PersistentCalls.ToArray()) call.Invoke();
            return m_Listeners.ToArray();
        }
    }

    /// <summary>One persistent call: the target's method of one bool parameter, with its argument.</summary>
    [Serializable]
    internal class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
        public bool m_BoolArgument;

        internal void Invoke()
        {
            // Only a public method taking one bool is found and called here; Unity's persistent
            // calls also cover methods with no argument or with an int, float, string or Object
            // argument.
            if (m_Target) m_Target.GetType().GetMethod(m_MethodName, new[] { typeof(bool) }).Invoke(m_Target, new object[] { m_BoolArgument });
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Snapshot()) a(arg0, arg1); }
    }
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> a in Snapshot()) a(arg0, arg1, arg2); }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>The editor's way to add persistent calls to an event (what the inspector's event list writes).</summary>
    public static class UnityEventTools
    {
        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument) =>
            unityEvent.m_PersistentCalls.Add(new PersistentCall { m_Target = (UnityEngine.Object)call.Target, m_MethodName = call.Method.Name, m_BoolArgument = argument });
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : userMessage + "\n" + message) { }
    }

    public static class Assert
    {
        static void Fail(string message, string user) => throw new AssertionException(message, user);
        public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition, string message = null) { if (condition) Fail("Value was True", message); }
        public static void IsNull<T>(T value, string message = null) where T : class
        {
            if (value is Object o ? o : value != null) Fail("Value was not Null", message);
        }
        public static void IsNotNull<T>(T value, string message = null) where T : class
        {
            if (value is Object o ? !o : value == null) Fail("Value was Null", message);
        }
        public static void AreEqual<T>(T expected, T actual, string message = null)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail($"Values are not equal.\nExpected: {expected} == {actual}", message);
        }
        public static void AreNotEqual<T>(T expected, T actual, string message = null)
        {
            if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail($"Values are equal.\nExpected: {expected} != {actual}", message);
        }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance = 1E-05f, string message = null)
        {
            if (Math.Abs(actual - expected) > tolerance) Fail($"Values are not close enough.\nExpected: {expected} == {actual}", message);
        }
    }
}

namespace UnityEngine.Pool
{

    public class ObjectPool<T> : IDisposable where T : class
    {
        readonly Stack<T> m_Stack;
        readonly Func<T> m_Create;
        readonly Action<T> m_OnGet, m_OnRelease, m_OnDestroy;
        readonly bool m_Check;
        readonly int m_Max;

        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null, Action<T> actionOnDestroy = null,
            bool collectionCheck = true, int defaultCapacity = 10, int maxSize = 10000)
        {
            if (createFunc == null) throw new ArgumentNullException(nameof(createFunc));
            if (maxSize <= 0) throw new ArgumentException("Max Size must be greater than 0", nameof(maxSize));
            m_Stack = new Stack<T>(defaultCapacity);
            m_Create = createFunc; m_OnGet = actionOnGet; m_OnRelease = actionOnRelease; m_OnDestroy = actionOnDestroy;
            m_Check = collectionCheck; m_Max = maxSize;
        }

        public int CountAll { get; private set; }
        public int CountInactive => m_Stack.Count;

        public T Get()
        {
            T e;
            if (m_Stack.Count == 0) { e = m_Create(); CountAll++; }
            else e = m_Stack.Pop();
            m_OnGet?.Invoke(e);
            return e;
        }
        public void Release(T element)
        {
            if (m_Check && m_Stack.Count > 0 && m_Stack.Contains(element))
                throw new InvalidOperationException("Trying to release an object that has already been released to the pool.");
            m_OnRelease?.Invoke(element);
            if (CountInactive < m_Max) m_Stack.Push(element);
            else { CountAll--; m_OnDestroy?.Invoke(element); }
        }
        public void Clear()
        {
            if (m_OnDestroy != null) foreach (var e in m_Stack) m_OnDestroy(e);
            m_Stack.Clear();
            CountAll = 0;
        }
        public void Dispose() => Clear();
    }

}
