// Stand-in for Cinemachine 2.x (namespace Cinemachine): virtual cameras hold their settings and move their transforms where they follow and aim; the brain puts its Camera where the live camera is.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public sealed class CinemachineCore
    {
        public enum Stage { Body = 0, Aim = 1, Noise = 2, Finalize = 3 }
        /// <summary>Enabled virtual cameras, the most recently enabled first (it wins a priority tie).</summary>
        internal static readonly List<CinemachineVirtualCameraBase> s_Active = new List<CinemachineVirtualCameraBase>();
    }

    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView, OrthographicSize, NearClipPlane, FarClipPlane;
        public static LensSettings Default => new LensSettings { FieldOfView = 40f, OrthographicSize = 10f, NearClipPlane = 0.1f, FarClipPlane = 5000f };
    }

    public struct CameraState
    {
        public LensSettings Lens;
        public Vector3 RawPosition;
        public Quaternion RawOrientation;
    }

    [Serializable]
    public struct CinemachineBlendDefinition
    {
        public enum Style { Cut, EaseInOut, EaseIn, EaseOut, HardIn, HardOut, Linear, Custom }
        public Style m_Style;
        public float m_Time;
        public AnimationCurve m_CustomCurve;
        public CinemachineBlendDefinition(Style style, float time) { m_Style = style; m_Time = time; m_CustomCurve = null; }
        public float BlendTime => m_Style == Style.Cut ? 0f : m_Time;
        /// <summary>The custom curve for Custom, else linear.</summary>
        public AnimationCurve BlendCurve => m_Style == Style.Custom && m_CustomCurve != null ? m_CustomCurve : AnimationCurve.Linear(0f, 0f, 1f, 1f);
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public enum BlendHint { None, SphericalPosition, CylindricalPosition, ScreenSpaceAimWhenTargetsDiffer }
        [Serializable] public struct TransitionParams { public BlendHint m_BlendHint; }

        public int m_Priority = 10;
        public CinemachineCore.Stage[] m_LockStageInInspector = new CinemachineCore.Stage[0];
        public string Name => name;
        public GameObject VirtualCameraGameObject => gameObject;
        public abstract Transform Follow { get; set; }
        public abstract Transform LookAt { get; set; }
        public abstract CameraState State { get; }

        protected virtual void OnEnable() { CinemachineCore.s_Active.Remove(this); CinemachineCore.s_Active.Insert(0, this); }
        protected virtual void OnDisable() => CinemachineCore.s_Active.Remove(this);
    }

    /// <summary>
    /// Pipeline kept simple: with a Transposer and a Follow target the camera sits at Follow + m_FollowOffset (an orbital
    /// transposer turns the offset by m_Heading.m_Bias degrees about world up); with a LookAt target it faces it;
    /// a CinemachineCameraOffset adds its offset in camera space. Otherwise the camera is where its transform is.
    /// </summary>
    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens = LensSettings.Default;
        public TransitionParams m_Transitions;
        public Transform m_Follow, m_LookAt;
        public override Transform Follow { get => m_Follow; set => m_Follow = value; }
        public override Transform LookAt { get => m_LookAt; set => m_LookAt = value; }

        /// <summary>The pipeline component of type T on this camera or its children.</summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>(true);
        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase => GetCinemachineComponent<T>() ?? gameObject.AddComponent<T>();

        public override CameraState State
        {
            get
            {
                var (pos, rot) = Raw();
                if (TryGetComponent<CinemachineCameraOffset>(out var extra)) pos += rot * extra.m_Offset;
                return new CameraState { Lens = m_Lens, RawPosition = pos, RawOrientation = rot };
            }
        }

        /// <summary>Where the body and aim put the camera, before extensions.</summary>
        (Vector3, Quaternion) Raw()
        {
            var t = transform;
            Vector3 pos = t.position;
            Quaternion rot = t.rotation;
            var body = GetCinemachineComponent<CinemachineTransposer>();
            if (body != null && m_Follow != null)
            {
                var offset = body.m_FollowOffset;
                if (body is CinemachineOrbitalTransposer orbital) offset = Quaternion.AngleAxis(orbital.m_Heading.m_Bias, Vector3.up) * offset;
                pos = m_Follow.position + offset;
            }
            if (m_LookAt != null && m_LookAt.position != pos) rot = Quaternion.LookRotation(m_LookAt.position - pos);
            return (pos, rot);
        }

        /// <summary>Each frame (before the brains): the camera's transform takes the position it follows to and the orientation it aims at.</summary>
        internal void PushToTransform()
        {
            var (pos, rot) = Raw();
            if (m_Follow != null) transform.position = pos;
            if (m_LookAt != null) transform.rotation = rot;
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachineTransposer : CinemachineComponentBase
    {
        public Vector3 m_FollowOffset = new Vector3(0f, 0f, -10f);
    }

    public class CinemachineOrbitalTransposer : CinemachineTransposer
    {
        [Serializable] public struct Heading { public float m_Bias; }
        public Heading m_Heading;
    }

    public class CinemachineComposer : CinemachineComponentBase
    {
        public float m_HorizontalDamping = 0.5f, m_VerticalDamping = 0.5f;
    }

    public abstract class CinemachineExtension : MonoBehaviour { }

    public class CinemachineCameraOffset : CinemachineExtension
    {
        public Vector3 m_Offset;
        public CinemachineCore.Stage m_ApplyAfter = CinemachineCore.Stage.Aim;
    }

    /// <summary>The group's transform follows the weighted mean of its members' positions (updated by the brain).</summary>
    public class CinemachineTargetGroup : MonoBehaviour
    {
        [Serializable] public struct Target { public Transform target; public float weight, radius; }
        public Target[] m_Targets = new Target[0];
        internal static readonly List<CinemachineTargetGroup> s_Enabled = new List<CinemachineTargetGroup>();
        void OnEnable() => s_Enabled.Add(this);
        void OnDisable() => s_Enabled.Remove(this);

        public int FindMember(Transform t) => Array.FindIndex(m_Targets, x => x.target == t);
        public void AddMember(Transform t, float weight, float radius)
        {
            if (FindMember(t) >= 0) return;
            Array.Resize(ref m_Targets, m_Targets.Length + 1);
            m_Targets[m_Targets.Length - 1] = new Target { target = t, weight = weight, radius = radius };
        }
        public void RemoveMember(Transform t)
        {
            int i = FindMember(t);
            if (i < 0) return;
            var list = new List<Target>(m_Targets);
            list.RemoveAt(i);
            m_Targets = list.ToArray();
        }
        internal void DoUpdate()
        {
            Vector3 sum = Vector3.zero;
            float w = 0f;
            foreach (var x in m_Targets) if (x.target != null && x.weight > 0f) { sum += x.target.position * x.weight; w += x.weight; }
            if (w > 0f) transform.position = sum / w;
        }
    }

    [Serializable]
    public class CinemachineImpulseDefinition
    {
        public float m_ImpulseDuration = 0.2f;
    }

    /// <summary>Impulses shake nothing here.</summary>
    public class CinemachineImpulseSource : MonoBehaviour
    {
        public CinemachineImpulseDefinition m_ImpulseDefinition = new CinemachineImpulseDefinition();
        public Vector3 m_DefaultVelocity = Vector3.down;
        public void GenerateImpulse() { }
        public void GenerateImpulse(float force) { }
    }

    /// <summary>
    /// After every LateUpdate the brain puts its Camera (on the same GameObject) at the state of the live virtual camera:
    /// the enabled one of highest priority (the most recently enabled on a tie). A change of live camera blends linearly
    /// over m_DefaultBlend.BlendTime, and IsBlending is true meanwhile.
    /// </summary>
    public class CinemachineBrain : MonoBehaviour
    {
        static readonly List<CinemachineBrain> s_Brains = new List<CinemachineBrain>();
        static IDisposable s_Hook;

        public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 2f);
        [NonSerialized] CinemachineVirtualCameraBase m_Live;
        [NonSerialized] CameraState m_From;
        [NonSerialized] float m_BlendStart, m_BlendTime;

        public bool IsBlending => m_BlendTime > 0f && Time.time - m_BlendStart < m_BlendTime;

        void OnEnable()
        {
            s_Brains.Add(this);
            s_Hook ??= EngineLoop.Subscribe(EnginePhase.PostLateUpdate, () =>
            {
                foreach (var g in CinemachineTargetGroup.s_Enabled.ToArray()) g.DoUpdate();
                foreach (var v in CinemachineCore.s_Active.ToArray()) if (v is CinemachineVirtualCamera c && c.isActiveAndEnabled) c.PushToTransform();
                foreach (var b in s_Brains.ToArray()) if (b) b.ManualUpdate();
            });
        }
        void OnDisable() => s_Brains.Remove(this);

        public void ManualUpdate()
        {
            CinemachineVirtualCameraBase best = null;
            foreach (var v in CinemachineCore.s_Active)
                if (v && v.isActiveAndEnabled && (best == null || v.m_Priority > best.m_Priority)) best = v;
            if (best == null) return;
            if (best != m_Live)
            {
                if (m_Live != null) { m_From = Current(); m_BlendStart = Time.time; m_BlendTime = m_DefaultBlend.BlendTime; }
                m_Live = best;
            }
            var s = Current();
            var t = transform;
            t.SetPositionAndRotation(s.RawPosition, s.RawOrientation);
            var cam = GetComponent<Camera>();
            if (cam == null) return;
            cam.fieldOfView = s.Lens.FieldOfView;
            cam.nearClipPlane = s.Lens.NearClipPlane;
            cam.farClipPlane = s.Lens.FarClipPlane;
            cam.orthographicSize = s.Lens.OrthographicSize;
        }

        CameraState Current()
        {
            var s = m_Live.State;
            if (!IsBlending) return s;
            float k = Mathf.Clamp01((Time.time - m_BlendStart) / m_BlendTime);
            s.RawPosition = Vector3.Lerp(m_From.RawPosition, s.RawPosition, k);
            s.RawOrientation = Quaternion.Slerp(m_From.RawOrientation, s.RawOrientation, k);
            s.Lens.FieldOfView = Mathf.Lerp(m_From.Lens.FieldOfView, s.Lens.FieldOfView, k);
            s.Lens.FarClipPlane = Mathf.Lerp(m_From.Lens.FarClipPlane, s.Lens.FarClipPlane, k);
            return s;
        }
    }
}
