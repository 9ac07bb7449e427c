/*
 * A drop-item map object that carries item-lot probability, lottery and fixed values through
 * explicit interface properties and always loads the palette's DropItem prefab.
 */
using UnityEngine;
using Quabetro.Protocol;
using Quabetro.Dungeon.Tiled.Enums;

namespace Quabetro.Dungeon.Tiled
{
    public class DropItem :
        Object, IDispenser, IItemLot, IInitializable, IRoomGroup
    {
        int IItemLot.Prob { get; set; }
        int IItemLot.Lottery { get; set; }
        int IItemLot.Fixed { get; set; }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette) 
            => (palette.DropItem, string.Empty);
    }
}
