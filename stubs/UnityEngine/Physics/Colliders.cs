// Stand-in for Unity's Collider, its kinds and CharacterController (UnityEngine.PhysicsModule); shapes only, no simulation.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class Collider : Component
    {
        /// <summary>Every collider made (Physics' queries scan these, not every object); destroyed ones are dropped now and then.</summary>
        internal static readonly List<Collider> s_All = new List<Collider>();
        public Collider() { s_All.Add(this); if (s_All.Count % 64 == 0) s_All.RemoveAll(c => c.m_Destroyed); }
        bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (m_GameObject != null) RefreshEnabled(); }
        }
        internal override bool IsEnabledInternal => m_Enabled;
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        PhysicMaterial m_Material;
        public PhysicMaterial material { get => m_Material ??= new PhysicMaterial(); set => m_Material = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>The shape's box in local space (before the transform).</summary>
        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);

        /// <summary>World axis-aligned box around the shape; empty when disabled or inactive.</summary>
        public Bounds bounds
        {
            get
            {
                if (!m_Enabled || !gameObject.activeInHierarchy) return new Bounds(Vector3.zero, Vector3.zero);
                var lb = LocalBounds; var m = transform.localToWorldMatrix;
                var b = new Bounds(m.MultiplyPoint3x4(lb.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(m.MultiplyPoint3x4(lb.center + Vector3.Scale(lb.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }

        /// <summary>Closest point of the shape's local box to position (exact for boxes, the bounding box otherwise).</summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            var t = transform;
            return t.TransformPoint(LocalBounds.ClosestPoint(t.InverseTransformPoint(position)));
        }
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBounds => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds LocalBounds => new Bounds(center, Vector3.one * (radius * 2f));
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>Axis of the capsule: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction { get; set; } = 1;
        internal override Bounds LocalBounds
        {
            get
            {
                var s = Vector3.one * (radius * 2f);
                s[direction] = Mathf.Max(height, radius * 2f);
                return new Bounds(center, s);
            }
        }
    }

    /// <summary>partial: sharedMesh belongs beside Mesh's stand-in.</summary>
    public partial class MeshCollider : Collider
    {
        public bool convex { get; set; }
        public Mesh sharedMesh { get; set; }
    }

    public class CharacterController : Collider
    {
        /// <summary>Moves the transform by motion; nothing blocks it.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            return CollisionFlags.None;
        }
    }
}
