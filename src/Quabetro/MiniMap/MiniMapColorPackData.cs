/*
 * Serializable pair of a color and a sprite for minimap display.
 */
using System;
using UnityEngine;

namespace Quabetro.MiniMap
{
    [Serializable]
    public struct MiniMapColorPackData
    {
        public Color Color;
        public Sprite Sprite;
    }
}
