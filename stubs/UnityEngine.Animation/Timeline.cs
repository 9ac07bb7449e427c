// Stand-in for Unity's Timeline (UnityEngine.Timeline): assets hold tracks, clips and signal markers; a PlayableDirector only runs the clock and emits signals.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute { public readonly Type type; public TrackBindingTypeAttribute(Type type) { this.type = type; } }

    public class TimelineAsset : PlayableAsset
    {
        internal List<TrackAsset> m_Tracks = new List<TrackAsset>();
        public T CreateTrack<T>(string name) where T : TrackAsset, new()
        {
            var t = CreateInstance<T>();
            t.name = name;
            m_Tracks.Add(t);
            return t;
        }
        public IEnumerable<TrackAsset> GetOutputTracks() => m_Tracks;
        public override IEnumerable<PlayableBinding> outputs => m_Tracks.SelectMany(t => t.outputs);
        public override double duration => m_Tracks.Count == 0 ? 0 : m_Tracks.Max(t => t.End);
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => graph.Add(this);
    }

    public sealed class TimelineClip
    {
        public Object asset { get; set; }
        public string displayName { get; set; }
        public double start { get; set; }
        public double duration { get; set; } = 1;
        public double end => start + duration;
    }

    public interface IMarker { double time { get; set; } }
    public abstract class Marker : ScriptableObject, IMarker { public double time { get; set; } }

    public abstract class TrackAsset : PlayableAsset
    {
        internal List<TimelineClip> m_Clips = new List<TimelineClip>();
        internal List<IMarker> m_Markers = new List<IMarker>();

        public IEnumerable<TimelineClip> GetClips() => m_Clips;
        public TimelineClip CreateClip<T>() where T : ScriptableObject, IPlayableAsset
        {
            var c = new TimelineClip { asset = CreateInstance<T>(), displayName = typeof(T).Name, start = End };
            m_Clips.Add(c);
            return c;
        }
        public T CreateMarker<T>(double time) where T : ScriptableObject, IMarker
        {
            var m = CreateInstance<T>();
            m.time = time;
            m_Markers.Add(m);
            return m;
        }
        internal double End => Math.Max(m_Clips.Count == 0 ? 0 : m_Clips.Max(c => c.end), m_Markers.Count == 0 ? 0 : m_Markers.Max(m => m.time));
        public override double duration => End;
        /// <summary>One output named after the track; its target type comes from [TrackBindingType].</summary>
        public override IEnumerable<PlayableBinding> outputs
        {
            get { yield return new PlayableBinding(name, this, ((TrackBindingTypeAttribute)Attribute.GetCustomAttribute(GetType(), typeof(TrackBindingTypeAttribute)))?.type); }
        }
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => graph.Add(this);
        /// <summary>
        /// The mixer is a single node for the track; inputCount is ignored, while Unity creates a
        /// mixer with that many inputs.
        /// </summary>
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => graph.Add(this);
    }

    [TrackBindingType(typeof(Animator))] public class AnimationTrack : TrackAsset { }
    public class ControlTrack : TrackAsset { }

    public class ControlPlayableAsset : PlayableAsset
    {
        public ExposedReference<GameObject> sourceGameObject;
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => graph.Add(this);
    }

    public class SignalAsset : ScriptableObject { }

    public class SignalEmitter : Marker
    {
        public SignalAsset asset { get; set; }
    }

    public class SignalReceiver : MonoBehaviour
    {
        readonly List<(SignalAsset signal, UnityEvent reaction)> m_Reactions = new List<(SignalAsset, UnityEvent)>();
        public void AddReaction(SignalAsset asset, UnityEvent reaction) => m_Reactions.Add((asset, reaction));

        /// <summary>Signals whose time lies in (from, to] go to the receivers on the director's object and on the track's bound object.</summary>
        internal static void Emit(PlayableDirector director, double from, double to)
        {
            if (!(director.playableAsset is TimelineAsset timeline)) return;
            foreach (var track in timeline.m_Tracks)
                foreach (var e in track.m_Markers.OfType<SignalEmitter>())
                {
                    if (e.time <= from || e.time > to || e.asset == null) continue;
                    var bound = director.GetGenericBinding(track);
                    var targets = new List<GameObject> { director.gameObject };
                    var go = bound as GameObject ?? (bound as Component)?.gameObject;
                    // The director's own object always receives signals here, even when the track
                    // is bound to another object, whereas Unity sends a bound track's signals only
                    // to the bound object.
                    if (go != null && go != director.gameObject) targets.Add(go);
                    foreach (var target in targets)
                        foreach (var r in target.GetComponents<SignalReceiver>())
                            foreach (var (signal, reaction) in r.m_Reactions.ToArray())
                                if (signal == e.asset) reaction?.Invoke();
                }
        }
    }
}
