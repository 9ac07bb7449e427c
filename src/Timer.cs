/*
 * Tracks countdowns keyed by a tag, each either time-based (against Unity scaled or unscaled time)
 * or frame-based (against Timer.FrameCount). Each setter stores a fresh Info value that replaces
 * any earlier one for the tag, and the queries compare it with the current clock. A tag with no
 * entry counts as finished. Info is a struct, so changing a stored entry means copying it out,
 * editing it and writing it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Timer<T>
{
    private Dictionary<T, Info> timers_ = new Dictionary<T, Info>();

    /// <summary>
    /// Throws KeyNotFoundException for an unknown tag; check Contains first.
    /// </summary>
    public Info this[T tag]
    {
        get { return timers_[tag]; }
    }

    public bool Contains(T tag)
    {
        return timers_.ContainsKey(tag);
    }

    public void SetTimer(T tag, float seconds, bool isUnscaled = false)
    {
        // E.g. seconds 3 at Time.time 10 gives EndTime 13. The frame fields stay zero, so
        // IsEndFrame is true for this tag.
        var info = new Info()
        {
            Seconds = seconds,
            IsUnscaled = isUnscaled,
            EndTime = (isUnscaled ? Time.unscaledTime : Time.time) + seconds,
        };

        if (timers_.ContainsKey(tag))
        {
            timers_[tag] = info;
        }
        else
        {
            timers_.Add(tag, info);
        }
    }

    /// <summary>
    /// The base time comes from the caller. IsUnscaled stays false, so the end check compares
    /// against scaled Time.time.
    /// </summary>
    public void SetTimer(T tag, float time, float seconds)
    {
        var info = new Info()
        {
            Seconds = seconds,
            EndTime = time + seconds,
        };

        if (timers_.ContainsKey(tag))
        {
            timers_[tag] = info;
        }
        else
        {
            timers_.Add(tag, info);
        }
    }

    public void ResetTimer(T tag)
    {
        if (timers_.ContainsKey(tag))
        {
            var info = timers_[tag];
            // Set one second before the current scaled time, so IsEndTime reports true at once.
            info.EndTime = Time.time - 1;
            timers_[tag] = info;
        }
    }

    public void ExtendTime(T tag, float seconds)
    {
        if (timers_.ContainsKey(tag))
        {
            var info = timers_[tag];
            // Both fields grow together, so TimeProgress is measured over the whole span: a 3s
            // timer extended by 2s runs 5s in all.
            info.Seconds += seconds;
            info.EndTime += seconds;
            timers_[tag] = info;
        }
    }

    public bool IsEndTime(T tag)
    {
        if (timers_.ContainsKey(tag))
        {
            return timers_[tag].IsEndTime;
        }

        return true;
    }

    public void SetFrame(T tag, int count)
    {
        // E.g. frame 100 and count 10 give EndFrame 110, and at frame 105 FrameProgress is 1 -
        // 5/10 = 0.5. The time fields stay zero.
        var info = new Info()
        {
            frameCount = count,
            EndFrame = Timer.FrameCount() + count,
        };

        if (timers_.ContainsKey(tag))
        {
            timers_[tag] = info;
        }
        else
        {
            timers_.Add(tag, info);
        }
    }

    public void RemoveFrame(T tag)
    {
        if (timers_.ContainsKey(tag))
        {
            // Drops the whole entry, including any time-based data.
            timers_.Remove(tag);
        }
    }

    public bool IsEndFrame(T tag)
    {
        if (timers_.ContainsKey(tag))
        {
            return timers_[tag].IsEndFrame;
        }

        return true;
    }

    public bool IsProcessFrame(T tag) => !IsEndFrame(tag);

    public struct Info
    {
        /// <summary>
        /// 終了時刻
        /// </summary>
        public float EndTime;

        /// <summary>
        /// カウント秒数
        /// </summary>
        public float Seconds;

        /// <summary>
        /// TimeScaleの影響を受けないか
        /// </summary>
        public bool IsUnscaled;

        /// <summary>
        /// 終了したか
        /// </summary>
        public bool IsEndTime
        {
            get { return EndTime <= (IsUnscaled ? Time.unscaledTime : Time.time); }
        }

        public float TimeProgress
        {
            // With EndTime 13 and Seconds 3, at Time.time 11.5 this is 1 - 1.5/3 = 0.5. Once the
            // timer has ended, it is held at 1.
            get { return IsEndTime ? 1f : 1f - (EndTime - (IsUnscaled ? Time.unscaledTime : Time.time)) / Seconds; }
        }


        /// <summary>
        /// 終了フレーム
        /// </summary>
        public int EndFrame;

        /// <summary>
        /// カウントするフレーム数
        /// </summary>
        public int frameCount;

        /// <summary>
        /// 終了したか
        /// </summary>
        public bool IsEndFrame
        {
            get { return EndFrame <= Timer.FrameCount(); }
        }

        /// <summary>
        /// 進行度(0.0~1.0)を返す
        /// </summary>
        public float FrameProgress
        {
            get { return IsEndFrame ? 1f : 1f - (float) (EndFrame - Timer.FrameCount()) / (float) frameCount; }
        }
    }
}

public class Timer
{
    /// <summary>
    /// 定義済みのフレームカウント処理
    /// </summary>
    public static Func<int> FrameCount = () => Time.frameCount;

    /// <summary>
    /// Truncates toward zero: 0.0015 seconds gives 1.
    /// </summary>
    public static int ToMilliseconds(float seconds) => (int) (seconds * 1000);
}
