// Stand-in for Unity's Playables (UnityEngine.Playables, UnityEngine.Animations playables) and ExposedReference: graphs keep time and speed, evaluate nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public T defaultValue;
    }
}

namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode { DSPClock = 0, GameTime = 1, UnscaledGameTime = 2, Manual = 3 }

    public struct FrameData
    {
        public float deltaTime { get; internal set; }
    }

    public struct PlayableBinding
    {
        internal PlayableBinding(string streamName, Object sourceObject, Type outputTargetType)
        { this.streamName = streamName; this.sourceObject = sourceObject; this.outputTargetType = outputTargetType; }
        public string streamName { get; }
        public Object sourceObject { get; }
        public Type outputTargetType { get; }
    }

    public interface IPlayableAsset
    {
        double duration { get; }
        IEnumerable<PlayableBinding> outputs { get; }
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public virtual double duration => 0;
        public virtual IEnumerable<PlayableBinding> outputs { get { yield break; } }
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    /// <summary>Its callbacks are declared for subclasses; no graph here calls them.</summary>
    public abstract class PlayableBehaviour
    {
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    /// <summary>A handle to a node of a PlayableGraph: local time and speed.</summary>
    public struct Playable
    {
        internal sealed class Node { public double time; public double speed = 1; public object data; }
        internal Node m_Node;
        public static Playable Null => default;
        public bool IsValid() => m_Node != null;
        public double GetTime() => m_Node?.time ?? 0;
        public double GetSpeed() => m_Node?.speed ?? 0;
        public void SetSpeed(double value) { if (m_Node != null) m_Node.speed = value; }
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        Playable m_Playable;
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) => Create(graph, new T(), inputCount);
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0) => new ScriptPlayable<T> { m_Playable = graph.Add(template ?? new T()) };
        public T GetBehaviour() => m_Playable.m_Node?.data as T;
        public static implicit operator Playable(ScriptPlayable<T> p) => p.m_Playable;
    }

    /// <summary>While playing, its playables' time advances each frame (after Update) by deltaTime * speed.</summary>
    public struct PlayableGraph
    {
        internal sealed class Graph { public readonly List<Playable.Node> nodes = new List<Playable.Node>(); public bool playing; public DirectorUpdateMode mode = DirectorUpdateMode.GameTime; }
        static readonly List<Graph> s_Playing = new List<Graph>();
        static IDisposable s_Hook;
        internal Graph m_Graph;

        public static PlayableGraph Create() => new PlayableGraph { m_Graph = new Graph() };
        /// <summary>
        /// The name is dropped in this stub, while Unity keeps it for the graph.
        /// </summary>
        public static PlayableGraph Create(string name) => Create();
        public bool IsValid() => m_Graph != null;
        public bool IsPlaying() => m_Graph != null && m_Graph.playing;
        public void SetTimeUpdateMode(DirectorUpdateMode value) => m_Graph.mode = value;
        /// <summary>
        /// The index counts every playable added to the graph, in order of creation, unlike Unity,
        /// which counts only root playables.
        /// </summary>
        public Playable GetRootPlayable(int index) => new Playable { m_Node = m_Graph.nodes[index] };
        internal Playable Add(object data) { var n = new Playable.Node { data = data }; m_Graph.nodes.Add(n); return new Playable { m_Node = n }; }
        public void Play()
        {
            m_Graph.playing = true;
            if (!s_Playing.Contains(m_Graph)) s_Playing.Add(m_Graph);
            s_Hook ??= EngineLoop.Subscribe(EnginePhase.PreLateUpdate, () =>
            {
                foreach (var g in s_Playing.ToArray())
                {
                    if (g.mode == DirectorUpdateMode.Manual) continue;
                    // DSPClock is treated here as unscaled game time, while Unity follows the
                    // audio DSP clock.
                    float dt = g.mode == DirectorUpdateMode.GameTime ? Time.deltaTime : Time.unscaledDeltaTime;
                    foreach (var n in g.nodes) n.time += dt * n.speed;
                }
            });
        }
        public void Stop() { if (m_Graph == null) return; m_Graph.playing = false; s_Playing.Remove(m_Graph); }
        public void Destroy() { Stop(); m_Graph = null; }
    }

    /// <summary>Runs the clock of its asset in game time, emits Timeline signals on the way, and stops (raising stopped) at the end.</summary>
    public class PlayableDirector : Behaviour
    {
        [NonSerialized] Dictionary<Object, Object> m_Bindings = new Dictionary<Object, Object>();
        static readonly List<PlayableDirector> s_Playing = new List<PlayableDirector>();
        static IDisposable s_Hook;

        public PlayableAsset playableAsset { get; set; }
        public double time { get; set; }
        public double duration => playableAsset != null ? playableAsset.duration : 0;
        public event Action<PlayableDirector> stopped;

        public void SetGenericBinding(Object key, Object value) { if (key != null) m_Bindings[key] = value; }
        public Object GetGenericBinding(Object key) => key != null && m_Bindings.TryGetValue(key, out var v) ? v : null;

        public void Play(PlayableAsset asset) { playableAsset = asset; Play(); }
        public void Play()
        {
            if (s_Playing.Contains(this)) return;
            if (time >= duration) time = 0;
            s_Playing.Add(this);
            s_Hook ??= EngineLoop.Subscribe(EnginePhase.PreLateUpdate, () => { foreach (var d in s_Playing.ToArray()) d.Tick(); });
        }
        public void Stop()
        {
            time = 0;
            if (s_Playing.Remove(this)) stopped?.Invoke(this);
        }

        void Tick()
        {
            if (!this || !isActiveAndEnabled) return;
            double from = time;
            // The director always advances by scaled Time.deltaTime here, and no time update mode
            // is offered, unlike Unity's timeUpdateMode.
            time += Time.deltaTime;
            Timeline.SignalReceiver.Emit(this, from, Math.Min(time, duration));
            if (time >= duration) Stop();
        }
        internal override void OnDisableInternal() => Stop();
    }
}

namespace UnityEngine.Animations
{
    using UnityEngine.Playables;

    public struct AnimationClipPlayable
    {
        Playable m_Playable;
        public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip) => new AnimationClipPlayable { m_Playable = graph.Add(clip) };
        public static implicit operator Playable(AnimationClipPlayable p) => p.m_Playable;
    }

    public struct AnimationPlayableOutput
    {
        Playable m_Source;
        public Animator target { get; private set; }
        /// <summary>
        /// Graph and name are ignored: this stub never attaches the output to the graph or drives
        /// the Animator, whereas Unity registers the output in the graph.
        /// </summary>
        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target) => new AnimationPlayableOutput { target = target };
        public void SetSourcePlayable(Playable value) => m_Source = value;
    }
}
