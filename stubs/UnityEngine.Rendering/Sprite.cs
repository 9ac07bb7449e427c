// Stand-in for Unity's Sprite (UnityEngine.CoreModule) and SpriteAtlas (UnityEngine.U2D).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public Vector2[] vertices { get; private set; } = new Vector2[0];
        public ushort[] triangles { get; private set; } = new ushort[0];
        public Vector2[] uv { get; private set; } = new Vector2[0];

        /// <summary>A quad over rect (pivot in 0..1 of rect), 100 pixels per unit.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            float w = rect.width / 100f, h = rect.height / 100f, x = -pivot.x * w, y = -pivot.y * h;
            return new Sprite
            {
                texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                vertices = new[] { new Vector2(x, y), new Vector2(x, y + h), new Vector2(x + w, y + h), new Vector2(x + w, y) },
                triangles = new ushort[] { 0, 1, 2, 2, 3, 0 },
                uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) },
            };
        }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        List<Sprite> m_Sprites = new List<Sprite>();
        /// <summary>Stand-in entry (no atlas assets exist): an atlas holding these sprites, found by name.</summary>
        public SpriteAtlas(params Sprite[] sprites) { m_Sprites.AddRange(sprites); }
        /// <summary>A clone of the packed sprite, as in Unity; null if the atlas has none of that name.</summary>
        public Sprite GetSprite(string name)
        {
            var s = m_Sprites.Find(x => x != null && x.name == name);
            return s == null ? null : Instantiate(s);
        }
    }
}
