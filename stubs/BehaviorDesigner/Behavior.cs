// Stand-in for Behavior Designer's Behavior, BehaviorTree, ExternalBehavior, BehaviorSource and BehaviorManager (BehaviorDesigner.Runtime).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>A tree: its root task and its variables. A tree is built in code by giving RootTask (ParentTask.AddChild for the
    /// branches) and variables (SetVariable), usually inside an ExternalBehavior.</summary>
    [Serializable]
    public class BehaviorSource
    {
        [SerializeField] Task mRootTask;
        [SerializeField] List<SharedVariable> mVariables = new List<SharedVariable>();

        public Task RootTask { get => mRootTask; set => mRootTask = value; }
        public List<SharedVariable> Variables { get => mVariables; set => mVariables = value; }

        public SharedVariable GetVariable(string name) => mVariables.Find(v => v.Name == name);

        public void SetVariable(string name, SharedVariable item)
        {
            item.Name = name;
            item.IsShared = true;
            int i = mVariables.FindIndex(v => v.Name == name);
            if (i >= 0) mVariables[i] = item; else mVariables.Add(item);
        }

        internal List<T> FindTasks<T>() where T : Task
        {
            var all = new List<Task>();
            Walk(mRootTask, all);
            return all.OfType<T>().ToList();
        }

        internal static void Walk(Task t, List<Task> into)
        {
            if (t == null) return;
            into.Add(t);
            if (t is ParentTask p) foreach (var c in p.Children) Walk(c, into);
        }

        /// <summary>A copy for one behaviour: tasks and variables are copied as Behavior Designer deserialises them (public and
        /// [SerializeField] fields; tasks, shared variables, lists, arrays and [Serializable] objects copied; Unity objects shared).</summary>
        internal BehaviorSource Clone()
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            return new BehaviorSource
            {
                mVariables = mVariables.Select(v => (SharedVariable)Copy(v, map)).ToList(),
                mRootTask = (Task)Copy(mRootTask, map),
            };
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v is Delegate) return null;
            if (v == null || v is UnityEngine.Object || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out var done)) return done;
            var t = v.GetType();
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (var e in (IList)v) n.Add(Copy(e, map));
                return n;
            }
            if (!(v is Task || v is SharedVariable || v is BehaviorSource || t.IsDefined(typeof(SerializableAttribute), false))) return v;
            var copy = Activator.CreateInstance(t, true);
            map[v] = copy;
            foreach (var f in SerializedFields(t)) f.SetValue(copy, Copy(f.GetValue(v), map));
            return copy;
        }

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var c = type; c != null && c != typeof(object); c = c.BaseType)
                foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) &&
                        (f.IsPublic || f.IsDefined(typeof(SerializeField)) || c.Assembly == typeof(Task).Assembly))
                        list.Add(f);
            return s_Fields[type] = list.ToArray();
        }
    }

    /// <summary>A tree kept as an asset; each behaviour it is given to runs its own copy.</summary>
    public class ExternalBehavior : ScriptableObject
    {
        [SerializeField] BehaviorSource mBehaviorSource = new BehaviorSource();

        public BehaviorSource BehaviorSource { get => mBehaviorSource; set => mBehaviorSource = value; }

        public List<T> FindTasks<T>() where T : Task => mBehaviorSource.FindTasks<T>();
    }

    public class BehaviorTree : Behavior { }

    /// <summary>
    /// Runs its tree on the engine loop (Update phase, every frame) while enabled by EnableBehavior, whether or not the component is
    /// enabled. A tick: parents on the running branch whose CanReevaluate() is true get OnUpdate (Failure interrupts their child; they then
    /// end with OverrideStatus(Failure)); finished Conditional children of a Composite with an AbortType are re-checked (a changed result
    /// aborts the running branch: OnConditionalAbort then OnEnd on each aborted task, OnConditionalAbort(index) on the composite); then the
    /// tree runs from the root: a task gets OnStart once, then OnUpdate; a parent runs children while CanExecute(), picking
    /// CurrentChildIndex(), with OnChildStarted/OnChildExecuted, and ends with OverrideStatus(last child status); a Running task is resumed
    /// the next frame; a task that finishes gets OnEnd. At most 100 task executions per frame (the rest continues the next frame).
    /// When the root finishes, every task gets OnBehaviorComplete and the tree stops unless RestartWhenComplete.
    /// </summary>
    public abstract class Behavior : MonoBehaviour
    {
        /// <summary>
        /// Fixed here; the library's BehaviorManager lets this limit be set.
        /// </summary>
        const int MaxExecutionsPerTick = 100;

        [SerializeField] bool startWhenEnabled = true;
        [SerializeField] bool pauseWhenDisabled;
        [SerializeField] bool restartWhenComplete;
        [SerializeField] ExternalBehavior externalBehavior;
        [SerializeField] BehaviorSource mBehaviorSource = new BehaviorSource();

        [NonSerialized] bool m_Running, m_Paused, m_StartCalled;
        [NonSerialized] List<Task> m_Tasks;
        [NonSerialized] List<(Task task, FieldInfo field, string name)> m_Bindings = new List<(Task, FieldInfo, string)>();
        [NonSerialized] readonly List<(Conditional cond, Composite comp, TaskStatus status)> m_Watches = new List<(Conditional, Composite, TaskStatus)>();
        [NonSerialized] Dictionary<string, Dictionary<Type, Delegate>> m_Events = new Dictionary<string, Dictionary<Type, Delegate>>();
        [NonSerialized] int m_Executions;

        public bool StartWhenEnabled { get => startWhenEnabled; set => startWhenEnabled = value; }
        public bool PauseWhenDisabled { get => pauseWhenDisabled; set => pauseWhenDisabled = value; }
        public bool RestartWhenComplete { get => restartWhenComplete; set => restartWhenComplete = value; }
        public TaskStatus ExecutionStatus { get; private set; }

        /// <summary>Setting it stops the tree, replaces this behaviour's tree and variables by a copy of the external one, and starts it
        /// if StartWhenEnabled and the component is active and enabled.</summary>
        public ExternalBehavior ExternalBehavior
        {
            get => externalBehavior;
            set
            {
                DisableBehavior();
                externalBehavior = value;
                mBehaviorSource = value == null ? new BehaviorSource() : value.BehaviorSource.Clone();
                m_Bindings.Clear();
                if (startWhenEnabled && isActiveAndEnabled) EnableBehavior();
            }
        }

        public BehaviorSource GetBehaviorSource() => mBehaviorSource;

        // ---- Unity messages ----
        void Start()
        {
            m_StartCalled = true;
            if (startWhenEnabled) EnableBehavior();
        }

        void OnEnable()
        {
            if (m_Running && m_Paused) EnableBehavior();
            else if (startWhenEnabled && m_StartCalled) EnableBehavior();
        }

        void OnDisable() => DisableBehavior(pauseWhenDisabled);

        void OnDestroy() => DisableBehavior();

        // ---- Start / stop ----
        public void EnableBehavior()
        {
            if (m_Running)
            {
                if (!m_Paused) return;
                m_Paused = false;
                foreach (var t in m_Tasks) t.OnPause(false);
                return;
            }
            if (mBehaviorSource.RootTask == null) return;
            Load();
            foreach (var t in m_Tasks) t.OnAwake();
            m_Running = true;
            m_Paused = false;
            ExecutionStatus = TaskStatus.Running;
            Manager.Add(this);
        }

        public void DisableBehavior() => DisableBehavior(false);

        /// <summary>pause: the tree keeps its state (OnPause(true) on every task) and EnableBehavior resumes it; otherwise the running
        /// tasks end (OnEnd), every task gets OnBehaviorComplete and a later EnableBehavior starts over.</summary>
        public void DisableBehavior(bool pause)
        {
            if (!m_Running) return;
            if (pause)
            {
                if (m_Paused) return;
                m_Paused = true;
                foreach (var t in m_Tasks) t.OnPause(true);
                return;
            }
            var root = mBehaviorSource.RootTask;
            if (root.m_Running) { EndBelow(root, false); End(root, false); }
            Stop(TaskStatus.Inactive);
        }

        void Stop(TaskStatus status)
        {
            m_Running = m_Paused = false;
            ExecutionStatus = status;
            m_Watches.Clear();
            Manager.Remove(this);
            foreach (var t in m_Tasks) t.OnBehaviorComplete();
        }

        /// <summary>Collects the tasks (dropping Disabled ones, expanding tree references), gives them their Owner, fills unset shared
        /// fields and binds named shared fields to the tree's variables (a name the tree lacks becomes a tree variable).</summary>
        void Load()
        {
            m_Tasks = new List<Task>();
            m_Watches.Clear();
            Collect(mBehaviorSource.RootTask, null);
            m_Bindings.Clear();
            foreach (var t in m_Tasks)
                foreach (var f in BehaviorSource.SerializedFields(t.GetType()))
                {
                    if (!typeof(SharedVariable).IsAssignableFrom(f.FieldType)) continue;
                    var v = (SharedVariable)f.GetValue(t);
                    if (v == null)
                    {
                        if (!f.FieldType.IsAbstract) f.SetValue(t, Activator.CreateInstance(f.FieldType));
                        continue;
                    }
                    if (string.IsNullOrEmpty(v.Name)) continue;
                    var tv = GetVariable(v.Name);
                    if (tv == null) mBehaviorSource.SetVariable(v.Name, tv = v);
                    if (f.FieldType.IsInstanceOfType(tv)) f.SetValue(t, tv);
                    m_Bindings.Add((t, f, v.Name));
                }
        }

        void Collect(Task t, ParentTask parent)
        {
            if (t == null) return;
            t.m_Parent = parent;
            t.m_Running = false;
            t.Owner = this;
            t.GameObject = gameObject;
            t.Transform = transform;
            m_Tasks.Add(t);
            if (t is ParentTask p)
            {
                p.m_RunningChild = null;
                p.m_Interrupted = false;
                p.Children.RemoveAll(c => c == null || c.Disabled);
                foreach (var c in p.Children) Collect(c, p);
            }
            else if (t is BehaviorReference r)
            {
                if (r.m_Roots == null)
                {
                    r.m_Roots = new List<Task>();
                    foreach (var ext in r.GetExternalBehaviors() ?? new ExternalBehavior[0])
                    {
                        if (ext == null) continue;
                        var src = ext.BehaviorSource.Clone();
                        foreach (var v in src.Variables) if (GetVariable(v.Name) == null) mBehaviorSource.SetVariable(v.Name, v);
                        if (src.RootTask != null) r.m_Roots.Add(src.RootTask);
                    }
                }
                foreach (var root in r.m_Roots) Collect(root, null);
            }
        }

        // ---- Variables ----
        public SharedVariable GetVariable(string name) => mBehaviorSource.GetVariable(name);

        /// <summary>Makes item the tree's variable of that name; task fields bound to the name now hold item.</summary>
        public void SetVariable(string name, SharedVariable item)
        {
            mBehaviorSource.SetVariable(name, item);
            foreach (var b in m_Bindings)
                if (b.name == name && b.field.FieldType.IsInstanceOfType(item)) b.field.SetValue(b.task, item);
        }

        public void SetVariableValue(string name, object value)
        {
            var v = GetVariable(name);
            if (v != null) v.SetValue(value);
            else if (value is SharedVariable sv) SetVariable(name, sv);
            else Debug.LogError("Error: No variable exists with name " + name);
        }

        // ---- Tasks ----
        List<Task> Tasks()
        {
            if (m_Tasks != null) return m_Tasks;
            var all = new List<Task>();
            BehaviorSource.Walk(mBehaviorSource.RootTask, all);
            return all;
        }

        public Task FindTaskWithName(string taskName) => Tasks().Find(t => t.FriendlyName == taskName);

        public List<T> FindTasks<T>() where T : Task => Tasks().OfType<T>().ToList();

        // ---- Events ----
        public void RegisterEvent(string name, System.Action handler) => Register(name, handler);
        public void RegisterEvent<T>(string name, System.Action<T> handler) => Register(name, handler);
        public void RegisterEvent<T, U>(string name, System.Action<T, U> handler) => Register(name, handler);
        public void RegisterEvent<T, U, V>(string name, System.Action<T, U, V> handler) => Register(name, handler);
        public void UnregisterEvent(string name, System.Action handler) => Unregister(name, handler);
        public void UnregisterEvent<T>(string name, System.Action<T> handler) => Unregister(name, handler);
        public void UnregisterEvent<T, U>(string name, System.Action<T, U> handler) => Unregister(name, handler);
        public void UnregisterEvent<T, U, V>(string name, System.Action<T, U, V> handler) => Unregister(name, handler);

        /// <summary>Calls the handlers registered under name with the same argument types.</summary>
        public void SendEvent(string name) => (Handler(name, typeof(System.Action)) as System.Action)?.Invoke();
        public void SendEvent<T>(string name, T arg1) => (Handler(name, typeof(System.Action<T>)) as System.Action<T>)?.Invoke(arg1);
        public void SendEvent<T, U>(string name, T arg1, U arg2) => (Handler(name, typeof(System.Action<T, U>)) as System.Action<T, U>)?.Invoke(arg1, arg2);
        public void SendEvent<T, U, V>(string name, T arg1, U arg2, V arg3) =>
            (Handler(name, typeof(System.Action<T, U, V>)) as System.Action<T, U, V>)?.Invoke(arg1, arg2, arg3);

        void Register(string name, Delegate handler)
        {
            if (name == null || handler == null) return;
            if (!m_Events.TryGetValue(name, out var byType)) m_Events[name] = byType = new Dictionary<Type, Delegate>();
            byType.TryGetValue(handler.GetType(), out var d);
            byType[handler.GetType()] = Delegate.Combine(d, handler);
        }

        void Unregister(string name, Delegate handler)
        {
            if (name == null || handler == null || !m_Events.TryGetValue(name, out var byType)) return;
            if (byType.TryGetValue(handler.GetType(), out var d)) byType[handler.GetType()] = Delegate.Remove(d, handler);
        }

        Delegate Handler(string name, Type type) =>
            name != null && m_Events.TryGetValue(name, out var byType) && byType.TryGetValue(type, out var d) ? d : null;

        // ---- Runner ----
        void Tick()
        {
            m_Executions = 0;
            Reevaluate();
            var s = Run(mBehaviorSource.RootTask);
            if (s == TaskStatus.Running) return;
            if (!restartWhenComplete) { Stop(s); return; }
            ExecutionStatus = s;
            foreach (var t in m_Tasks) t.OnBehaviorComplete();
            foreach (var t in m_Tasks) t.OnBehaviorRestart();
            m_Watches.Clear();
        }

        void FixedTick()
        {
            for (var t = mBehaviorSource.RootTask; t != null && t.m_Running; t = RunningChild(t)) t.OnFixedUpdate();
        }

        TaskStatus Run(Task t)
        {
            m_Executions++;
            if (!t.m_Running)
            {
                t.m_Running = true;
                if (t is ParentTask parent)
                {
                    parent.m_RunningChild = null;
                    parent.m_ChildStatus = TaskStatus.Inactive;
                    parent.m_Interrupted = false;
                    if (parent is Composite composite) m_Watches.RemoveAll(w => w.comp == composite);
                }
                else if (t is BehaviorReference reference) reference.m_Index = 0;
                t.OnStart();
            }
            var s = t is ParentTask p ? RunParent(p) : t is BehaviorReference r ? RunReference(r) : t.OnUpdate();
            t.m_LastStatus = s;
            if (s == TaskStatus.Running) return s;
            End(t, false);
            if (t is Conditional cond && t.m_Parent is Composite comp && comp.AbortType != AbortType.None)
            {
                m_Watches.RemoveAll(w => w.cond == cond);
                m_Watches.Add((cond, comp, s));
            }
            return s;
        }

        TaskStatus RunParent(ParentTask p)
        {
            if (p.m_Interrupted)
            {
                p.m_Interrupted = false;
                return Final(p, TaskStatus.Failure);
            }
            var status = p.m_ChildStatus;
            if (p.m_RunningChild != null)
            {
                var s = Run(p.m_RunningChild);
                if (s == TaskStatus.Running) return s;
                p.m_RunningChild = null;
                status = ChildDone(p, s);
            }
            while (p.CanExecute())
            {
                if (m_Executions >= MaxExecutionsPerTick) return TaskStatus.Running;
                int i = p.CurrentChildIndex();
                if (i < 0 || i >= p.Children.Count) break;
                p.OnChildStarted();
                p.m_RunningIndex = i;
                var s = Run(p.Children[i]);
                if (s == TaskStatus.Running)
                {
                    // Each parent keeps only one running child, so children never run side by side
                    // here, unlike the library's parallel tasks, which run all their children at
                    // once.
                    p.m_RunningChild = p.Children[i];
                    return s;
                }
                status = ChildDone(p, s);
            }
            return Final(p, status);
        }

        static TaskStatus ChildDone(ParentTask p, TaskStatus s)
        {
            p.OnChildExecuted(s);
            if (p is Decorator) s = p.Decorate(s);
            return p.m_ChildStatus = s;
        }

        static TaskStatus Final(ParentTask p, TaskStatus s)
        {
            s = p.OverrideStatus(s);
            return s == TaskStatus.Inactive ? TaskStatus.Failure : s;
        }

        TaskStatus RunReference(BehaviorReference r)
        {
            var s = TaskStatus.Success;
            for (; r.m_Index < r.m_Roots.Count; r.m_Index++)
            {
                s = Run(r.m_Roots[r.m_Index]);
                if (s == TaskStatus.Running) return s;
                if (s == TaskStatus.Failure) break;
            }
            return s;
        }

        static Task RunningChild(Task t) =>
            t is ParentTask p ? p.m_RunningChild :
            t is BehaviorReference r && r.m_Roots != null && r.m_Index < r.m_Roots.Count && r.m_Roots[r.m_Index].m_Running ? r.m_Roots[r.m_Index] : null;

        void Reevaluate()
        {
            for (var t = mBehaviorSource.RootTask; t != null && t.m_Running; t = RunningChild(t))
                if (t is ParentTask p && p.m_RunningChild != null && p.CanReevaluate() && p.OnUpdate() == TaskStatus.Failure)
                {
                    EndBelow(p, true);
                    p.m_Interrupted = true;
                    break;
                }
            foreach (var (cond, comp, status) in m_Watches.ToArray())
            {
                ParentTask target;
                int ci = comp.Children.IndexOf(cond), index;
                if (comp.m_Running && comp.AbortType != AbortType.LowerPriority && comp.m_RunningChild != null && comp.m_RunningIndex > ci)
                {
                    target = comp;
                    index = ci;
                }
                else if (!comp.m_Running && comp.AbortType != AbortType.Self && comp.m_Parent is ParentTask pp && pp.m_Running &&
                         pp.m_RunningChild != null && pp.m_RunningIndex > (index = pp.Children.IndexOf(comp)))
                    target = pp;
                else continue;
                if (cond.OnUpdate() == status) continue;
                EndBelow(target, true);
                target.OnConditionalAbort(index);
                if (target == comp) m_Watches.RemoveAll(w => w.comp == comp && comp.Children.IndexOf(w.cond) >= ci);
                break;
            }
        }

        /// <summary>Ends the running branch below t, deepest task first (OnConditionalAbort first when aborted).</summary>
        void EndBelow(Task t, bool abort)
        {
            var path = new List<Task>();
            for (var c = RunningChild(t); c != null; c = RunningChild(c)) path.Add(c);
            if (t is ParentTask p) p.m_RunningChild = null;
            for (int i = path.Count - 1; i >= 0; i--)
            {
                if (path[i] is ParentTask pc) pc.m_RunningChild = null;
                End(path[i], abort);
            }
        }

        void End(Task t, bool abort)
        {
            t.m_Running = false;
            if (abort) t.OnConditionalAbort();
            t.OnEnd();
            if (t is ParentTask p)
                m_Watches.RemoveAll(w => w.comp == p && w.comp.AbortType == AbortType.Self || Below(w.comp, p));
        }

        static bool Below(Task t, Task ancestor)
        {
            for (var a = t.m_Parent; a != null; a = a.m_Parent) if (a == ancestor) return true;
            return false;
        }

        /// <summary>Ticks the running behaviours on the engine loop, as Behavior Designer's BehaviorManager does.</summary>
        static class Manager
        {
            static readonly List<Behavior> s_Running = new List<Behavior>();
            static IDisposable s_Update, s_Fixed;

            public static void Add(Behavior b)
            {
                if (s_Update == null)
                {
                    // Every running tree ticks every frame here; the library's BehaviorManager can
                    // also tick at a set interval or only when told to.
                    s_Update = EngineLoop.Subscribe(EnginePhase.Update, () => Each(b => b.Tick()));
                    s_Fixed = EngineLoop.Subscribe(EnginePhase.FixedUpdate, () => Each(b => b.FixedTick()));
                }
                if (!s_Running.Contains(b)) s_Running.Add(b);
            }

            public static void Remove(Behavior b) => s_Running.Remove(b);

            static void Each(System.Action<Behavior> f)
            {
                foreach (var b in s_Running.ToArray())
                {
                    if (!b) { s_Running.Remove(b); continue; }
                    if (!b.m_Running || b.m_Paused) continue;
                    try { f(b); } catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }
}
