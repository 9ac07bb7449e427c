using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// 崩れる地面.
    /// </summary>
    public class CollapseGround:
        Object, IVariant
    {
        int IVariant.Id { get; set; }
        
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            // GetOrRandom is given Count - 1 and one is subtracted from the result, clamped at 0
            // so the palette index never goes negative. For example, a result of 1 picks element
            // 0.
            var repo = Math.Max(0, (this as IVariant).GetOrRandom(palette.CollapseGround.Count - 1) - 1);
            return (palette.CollapseGround[repo], string.Empty);
        }

        public override Vector3 UnityPosition()
        {
            // The model is shifted a quarter unit toward -x and +z from the tile position.
            var origin = base.UnityPosition();
            origin.x -= 0.25f;
            origin.z += 0.25f;
            return origin;
        }
    }
}
