using System.Threading;
using Cysharp.Threading.Tasks;

/// <summary>
/// An action in three stages, run in order: preparation, the action itself, and the follow-up.
/// </summary>
public interface IStandardAction<T>
{
    UniTask Before(CancellationToken token, T param);
    UniTask Main(CancellationToken token, T param);
    UniTask After(CancellationToken token, T param);
}
