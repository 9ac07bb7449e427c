// Stand-in for Unity's Mesh, MeshFilter, CombineInstance and StaticBatchingUtility (UnityEngine.CoreModule): geometry kept as data.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

        public Mesh() { }
        internal override Object CloneForInstantiate(CloneMap map) { var c = new Mesh(); c.CopyData(this); map.Add(this, c); return c; }
        internal void CopyData(Mesh m)
        {
            m_Vertices = (Vector3[])m.m_Vertices.Clone();
            m_Uv = (Vector2[])m.m_Uv.Clone();
            m_SubMeshes = m.m_SubMeshes.Select(t => (int[])t.Clone()).ToList();
            indexFormat = m.indexFormat;
        }

        public IndexFormat indexFormat { get; set; }
        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); }
        public Vector2[] uv { get => (Vector2[])m_Uv.Clone(); set => m_Uv = (Vector2[])(value ?? new Vector2[0]).Clone(); }
        public int[] triangles
        {
            get => m_SubMeshes.SelectMany(t => t).ToArray();
            set => m_SubMeshes = new List<int[]> { (int[])(value ?? new int[0]).Clone() };
        }
        public int subMeshCount
        {
            get => m_SubMeshes.Count;
            set { while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]); if (value >= 0 && value < m_SubMeshes.Count) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value); }
        }
        public int vertexCount => m_Vertices.Length;
        public Bounds bounds
        {
            get
            {
                if (m_Vertices.Length == 0) return default;
                var b = new Bounds(m_Vertices[0], Vector3.zero);
                foreach (var v in m_Vertices) b.Encapsulate(v);
                return b;
            }
        }

        public void SetVertices(List<Vector3> inVertices) => m_Vertices = inVertices.ToArray();
        public void SetTriangles(List<int> tris, int submesh) => SetTriangles(tris.ToArray(), submesh);
        public void SetTriangles(int[] tris, int submesh)
        {
            // For a submesh index at or past subMeshCount, this stub grows subMeshCount to submesh
            // + 1 and stores the triangles. Unity instead reports an out-of-bounds submesh error.
            if (subMeshCount <= submesh) subMeshCount = submesh + 1;
            m_SubMeshes[submesh] = (int[])tris.Clone();
        }
        // Bounds follow the vertices; normals and tangents are not kept.
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
        public void RecalculateNormals(MeshUpdateFlags flags) { }
        public void RecalculateTangents(MeshUpdateFlags flags) { }
        /// <summary>
        /// markNoLongerReadable is ignored here, so vertices, uv and triangles stay readable
        /// afterwards. In Unity, passing true frees the mesh data that scripts can read.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable) { }

        public void CombineMeshes(CombineInstance[] combine) => CombineMeshes(combine, true, true);
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) => CombineMeshes(combine, mergeSubMeshes, true);
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var verts = new List<Vector3>();
            var uvs = new List<Vector2>();
            var subs = new List<int[]>();
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                int offset = verts.Count;
                verts.AddRange(useMatrices ? ci.mesh.m_Vertices.Select(v => ci.transform.MultiplyPoint3x4(v)) : ci.mesh.m_Vertices);
                uvs.AddRange(ci.mesh.m_Uv.Length == ci.mesh.m_Vertices.Length ? ci.mesh.m_Uv : new Vector2[ci.mesh.m_Vertices.Length]);
                if (ci.subMeshIndex >= 0 && ci.subMeshIndex < ci.mesh.m_SubMeshes.Count)
                    subs.Add(ci.mesh.m_SubMeshes[ci.subMeshIndex].Select(i => i + offset).ToArray());
            }
            m_Vertices = verts.ToArray();
            m_Uv = uvs.ToArray();
            m_SubMeshes = mergeSubMeshes || subs.Count == 0 ? new List<int[]> { subs.SelectMany(t => t).ToArray() } : subs;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Owned;
        public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; m_Owned = false; } }
        /// <summary>As in Unity, the first read gives this filter its own copy of the shared mesh.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && !m_Owned) { m_Mesh = Instantiate(m_Mesh); m_Owned = true; }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Owned = true; }
        }
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Combine does nothing in this stub, and each object keeps its own mesh. Unity merges the
        /// objects' meshes for static batching under staticBatchRoot.
        /// </summary>
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum IndexFormat { UInt16 = 0, UInt32 = 1 }
    [System.Flags] public enum MeshUpdateFlags { Default = 0, DontValidateIndices = 1, DontResetBoneBounds = 2, DontNotifyMeshUsers = 4, DontRecalculateBounds = 8 }
}
