/*
 * Models a numeric gauge whose Value is held under a maximum and can change by a fixed step every
 * set number of frames. Its settings and Value are serialized as a protocol buffer message. The
 * maximum is FixedMaxValue unless ExternalMaxValue is set, and ExternalRestrictedMaxValue can
 * lower the cap further. Add, Sub, Set, SetByRate, FullValue and Update all cap against that
 * restricted maximum. Update is the per-frame step: it records the previous full and empty state,
 * clamps an overflowing Value, advances a lazily built FrameCounter, and applies
 * IncAndDecPerInterval when the counter elapses. The delegates, MinimumControl, the previous-frame
 * flags and the counter are never serialized.
 */
using Google.ProtocolBuffers;
using System;
using System.IO;
using UnityEngine;

namespace Game
{
    /// <summary>Point系ゲージ管理クラス</summary>
    public sealed class PointGauge : Google.ProtocolBuffers.Message, IReadOnlyPointGauge
    {
        /// <summary>
        /// The bands reported by CurrentRemainingState, running from empty to full. Their int
        /// values are 0 to 4, in declaration order.
        /// </summary>
        public enum RemainingState : int
        {
            Zero = 0,
            Low,
            Middle,
            High,
            Full,
        }

        /// <summary>
        /// Backing field for intervalCounter. It stays null until first accessed.
        /// </summary>
        private FrameCounter counter_;

        /// <summary>種別</summary>
        public PointGaugeType GaugeType = PointGaugeType.NoneGaugeType;
        
        /// <summary>固有タグ</summary>
        public string Tag = "";

        /// <summary>最大値</summary>
        public int FixedMaxValue = 0;

        /// <summary>現在スコア</summary>
        public int Value = 0;

        /// <summary>インターバルごとに増えたり減ったりする値</summary>
        public int IncAndDecPerInterval = 0;

        /// <summary>何フレームごとに増えたり減ったりするか</summary>
        public int IncAndDecIntervalFrame = 0;

        /// <summary>リカバリーフレーム。値を減算した後に増える系を止めるフレーム</summary>
        public int IncAndDecIntervalRecoveryFrame = 0;
        
        /// <summary>値制御を出来るか</summary>
        public BoolParam ValueControl = BoolParam.NoneBoolParam;
        
        /// <summary>Full状態か前フレーム</summary>
        private bool beforeFrameFull_ = true;

        /// <summary>Empty状態か前フレーム</summary>
        private bool beforeFrameEmpty_ = true;

        /// <summary>増える・減る系を行うか判断するのに必要な条件</summary>
        public Func<bool> IncAndDecIntervalCond = null;

        /// <summary>外部から渡される最大値</summary>
        public Func<int> ExternalMaxValue = null;

        /// <summary>外部から渡される制限つき最大値</summary>
        public Func<int> ExternalRestrictedMaxValue = null;

        /// <summary>Valueの最小値を0に制御するか</summary>
        public bool MinimumControl = true;

        private static readonly PointGauge defaultInstance = new PointGauge();
        public PointGauge() { }

        public static PointGauge CreateInstance()
        {
            PointGauge result = new PointGauge();
            result.Finish();
            return result;
        }
        public static PointGauge CreateEmpty() { return new PointGauge(); }
        public static PointGauge DefaultInstance { get { return defaultInstance; } }
        public override void Init() { }
        public override void Finish() { }

        public static PointGauge ParseFrom(byte[] data)
        {
            PointGauge result = CreateInstance();
            result.MergeFrom(data);
            return result;
        }

