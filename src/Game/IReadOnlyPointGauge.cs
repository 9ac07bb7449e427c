/*
 * Read-only view of a point gauge: a typed, tagged value with a max, an interval-based rise or
 * fall, and queries for fullness, emptiness, remaining frames and ratios.
 */
using Command;

namespace Game
{
    public interface IReadOnlyPointGauge
    {
        PointGaugeType GaugeType { get; }
        string Tag { get; }
        int FixedMaxValue { get; }
        int Value { get; }
        int IncAndDecPerInterval { get; }
        int IncAndDecIntervalFrame { get; }
        int IncAndDecIntervalRecoveryFrame { get; }

        BoolParam ValueControl { get; }
        
        int DisplayValue { get; }
        int MaxValue { get; }

        bool IsFull { get; }
        bool IsFullByCurrentFrame { get; }
        bool IsEmpty { get; }
        bool IsEmptyByCurrentFrame { get; }
        
        int RemainingFrameToZero { get; }
        int RemainingFrameToMax { get; }
        PointGauge.RemainingState CurrentRemainingState { get; }
        
        float ValueRatio { get; }
        float IntervalProgress { get; }
        bool EnabledValueControl { get; }
        
        bool EnoughValue(int value);
        float RatioFromMax(int value);
        /// <summary>
        /// IsMatchRemainingState takes a params array, so one call can test against several
        /// RemainingState values, e.g. IsMatchRemainingState(a, b).
        /// </summary>
        bool IsMatchRemainingState(params PointGauge.RemainingState[] state);
    }
    
}
