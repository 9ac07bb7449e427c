/*
 * Exposes the idle state's normalized time, plus streams for animation playback, walk, direction
 * and idle entry.
 */
using System;
using UniRx;

public interface ISyncAnimationObservable
{
    float IdleNormalizedTime { get; }

    IObservable<PlayAnimationData> OnSyncAnimation { get; }
    IObservable<float> OnUpdateWalk { get; }
    IObservable<float> OnUpdateDirection { get; }
    IObservable<bool> OnEnteredIdle { get; }
}
