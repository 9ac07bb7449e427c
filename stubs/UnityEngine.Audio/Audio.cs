// Stand-in for Unity's audio (UnityEngine.AudioModule, UnityEngine.Audio): sources, clips, listener and mixers keep what is set, nothing is heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioSourceCurveType { CustomRolloff = 0, SpatialBlend = 1, ReverbZoneMix = 2, Spread = 3 }
    public enum AudioSpeakerMode { Mono = 1, Stereo = 2, Quad = 3, Surround = 4, Mode5point1 = 5, Mode7point1 = 6, Prologic = 7 }

    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        /// <summary>
        /// The stream flag is ignored, and the clip holds no sample data, only its sizes.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    /// <summary>A playing source counts as playing until its clip's length (at pitch) has passed, or forever with loop.</summary>
    public sealed class AudioSource : Behaviour
    {
        Dictionary<AudioSourceCurveType, AnimationCurve> m_Curves = new Dictionary<AudioSourceCurveType, AnimationCurve>();
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_Start;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float spread { get; set; }
        public float panStereo { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying => m_Playing && clip != null && (loop || (Time.time - m_Start) * Mathf.Abs(pitch) < clip.length);

        public void Play() { m_Playing = true; m_Start = Time.time; }
        public void Stop() => m_Playing = false;
        public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve) => m_Curves[type] = curve;
        public AnimationCurve GetCustomCurve(AudioSourceCurveType type) => m_Curves.TryGetValue(type, out var c) ? c : new AnimationCurve();
        internal override void OnEnableInternal() { if (playOnAwake && clip != null) Play(); }
        internal override void OnDisableInternal() => m_Playing = false;
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        /// <summary>Silence.</summary>
        public static void GetOutputData(float[] samples, int channel) => Array.Clear(samples, 0, samples.Length);
    }

    public struct AudioConfiguration
    {
        public AudioSpeakerMode speakerMode;
    }

    public static class AudioSettings
    {
        static AudioConfiguration s_Config = new AudioConfiguration { speakerMode = AudioSpeakerMode.Stereo };
        public static AudioConfiguration GetConfiguration() => s_Config;
        public static bool Reset(AudioConfiguration config) { s_Config = config; return true; }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// Stand-in entry (no mixer assets exist): new AudioMixer(name, groups, snapshots) builds a mixer whose root group is
    /// "Master" with the named groups under it.
    /// </summary>
    public class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();
        readonly List<AudioMixerSnapshot> m_Snapshots = new List<AudioMixerSnapshot>();
        readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();

        public AudioMixer(string name, string[] groups, string[] snapshots)
        {
            this.name = name;
            foreach (var g in new[] { "Master" }.Concat(groups ?? new string[0]))
                m_Groups.Add(new AudioMixerGroup { name = g, audioMixer = this, m_Path = g == "Master" ? g : "Master/" + g });
            foreach (var s in snapshots ?? new string[0]) m_Snapshots.Add(new AudioMixerSnapshot { name = s, audioMixer = this });
        }
        /// <summary>Groups whose path ("Master/name") contains subPath, the root first.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => m_Groups.Where(g => g.m_Path.IndexOf(subPath ?? "", StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
        public AudioMixerSnapshot FindSnapshot(string name) => m_Snapshots.Find(s => s.name == name);
        /// <summary>
        /// Any name is accepted and true is returned, while Unity returns false for a parameter
        /// that is not exposed; GetFloat here fails until SetFloat has set that name.
        /// </summary>
        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
        public bool GetFloat(string name, out float value) => m_Params.TryGetValue(name, out value);
        /// <summary>
        /// Snapshot transitions do nothing in this stub; Unity blends mixer settings toward the
        /// snapshots over timeToReach.
        /// </summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
    }

    public class AudioMixerGroup : Object
    {
        internal string m_Path;
        internal AudioMixerGroup() { }
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot() { }
        public AudioMixer audioMixer { get; internal set; }
    }
}
