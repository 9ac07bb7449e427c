// Stand-in for UniRx's Observable factories and operators (EveryUpdate, IntervalFrame, TimerFrame, Interval, Merge, Where, Select, SelectMany, ...), handed on to Rx.NET on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;
using RxDisposable = System.Reactive.Disposables.Disposable;
using RxObserver = System.Reactive.Observer;

namespace UniRx
{
    public enum FrameCountType { Update, FixedUpdate, EndOfFrame }

    public static class Observable
    {
        internal static EnginePhase Phase(FrameCountType type) =>
            type == FrameCountType.FixedUpdate ? EnginePhase.FixedUpdate : type == FrameCountType.EndOfFrame ? EnginePhase.PostLateUpdate : EnginePhase.Update;

        /// <summary>Calls <paramref name="tick"/> each time the phase runs, from the next run after subscribing until disposed.</summary>
        internal static IObservable<T> OnLoop<T>(EnginePhase phase, Func<IObserver<T>, Action> tick) =>
            Rx.Create<T>(o => EngineLoop.Subscribe(phase, tick(o)));

        public static IObservable<long> EveryUpdate() => OnLoop<long>(EnginePhase.Update, o => { long n = 0; return () => o.OnNext(n++); });

        public static IObservable<long> IntervalFrame(int intervalFrameCount, FrameCountType frameCountType = FrameCountType.Update) =>
            OnLoop<long>(Phase(frameCountType), o =>
            {
                long n = 0; int frames = 0;
                return () => { if (++frames >= intervalFrameCount) { frames = 0; o.OnNext(n++); } };
            });

        /// <summary>Emits 0 once dueTimeFrameCount frames have run, then completes.</summary>
        public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update) =>
            OnLoop<long>(Phase(frameCountType), o =>
            {
                int frames = 0; bool done = false;
                return () => { if (!done && ++frames >= dueTimeFrameCount) { done = true; o.OnNext(0); o.OnCompleted(); } };
            });

        /// <summary>Periodic on the loop's scaled time (Time.deltaTime summed each Update), not the wall clock.</summary>
        public static IObservable<long> Interval(TimeSpan period) =>
            OnLoop<long>(EnginePhase.Update, o =>
            {
                long n = 0; double elapsed = 0, step = Math.Max(period.TotalSeconds, 1e-6);
                return () =>
                {
                    elapsed += Time.deltaTime;
                    while (elapsed >= step - 1e-6) { elapsed -= step; o.OnNext(n++); }
                };
            });

        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) => Rx.Merge(sources);
        public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] seconds) => Rx.Merge(System.Linq.Enumerable.Prepend(seconds, first));

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) => Rx.Select(source, selector);
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector) => Rx.SelectMany(source, selector);
        public static IObservable<T> Skip<T>(this IObservable<T> source, int count) => Rx.Skip(source, count);
        public static IObservable<TResult> OfType<T, TResult>(this IObservable<T> source) => Rx.OfType<TResult>(Rx.Select(source, v => (object)v));
        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) => Rx.Select(source, _ => Unit.Default);

        /// <summary>Collects values from the first one on and emits them as one list frameCount frames later.</summary>
        public static IObservable<IList<T>> BatchFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType) =>
            Rx.Create<IList<T>>(o =>
            {
                List<T> batch = null;
                IDisposable timer = null;
                void Flush() { timer?.Dispose(); timer = null; var b = batch; batch = null; if (b != null) o.OnNext(b); }
                var sub = source.Subscribe(RxObserver.Create<T>(v =>
                {
                    if (batch == null)
                    {
                        batch = new List<T>();
                        int n = 0;
                        timer = EngineLoop.Subscribe(Phase(frameCountType), () => { if (++n >= frameCount) Flush(); });
                    }
                    batch.Add(v);
                }, o.OnError, () => { Flush(); o.OnCompleted(); }));
                return RxDisposable.Create(() => { sub.Dispose(); timer?.Dispose(); });
            });

        /// <summary>Passes a value, then drops values until frameCount more frames have run.</summary>
        public static IObservable<T> ThrottleFirstFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update) =>
            Rx.Create<T>(o =>
            {
                bool open = true;
                int n = 0;
                var tick = EngineLoop.Subscribe(Phase(frameCountType), () => { if (!open && n++ >= frameCount) open = true; });
                var sub = source.Subscribe(RxObserver.Create<T>(v => { if (open) { open = false; n = 0; o.OnNext(v); } }, o.OnError, o.OnCompleted));
                return RxDisposable.Create(() => { sub.Dispose(); tick.Dispose(); });
            });
    }

    public static class ObserveExtensions
    {
        /// <summary>Emits the current value at once, then each frame a changed one; completes when a Unity source is destroyed.</summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector,
            FrameCountType frameCountType = FrameCountType.Update, bool fastDestroyCheck = false) where TSource : class
        {
            // fastDestroyCheck is ignored, so a destroyed source is noticed only on the phase's
            // next tick. A non-Unity source is held strongly, whereas UniRx holds it weakly and
            // completes once it has been collected.
            var unityObject = source as UnityEngine.Object;
            return Rx.Create<TProperty>(o =>
            {
                if (source == null || unityObject is not null && !unityObject) { o.OnCompleted(); return RxDisposable.Empty; }
                var comparer = EqualityComparer<TProperty>.Default;
                var last = propertySelector(source);
                o.OnNext(last);
                IDisposable tick = null;
                tick = EngineLoop.Subscribe(Observable.Phase(frameCountType), () =>
                {
                    if (unityObject is not null && !unityObject) { tick.Dispose(); o.OnCompleted(); return; }
                    TProperty v;
                    try { v = propertySelector(source); }
                    catch (Exception e) { tick.Dispose(); o.OnError(e); return; }
                    if (!comparer.Equals(v, last)) { last = v; o.OnNext(v); }
                });
                return tick;
            });
        }
    }

    public static class ObserverExtensions
    {
        public static void OnNext(this IObserver<Unit> observer) => observer.OnNext(Unit.Default);
    }
}

namespace UniRx.Triggers
{
    // Imported by src (`using UniRx.Triggers;`) with nothing from it called.
    internal static class TriggersNamespace { }
}

namespace UniRx.Toolkit
{
    // Imported by src (`using UniRx.Toolkit;`) with nothing from it called.
    internal static class ToolkitNamespace { }
}