        public static PointGauge ParseFrom(Stream input)
        {
            PointGauge result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }
        public static PointGauge ParseFrom(CodedInputStream input)
        {
            PointGauge result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        /// <summary>
        /// Tags 8 to 64 step by 8 for fields 1 to 8. All are varints except tag 18, which is field
        /// 2 (Tag) as a length-delimited string. Fields missing from the input keep their current
        /// values.
        /// </summary>
        public override void MergeFrom(CodedInputStream input)
        {
            uint tag = 0;
            while (input.ReadTag(ref tag))
            {
                switch (tag)
                {
                    // A zero tag is invalid and aborts the merge with an exception.
                    case 0: throw InvalidProtocolBufferException.InvalidTag();
                    default:
                        if (WireFormat.IsEndGroupTag(tag))
                            return;
                        // Unrecognised fields are skipped and lost. An end-group tag ends the
                        // merge early.
                        input.SkipField();
                        break;
                    case 8: { input.ReadEnum<PointGaugeType>(ref this.GaugeType); break; }
                    case 18: { input.ReadString(ref this.Tag); break; }
                    case 24: { input.ReadInt32(ref this.FixedMaxValue); break; }
                    case 32: { input.ReadInt32(ref this.Value); break; }
                    case 40: { input.ReadInt32(ref this.IncAndDecPerInterval); break; }
                    case 48: { input.ReadInt32(ref this.IncAndDecIntervalFrame); break; }
                    case 56: { input.ReadInt32(ref this.IncAndDecIntervalRecoveryFrame); break; }
                    case 64: { input.ReadEnum<BoolParam>(ref this.ValueControl); break; }
                }
            }
        }

        /// <summary>
        /// Writes fields 1 to 8 in order, omitting any at its default (NoneGaugeType, empty Tag,
        /// zero ints, NoneBoolParam). CalcSerializedSize must skip exactly the same ones.
        /// </summary>
        public override void WriteTo(CodedOutputStream output)
        {
            if (GaugeType != PointGaugeType.NoneGaugeType)
            {
                output.WriteEnum(1, (int)GaugeType, GaugeType);
            }
            if (Tag != "")
            {
                output.WriteString(2, Tag);
            }
            if (FixedMaxValue != 0)
            {
                output.WriteInt32(3, FixedMaxValue);
            }
            if (Value != 0)
            {
                output.WriteInt32(4, Value);
            }
            if (IncAndDecPerInterval != 0)
            {
                output.WriteInt32(5, IncAndDecPerInterval);
            }
            if (IncAndDecIntervalFrame != 0)
            {
                output.WriteInt32(6, IncAndDecIntervalFrame);
            }
            if (IncAndDecIntervalRecoveryFrame != 0)
            {
                output.WriteInt32(7, IncAndDecIntervalRecoveryFrame);
            }
            if (ValueControl != BoolParam.NoneBoolParam)
            {
                output.WriteEnum(8, (int)ValueControl, ValueControl);
            }
        }
        public override int SerializedSize { get { return CalcSerializedSize(); } }

        /// <summary>
        /// Adds up the same fields WriteTo emits under the same conditions, so SerializedSize
        /// matches the written bytes.
        /// </summary>
        private int CalcSerializedSize()
        {
            int size = 0;
            if (GaugeType != PointGaugeType.NoneGaugeType)
            {
                size += CodedOutputStream.ComputeEnumSize(1, (int)GaugeType);
            }
            if (Tag != "")
            {
                size += CodedOutputStream.ComputeStringSize(2, Tag);
            }
            if (FixedMaxValue != 0)
            {
                size += CodedOutputStream.ComputeInt32Size(3, FixedMaxValue);
            }
            if (Value != 0)
            {
                size += CodedOutputStream.ComputeInt32Size(4, Value);
            }
            if (IncAndDecPerInterval != 0)
            {
                size += CodedOutputStream.ComputeInt32Size(5, IncAndDecPerInterval);
            }
            if (IncAndDecIntervalFrame != 0)
            {
                size += CodedOutputStream.ComputeInt32Size(6, IncAndDecIntervalFrame);
            }
            if (IncAndDecIntervalRecoveryFrame != 0)
            {
                size += CodedOutputStream.ComputeInt32Size(7, IncAndDecIntervalRecoveryFrame);
            }
            if (ValueControl != BoolParam.NoneBoolParam)
            {
                size += CodedOutputStream.ComputeEnumSize(8, (int)ValueControl);
            }
            return size;
        }

        PointGaugeType IReadOnlyPointGauge.GaugeType => GaugeType;
        string IReadOnlyPointGauge.Tag => Tag;
        int IReadOnlyPointGauge.FixedMaxValue => FixedMaxValue;
        int IReadOnlyPointGauge.Value => Value;
        int IReadOnlyPointGauge.IncAndDecPerInterval => IncAndDecPerInterval;
        int IReadOnlyPointGauge.IncAndDecIntervalFrame => IncAndDecIntervalFrame;
        int IReadOnlyPointGauge.IncAndDecIntervalRecoveryFrame => IncAndDecIntervalRecoveryFrame;
        BoolParam IReadOnlyPointGauge.ValueControl => ValueControl;

        /// <summary>
        /// Creates the counter on first use with the IncAndDecIntervalFrame in effect at that
        /// moment. Later changes to that field reach the counter only through UpdateIntervalFrame
        /// or SetIntervalFrame.
        /// </summary>
        private FrameCounter intervalCounter
        {
            get
            {
                if (counter_ == null)
                {
                    counter_ = new FrameCounter(IncAndDecIntervalFrame, 0);
                }
                return counter_;
            }
        }
        public IReadOnlyFrameCounter IntervalCounter => intervalCounter;

        /// <summary>表示用の値</summary>
        public int DisplayValue
        {
            get
            {
                // 表示値がマイナスにならないよう0で止める
                return Math.Max(Value, 0);
            }
        }

        /// <summary>最大値</summary>
        public int MaxValue
        {
            get
            {
                // When ExternalMaxValue is set, it replaces FixedMaxValue entirely, even if it
                // returns a smaller number.
                if (ExternalMaxValue == null) return FixedMaxValue;
                return ExternalMaxValue();
            }
        }

        /// <summary>値の規定内に収めた最大値</summary>
        int restrictedMaxValue
        {
            get
            {
                // Never above MaxValue. With MaxValue 100, a restricted value of 60 gives a cap of
                // 60, while a restricted value of 150 leaves it at 100.
                if (ExternalRestrictedMaxValue == null) return MaxValue;
                return Math.Min(ExternalRestrictedMaxValue(), MaxValue);
            }
        }

        /// <summary>ゲージが最大値かどうか</summary>
        public bool IsFull { get => Value == MaxValue; }

        /// <summary>このフレームでFullになったかどうか</summary>
        public bool IsFullByCurrentFrame { get => IsFull && !beforeFrameFull_; }

        /// <summary>ゼロ値になるまでの残りフレーム</summary>
        public int RemainingFrameToZero => IncAndDecPerInterval == 0 ? 0 : (Value / Math.Abs(IncAndDecPerInterval)) * IncAndDecIntervalFrame;
        /// <summary>Max値になるまでの残りフレーム</summary>
        public int RemainingFrameToMax => IncAndDecPerInterval == 0 ? 0 : ((MaxValue - Value) / IncAndDecPerInterval) * IncAndDecIntervalFrame;

        /// <summary>ゲージが尽きているかどうか</summary>
        public bool IsEmpty { get => (Value <= 0) && (MaxValue != 0); }

        /// <summary>このフレームで尽き切ったかどうか</summary>
        public bool IsEmptyByCurrentFrame { get => IsEmpty && !beforeFrameEmpty_; }

        /// <summary>ゲージ状態</summary>
        public RemainingState CurrentRemainingState
        {
            get
            {
                // Compares against MaxValue, not the restricted cap. With MaxValue 100: Value 100
                // is Full, 75 to 99 High, 50 to 74 Middle, 1 to 49 Low, and 0 or below Zero. While
                // a restriction of 60 is in force, Value stops at 60 and reports Middle.
                if (IsFull) return RemainingState.Full;
                if (Value >= MaxValue * 0.75f) return RemainingState.High;
                if (Value >= MaxValue * 0.5f) return RemainingState.Middle;
                if (Value >= 1) return RemainingState.Low;
                return RemainingState.Zero;
            }
        }
        
        /// <summary>今のゲージの最大に対する割合</summary>
        public float ValueRatio
        {
            // A zero or negative Value gives 0. The divisor is MaxValue, so Value 30 under a
            // restricted cap of 60 with MaxValue 100 reports 0.3.
            get => Value > 0 ? (float)Value / (float)MaxValue : 0;
        }

        /// <summary>進行度</summary>
        public float IntervalProgress => intervalCounter.Progress;

        /// <summary>値操作が可能かどうか</summary>
        public bool EnabledValueControl => GameExtension.TrueFalseOrDefault(ValueControl, true);

        /// <summary>増減系を許可するかどうか</summary>
        bool allowIncAndDecInterval => (IncAndDecIntervalCond == null || IncAndDecIntervalCond());

        /// <summary>値制御を行える状態にする</summary>
        public void AllowValueControl()
        {
            // Setting ValueControl decides whether Add and Sub act. EmptyValue, FullValue, Set and
            // SetByRate ignore it.
            ValueControl = BoolParam.True;
        }

        /// <summary>値制御を行えない状態にする</summary>
        public void DenyValueControl()
        {
            ValueControl = BoolParam.False;
        }

        /// <summary>インターバルフレームを上書く</summary>
        public void SetIntervalFrame(int intervalFrame)
        {
            // Passes the new interval straight to the counter. Without this step, an already built
            // counter would keep its old interval.
            IncAndDecIntervalFrame = intervalFrame;
            UpdateIntervalFrame();
        }

        /// <summary>インターバルごとの値を上書く</summary>
        public void SetValuePerInterval(int valuePerInterval)
        {
            // Only the step changes and the counter keeps running. A step of 0 makes Update return
            // before advancing the counter.
            IncAndDecPerInterval = valuePerInterval;
        }

        /// <summary>最大値を上書く</summary>
        public void SetMax(int maxValue)
        {
            // Value is not re-clamped here. If it now exceeds the cap, the next Update lowers it.
            FixedMaxValue = maxValue;
        }

        /// <summary>更新する</summary>
        public void Update()
        {
            // Snapshot taken before any change this frame, so IsFullByCurrentFrame and
            // IsEmptyByCurrentFrame report transitions made by this Update or by calls before the
            // next one. Both flags start true, so no transition is reported before the first
            // Update.
            beforeFrameFull_ = IsFull;
            beforeFrameEmpty_ = IsEmpty;

            // Catches a cap that dropped since the last frame. For example, Value 80 with the cap
            // now at 60 becomes 60.
            if (Value > restrictedMaxValue)
            {
                formatValue();
            }
            
            // With no step, or an interval of zero or less, the counter is not advanced at all.
            if (IncAndDecPerInterval == 0 || IncAndDecIntervalFrame <= 0)
                return;

            // The counter advances before the condition is checked, so frames pass on it even
            // while IncAndDecIntervalCond returns false.
            intervalCounter.Update();

            // カウンター計算中は何もしない
            if (!intervalCounter.IsElapsedFrame || !allowIncAndDecInterval)
                return;

            // Re-arms the counter with the current IncAndDecIntervalFrame and no delay, then
            // applies the step.
            UpdateIntervalFrame();

            incAndDecValueForEachInterval();
        }

        /// <summary>値のフォーマット処理</summary>
        void formatValue()
        {
            // Clamps to the range from 0 to the restricted cap regardless of MinimumControl, so
            // Set and SetByRate never leave Value negative.
            Value = Math.Clamp(Value, 0, restrictedMaxValue);
        }

        /// <summary>増減値のインターバルごとの値を加減算する</summary>
        void incAndDecValueForEachInterval()
        {
            // With MinimumControl, Value 5 and a step of -10 gives 0. Without it, Value becomes
            // -5, which DisplayValue still shows as 0. In both cases the upper bound is the
            // restricted cap.
            if (MinimumControl)
            {
                Value = Math.Clamp(Value + IncAndDecPerInterval, 0, restrictedMaxValue);
                return;
            }
            Value = Math.Min(Value + IncAndDecPerInterval, restrictedMaxValue);
        }

        /// <summary>インターバルカウンターを再抽選する</summary>
        public void UpdateIntervalFrame(int delayFrame = 0)
        {
            // Hands the current IncAndDecIntervalFrame and the delay to the counter, creating the
            // counter first if needed.
            intervalCounter.Overwrite(IncAndDecIntervalFrame, delayFrame);
        }

        /// <summary>減算する</summary>
        public bool Sub(int value, int additionalIntervalFrame = 0)
        {
            // Returns false and changes nothing when value control is off. EnabledValueControl
            // passes true as its fallback for an unset ValueControl.
            if (!EnabledValueControl) return false;

            // Lowers an overflowing Value to the cap first, so with a cap of 60, Value 80 and
            // Sub(10) gives 50, not 70. A negative argument raises Value past the cap here, and
            // the next Update clamps it.
            Value = Math.Min(Value, restrictedMaxValue);
            Value -= value;
            if (MinimumControl)
            {
                Value = Math.Max(Value, 0);
            }
            // Recovery 30 plus additionalIntervalFrame 10 delays the next interval by 40 frames. A
            // total of 0 or less leaves the counter untouched.
            int recoveryAddition = IncAndDecIntervalRecoveryFrame + additionalIntervalFrame;
            if(recoveryAddition > 0)
            {
                UpdateIntervalFrame(recoveryAddition);
            }
            return true;
        }

        /// <summary>加算する</summary>
        public bool Add(int value)
        {
            if (!EnabledValueControl) return false;

            // Capped at the restricted maximum but not at 0, so a negative argument can take Value
            // below zero even with MinimumControl. Unlike Sub, this leaves the interval counter
            // alone.
            Value = Math.Min(Value + value, restrictedMaxValue);
            return true;
        }

        /// <summary>値を直接変更する</summary>
        public void Set(int value)
        {
            Value = value;
            formatValue();
        }

        /// <summary>MaxValueを割合で設定する</summary>
        public void SetByRate(float rate)
        {
            // Applies the rate to the restricted cap and floors the result: a cap of 90 with rate
            // 0.5 gives 45, and with rate 0.333 gives 29. formatValue then clamps rates outside 0
            // to 1.
            Value = (int)Math.Floor(restrictedMaxValue * rate);
            formatValue();
        }

        /// <summary>値をゼロにする</summary>
        public void EmptyValue()
        {
            Value = 0;
        }

        /// <summary>値をMaxにする</summary>
        public void FullValue()
        {
            // Fills only to the restricted cap, so IsFull stays false while that cap is below
            // MaxValue.
            Value = restrictedMaxValue;
        }

        /// <summary>指定した値を要求に応える値を保持しているかどうか</summary>
        public bool EnoughValue(int value)
        {
            // With Value 10, EnoughValue(10) is true while OverflowValue(10) is false, because the
            // latter needs Value strictly greater.
            return value <= Value;
        }

        /// <summary>指定した値がオーバーフローする値をしているかどうか</summary>
        public bool OverflowValue(int value)
        {
            return value < Value;
        }

        /// <summary>指定した値の最大値に対する割合を出す</summary>
        public float RatioFromMax(int value)
        {
            // Divides by MaxValue, not the restricted cap, matching ValueRatio.
            return (float)value / (float)MaxValue;
        }

        /// <summary>指定した値に応じて、現在のゲージ状態がどの状態にあるのか</summary>
        public bool IsMatchRemainingState(params RemainingState[] statuses)
        {
            // An empty argument list returns false.
            var currentStatus = CurrentRemainingState;
            foreach (var status in statuses)
            {
                if (status == currentStatus) return true;
            }
            return false;
        }
    }
}
