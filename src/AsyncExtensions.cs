using System;
using Cysharp.Threading.Tasks;
using UniRx;

/// <summary>
/// Helpers on UniTask and observables.
/// </summary>
public static class AsyncExtensions
{
    /// <summary>
    /// Awaits the task and logs an exception instead of passing it on; a cancelled task just ends.
    /// </summary>
    public static async UniTask WithErrorHandling(this UniTask task)
    {
        try
        {
            await task;
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }
    }

    /// <summary>
    /// Runs the task without waiting for it, logging its exception.
    /// </summary>
    public static void ForgetWithErrorHandling(this UniTask task) => task.WithErrorHandling().Forget();

    /// <summary>
    /// Only the true values.
    /// </summary>
    public static IObservable<bool> TrueOnly(this IObservable<bool> source) => source.Where(v => v);

    /// <summary>
    /// Leaves out the first value, e.g. the current value ObserveEveryValueChanged sends at once.
    /// </summary>
    public static IObservable<T> SkipFirstOnNext<T>(this IObservable<T> source) => source.Skip(1);
}
