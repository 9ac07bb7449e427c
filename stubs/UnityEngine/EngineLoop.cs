// Stand-in for Unity's player loop (no Unity counterpart): fixed-step frames, phases, message dispatch.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public enum EnginePhase { Initialization, EarlyUpdate, FixedUpdate, PreUpdate, Update, PreLateUpdate, LateUpdate, PostLateUpdate }

    public static class EngineLoop
    {
        public const float FrameStep = 1f / 60f;
        const int PhaseCount = 8;
        static readonly List<Sub>[] s_Subs = new List<Sub>[PhaseCount];
        static readonly List<Action>[] s_Posts = new List<Action>[PhaseCount];
        static readonly LoopSyncContext s_Sync = new LoopSyncContext();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        internal static readonly List<(Object obj, double time)> s_Destroys = new List<(Object, double)>();
        internal static int s_FixedStep;
        static bool s_Quitting;

        static EngineLoop()
        {
            for (int i = 0; i < PhaseCount; i++) { s_Subs[i] = new List<Sub>(); s_Posts[i] = new List<Action>(); }
        }

        public static SynchronizationContext SyncContext => s_Sync;
        public static EnginePhase? CurrentPhase { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static int LoopThreadId { get; private set; } = -1;

        public static IDisposable Subscribe(EnginePhase phase, Action callback)
        {
            var s = new Sub { Callback = callback, Phase = phase };
            lock (s_Subs) s_Subs[(int)phase].Add(s);
            return s;
        }

        public static void Post(EnginePhase phase, Action callback)
        {
            lock (s_Posts) s_Posts[(int)phase].Add(callback);
        }

        public static void RunFrames(int n)
        {
            SynchronizationContext.SetSynchronizationContext(s_Sync);
            LoopThreadId = Environment.CurrentManagedThreadId;
            for (int i = 0; i < n; i++) Frame();
        }

        /// <summary>Sends OnApplicationQuit to every live MonoBehaviour (once).</summary>
        public static void Quit()
        {
            if (s_Quitting) return;
            s_Quitting = true;
            foreach (var mb in s_Behaviours.ToArray())
                if (mb) Messages.Call(mb, Messages.Of(mb.GetType()).OnApplicationQuit);
        }

        static void Frame()
        {
            Time.BeginFrame(FrameStep);
            SceneManagement.SceneManager.ProcessPending();
            RunPhase(EnginePhase.Initialization);
            RunPhase(EnginePhase.EarlyUpdate);
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6 && Time.fixedDeltaTime > 0)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                s_FixedStep++;
                try
                {
                    RunPhase(EnginePhase.FixedUpdate);
                    RunStarts();
                    CallAll(m => m.FixedUpdate);
                    RunCoroutines(Coroutine.Wait.Fixed);
                }
                finally { Time.s_InFixed = false; }
            }
            RunPhase(EnginePhase.PreUpdate);
            // As in Unity, what was made before the Update phase has started by then (its continuations may use it); what
            // the phase makes starts before its first Update.
            RunStarts();
            RunPhase(EnginePhase.Update);
            RunStarts();
            CallAll(m => m.Update);
            RunInvokes();
            RunCoroutines(Coroutine.Wait.Frame);
            RunPhase(EnginePhase.PreLateUpdate);
            RunPhase(EnginePhase.LateUpdate);
            CallAll(m => m.LateUpdate);
            RunDestroys();
            RunPhase(EnginePhase.PostLateUpdate);
            RunCoroutines(Coroutine.Wait.EndOfFrame);
            RunDestroys();
            CurrentPhase = null;
        }

        static void RunPhase(EnginePhase phase)
        {
            CurrentPhase = phase;
            s_Sync.Drain();
            Action[] posts;
            lock (s_Posts)
            {
                var l = s_Posts[(int)phase];
                posts = l.ToArray();
                l.Clear();
            }
            foreach (var p in posts) Safe(p);
            Sub[] subs;
            lock (s_Subs) subs = s_Subs[(int)phase].ToArray();
            foreach (var s in subs) if (!s.Disposed) Safe(s.Callback);
        }

        internal static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        static void RunStarts()
        {
            if (s_StartQueue.Count == 0) return;
            var q = s_StartQueue.ToArray();
            s_StartQueue.Clear();
            foreach (var mb in q)
            {
                mb.m_StartQueued = false;
                if (mb.m_Started || !mb || !mb.m_EnabledCalled) continue;
                mb.m_Started = true;
                var r = Messages.Call(mb, Messages.Of(mb.GetType()).Start);
                if (r is System.Collections.IEnumerator e && mb) mb.StartCoroutine(e);
            }
        }

        static void CallAll(Func<Messages.Set, Func<object, object>> pick)
        {
            var arr = s_Behaviours.ToArray();
            foreach (var mb in arr)
            {
                if (!mb.m_Started || !mb.m_EnabledCalled || mb.m_Destroyed) continue;
                var f = pick(Messages.Of(mb.GetType()));
                if (f != null) Messages.Call(mb, f);
            }
            if (s_Behaviours.RemoveAll(m => m.m_Destroyed) > 0) { }
        }

        static void RunInvokes()
        {
            if (s_Invokes.Count == 0) return;
            foreach (var inv in s_Invokes.ToArray())
            {
                if (inv.Cancelled) continue;
                if (!inv.Owner) { inv.Cancelled = true; continue; }
                if (Time.s_Time + 1e-6 < inv.Time) continue;
                if (inv.Repeat > 0) inv.Time += inv.Repeat; else inv.Cancelled = true;
                var m = Messages.Find(inv.Owner.GetType(), inv.Method);
                if (m == null) { Debug.LogError($"Trying to Invoke method: {inv.Owner.GetType().Name}.{inv.Method} couldn't be called."); continue; }
                Messages.Call(inv.Owner, o => m.Invoke(o, null));
            }
            s_Invokes.RemoveAll(i => i.Cancelled);
        }

        static void RunCoroutines(Coroutine.Wait kind)
        {
            if (s_Coroutines.Count == 0) return;
            foreach (var co in s_Coroutines.ToArray())
                if (!co.m_Done && co.Ready(kind)) co.Step();
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void RunDestroys()
        {
            while (true)
            {
                var due = s_Destroys.FindAll(d => d.time <= Time.s_Time + 1e-6);
                if (due.Count == 0) return;
                s_Destroys.RemoveAll(d => d.time <= Time.s_Time + 1e-6);
                foreach (var d in due) Object.DestroyNow(d.obj);
            }
        }

        sealed class Sub : IDisposable
        {
            public Action Callback; public EnginePhase Phase; public bool Disposed;
            public void Dispose()
            {
                Disposed = true;
                lock (s_Subs) s_Subs[(int)Phase].Remove(this);
            }
        }

        sealed class LoopSyncContext : SynchronizationContext
        {
            readonly List<(SendOrPostCallback, object)> m_Queue = new List<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) { lock (m_Queue) m_Queue.Add((d, state)); }
            public override void Send(SendOrPostCallback d, object state)
            {
                // From another thread, Send only queues the callback and returns at once, so the
                // caller does not wait for it to run; Unity's context blocks that caller until the
                // main loop has executed the callback.
                if (Environment.CurrentManagedThreadId == LoopThreadId) d(state); else Post(d, state);
            }
            public override SynchronizationContext CreateCopy() => this;
            public void Drain()
            {
                (SendOrPostCallback, object)[] items;
                lock (m_Queue) { items = m_Queue.ToArray(); m_Queue.Clear(); }
                foreach (var (d, s) in items) Safe(() => d(s));
            }
        }
    }

    internal sealed class InvokeEntry
    {
        public MonoBehaviour Owner; public string Method; public double Time; public float Repeat; public bool Cancelled;
    }

    /// <summary>Per-type lookup of Unity message methods (Awake, Update, ...), found by reflection and cached.</summary>
    internal static class Messages
    {
        internal sealed class Set
        {
            public Func<object, object> Awake, OnEnable, OnDisable, Start, FixedUpdate, Update, LateUpdate, OnDestroy, OnApplicationQuit;
            public bool Loops => Start != null || FixedUpdate != null || Update != null || LateUpdate != null;
        }

        static readonly Dictionary<Type, Set> s_Sets = new Dictionary<Type, Set>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        public static Set Of(Type t)
        {
            if (s_Sets.TryGetValue(t, out var s)) return s;
            s = new Set
            {
                Awake = Compile(t, "Awake"), OnEnable = Compile(t, "OnEnable"), OnDisable = Compile(t, "OnDisable"),
                Start = Compile(t, "Start"), FixedUpdate = Compile(t, "FixedUpdate"), Update = Compile(t, "Update"),
                LateUpdate = Compile(t, "LateUpdate"), OnDestroy = Compile(t, "OnDestroy"), OnApplicationQuit = Compile(t, "OnApplicationQuit"),
            };
            s_Sets[t] = s;
            return s;
        }

        /// <summary>The most derived instance method of that name (any visibility, declared below MonoBehaviour), preferring no parameters.</summary>
        public static MethodInfo Find(Type t, string name)
        {
            if (s_Methods.TryGetValue((t, name), out var m)) return m;
            const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var c = t; c != null && c != typeof(MonoBehaviour) && c != typeof(Behaviour) && c != typeof(Component) && c != typeof(ScriptableObject) && c != typeof(Object) && c != typeof(object); c = c.BaseType)
            {
                foreach (var mi in c.GetMethods(f))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && (m == null || mi.GetParameters().Length < m.GetParameters().Length)) m = mi;
                if (m != null) break;
            }
            s_Methods[(t, name)] = m;
            return m;
        }

        static Func<object, object> Compile(Type t, string name)
        {
            var m = Find(t, name);
            if (m == null || m.GetParameters().Length != 0) return null;
            var p = Expression.Parameter(typeof(object));
            Expression call = Expression.Call(Expression.Convert(p, t), m);
            call = m.ReturnType == typeof(void)
                ? Expression.Block(call, Expression.Constant(null))
                : Expression.Convert(call, typeof(object));
            return Expression.Lambda<Func<object, object>>(call, p).Compile();
        }

        /// <summary>Sends a message with arguments (e.g. OnTriggerEnter(Collider)) if the type declares it; a method with no parameters is called without them.</summary>
        public static bool Send(Object target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            if (ps.Length != 0 && ps.Length != args.Length) return false;
            Call(target, o => m.Invoke(o, ps.Length == 0 ? null : args));
            return true;
        }

        /// <summary>Calls a message, logging an exception thrown by it as Unity does.</summary>
        public static object Call(Object target, Func<object, object> f)
        {
            if (f == null) return null;
            try { return f(target); }
            catch (TargetInvocationException e) when (e.InnerException != null) { Debug.LogException(e.InnerException, target); }
            catch (Exception e) { Debug.LogException(e, target); }
            return null;
        }
    }

    public static class Time
    {
        internal static double s_Time, s_FixedTime, s_Unscaled, s_Delta, s_UnscaledDelta;
        internal static bool s_InFixed;
        public static float time => (float)(s_InFixed ? s_FixedTime : s_Time);
        public static float deltaTime => s_InFixed ? fixedDeltaTime : (float)s_Delta;
        public static float unscaledTime => (float)s_Unscaled;
        public static float unscaledDeltaTime => (float)s_UnscaledDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Advances with the simulated frame step rather than the wall clock, unlike Unity, where
        /// it measures real elapsed time since startup, so a frame that takes long to compute still
        /// counts as 1/60 s here.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_Unscaled;

        internal static void BeginFrame(float step)
        {
            frameCount++;
            s_UnscaledDelta = step;
            s_Unscaled += step;
            // Every frame advances by exactly the step passed in (FrameStep, 1/60 s) times
            // timeScale, so deltaTime stays constant: at timeScale 0.5 it is always about 0.00833
            // s. In Unity, deltaTime follows the measured frame time and is capped by
            // maximumDeltaTime.
            s_Delta = step * timeScale;
            s_Time += s_Delta;
        }
    }
}
