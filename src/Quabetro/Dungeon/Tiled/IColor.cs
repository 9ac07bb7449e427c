/*
 * Exposes a color, and can apply a color to a given GameObject.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public interface IColor
    {
        // 色
        Color Color { get; }
        void SetColor(GameObject g);
    }
}
