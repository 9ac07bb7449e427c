/*
 * A duration set in the inspector either as a frame count or as seconds, exposed through Value as
 * the matching ICommonTime. Both kinds can wait for their duration or run a fade. A fade calls
 * setter once per frame with lerpFunc's result, and finishes by setting goalValue exactly.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using NaughtyAttributes;
using UnityEngine;

namespace Common.MultiAttributeValue
{
    [Serializable]
    public class CommonTimeSetting : IMultiAttributeValue<ICommonTime>
    {
        [SerializeField, Label("時間タイプ"), AllowNesting]
        private TimeType timeType_;
        [SerializeField, Label("Frame"), ShowIf(nameof(timeType_), TimeType.Frame), AllowNesting]
        private QuabetroFrame frame_;
        [SerializeField, Label("秒"), ShowIf(nameof(timeType_), TimeType.Second), AllowNesting]
        private QuabetroSecond second_;

        /// <summary>
        /// Throws only for a timeType_ outside the two enum members.
        /// </summary>
        public ICommonTime Value => timeType_ switch
        {
            TimeType.Frame => frame_,
            TimeType.Second => second_,
            _ => throw new UnityException("時間系タイプエラー: " + timeType_.ToString())
        };

        private enum TimeType
        {
            Frame,
            Second
        }
    }

    [Serializable]
    internal class QuabetroSecond : ICommonTime
    {
        [SerializeField, Label("Value"), AllowNesting]
        private float Value;

        public async UniTask Wait(CancellationToken cancel)
        {
            // Seconds become whole milliseconds by truncation: 0.25 gives 250 ms and 0.0015 gives
            // 1 ms.
            await UniTask.Delay((int)(Value * 1000), cancellationToken: cancel);
        }

        public async UniTask Fade<T>(CancellationToken cancel, T startValue, T goalValue, Action<T> setter, Func<T, T, float, T> lerpFunc)
        {
            float startTime = Time.time;
            float goalTime = startTime + Value;

            // The rate is the elapsed Time.time divided by Value, and it stays below 1 inside the
            // loop. A Value of 0 skips the loop and sets the goal at once.
            while (Time.time < goalTime)
            {
                float costTime = Time.time - startTime;
                float rate = costTime / Value;

                T value = lerpFunc(startValue, goalValue, rate);

                setter(value);

                await UniTask.WaitForEndOfFrame(cancel);
            }

            setter(goalValue);
        }
    }

    [Serializable]
    internal class QuabetroFrame : ICommonTime
    {
        [SerializeField, Label("Value"), AllowNesting]
        private int Value;

        public async UniTask Wait(CancellationToken cancel)
        {
            await UniTask.DelayFrame(Value, cancellationToken: cancel);
        }

        public async UniTask Fade<T>(CancellationToken cancel, T startValue, T goalValue, Action<T> setter, Func<T, T, float, T> lerpFunc)
        {
            for (int i = 0; i < Value; ++i)
            {
                // With a Value of 4, the rates are 0, 0.25, 0.5 and 0.75, one per frame, and then
                // goalValue is set. A Value of 0 sets the goal immediately.
                float rate = (float)i / (float)Value;

                T value = lerpFunc(startValue, goalValue, rate);

                setter(value);

                await UniTask.WaitForEndOfFrame(cancel);
            }

            setter(goalValue);
        }
    }
}
