/*
 * A collapsing-ground map object whose prefab comes from the palette's collapse-ground list
 * through GetOrRandom on its variant id, placed at a fixed offset from the base position.
 */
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
            return ((this as IVariant).GetOrRandom(palette.CollapseGround), string.Empty);
        }

        public override Vector3 UnityPosition()
        {
            var origin = base.UnityPosition();
            // Shifts a quarter unit toward −x and +z, so a base position of (4,0,6) becomes
            // (3.75,0,6.25).
            origin.x -= 0.25f;
            origin.z += 0.25f;
            return origin;
        }
    }
}
