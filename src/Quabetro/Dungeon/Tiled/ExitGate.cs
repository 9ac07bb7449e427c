/*
 * Door tile for an exit gate that takes one map height level and picks a variant prefab from the
 * palette; only a 6 m gate exists, and any other Length throws.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class ExitGate : Door, IMappable, IVariant
    {
        int IMappable.Height => 1;

        int IVariant.Id { get; set; }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            return Length switch
            {
                6 => (((IVariant)this).GetOrRandom(palette.ExitGate6m), null),
                _ => throw new Exception(Game.Marker.D($"[{Name}] {Length}m の{(TileTypes)Gid}はありません{OriginalPosition}.\n{this}").Text),
            };
        }
    }
}
