// Stand-in for Unity's ParentConstraint, PositionConstraint, ConstraintSource and Axis (UnityEngine.Animations): evaluated each frame after Update.
using System;
using System.Collections.Generic;

namespace UnityEngine.Animations
{
    [Flags] public enum Axis { None = 0, X = 1, Y = 2, Z = 4 }

    public struct ConstraintSource
    {
        public Transform sourceTransform { get; set; }
        public float weight { get; set; }
    }

    /// <summary>Shared part: sources, weight and activation; the constraint moves its transform in PreLateUpdate.</summary>
    public abstract class ConstraintBase : Behaviour
    {
        static readonly List<ConstraintBase> s_Enabled = new List<ConstraintBase>();
        static bool s_Hooked;
        internal List<ConstraintSource> m_Sources = new List<ConstraintSource>();
        internal List<Vector3> m_TranslationOffsets = new List<Vector3>();

        public bool constraintActive { get; set; }
        public float weight { get; set; } = 1f;
        public Axis translationAxis { get; set; } = Axis.X | Axis.Y | Axis.Z;
        public Vector3 translationAtRest { get; set; }
        public int sourceCount => m_Sources.Count;
        public ConstraintSource GetSource(int index) => m_Sources[index];
        public virtual int AddSource(ConstraintSource source) { m_Sources.Add(source); m_TranslationOffsets.Add(Vector3.zero); return m_Sources.Count - 1; }
        public virtual void RemoveSource(int index) { m_Sources.RemoveAt(index); m_TranslationOffsets.RemoveAt(index); }

        internal static Vector3 Mask(Vector3 from, Vector3 to, Axis axis) =>
            new Vector3((axis & Axis.X) != 0 ? to.x : from.x, (axis & Axis.Y) != 0 ? to.y : from.y, (axis & Axis.Z) != 0 ? to.z : from.z);
        internal abstract void Evaluate();

        internal override void OnEnableInternal()
        {
            s_Enabled.Add(this);
            if (s_Hooked) return;
            s_Hooked = true;
            // Constraints here are applied only while this stub's engine-loop hook runs; a
            // constraint whose weight is 0 is skipped and left where it is, whereas Unity moves it
            // to its at-rest values.
            EngineLoop.Subscribe(EnginePhase.PreLateUpdate, () =>
            {
                foreach (var c in s_Enabled.ToArray())
                    if (c && c.constraintActive && c.weight > 0f) c.Evaluate();
            });
        }
        internal override void OnDisableInternal() => s_Enabled.Remove(this);
    }

    public sealed class PositionConstraint : ConstraintBase
    {
        public Vector3 translationOffset { get; set; }
        internal override void Evaluate()
        {
            Vector3 sum = Vector3.zero;
            float total = 0f;
            foreach (var s in m_Sources)
                if (s.sourceTransform != null && s.weight > 0f) { sum += s.sourceTransform.position * s.weight; total += s.weight; }
            if (total <= 0f) return;
            var target = Mask(transform.position, sum / total + translationOffset, translationAxis);
            // Unity's PositionConstraint blends from translationAtRest and uses it on
            // unconstrained axes, but this stub lerps from the current position and keeps it on
            // masked axes, so translationAtRest is never read.
            transform.position = Vector3.Lerp(transform.position, target, weight);
        }
    }

    public sealed class ParentConstraint : ConstraintBase
    {
        List<Vector3> m_RotationOffsets = new List<Vector3>();
        public Axis rotationAxis { get; set; } = Axis.X | Axis.Y | Axis.Z;
        public Vector3 rotationAtRest { get; set; }
        public Vector3 GetTranslationOffset(int index) => m_TranslationOffsets[index];
        public void SetTranslationOffset(int index, Vector3 value) => m_TranslationOffsets[index] = value;
        public Vector3 GetRotationOffset(int index) => m_RotationOffsets[index];
        public void SetRotationOffset(int index, Vector3 value) => m_RotationOffsets[index] = value;
        public override int AddSource(ConstraintSource source) { m_RotationOffsets.Add(Vector3.zero); return base.AddSource(source); }
        public override void RemoveSource(int index) { m_RotationOffsets.RemoveAt(index); base.RemoveSource(index); }

        /// <summary>Each source places the object at its offsets in the source's space; sources blend by weight.</summary>
        internal override void Evaluate()
        {
            Vector3 pos = Vector3.zero;
            Quaternion rot = Quaternion.identity;
            float total = 0f;
            for (int i = 0; i < m_Sources.Count; i++)
            {
                var s = m_Sources[i];
                if (s.sourceTransform == null || s.weight <= 0f) continue;
                total += s.weight;
                pos += (s.sourceTransform.position + s.sourceTransform.rotation * m_TranslationOffsets[i]) * s.weight;
                rot = Quaternion.Slerp(rot, s.sourceTransform.rotation * Quaternion.Euler(m_RotationOffsets[i]), s.weight / total);
            }
            if (total <= 0f) return;
            var t = transform;
            var p = Mask(t.position, pos / total, translationAxis);
            var e = Mask(t.eulerAngles, rot.eulerAngles, rotationAxis);
            // rotationAtRest and translationAtRest are ignored here as well: blending and masked
            // axes start from the current pose, not from the at-rest values Unity uses.
            t.SetPositionAndRotation(Vector3.Lerp(t.position, p, weight), Quaternion.Slerp(t.rotation, Quaternion.Euler(e), weight));
        }
    }
}
