// Stand-in for small Unity rendering types: Hash128, Font, FontStyle, GraphicsBuffer, RenderSettings, QualitySettings, VisualEffect (UnityEngine.VFX) and the Tilemaps/Sprites namespaces.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Hash128 : IEquatable<Hash128>
    {
        public ulong u64_0, u64_1;
        public Hash128(ulong u64_0, ulong u64_1) { this.u64_0 = u64_0; this.u64_1 = u64_1; }
        public override string ToString() => u64_0.ToString("x16") + u64_1.ToString("x16");
        public bool Equals(Hash128 o) => u64_0 == o.u64_0 && u64_1 == o.u64_1;
        public override bool Equals(object o) => o is Hash128 h && Equals(h);
        public override int GetHashCode() => (u64_0 ^ u64_1).GetHashCode();
        public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
        public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public sealed class Font : Object
    {
        Font() { }
        public int fontSize { get; private set; }
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font { name = fontname, fontSize = size };
    }

    public static class RenderSettings
    {
        public static float fogEndDistance { get; set; } = 300f;
    }

    public static class QualitySettings
    {
        static int s_Level;
        public static int GetQualityLevel() => s_Level;
        /// <summary>
        /// Only the index is stored, and applyExpensiveChanges is ignored. No other setting
        /// changes, whereas Unity applies the settings of the chosen quality level.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => s_Level = index;
    }

    /// <summary>Only named by a `using static` in src/.</summary>
    public sealed class GraphicsBuffer { GraphicsBuffer() { } }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        readonly Dictionary<int, Mesh> m_Meshes = new Dictionary<int, Mesh>();
        public void SetMesh(int nameID, Mesh mesh) => m_Meshes[nameID] = mesh;
        public Mesh GetMesh(int nameID) => m_Meshes.TryGetValue(nameID, out var m) ? m : null;
    }
}

// Imported by src/ without naming a type from them.
namespace UnityEngine.Tilemaps { public sealed class Tilemap : Component { } }
namespace UnityEngine.Sprites { public static class DataUtility { } }
