// Stand-in for Unity's ParticleSystem, its modules and ParticleCollisionEvent (UnityEngine.ParticleSystemModule): settings kept, nothing simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSubEmitterType { Birth = 0, Collision = 1, Death = 2, Trigger = 3, Manual = 4 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    /// <summary>
    /// Play/Stop/Pause/Clear keep the play state. No particles are emitted: a playing system counts as playing until
    /// main.duration has passed since Play (always, if main.loop); the particle list is only what SetParticles wrote.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        [Serializable] internal sealed class MainData { public float duration = 5f; public bool loop = true, playOnAwake = true; public int maxParticles = 1000; public MinMaxCurve startLifetime = new MinMaxCurve(5f); public MinMaxGradient startColor = new MinMaxGradient(Color.white); }
        [Serializable] internal sealed class ShapeData { public bool enabled = true; public Mesh mesh; public MeshRenderer meshRenderer; public SkinnedMeshRenderer skinnedMeshRenderer; }
        [Serializable] internal sealed class EmissionData { public bool enabled = true; }
        [Serializable] internal sealed class SubEmitterData { public bool enabled; public List<ParticleSystem> systems = new List<ParticleSystem>(); public List<ParticleSystemSubEmitterType> types = new List<ParticleSystemSubEmitterType>(); }

        MainData m_Main = new MainData();
        ShapeData m_Shape = new ShapeData();
        EmissionData m_Emission = new EmissionData();
        SubEmitterData m_SubEmitters = new SubEmitterData();
        [NonSerialized] bool m_Playing, m_Paused, m_Started;
        [NonSerialized] float m_StartTime, m_Time;
        [NonSerialized] Particle[] m_Particles = new Particle[0];

        public MainModule main => new MainModule { d = m_Main };
        public ShapeModule shape => new ShapeModule { d = m_Shape };
        public EmissionModule emission => new EmissionModule { d = m_Emission };
        public SubEmittersModule subEmitters => new SubEmittersModule { d = m_SubEmitters };
        public bool useAutoRandomSeed { get; set; } = true;
        public uint randomSeed { get; set; }

        public float time => m_Paused || !m_Playing ? m_Time : m_Time + Time.time - m_StartTime;
        public bool isPlaying => m_Playing && !m_Paused && (m_Main.loop || time < m_Main.duration);
        public bool IsAlive(bool withChildren = true) => isPlaying || m_Particles.Length > 0 || withChildren && Each(true, p => p != this && p.IsAlive(false));

        bool Each(bool withChildren, Func<ParticleSystem, bool> f)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) if (f(p)) return true;
            return false;
        }
        public void Play(bool withChildren = true) => Each(withChildren, p =>
        {
            if (!p.isPlaying) { p.m_Time = p.m_Paused ? p.m_Time : 0f; p.m_StartTime = Time.time; }
            p.m_Playing = true; p.m_Paused = false; p.m_Started = true;
            return false;
        });
        public void Pause(bool withChildren = true) => Each(withChildren, p => { if (p.isPlaying) { p.m_Time = p.time; p.m_Paused = true; } return false; });
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) => Each(withChildren, p =>
        {
            p.m_Time = 0f; p.m_Playing = p.m_Paused = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.m_Particles = new Particle[0];
            return false;
        });
        public void Clear(bool withChildren = true) => Each(withChildren, p => { p.m_Particles = new Particle[0]; return false; });
        /// <summary>Advances the clock by t (from 0 if restart) and leaves the system paused, as Unity's Simulate does.</summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true) => Each(withChildren, p =>
        {
            p.m_Time = (restart ? 0f : p.time) + t; p.m_Playing = p.m_Paused = true; p.m_Started = true;
            return false;
        });

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, m_Particles.Length);
            Array.Copy(m_Particles, particles, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size) { m_Particles = new Particle[Math.Min(size, particles.Length)]; Array.Copy(particles, m_Particles, m_Particles.Length); }
        /// <summary>No particle collides here: always 0 events.</summary>
        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents) { collisionEvents.Clear(); return 0; }

        internal override void OnEnableInternal() { if (m_Main.playOnAwake && !m_Started) Play(false); }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
        }

        public struct MainModule
        {
            internal MainData d;
            public float duration { get => d.duration; set => d.duration = value; }
            public bool loop { get => d.loop; set => d.loop = value; }
            public bool playOnAwake { get => d.playOnAwake; set => d.playOnAwake = value; }
            public int maxParticles { get => d.maxParticles; set => d.maxParticles = value; }
            public MinMaxCurve startLifetime { get => d.startLifetime; set => d.startLifetime = value; }
            public MinMaxGradient startColor { get => d.startColor; set => d.startColor = value; }
        }

        public struct ShapeModule
        {
            internal ShapeData d;
            public bool enabled { get => d.enabled; set => d.enabled = value; }
            public Mesh mesh { get => d.mesh; set => d.mesh = value; }
            public MeshRenderer meshRenderer { get => d.meshRenderer; set => d.meshRenderer = value; }
            public SkinnedMeshRenderer skinnedMeshRenderer { get => d.skinnedMeshRenderer; set => d.skinnedMeshRenderer = value; }
        }

        public struct EmissionModule
        {
            internal EmissionData d;
            public bool enabled { get => d.enabled; set => d.enabled = value; }
        }

        public struct SubEmittersModule
        {
            internal SubEmitterData d;
            public bool enabled { get => d.enabled; set => d.enabled = value; }
            public int subEmittersCount => d.systems.Count;
            public ParticleSystem GetSubEmitterSystem(int index) => d.systems[index];
            public ParticleSystemSubEmitterType GetSubEmitterType(int index) => d.types[index];
            public void AddSubEmitter(ParticleSystem subEmitter, ParticleSystemSubEmitterType type, int properties) { d.systems.Add(subEmitter); d.types.Add(type); }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float constant { get => constantMax; set => constantMax = value; }
            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = 0f; constantMax = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Color color { get => colorMax; set => colorMax = value; }
            public MinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; colorMin = default; colorMax = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; internal set; }
    }
}
