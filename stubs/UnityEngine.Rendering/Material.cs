// Stand-in for Unity's Material, Shader, MaterialPropertyBlock, Texture and Graphics (UnityEngine.CoreModule): stores what is set, draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        internal static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();
        internal static readonly HashSet<string> s_Keywords = new HashSet<string>();

        Shader() { }
        /// <summary>No shader assets exist here: every name finds one shader of that name.</summary>
        public static Shader Find(string name)
        {
            // Unity's Shader.Find returns null when no shader of that name is known. This stub
            // instead creates and caches a new shader for any name, so a misspelt name still
            // yields a non-null shader.
            if (!s_Shaders.TryGetValue(name, out var s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name)
        {
            lock (s_Ids) { if (!s_Ids.TryGetValue(name, out var id)) s_Ids[name] = id = s_Ids.Count + 1; return id; }
        }
        public static void SetGlobalFloat(string name, float value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalFloat(int id, float value) => s_Globals[id] = value;
        public static void SetGlobalVector(string name, Vector4 value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalVector(int id, Vector4 value) => s_Globals[id] = value;
        public static void SetGlobalVectorArray(string name, Vector4[] values) => s_Globals[PropertyToID(name)] = values;
        public static void SetGlobalVectorArray(int id, List<Vector4> values) => s_Globals[id] = values.ToArray();
        public static void SetGlobalVectorArray(string name, List<Vector4> values) => s_Globals[PropertyToID(name)] = values.ToArray();
        public static void EnableKeyword(string keyword) => s_Keywords.Add(keyword);
        public static void DisableKeyword(string keyword) => s_Keywords.Remove(keyword);
        public static bool IsKeywordEnabled(string keyword) => s_Keywords.Contains(keyword);
    }

    /// <summary>Named property values (float, int, Vector4, Color, Texture), kept by Material and MaterialPropertyBlock.</summary>
    internal sealed class PropertyValues
    {
        internal Dictionary<int, object> m = new Dictionary<int, object>();
        internal T Get<T>(int id) => m.TryGetValue(id, out var v) && v is T t ? t : default;
        internal bool Has<T>(int id) => m.TryGetValue(id, out var v) && v is T;
        internal float Float(int id) => m.TryGetValue(id, out var v) && v is int i ? i : Get<float>(id);
        internal int Int(int id) => m.TryGetValue(id, out var v) && v is float f ? (int)f : Get<int>(id);
        internal Color Color(int id) => m.TryGetValue(id, out var v) && v is Vector4 x ? (Color)x : Get<Color>(id);
        internal Vector4 Vector(int id) => m.TryGetValue(id, out var v) && v is Color c ? (Vector4)c : Get<Vector4>(id);
    }

    /// <summary>No shader source exists here, so a property "exists" once it has been set (or copied from another material).</summary>
    public class Material : Object
    {
        internal PropertyValues P = new PropertyValues();
        public void SetFloat(string name, float value) => P.m[Shader.PropertyToID(name)] = value;
        public void SetFloat(int id, float value) => P.m[id] = value;
        public float GetFloat(string name) => P.Float(Shader.PropertyToID(name));
        public float GetFloat(int id) => P.Float(id);
        public void SetInt(string name, int value) => P.m[Shader.PropertyToID(name)] = value;
        public void SetInt(int id, int value) => P.m[id] = value;
        public int GetInt(string name) => P.Int(Shader.PropertyToID(name));
        public int GetInt(int id) => P.Int(id);
        public void SetColor(string name, Color value) => P.m[Shader.PropertyToID(name)] = value;
        public void SetColor(int id, Color value) => P.m[id] = value;
        public Color GetColor(string name) => P.Color(Shader.PropertyToID(name));
        public Color GetColor(int id) => P.Color(id);
        public void SetVector(string name, Vector4 value) => P.m[Shader.PropertyToID(name)] = value;
        public void SetVector(int id, Vector4 value) => P.m[id] = value;
        public Vector4 GetVector(string name) => P.Vector(Shader.PropertyToID(name));
        public Vector4 GetVector(int id) => P.Vector(id);
        public void SetTexture(string name, Texture value) => P.m[Shader.PropertyToID(name)] = value;
        public void SetTexture(int id, Texture value) => P.m[id] = value;
        public Texture GetTexture(string name) => P.Get<Texture>(Shader.PropertyToID(name));
        public Texture GetTexture(int id) => P.Get<Texture>(id);
        Shader m_Shader;
        internal HashSet<string> m_Keywords = new HashSet<string>();
        static readonly int s_Color = Shader.PropertyToID("_Color"), s_MainTex = Shader.PropertyToID("_MainTex");

        Material() { }
        public Material(Shader shader) { m_Shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            name = source.name;
            renderQueue = source.renderQueue;
            P.m = new Dictionary<int, object>(source.P.m);
            m_Keywords = new HashSet<string>(source.m_Keywords);
        }
        internal override Object CloneForInstantiate(CloneMap map) { var c = new Material(this); map.Add(this, c); return c; }

        public Shader shader { get => m_Shader; set => m_Shader = value; }
        public int renderQueue { get; set; } = -1;
        public Color color { get => GetColor(s_Color); set => SetColor(s_Color, value); }
        public Texture mainTexture { get => GetTexture(s_MainTex); set => SetTexture(s_MainTex, value); }
        public bool HasProperty(string name) => P.m.ContainsKey(Shader.PropertyToID(name));
        public bool HasProperty(int id) => P.m.ContainsKey(id);
        public bool HasFloat(string name) => HasFloat(Shader.PropertyToID(name));
        public bool HasFloat(int id) => P.Has<float>(id) || P.Has<int>(id);
        public bool HasVector(string name) => HasVector(Shader.PropertyToID(name));
        public bool HasVector(int id) => P.Has<Vector4>(id) || P.Has<Color>(id);
        public bool HasColor(string name) => HasColor(Shader.PropertyToID(name));
        public bool HasColor(int id) => P.Has<Color>(id) || P.Has<Vector4>(id);
        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);
        public void SetTextureOffset(string name, Vector2 value) { var st = TextureST(name); SetVector(name + "_ST", new Vector4(st.x, st.y, value.x, value.y)); }
        public void SetTextureScale(string name, Vector2 value) { var st = TextureST(name); SetVector(name + "_ST", new Vector4(value.x, value.y, st.z, st.w)); }
        Vector4 TextureST(string name) => P.m.TryGetValue(Shader.PropertyToID(name + "_ST"), out var v) ? (Vector4)v : new Vector4(1, 1, 0, 0);
    }

    public sealed class MaterialPropertyBlock
    {
        internal PropertyValues P = new PropertyValues();
        public void SetFloat(string name, float value) => P.m[Shader.PropertyToID(name)] = value;
        public void SetFloat(int id, float value) => P.m[id] = value;
        public float GetFloat(string name) => P.Float(Shader.PropertyToID(name));
        public float GetFloat(int id) => P.Float(id);
        public void SetInt(string name, int value) => P.m[Shader.PropertyToID(name)] = value;
        public void SetInt(int id, int value) => P.m[id] = value;
        public int GetInt(string name) => P.Int(Shader.PropertyToID(name));
        public int GetInt(int id) => P.Int(id);
        public void SetColor(string name, Color value) => P.m[Shader.PropertyToID(name)] = value;
        public void SetColor(int id, Color value) => P.m[id] = value;
        public Color GetColor(string name) => P.Color(Shader.PropertyToID(name));
        public Color GetColor(int id) => P.Color(id);
        public void SetVector(string name, Vector4 value) => P.m[Shader.PropertyToID(name)] = value;
        public void SetVector(int id, Vector4 value) => P.m[id] = value;
        public Vector4 GetVector(string name) => P.Vector(Shader.PropertyToID(name));
        public Vector4 GetVector(int id) => P.Vector(id);
        public void SetTexture(string name, Texture value) => P.m[Shader.PropertyToID(name)] = value;
        public void SetTexture(int id, Texture value) => P.m[id] = value;
        public Texture GetTexture(string name) => P.Get<Texture>(Shader.PropertyToID(name));
        public Texture GetTexture(int id) => P.Get<Texture>(id);
        public void Clear() => P.m.Clear();
        public bool isEmpty => P.m.Count == 0;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        RenderTexture() { }
        /// <summary>
        /// The depth argument is ignored here. In Unity it sets the bit count of the texture's
        /// depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    /// <summary>Nothing is drawn.</summary>
    public static class Graphics
    {
        /// <summary>
        /// Blit leaves dest unchanged in this stub, unlike Unity, which renders source into dest,
        /// through mat if one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
    }
}
