// Stand-in for Cysharp UniTask's task types (UniTask, UniTask<T>, UniTaskVoid, UniTaskStatus; com.cysharp.unitask).
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum UniTaskStatus { Pending, Succeeded, Faulted, Canceled }

    /// <summary>A one-shot outcome; continuations run when it completes, on the loop thread.</summary>
    internal class Promise
    {
        UniTaskStatus m_Status;
        ExceptionDispatchInfo m_Error;
        Action m_Continuation;
        internal Action m_OnFirstUse; // UniTask.Defer: starts the work when the task is first looked at

        void Use()
        {
            var start = m_OnFirstUse;
            m_OnFirstUse = null;
            start?.Invoke();
        }

        public UniTaskStatus Status { get { Use(); return m_Status; } }
        public Exception Error => m_Error?.SourceException;

        public bool TrySetResult() => Complete(UniTaskStatus.Succeeded, null);
        public bool TrySetException(Exception e) =>
            Complete(e is OperationCanceledException ? UniTaskStatus.Canceled : UniTaskStatus.Faulted, ExceptionDispatchInfo.Capture(e));
        public bool TrySetCanceled(CancellationToken token = default) =>
            Complete(UniTaskStatus.Canceled, ExceptionDispatchInfo.Capture(new OperationCanceledException(token)));

        bool Complete(UniTaskStatus status, ExceptionDispatchInfo error)
        {
            Action c;
            lock (this)
            {
                if (m_Status != UniTaskStatus.Pending) return false;
                m_Status = status; m_Error = error; c = m_Continuation; m_Continuation = null;
            }
            if (c != null) Run(c);
            return true;
        }

        public void OnCompleted(Action continuation)
        {
            Use();
            lock (this) if (m_Status == UniTaskStatus.Pending) { m_Continuation += continuation; return; }
            Run(continuation);
        }

        static void Run(Action c)
        {
            // Continuations are posted back to the loop thread when the outcome arrives on another
            // thread, unlike UniTask, which runs them on whichever thread completes the source.
            if (EngineLoop.LoopThreadId != -1 && Environment.CurrentManagedThreadId != EngineLoop.LoopThreadId)
            {
                EngineLoop.SyncContext.Post(_ => Run(c), null);
                return;
            }
            foreach (Action a in c.GetInvocationList())
                try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Completes this promise as the task completes.</summary>
        public void Follow(UniTask task)
        {
            var a = task.GetAwaiter();
            a.OnCompleted(() =>
            {
                try { a.GetResult(); TrySetResult(); }
                catch (Exception e) { TrySetException(e); }
            });
        }

        public void ThrowIfFailed()
        {
            if (m_Status == UniTaskStatus.Pending) throw new InvalidOperationException("UniTask has not completed yet.");
            m_Error?.Throw();
        }
    }

    internal sealed class Promise<T> : Promise
    {
        T m_Result;
        public bool TrySetResult(T result)
        {
            if (Status != UniTaskStatus.Pending) return false;
            m_Result = result;
            return TrySetResult();
        }
        public T GetResult() { ThrowIfFailed(); return m_Result; }
    }

    [AsyncMethodBuilder(typeof(CompilerServices.AsyncUniTaskMethodBuilder))]
    public readonly partial struct UniTask
    {
        internal readonly Promise m_Promise; // null: succeeded

        internal UniTask(Promise promise) { m_Promise = promise; }

        public UniTaskStatus Status => m_Promise?.Status ?? UniTaskStatus.Succeeded;
        public Awaiter GetAwaiter() => new Awaiter(m_Promise);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly Promise m_Promise;
            internal Awaiter(Promise promise) { m_Promise = promise; }
            public bool IsCompleted => m_Promise == null || m_Promise.Status != UniTaskStatus.Pending;
            public void GetResult() => m_Promise?.ThrowIfFailed();
            public void OnCompleted(System.Action continuation) { if (m_Promise == null) continuation(); else m_Promise.OnCompleted(continuation); }
            public void UnsafeOnCompleted(System.Action continuation) => OnCompleted(continuation);
        }
    }

    [AsyncMethodBuilder(typeof(CompilerServices.AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        internal readonly Promise<T> m_Promise; // null: succeeded with m_Result
        readonly T m_Result;

        internal UniTask(Promise<T> promise) { m_Promise = promise; m_Result = default; }
        public UniTask(T result) { m_Promise = null; m_Result = result; }

        public UniTaskStatus Status => m_Promise?.Status ?? UniTaskStatus.Succeeded;
        public Awaiter GetAwaiter() => new Awaiter(this);

        public static implicit operator UniTask(UniTask<T> task) => new UniTask(task.m_Promise);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTask<T> m_Task;
            internal Awaiter(UniTask<T> task) { m_Task = task; }
            public bool IsCompleted => m_Task.Status != UniTaskStatus.Pending;
            public T GetResult() => m_Task.m_Promise == null ? m_Task.m_Result : m_Task.m_Promise.GetResult();
            public void OnCompleted(Action continuation) { if (m_Task.m_Promise == null) continuation(); else m_Task.m_Promise.OnCompleted(continuation); }
            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }
    }

    /// <summary>Return type of fire-and-forget async methods: not awaitable; their exceptions are logged.</summary>
    [AsyncMethodBuilder(typeof(CompilerServices.AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        public void Forget() { }
    }

    /// <summary>
    /// Only TrySetResult is offered here, unlike UniTask's completion source, which also has
    /// TrySetException and TrySetCanceled.
    /// </summary>
    public class UniTaskCompletionSource<T>
    {
        readonly Promise<T> m_Promise = new Promise<T>();
        public UniTask<T> Task => new UniTask<T>(m_Promise);
        public bool TrySetResult(T result) => m_Promise.TrySetResult(result);
    }
}

namespace Cysharp.Threading.Tasks.CompilerServices
{
    /// <summary>Boxes the state machine once and resumes it on every await.</summary>
    internal sealed class StateMachineRunner
    {
        IAsyncStateMachine m_Machine;
        public readonly Action MoveNext;
        StateMachineRunner() { MoveNext = () => m_Machine.MoveNext(); }

        public static Action Get<TStateMachine>(ref StateMachineRunner runner, ref TStateMachine machine) where TStateMachine : IAsyncStateMachine
        {
            if (runner == null)
            {
                runner = new StateMachineRunner(); // set before boxing so the boxed copy keeps it
                runner.m_Machine = machine;
            }
            return runner.MoveNext;
        }
    }

    public struct AsyncUniTaskMethodBuilder
    {
        Promise m_Promise;
        StateMachineRunner m_Runner;

        public static AsyncUniTaskMethodBuilder Create() => default;
        public UniTask Task => new UniTask(m_Promise);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }
        public void SetResult() => m_Promise?.TrySetResult();
        public void SetException(Exception exception) => (m_Promise ??= new Promise()).TrySetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            m_Promise ??= new Promise();
            awaiter.OnCompleted(StateMachineRunner.Get(ref m_Runner, ref stateMachine));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            m_Promise ??= new Promise();
            awaiter.UnsafeOnCompleted(StateMachineRunner.Get(ref m_Runner, ref stateMachine));
        }
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        Promise<T> m_Promise;
        StateMachineRunner m_Runner;
        T m_Result;

        public static AsyncUniTaskMethodBuilder<T> Create() => default;
        public UniTask<T> Task => m_Promise != null ? new UniTask<T>(m_Promise) : new UniTask<T>(m_Result);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }
        public void SetResult(T result) { if (m_Promise != null) m_Promise.TrySetResult(result); else m_Result = result; }
        public void SetException(Exception exception) => (m_Promise ??= new Promise<T>()).TrySetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            m_Promise ??= new Promise<T>();
            awaiter.OnCompleted(StateMachineRunner.Get(ref m_Runner, ref stateMachine));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            m_Promise ??= new Promise<T>();
            awaiter.UnsafeOnCompleted(StateMachineRunner.Get(ref m_Runner, ref stateMachine));
        }
    }

    public struct AsyncUniTaskVoidMethodBuilder
    {
        StateMachineRunner m_Runner;

        public static AsyncUniTaskVoidMethodBuilder Create() => default;
        public UniTaskVoid Task => default;
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }
        public void SetResult() { }
        public void SetException(Exception exception) => Unobserved.Publish(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.OnCompleted(StateMachineRunner.Get(ref m_Runner, ref stateMachine));

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.UnsafeOnCompleted(StateMachineRunner.Get(ref m_Runner, ref stateMachine));
    }
}
