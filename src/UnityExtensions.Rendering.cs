using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public static partial class UnityExtensions
{
    static readonly ConditionalWeakTable<SpriteAtlas, Dictionary<string, Sprite>> spriteCache_ = new ConditionalWeakTable<SpriteAtlas, Dictionary<string, Sprite>>();

    /// <summary>
    /// The atlas' sprite of that name, or null (with a warning) when it has none.
    /// </summary>
    public static Sprite GetSpriteSafe(this SpriteAtlas atlas, string name)
    {
        var sprite = atlas != null ? atlas.GetSprite(name) : null;
        if (sprite == null) Logger.LogWarning($"Sprite {name} is not found in {(atlas != null ? atlas.name : "null")}.");
        return sprite;
    }

    /// <summary>
    /// GetSprite that keeps each sprite per atlas, since GetSprite makes a new copy every call.
    /// </summary>
    public static Sprite GetSpriteByCache(this SpriteAtlas atlas, string name)
    {
        if (atlas == null) return null;
        var cache = spriteCache_.GetOrCreateValue(atlas);
        if (!cache.TryGetValue(name, out var sprite) || sprite == null) cache[name] = sprite = atlas.GetSprite(name);
        return sprite;
    }

    public static void UpdateSprite(this Image image, SpriteAtlas atlas, string name) => image.sprite = atlas.GetSpriteByCache(name);

    /// <summary>
    /// Puts material in slot index of the renderer's materials, growing the list when needed.
    /// </summary>
    public static void SetMaterial(this Renderer renderer, Material material, int index)
    {
        var materials = new List<Material>(renderer.sharedMaterials);
        while (materials.Count <= index) materials.Add(null);
        materials[index] = material;
        renderer.sharedMaterials = materials.ToArray();
    }

    /// <summary>
    /// The object's LineRenderer (added when missing), for debug lines.
    /// </summary>
    public static LineRenderer AddLineRender(GameObject g) => g.AddComponentSingle<LineRenderer>();
}
