/*
 * Cancellable fade in and fade out, with durations counted in frames.
 */
using System.Threading;
using Cysharp.Threading.Tasks;

public interface IFader
{
    UniTask FadeIn(CancellationToken token, int durationFrame);
    UniTask FadeOut(CancellationToken token, int durationFrame);
}
