/*
 * Abstracts a time source: an awaitable Wait, and a Fade that takes caller-supplied lerp and
 * setter functions, so any type T can be faded.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Common.MultiAttributeValue
{
    public interface ICommonTime
    {
        UniTask Wait(CancellationToken cancel);
        UniTask Fade<T>(CancellationToken cancel, T startValue, T goalValue, Action<T> setter, Func<T, T, float, T> lerpFunc);
    }
}
