// Stand-in for Cysharp UniTask's async enumerables (IUniTaskAsyncEnumerable, UniTaskAsyncEnumerable.EveryUpdate; Cysharp.Threading.Tasks.Linq).
using System.Threading;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// Has no Default field here, unlike UniTask's AsyncUnit.
    /// </summary>
    public readonly struct AsyncUnit { }

    public interface IUniTaskAsyncDisposable { UniTask DisposeAsync(); }
    public interface IUniTaskAsyncEnumerator<out T> : IUniTaskAsyncDisposable
    {
        T Current { get; }
        UniTask<bool> MoveNextAsync();
    }
    public interface IUniTaskAsyncEnumerable<out T>
    {
        IUniTaskAsyncEnumerator<T> GetAsyncEnumerator(CancellationToken cancellationToken = default);
    }
}

namespace Cysharp.Threading.Tasks.Linq
{
    public static class UniTaskAsyncEnumerable
    {
        /// <summary>Yields once each time the timing's phase runs, from the next run on.</summary>
        public static IUniTaskAsyncEnumerable<AsyncUnit> EveryUpdate(PlayerLoopTiming updateTiming = PlayerLoopTiming.Update) => new Every(updateTiming);

        sealed class Every : IUniTaskAsyncEnumerable<AsyncUnit>
        {
            readonly PlayerLoopTiming m_Timing;
            public Every(PlayerLoopTiming timing) { m_Timing = timing; }
            public IUniTaskAsyncEnumerator<AsyncUnit> GetAsyncEnumerator(CancellationToken cancellationToken = default) => new Enumerator(m_Timing, cancellationToken);

            sealed class Enumerator : IUniTaskAsyncEnumerator<AsyncUnit>
            {
                readonly PlayerLoopTiming m_Timing;
                readonly CancellationToken m_Token;
                public Enumerator(PlayerLoopTiming timing, CancellationToken token) { m_Timing = timing; m_Token = token; }
                public AsyncUnit Current => default;
                public async UniTask<bool> MoveNextAsync() { await UniTask.Yield(m_Timing, m_Token); return true; }
                public UniTask DisposeAsync() => default;
            }
        }
    }
}

namespace Cysharp.Threading.Tasks.Triggers
{
    // Imported by src (`using Cysharp.Threading.Tasks.Triggers;`) with nothing from it called.
    internal static class TriggersNamespace { }
}
