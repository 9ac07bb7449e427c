// Stand-in for Cysharp UniTask's extension methods (Forget, SuppressCancellationThrow, ContinueWith, ToUniTask, GetCancellationTokenOnDestroy, ...).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskExtensions
    {
        public static void Forget(this UniTask task)
        {
            var p = task.m_Promise;
            p?.OnCompleted(() => { if (p.Status == UniTaskStatus.Faulted) Unobserved.Publish(p.Error); });
        }
        public static void Forget<T>(this UniTask<T> task) => ((UniTask)task).Forget();

        public static async UniTask<bool> SuppressCancellationThrow(this UniTask task)
        {
            try { await task; return false; }
            catch (OperationCanceledException) { return true; }
        }
        public static async UniTask<(bool IsCanceled, T Result)> SuppressCancellationThrow<T>(this UniTask<T> task)
        {
            try { return (false, await task); }
            catch (OperationCanceledException) { return (true, default); }
        }

        public static async UniTask ContinueWith(this UniTask task, Action continuationFunction) { await task; continuationFunction(); }
        public static async UniTask ContinueWith(this UniTask task, Func<UniTask> continuationFunction) { await task; await continuationFunction(); }
        public static async UniTask ContinueWith<T>(this UniTask<T> task, Action<T> continuationFunction) => continuationFunction(await task);
        public static async UniTask<TR> ContinueWith<T, TR>(this UniTask<T> task, Func<T, TR> continuationFunction) => continuationFunction(await task);

        /// <summary>Cancels the returned task when the token is cancelled; the source task keeps running.</summary>
        public static UniTask AttachExternalCancellation(this UniTask task, CancellationToken cancellationToken)
        {
            if (!cancellationToken.CanBeCanceled || task.Status != UniTaskStatus.Pending) return task;
            var p = new Promise();
            var reg = cancellationToken.Register(() => p.TrySetCanceled(cancellationToken));
            p.Follow(task);
            p.OnCompleted(() => reg.Dispose());
            return new UniTask(p);
        }

        /// <summary>Result (true, default) if the task has not completed within the loop's time span; the task keeps running.</summary>
        public static async UniTask<(bool IsTimeout, T Result)> TimeoutWithoutException<T>(this UniTask<T> task, TimeSpan timeout,
            DelayType delayType = DelayType.DeltaTime, PlayerLoopTiming timeoutCheckTiming = PlayerLoopTiming.Update)
        {
            var cts = new CancellationTokenSource();
            var winner = await UniTask.WhenAny(task, UniTask.Delay(timeout, delayType, timeoutCheckTiming, cts.Token).SuppressCancellationThrow());
            cts.Cancel();
            return winner == 0 ? (false, await task) : (true, default);
        }

        /// <summary>The first value (useFirstValue) or the last value at completion of the sequence.</summary>
        public static UniTask<T> ToUniTask<T>(this IObservable<T> source, bool useFirstValue = false, CancellationToken cancellationToken = default)
        {
            var p = new Promise<T>();
            if (cancellationToken.IsCancellationRequested) { p.TrySetCanceled(cancellationToken); return new UniTask<T>(p); }
            IDisposable sub = null;
            var reg = cancellationToken.Register(() => { sub?.Dispose(); p.TrySetCanceled(cancellationToken); });
            T last = default;
            bool has = false;
            sub = source.Subscribe(new Observer<T>(
                v => { if (useFirstValue) { if (p.TrySetResult(v)) { reg.Dispose(); sub?.Dispose(); } } else { last = v; has = true; } },
                e => { reg.Dispose(); p.TrySetException(e); },
                () => { reg.Dispose(); if (has) p.TrySetResult(last); else p.TrySetException(new InvalidOperationException("Sequence contains no elements.")); }));
            if (p.Status != UniTaskStatus.Pending) sub.Dispose();
            return new UniTask<T>(p);
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> m_Next; readonly Action<Exception> m_Error; readonly Action m_Completed;
            public Observer(Action<T> next, Action<Exception> error, Action completed) { m_Next = next; m_Error = error; m_Completed = completed; }
            public void OnNext(T value) => m_Next(value);
            public void OnError(Exception error) => m_Error(error);
            public void OnCompleted() => m_Completed();
        }

        public static UniTask<T[]>.Awaiter GetAwaiter<T>(this IEnumerable<UniTask<T>> tasks) => UniTask.WhenAll(tasks).GetAwaiter();

        static readonly ConditionalWeakTable<GameObject, CancellationTokenSource> s_DestroyTokens = new ConditionalWeakTable<GameObject, CancellationTokenSource>();

        /// <summary>Cancelled when the GameObject is destroyed (already cancelled if it is).</summary>
        public static CancellationToken GetCancellationTokenOnDestroy(this GameObject gameObject)
        {
            if (!UnityEngine.Object.Alive(gameObject)) return new CancellationToken(true);
            // No component is added to the GameObject here, unlike UniTask, which attaches a
            // destroy-trigger component to it; the token source is kept in a weak table instead
            // and cancelled through the object's destroy hook.
            if (!s_DestroyTokens.TryGetValue(gameObject, out var cts))
            {
                cts = new CancellationTokenSource();
                s_DestroyTokens.Add(gameObject, cts);
                gameObject.m_OnDestroyed += cts.Cancel;
            }
            return cts.Token;
        }

        /// <summary>A MonoBehaviour's destroyCancellationToken; for other components, their GameObject's.</summary>
        public static CancellationToken GetCancellationTokenOnDestroy(this Component component)
        {
            if (component is MonoBehaviour mb) return mb.destroyCancellationToken;
            return UnityEngine.Object.Alive(component) ? component.gameObject.GetCancellationTokenOnDestroy() : new CancellationToken(true);
        }
    }
}
