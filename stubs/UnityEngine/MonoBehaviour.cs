// Stand-in for Unity's MonoBehaviour, coroutines and yield instructions (UnityEngine.CoreModule).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Started, m_StartQueued;
        [NonSerialized] CancellationTokenSource m_DestroyCts;

        public static void print(object message) => Debug.Log(message);

        public CancellationToken destroyCancellationToken
        {
            get
            {
                if (m_DestroyCts == null)
                {
                    m_DestroyCts = new CancellationTokenSource();
                    // Once the behaviour is destroyed, this stub hands out a token that is already
                    // cancelled; Unity's getter throws MissingReferenceException for a destroyed
                    // behaviour instead.
                    if (m_Destroyed) m_DestroyCts.Cancel();
                }
                return m_DestroyCts.Token;
            }
        }

        internal override void OnAwakeInternal()
        {
            var set = Messages.Of(GetType());
            if (set.Loops) EngineLoop.s_Behaviours.Add(this);
            Messages.Call(this, set.Awake);
        }

        internal override void OnEnableInternal()
        {
            var set = Messages.Of(GetType());
            Messages.Call(this, set.OnEnable);
            if (!m_Started && !m_StartQueued && set.Loops && m_EnabledCalled)
            {
                m_StartQueued = true;
                EngineLoop.s_StartQueue.Add(this);
            }
        }

        internal override void OnDisableInternal()
        {
            Messages.Call(this, Messages.Of(GetType()).OnDisable);
            if (m_GameObject == null || !m_GameObject.activeInHierarchy) StopAllCoroutines();
        }

        internal override void OnDestroyInternal()
        {
            Messages.Call(this, Messages.Of(GetType()).OnDestroy);
            StopAllCoroutines();
            CancelInvoke();
            if (m_DestroyCts == null) m_DestroyCts = new CancellationTokenSource();
            try { m_DestroyCts.Cancel(); } catch (Exception e) { Debug.LogException(e, this); }
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!this || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineLoop.s_Coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in EngineLoop.s_Coroutines.ToArray())
                if (c.m_Owner == this && c.m_Root == routine) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (var c in EngineLoop.s_Coroutines.ToArray())
                if (c.m_Owner == this) c.Stop();
        }

        // ---- Invoke ----
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            EngineLoop.s_Invokes.Add(new InvokeEntry { Owner = this, Method = methodName, Time = Time.s_Time + Math.Max(0, time), Repeat = repeatRate });
        public void CancelInvoke() { foreach (var i in EngineLoop.s_Invokes) if (i.Owner == (object)this) i.Cancelled = true; }
        public void CancelInvoke(string methodName) { foreach (var i in EngineLoop.s_Invokes) if (i.Owner == (object)this && i.Method == methodName) i.Cancelled = true; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_Until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.s_Unscaled + waitTime;
                if (Time.s_Unscaled + 1e-6 < m_Until) return true;
                m_Until = -1;
                return false;
            }
        }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    /// <summary>A running coroutine: a stack of IEnumerators resumed by EngineLoop at the point its current yield waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Fixed, EndOfFrame }
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        Wait m_Kind;
        int m_Frame, m_Fixed;
        double m_Until;
        CustomYieldInstruction m_Custom;
        Coroutine m_Other;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }

        internal void Stop() => m_Done = true;

        internal bool Ready(Wait kind)
        {
            if (!m_Owner || !m_Owner.m_GameObject.activeInHierarchy) { m_Done = true; return false; }
            if (kind != m_Kind) return false;
            if (kind == Wait.Fixed) return EngineLoop.s_FixedStep > m_Fixed;
            if (kind == Wait.EndOfFrame) return true;
            if (Time.frameCount <= m_Frame) return false;
            if (m_Other != null) return m_Other.m_Done;
            if (m_Custom != null) return !m_Custom.keepWaiting;
            return Time.s_Time + 1e-6 >= m_Until;
        }

        internal void Step()
        {
            m_Custom = null;
            m_Other = null;
            m_Until = 0;
            while (!m_Done)
            {
                var e = m_Stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex, m_Owner);
                    m_Done = true;
                    return;
                }
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) m_Done = true;
                    continue;
                }
                m_Frame = Time.frameCount;
                m_Fixed = EngineLoop.s_FixedStep;
                m_Kind = Wait.Frame;
                switch (e.Current)
                {
                    case WaitForSeconds w: m_Until = Time.s_Time + w.m_Seconds; return;
                    case WaitForEndOfFrame _: m_Kind = Wait.EndOfFrame; return;
                    case WaitForFixedUpdate _: m_Kind = Wait.Fixed; return;
                    case CustomYieldInstruction c: m_Custom = c; return;
                    case Coroutine c: m_Other = c; return;
                    case IEnumerator nested: m_Stack.Push(nested); continue;
                    default: return;
                }
            }
        }
    }
}
