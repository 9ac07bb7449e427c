/*
 * Times wall-clock splits and logs them to the Unity console. Start records a label and StartTime,
 * and Stamp appends a timestamped note to SplitInfos. Stop then logs every stamp with its interval
 * from the previous stamp (from StartTime for the first) and its total elapsed time, each line
 * prefixed with the label, followed by a stop marker.
 */
using System.Collections.Generic;
using System;

public class StopWatch
{
    public struct SplitInfo
    {
        public SplitInfo(DateTime d, string log)
        {
            Time = d;
            Log = log;
        }
        public DateTime Time;
        public string Log;
    }

    // 蓄積していく
    public List<SplitInfo> SplitInfos = new List<SplitInfo>();
    public string Label;

    public DateTime StartTime;

    public void Start(string label)
    {
        Label = label;
        StartTime = DateTime.Now;
    }

    public void Stamp(string log)
    {
        SplitInfos.Add(new SplitInfo(DateTime.Now, log));
    }

    public void Stop()
    {

        List<string> inforLogs = new List<string>();

        // dump
        for(int i = 0; i < SplitInfos.Count; ++i)
        {
            var split = SplitInfos[i];
            // E.g. with a start at 0s and stamps at 1s and 3s, #0 shows interval 1s and elapsed
            // 1s, and #1 shows interval 2s and elapsed 3s.
            DateTime prevTime = i == 0 ? StartTime : SplitInfos[i - 1].Time;
            TimeSpan splitTime = split.Time - prevTime;
            TimeSpan elapseTime = split.Time - StartTime;

            inforLogs.Add($"#{i}  間隔:<color=orange>{splitTime}</color>   経過:{elapseTime}。   {split.Log}");
        }

        inforLogs.Add("---------  Stop  ---------");

        foreach (var s in inforLogs)
        {
            UnityEngine.Debug.Log($"【{Label}】 {s}");
        }
        
    }
}
