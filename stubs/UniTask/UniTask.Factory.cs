// Stand-in for Cysharp UniTask's factories (UniTask.Delay, DelayFrame, Yield, WaitUntil, WhenAll, ...; PlayerLoopTiming, DelayType).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming
    {
        Initialization, LastInitialization, EarlyUpdate, LastEarlyUpdate, FixedUpdate, LastFixedUpdate,
        PreUpdate, LastPreUpdate, Update, LastUpdate, PreLateUpdate, LastPreLateUpdate,
        PostLateUpdate, LastPostLateUpdate, TimeUpdate, LastTimeUpdate,
    }

    public enum DelayType { DeltaTime, UnscaledDeltaTime, Realtime }

    public readonly partial struct UniTask
    {
        public static UniTask CompletedTask => default;
        public static UniTask<T> FromResult<T>(T value) => new UniTask<T>(value);
        public static UniTask FromCanceled(CancellationToken cancellationToken = default) => Canceled(cancellationToken);

        /// <summary>
        /// Each Last timing shares the phase of the plain one, so no order is kept between, say,
        /// Update and LastUpdate, unlike UniTask, which runs the Last timing at the end of its
        /// phase.
        /// </summary>
        internal static EnginePhase Phase(PlayerLoopTiming timing) => timing switch
        {
            PlayerLoopTiming.Initialization or PlayerLoopTiming.LastInitialization or PlayerLoopTiming.TimeUpdate or PlayerLoopTiming.LastTimeUpdate => EnginePhase.Initialization,
            PlayerLoopTiming.EarlyUpdate or PlayerLoopTiming.LastEarlyUpdate => EnginePhase.EarlyUpdate,
            PlayerLoopTiming.FixedUpdate or PlayerLoopTiming.LastFixedUpdate => EnginePhase.FixedUpdate,
            PlayerLoopTiming.PreUpdate or PlayerLoopTiming.LastPreUpdate => EnginePhase.PreUpdate,
            PlayerLoopTiming.Update or PlayerLoopTiming.LastUpdate => EnginePhase.Update,
            PlayerLoopTiming.PreLateUpdate => EnginePhase.PreLateUpdate,
            PlayerLoopTiming.LastPreLateUpdate => EnginePhase.LateUpdate,
            _ => EnginePhase.PostLateUpdate,
        };

        static UniTask Canceled(CancellationToken token)
        {
            var p = new Promise();
            p.TrySetCanceled(token);
            return new UniTask(p);
        }

        /// <summary>Runs <paramref name="done"/> each time the timing's phase runs until it returns true; the token is checked first.</summary>
        static UniTask Loop(PlayerLoopTiming timing, CancellationToken token, Func<bool> done)
        {
            if (token.IsCancellationRequested) return Canceled(token);
            var p = new Promise();
            IDisposable sub = null;
            sub = EngineLoop.Subscribe(Phase(timing), () =>
            {
                if (p.Status == UniTaskStatus.Pending)
                {
                    if (token.IsCancellationRequested) p.TrySetCanceled(token);
                    else
                    {
                        try { if (done()) p.TrySetResult(); }
                        catch (Exception e) { p.TrySetException(e); }
                    }
                }
                if (p.Status != UniTaskStatus.Pending) sub.Dispose();
            });
            return new UniTask(p);
        }

        /// <summary>Completes the next time the timing's phase runs.</summary>
        public static UniTask Yield(PlayerLoopTiming timing, CancellationToken cancellationToken = default)
        {
            if (cancellationToken.IsCancellationRequested) return Canceled(cancellationToken);
            var p = new Promise();
            EngineLoop.Post(Phase(timing), () =>
            {
                if (cancellationToken.IsCancellationRequested) p.TrySetCanceled(cancellationToken); else p.TrySetResult();
            });
            return new UniTask(p);
        }
        public static UniTask Yield() => Yield(PlayerLoopTiming.Update);
        public static UniTask Yield(CancellationToken cancellationToken) => Yield(PlayerLoopTiming.Update, cancellationToken);

        /// <summary>Completes at the timing in a later frame than the current one.</summary>
        public static UniTask NextFrame(PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            int frame = Time.frameCount;
            return Loop(timing, cancellationToken, () => Time.frameCount != frame);
        }

        public static UniTask WaitForEndOfFrame(CancellationToken cancellationToken = default) => Yield(PlayerLoopTiming.LastPostLateUpdate, cancellationToken);
        public static UniTask WaitForFixedUpdate(CancellationToken cancellationToken = default) => Yield(PlayerLoopTiming.LastFixedUpdate, cancellationToken);

        /// <summary>Counts the timing's runs after the current frame (so FixedUpdate counts fixed steps).</summary>
        public static UniTask DelayFrame(int delayFrameCount, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            int frame = Time.frameCount, count = 0;
            // A negative count acts as zero and completes at the first run of the phase, where
            // UniTask throws ArgumentOutOfRangeException.
            return Loop(delayTiming, cancellationToken, () => delayFrameCount <= 0 || Time.frameCount != frame && ++count >= delayFrameCount);
        }

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale, delayTiming, cancellationToken);
        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => Delay(delayTimeSpan, ignoreTimeScale ? DelayType.UnscaledDeltaTime : DelayType.DeltaTime, delayTiming, cancellationToken);
        public static UniTask Delay(int millisecondsDelay, DelayType delayType, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => Delay(TimeSpan.FromMilliseconds(millisecondsDelay), delayType, delayTiming, cancellationToken);

        /// <summary>Sums the loop's (scaled or unscaled) delta time from the next frame on; the wall clock is never read.</summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, DelayType delayType, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            int frame = Time.frameCount;
            double elapsed = 0, seconds = delayTimeSpan.TotalSeconds;
            return Loop(delayTiming, cancellationToken, () =>
            {
                if (Time.frameCount == frame) return seconds <= 0;
                // DelayType.Realtime takes the unscaled branch here, where UniTask times it with a
                // stopwatch.
                elapsed += delayType == DelayType.DeltaTime ? Time.deltaTime : Time.unscaledDeltaTime;
                return elapsed >= seconds - 1e-6;
            });
        }

        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => Loop(timing, cancellationToken, predicate);
        public static UniTask WaitWhile(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => Loop(timing, cancellationToken, () => !predicate());

        /// <summary>Completes when every task has; faults or cancels with the first task that does.</summary>
        public static UniTask WhenAll(IEnumerable<UniTask> tasks)
        {
            var arr = tasks.ToArray();
            int left = arr.Length;
            if (left == 0) return CompletedTask;
            var p = new Promise();
            foreach (var t in arr)
            {
                var a = t.GetAwaiter();
                a.OnCompleted(() =>
                {
                    try { a.GetResult(); if (--left == 0) p.TrySetResult(); }
                    catch (Exception e) { p.TrySetException(e); }
                });
            }
            return new UniTask(p);
        }
        public static UniTask WhenAll(params UniTask[] tasks) => WhenAll((IEnumerable<UniTask>)tasks);

        public static UniTask<T[]> WhenAll<T>(IEnumerable<UniTask<T>> tasks)
        {
            var arr = tasks.ToArray();
            var results = new T[arr.Length];
            int left = arr.Length;
            if (left == 0) return FromResult(results);
            var p = new Promise<T[]>();
            for (int i = 0; i < arr.Length; i++)
            {
                var a = arr[i].GetAwaiter();
                int index = i;
                a.OnCompleted(() =>
                {
                    try { results[index] = a.GetResult(); if (--left == 0) p.TrySetResult(results); }
                    catch (Exception e) { p.TrySetException(e); }
                });
            }
            return new UniTask<T[]>(p);
        }

        /// <summary>Completes with the index of the first task to complete (or its fault).</summary>
        public static UniTask<int> WhenAny(params UniTask[] tasks)
        {
            var p = new Promise<int>();
            for (int i = 0; i < tasks.Length; i++)
            {
                var a = tasks[i].GetAwaiter();
                int index = i;
                a.OnCompleted(() =>
                {
                    try { a.GetResult(); p.TrySetResult(index); }
                    catch (Exception e) { p.TrySetException(e); }
                });
            }
            return new UniTask<int>(p);
        }

        /// <summary>Calls the factory when the returned task is first awaited or looked at.</summary>
        public static UniTask Defer(Func<UniTask> factory)
        {
            var p = new Promise();
            p.m_OnFirstUse = () =>
            {
                try { p.Follow(factory()); }
                catch (Exception e) { p.TrySetException(e); }
            };
            return new UniTask(p);
        }

        public static System.Action Action(Func<UniTaskVoid> asyncAction) => () => asyncAction().Forget();
    }

    internal static class Unobserved
    {
        /// <summary>As UniTask's UnobservedTaskException: a cancellation is dropped, any other exception logged.</summary>
        public static void Publish(Exception e)
        {
            if (!(e is OperationCanceledException)) Debug.LogException(e);
        }
    }
}
