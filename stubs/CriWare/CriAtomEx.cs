// Stand-in for CRI ADX2's CriAtomEx, CriAtomExCategory, CriAtomExAsr, CriAtomExPlayer, CriAtomExPlayback, CriAtomEx3dSource and CriAtomExStandardVoicePool (CriWare): state is kept; no sound.
using System;
using System.Collections.Generic;

namespace CriWare
{
    public static class CriAtomEx
    {
        internal static bool acfRegistered;
        internal static string dspBusSetting = "";

        /// <summary>
        /// Only records that registration happened and ignores the buffer and size, whereas CRI
        /// ADX2 reads the ACF data from the buffer.
        /// </summary>
        public static void RegisterAcf(IntPtr buffer, int size) => acfRegistered = true;

        public static void AttachDspBusSetting(string settingName) => dspBusSetting = settingName;
    }

    public static class CriAtomExCategory
    {
        static readonly Dictionary<string, float> volumes_ = new Dictionary<string, float>();
        static readonly HashSet<string> paused_ = new HashSet<string>(), muted_ = new HashSet<string>();

        public static void SetVolume(string name, float volume) => volumes_[name] = volume;
        public static float GetVolume(string name) => volumes_.TryGetValue(name, out var v) ? v : 1f;

        public static void Pause(string name, bool sw) { if (sw) paused_.Add(name); else paused_.Remove(name); }
        public static bool IsPaused(string name) => paused_.Contains(name);

        public static void Mute(string name, bool sw) { if (sw) muted_.Add(name); else muted_.Remove(name); }
        public static bool IsMuted(string name) => muted_.Contains(name);
    }

    public static class CriAtomExAsr
    {
        public struct BusAnalyzerInfo
        {
            public int numChannels;
            public float[] peakLevels;
        }
    }

    /// <summary>A started cue is Playing until the player is stopped; then Stop.</summary>
    public class CriAtomExPlayer
    {
        public enum Status { Stop, Prep, Playing, PlayEnd, Error }

        static uint lastId_;
        readonly Dictionary<string, string> selectorLabels_ = new Dictionary<string, string>();
        Status status_ = Status.Stop;
        internal uint playbackId;

        public float playbackRatio { get; private set; } = 1f;

        public Status GetStatus() => status_;

        public void SetPlaybackRatio(float ratio) => playbackRatio = ratio;
        /// <summary>
        /// Does nothing in this stub, whereas in CRI ADX2 it applies changed parameters to the
        /// sounds the player is already playing.
        /// </summary>
        public void UpdateAll() { }

        public void SetSelectorLabel(string selector, string label) => selectorLabels_[selector] = label;
        public void ClearSelectorLabels() => selectorLabels_.Clear();

        public CriAtomExPlayback Start()
        {
            status_ = Status.Playing;
            playbackId = ++lastId_;
            return new CriAtomExPlayback(this, playbackId);
        }

        public void Stop() { status_ = Status.Stop; playbackId = 0; }
    }

    public struct CriAtomExPlayback
    {
        public enum Status { Prep, Playing, Removed }

        readonly CriAtomExPlayer player_;
        public readonly uint id;

        internal CriAtomExPlayback(CriAtomExPlayer player, uint id) { player_ = player; this.id = id; }

        public Status GetStatus() => player_ != null && id != 0 && player_.playbackId == id ? Status.Playing : Status.Removed;
    }

    public class CriAtomEx3dSource
    {
        public float minDistance { get; private set; }
        public float maxDistance { get; private set; }

        public void SetMinMaxDistance(float minDistance, float maxDistance) { this.minDistance = minDistance; this.maxDistance = maxDistance; }
        /// <summary>
        /// Empty in this stub, whereas CRI ADX2 applies the set parameters, such as these
        /// distances, to the sounds using this source.
        /// </summary>
        public void Update() { }
    }

    public class CriAtomExStandardVoicePool
    {
    }
}
