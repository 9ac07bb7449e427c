using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game helpers around scene objects: tag and layer tests, tags of gimmicks, colours.
/// </summary>
public static partial class AppUtil
{
    public static void ClearArray<T>(T[] array)
    {
        if (array != null) Array.Clear(array, 0, array.Length);
    }

    /// <summary>
    /// True when a wall or floor of the Field layer lies between the collider and center.
    /// </summary>
    public static bool IsBlockedByField(Collider other, Vector3 center)
        => Physics.Linecast(other.bounds.center, center, LayerMask.GetMask(LayerTagPack.FIELD_LAYER));

    public static bool IsWall(this Component c) => c != null && c.CompareTag(LayerTagPack.WALL_TAG);

    public static bool IsTransparentWall(this Component c) => c != null && c.CompareTag(LayerTagPack.TRANSPARENT_WALL_TAG);

    public static bool IsGround(this Component c) => c != null && c.CompareTag(LayerTagPack.GROUND_TAG);

    /// <summary>
    /// Any map wall, transparent wall or ground.
    /// </summary>
    public static bool IsEveryWallAndGround(this Component c) => c.IsWall() || c.IsTransparentWall() || c.IsGround();

    public static bool IsEnvironmentObj(this GameObject g) => g != null && g.CompareTag(LayerTagPack.ENVIRONMENT_OBJECT_TAG);

    /// <summary>
    /// The layers the object's layer collides with, by the physics layer matrix.
    /// </summary>
    public static LayerMask GetCollisionalLayerMask(this GameObject g)
    {
        var mask = 0;
        for (var i = 0; i < 32; i++)
        {
            if (!Physics.GetIgnoreLayerCollision(g.layer, i)) mask |= 1 << i;
        }
        return mask;
    }

    /// <summary>
    /// The identification tags given to the object (IdentificationTag), if it has any.
    /// </summary>
    public static bool TryGetIdentificationTags(GameObject g, out HashSet<string> tags)
    {
        tags = g != null && g.TryGetComponent<IdentificationTag>(out var t) ? t.IdTags : null;
        return tags != null && tags.Count > 0;
    }

    public static Color GetRarityColor(Game.RarityColor rarity) => rarity switch
    {
        Game.RarityColor.Green => new Color(0.35f, 0.85f, 0.35f),
        Game.RarityColor.Blue => new Color(0.3f, 0.6f, 1f),
        Game.RarityColor.Purple => new Color(0.7f, 0.4f, 1f),
        Game.RarityColor.Orange => new Color(1f, 0.6f, 0.15f),
        _ => Color.white,
    };
}
