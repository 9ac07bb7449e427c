// Stand-in for DOTween's Tween, Tweener, Sequence and their enums (DG.Tweening, Demigiant DOTween).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce, INTERNAL_Zero = 36, INTERNAL_Custom = 37
    }

    /// <summary>
    /// A tween plays as soon as it is made: from the next Update phase of the engine loop it advances by Time.deltaTime
    /// (unscaledDeltaTime after SetUpdate(true)), waits its delay, captures its start value (OnStart), renders the eased
    /// value every frame (OnUpdate) and at its end calls OnComplete and, with auto-kill (default), is killed (OnKill).
    /// A tween added to a Sequence is driven by the sequence instead.
    /// </summary>
    public abstract class Tween
    {
        public object target;
        public TweenCallback onUpdate, onComplete, onKill;
        internal TweenCallback onStart;
        internal float duration, delay, elapsed, elapsedDelay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease easeType;
        internal AnimationCurve customEase;
        internal bool isIndependentUpdate, autoKill = true;
        internal bool active = true, isPlaying = true, startupDone, isComplete, delayComplete;
        internal Sequence sequenceParent;

        internal Tween(Ease ease) { easeType = ease; TweenManager.Add(this); }

        internal abstract void Startup();
        internal abstract void Render(int loop, float position);

        int LoopCount => loops < 0 && sequenceParent != null ? 1 : loops;
        internal float FullDuration => LoopCount < 0 ? float.PositiveInfinity : duration * LoopCount;

        /// <summary>Eased 0..1 progress of a loop; Yoyo plays odd loops backwards in time.</summary>
        internal float Progress(int loop, float position)
        {
            float t = duration > 0 ? position / duration : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            return EaseManager.Evaluate(easeType, customEase, t);
        }

        internal void Tick(float dt)
        {
            if (!delayComplete)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                delayComplete = true;
                dt = elapsedDelay - delay;
            }
            Goto(elapsed + dt);
        }

        /// <summary>Renders the tween at a time since its start (delay excluded, loops included).</summary>
        internal void Goto(float time)
        {
            if (!startupDone) { startupDone = true; Startup(); onStart?.Invoke(); }
            bool done = duration <= 0 || time >= FullDuration;
            int loop; float position;
            if (done) { loop = Math.Max(LoopCount, 1) - 1; position = duration; time = Math.Max(duration, 0) * (loop + 1); }
            else { loop = (int)(time / duration); position = time - loop * duration; isComplete = false; }
            elapsed = time;
            Render(loop, position);
            onUpdate?.Invoke();
            if (done && !isComplete)
            {
                isComplete = true;
                isPlaying = false;
                onComplete?.Invoke();
                if (autoKill && sequenceParent == null) DoKill();
            }
        }

        /// <summary>Called by the parent sequence with the time since the tween's place in it.</summary>
        internal void GotoNested(float time)
        {
            float local = time - delay;
            if (local < 0) { if (!startupDone || (elapsed == 0 && !isComplete)) return; local = 0; }
            else if (isComplete && local >= FullDuration) return;
            Goto(local);
        }

        internal void Complete()
        {
            if (!active || loops < 0) return;
            delayComplete = true;
            Goto(FullDuration);
        }

        internal virtual void DoKill()
        {
            if (!active) return;
            active = false;
            isPlaying = false;
            onKill?.Invoke();
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() : base(Ease.OutQuad) { }
        internal abstract void Apply(float progress);
        internal override void Render(int loop, float position)
        {
            float e = Progress(loop, position);
            Apply(loopType == LoopType.Incremental ? loop + e : e);
        }
    }

    /// <summary>A timeline of nested tweens (Append, Join, Insert, AppendInterval); its own ease is Linear by default.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<(Tween tween, float at)> m_Items = new List<(Tween, float)>();
        internal float LastAt { get; private set; }

        internal Sequence() : base(Ease.Linear) { }

        internal Sequence Add(Tween t, float at)
        {
            if (!active || t == null || !t.active) return this;
            t.sequenceParent = this;
            t.isPlaying = false;
            m_Items.Add((t, at));
            LastAt = at;
            duration = Math.Max(duration, at + t.delay + t.FullDuration);
            return this;
        }

        internal Sequence AddInterval(float interval) { duration += interval; return this; }

        internal override void Startup() { }

        internal override void Render(int loop, float position)
        {
            float time = Progress(loop, position) * duration;
            foreach (var (t, at) in m_Items.ToArray()) if (t.active) t.GotoNested(time - at);
        }

        internal override void DoKill()
        {
            if (!active) return;
            base.DoKill();
            foreach (var (t, _) in m_Items) { t.active = false; t.isPlaying = false; }
        }
    }

    static class TweenManager
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static IDisposable s_Subscription;

        internal static void Add(Tween t)
        {
            s_Tweens.Add(t);
            s_Subscription ??= EngineLoop.Subscribe(EnginePhase.Update, Update);
        }

        internal static IEnumerable<Tween> Playing() => s_Tweens.ToArray();

        static void Update()
        {
            foreach (var t in s_Tweens.ToArray())
            {
                if (!t.active || !t.isPlaying || t.sequenceParent != null) continue;
                try { t.Tick(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); }
            }
            s_Tweens.RemoveAll(t => !t.active || t.sequenceParent != null);
        }
    }
}
