// Stand-in for Unity's Animator and its state, clip and transition info (UnityEngine.AnimationModule): parameters kept, states tracked by name, nothing animated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// States come from Play/CrossFadeInFixedTime; a state's clip is the controller clip of the same name (without one, a
    /// blank clip of its name: length 1 s, no loop). Time advances by deltaTime * speed each frame after Update (in FixedUpdate for AnimatePhysics).
    /// The controller's StateMachineBehaviours get OnStateEnter/Update/Exit for the states they sit on (AddBehaviour).
    /// </summary>
    public class Animator : Behaviour
    {
        sealed class State { public int full, shortHash; public string path; public AnimationClip clip; public float length = 1f, time; public bool loop, entered; }
        sealed class Layer { public State cur, next; public float dur, elapsed; public readonly List<State> exits = new List<State>(); }

        static readonly List<Animator> s_Enabled = new List<Animator>();
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        static bool s_Hooked;

        RuntimeAnimatorController m_Controller;
        [NonSerialized] Layer[] m_Layers;
        [NonSerialized] Dictionary<int, object> m_Params;
        [NonSerialized] List<(StateMachineBehaviour b, int layer, string state)> m_Behaviours;

        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set { m_Controller = value; m_Behaviours = null; Rebind(); }
        }
        RuntimeAnimatorController Source => m_Controller != null ? m_Controller.Source : null;
        string[] LayerNames => Source != null && Source.layers.Length > 0 ? Source.layers : new[] { "Base Layer" };
        Layer[] Layers => m_Layers ??= LayerNames.Select(_ => new Layer()).ToArray();
        Dictionary<int, object> Params
        {
            get
            {
                if (m_Params != null) return m_Params;
                m_Params = new Dictionary<int, object>();
                if (Source != null)
                    foreach (var p in Source.parameters)
                        m_Params[p.nameHash] = p.type == AnimatorControllerParameterType.Float ? p.defaultFloat
                            : p.type == AnimatorControllerParameterType.Int ? p.defaultInt : (object)p.defaultBool;
                return m_Params;
            }
        }

        /// <summary>CRC-32 of the UTF-8 name, as stable as Unity's.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            int hash = (int)~crc;
            lock (s_Names) s_Names[hash] = name;
            return hash;
        }

        // ---- parameters ----
        public void SetFloat(string name, float value) => Params[StringToHash(name)] = value;
        /// <summary>
        /// Any id is stored here, even one the controller does not declare, and reading a missing
        /// one gives the type's default; Unity warns that the parameter does not exist and sets
        /// nothing.
        /// </summary>
        public void SetFloat(int id, float value) => Params[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => Params.TryGetValue(id, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => Params[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => Params[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => Params.TryGetValue(id, out var v) && v is int i ? i : 0;
        public void SetBool(string name, bool value) => Params[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => Params[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => Params.TryGetValue(id, out var v) && v is bool b && b;
        /// <summary>No transitions consume triggers here: a trigger stays set until ResetTrigger.</summary>
        public void SetTrigger(string name) => Params[StringToHash(name)] = true;
        public void SetTrigger(int id) => Params[id] = true;
        public void ResetTrigger(string name) => Params[StringToHash(name)] = false;
        public void ResetTrigger(int id) => Params[id] = false;
        public AnimatorControllerParameter[] parameters => Source != null ? (AnimatorControllerParameter[])Source.parameters.Clone() : new AnimatorControllerParameter[0];

        // ---- layers and states ----
        public int layerCount => LayerNames.Length;
        public int GetLayerIndex(string layerName) => Array.IndexOf(LayerNames, layerName);
        /// <summary>
        /// Always 1 here, unlike Unity, which returns the layer's current weight as set by
        /// SetLayerWeight.
        /// </summary>
        public float GetLayerWeight(int layerIndex) => 1f;

        State Make(int hash, int layer)
        {
            string name;
            lock (s_Names) s_Names.TryGetValue(hash, out name);
            var s = new State { full = hash, shortHash = hash };
            if (name == null) return s;
            var shortName = name.Substring(name.LastIndexOf('.') + 1);
            s.shortHash = StringToHash(shortName);
            s.full = name.Contains('.') ? hash : StringToHash(LayerNames[layer] + "." + name);
            s.path = name.StartsWith(LayerNames[layer] + ".") ? name.Substring(LayerNames[layer].Length + 1) : name;
            s.clip = Source?.animationClips.FirstOrDefault(c => c != null && c.name == shortName);
            if (s.clip != null) { s.length = s.clip.length > 0 ? s.clip.length : 1f; s.loop = s.clip.isLooping; }
            return s;
        }

        /// <summary>True if the controller has a clip for the state, or has no clips at all (nothing to check against).</summary>
        public bool HasState(int layerIndex, int stateID)
        {
            var clips = Source?.animationClips;
            if (clips == null || clips.Length == 0) return true;
            var layer = LayerNames[layerIndex];
            return clips.Any(c => c != null && (StringToHash(c.name) == stateID || StringToHash(layer + "." + c.name) == stateID));
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (layer < 0) layer = 0;
            if (layer >= Layers.Length) { Debug.LogWarning($"Animator.Play: invalid layer index {layer} ({name})"); return; }
            var L = Layers[layer];
            var s = Make(stateNameHash, layer);
            if (float.IsNegativeInfinity(normalizedTime) && L.next == null && L.cur != null && L.cur.full == s.full) return;
            s.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * s.length;
            Leave(L);
            L.cur = s;
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
        {
            if (layer < 0) layer = 0;
            if (layer >= Layers.Length) { Debug.LogWarning($"Animator.CrossFadeInFixedTime: invalid layer index {layer} ({name})"); return; }
            var L = Layers[layer];
            var s = Make(StringToHash(stateName), layer);
            s.time = fixedTimeOffset;
            if (fixedTransitionDuration <= 0f || L.cur == null) { Leave(L); L.cur = s; return; }
            if (L.next != null && L.next.entered) L.exits.Add(L.next);
            L.next = s;
            L.dur = fixedTransitionDuration;
            L.elapsed = 0f;
        }

        static void Leave(Layer L)
        {
            if (L.cur != null && L.cur.entered) L.exits.Add(L.cur);
            if (L.next != null && L.next.entered) L.exits.Add(L.next);
            L.cur = L.next = null;
        }

        AnimatorStateInfo Info(State s) => s == null ? default : new AnimatorStateInfo(s.full, s.shortHash, s.time / s.length, s.length, speed, s.loop);
        Layer At(int layerIndex) => layerIndex >= 0 && layerIndex < Layers.Length ? Layers[layerIndex] : new Layer();
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info(At(layerIndex).cur);
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => Info(At(layerIndex).next);
        public bool IsInTransition(int layerIndex) => At(layerIndex).next != null;
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            var L = At(layerIndex);
            return L.next == null ? default : new AnimatorTransitionInfo(L.dur, L.elapsed / L.dur);
        }
        float NextWeight(Layer L) => L.next == null ? 0f : Mathf.Clamp01(L.elapsed / L.dur);
        static AnimatorClipInfo[] Clips(State s, float weight) => s == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(s.clip ??= new AnimationClip { name = s.path }, weight) };
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { var L = At(layerIndex); return Clips(L.cur, 1f - NextWeight(L)); }
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { var L = At(layerIndex); return Clips(L.next, NextWeight(L)); }
        public void GetCurrentAnimatorClipInfo(int layerIndex, List<AnimatorClipInfo> clips) { clips.Clear(); clips.AddRange(GetCurrentAnimatorClipInfo(layerIndex)); }
        public void GetNextAnimatorClipInfo(int layerIndex, List<AnimatorClipInfo> clips) { clips.Clear(); clips.AddRange(GetNextAnimatorClipInfo(layerIndex)); }

        /// <summary>Back to no state and default parameters.</summary>
        public void Rebind() { m_Layers = null; m_Params = null; }

        // ---- root motion: none but target matching ----
        public Vector3 rootPosition => transform.position;
        public Quaternion rootRotation => transform.rotation;
        public Vector3 deltaPosition => Vector3.zero;
        public Quaternion deltaRotation => Quaternion.identity;
        sealed class Match { public Vector3 target, weight; public float start, end; public State state; public Vector3 from; }
        [NonSerialized] Match m_Match;
        /// <summary>
        /// Moves the root (this transform) so that it reaches matchPosition (by the mask's weight on each axis) when the base
        /// layer's state reaches targetNormalizedTime, from where it stood at startNormalizedTime; one match at a time (later calls
        /// are dropped until it ends), on the state that is current outside a transition, as in Unity.
        /// </summary>
        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime)
        {
            // matchRotation, targetBodyPart and the mask's rotation weight are ignored here, and
            // only the root is moved; Unity also matches rotation and brings the given body part
            // to the target.
            if (m_Match == null) m_Match = new Match { target = matchPosition, weight = weightMask.positionXYZWeight, start = startNormalizedTime, end = targetNormalizedTime };
        }
        void StepMatch()
        {
            var L = Layers[0];
            if (L.cur == null || L.next != null) return;
            if (m_Match.state != null && m_Match.state != L.cur) { m_Match = null; return; }
            var t = L.cur.time / L.cur.length;
            if (t < m_Match.start) return;
            if (m_Match.state == null) (m_Match.state, m_Match.from) = (L.cur, transform.position);
            var k = Mathf.Clamp01((t - m_Match.start) / Mathf.Max(m_Match.end - m_Match.start, 1e-5f));
            transform.position = m_Match.from + Vector3.Scale(m_Match.target - m_Match.from, m_Match.weight) * k;
            if (t >= m_Match.end) m_Match = null;
        }

        // ---- behaviours ----
        List<(StateMachineBehaviour b, int layer, string state)> Behaviours => m_Behaviours ??= Source == null ? new List<(StateMachineBehaviour, int, string)>()
            : Source.m_Behaviours.Where(x => x.b != null).Select(x => (Instantiate(x.b), x.layer, x.state)).ToList();
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => Behaviours.Select(x => x.b).OfType<T>().ToArray();

        // ---- evaluation ----
        /// <summary>Evaluates the animator by deltaTime seconds (before speed), as Unity's manual Update.</summary>
        public void Update(float deltaTime)
        {
            var layers = Layers;
            float dt = deltaTime * speed;
            for (int i = 0; i < layers.Length; i++)
            {
                var L = layers[i];
                foreach (var s in L.exits.ToArray()) Send(s, i, 2);
                L.exits.Clear();
                if (L.cur != null && !L.cur.entered) { L.cur.entered = true; Send(L.cur, i, 0); }
                if (L.next != null && !L.next.entered) { L.next.entered = true; Send(L.next, i, 0); }
                if (L.cur != null) L.cur.time += dt;
                if (L.next != null)
                {
                    L.next.time += dt;
                    L.elapsed += dt;
                    if (L.elapsed >= L.dur) { var old = L.cur; L.cur = L.next; L.next = null; Send(old, i, 2); }
                }
                if (L.cur != null) Send(L.cur, i, 1);
                if (L.next != null) Send(L.next, i, 1);
            }
            if (m_Match != null) StepMatch();
        }

        void Send(State s, int layer, int kind)
        {
            if (s == null) return;
            foreach (var (b, l, on) in Behaviours.ToArray())
            {
                if (l != layer || !b || on != null && s.path != on && s.path?.StartsWith(on + ".") != true) continue;
                var info = Info(s);
                try
                {
                    if (kind == 0) b.OnStateEnter(this, info, layer);
                    else if (kind == 1) b.OnStateUpdate(this, info, layer);
                    else b.OnStateExit(this, info, layer);
                }
                catch (Exception e) { Debug.LogException(e, b); }
            }
        }

        internal override void OnEnableInternal()
        {
            s_Enabled.Add(this);
            if (s_Hooked) return;
            s_Hooked = true;
            EngineLoop.Subscribe(EnginePhase.FixedUpdate, () => Tick(true));
            EngineLoop.Subscribe(EnginePhase.PreLateUpdate, () => Tick(false));
        }
        internal override void OnDisableInternal() => s_Enabled.Remove(this);
        static void Tick(bool physics)
        {
            foreach (var a in s_Enabled.ToArray())
                if (a && (a.updateMode == AnimatorUpdateMode.AnimatePhysics) == physics)
                    a.Update(a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
        }
    }

    public struct AnimatorStateInfo
    {
        int m_Full, m_Short;
        float m_Time, m_Length, m_Speed;
        bool m_Loop;
        internal AnimatorStateInfo(int full, int shortHash, float normalizedTime, float length, float speed, bool loop)
        { m_Full = full; m_Short = shortHash; m_Time = normalizedTime; m_Length = length; m_Speed = speed; m_Loop = loop; }
        public int fullPathHash => m_Full;
        public int shortNameHash => m_Short;
        public float normalizedTime => m_Time;
        public float length => m_Length;
        public float speed => m_Speed;
        public bool loop => m_Loop;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_Full || h == m_Short; }
    }

    public struct AnimatorClipInfo
    {
        internal AnimatorClipInfo(AnimationClip clip, float weight) { this.clip = clip; this.weight = weight; }
        public AnimationClip clip { get; }
        public float weight { get; }
    }

    public struct AnimatorTransitionInfo
    {
        internal AnimatorTransitionInfo(float duration, float normalizedTime) { this.duration = duration; this.normalizedTime = normalizedTime; }
        public float duration { get; }
        public float normalizedTime { get; }
    }

    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AvatarTarget { Root = 0, Body = 1, LeftFoot = 2, RightFoot = 3, LeftHand = 4, RightHand = 5 }

    public struct MatchTargetWeightMask
    {
        public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight) { this.positionXYZWeight = positionXYZWeight; this.rotationWeight = rotationWeight; }
        public Vector3 positionXYZWeight { get; set; }
        public float rotationWeight { get; set; }
    }
}
