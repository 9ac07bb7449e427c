/*
 * Floor pattern tile using the palette prefab, whose SetColor tints the first child SpriteRenderer
 * with Color.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class FloorPattern : Object, IColor, IScalable
    {
        public Color Color { get; private set; }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null) =>
            (palette.FloorPattern, null);

        public void SetColor(GameObject g) => g.GetComponentInChildren<SpriteRenderer>().color = Color;
    }
}
