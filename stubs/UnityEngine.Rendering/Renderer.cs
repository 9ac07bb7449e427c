// Stand-in for Unity's Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer and LineRenderer (UnityEngine.CoreModule): they keep materials and settings, draw nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        [NonSerialized] HashSet<Material> m_Instances;
        MaterialPropertyBlock m_Block;

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public int sortingOrder { get; set; }
        /// <summary>Nothing is culled here: an enabled renderer on an active object counts as visible.</summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;

        /// <summary>
        /// Unlike Unity, which gives each renderer a world bounding box around what it draws, this
        /// stub derives it only from a MeshFilter's shared mesh on the same object. Without one, it
        /// gives a zero-size box at the transform's position. So a SpriteRenderer or LineRenderer
        /// here always gets that box, not its sprite's or line's extent.
        /// </summary>
        public virtual Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                return mf != null && mf.sharedMesh != null ? WorldBounds(mf.sharedMesh.bounds) : new Bounds(transform.position, Vector3.zero);
            }
        }
        internal Bounds WorldBounds(Bounds local)
        {
            var m = transform.localToWorldMatrix;
            var b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
            return b;
        }

        public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set => sharedMaterials = new[] { value }; }
        /// <summary>A copy of the array, as in Unity.</summary>
        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = (Material[])(value ?? new Material[0]).Clone();
        }
        /// <summary>As in Unity, reading gives this renderer its own copies of the materials it did not copy yet.</summary>
        public Material material
        {
            get => m_Materials.Length > 0 ? Own(0) : null;
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Own(i); return (Material[])m_Materials.Clone(); }
            set => sharedMaterials = value;
        }
        Material Own(int i)
        {
            var m = m_Materials[i];
            m_Instances ??= new HashSet<Material>();
            if (m == null || m_Instances.Contains(m)) return m;
            m_Instances.Add(m = m_Materials[i] = new Material(m) { name = m.name + " (Instance)" });
            return m;
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.Clear();
            if (m_Block != null) foreach (var kv in m_Block.P.m) properties.P.m[kv.Key] = kv.Value;
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { m_Block = null; return; }
            m_Block = new MaterialPropertyBlock();
            foreach (var kv in properties.P.m) m_Block.P.m[kv.Key] = kv.Value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public override Bounds bounds => sharedMesh != null ? WorldBounds(sharedMesh.bounds) : new Bounds(transform.position, Vector3.zero);
        /// <summary>No skinning here: the baked mesh is a copy of the shared mesh.</summary>
        public void BakeMesh(Mesh mesh) { if (sharedMesh != null) mesh.CopyData(sharedMesh); }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, Math.Max(0, value)); }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        /// <summary>Sets up to positionCount points, as in Unity.</summary>
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        public int GetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, m_Positions.Length); Array.Copy(m_Positions, positions, n); return n; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
