/*
 * Tracks an enemy's hate value and how long its search stays on. Active holds while
 * InfinitySearching is set or the frame counter built from activeFrame is still active.
 */
using System;

namespace Game
{
    public class EnemySearchData
    {
        public HateRecord Hate;        // 敵視情報
        public FrameCounter SearchCounter;  // 敵の索敵範囲の有効フレーム

        public bool InfinitySearching = default; // 無限に索敵をするか

        // 索敵中か
        public bool Active => InfinitySearching || SearchCounter.IsActiveFrame;

        public EnemySearchData(HateRecord hate, int activeFrame)
        {
            Hate = hate;
            SearchCounter = new FrameCounter(activeFrame);
        }

        public void Reset()
        {
            // Reset returns a new record, so it must be assigned back to take effect; the maximum
            // is kept.
            Hate = Hate.Reset();
            SearchCounter.Cancel();
            InfinitySearching = default;
        }
        
        /// <summary>
        /// Every operation returns a new record clamped to 0..MaxValue: with MaxValue 100 and Value
        /// 90, Add(30) gives 100 and Sub(120) from there gives 0.
        /// </summary>
        public struct HateRecord
        {
            public int Value { get; private set; }
            public int MaxValue { get; private set; }

            /// <summary>
            /// Math.Clamp throws ArgumentException when maxValue is below zero.
            /// </summary>
            public HateRecord(int value, int maxValue)
            {
                MaxValue = maxValue;
                Value = Math.Clamp(value, 0, MaxValue);
            }

            public HateRecord Set(int setValue)
            {
                return new HateRecord(setValue, MaxValue);
            }

            public HateRecord Add(int addValue)
            {
                return new HateRecord(Value + addValue, MaxValue);
            }

            public HateRecord Sub(int subValue)
            {
                return new HateRecord(Value - subValue, MaxValue);
            }

            public HateRecord Reset()
            {
                return new HateRecord(0, MaxValue);
            }
        }
    }
}
