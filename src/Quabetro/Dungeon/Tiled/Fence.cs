/*
 * Fence tile whose prefab is the palette fence entry picked by variant Id through GetOrRandom,
 * with no addressable path.
 */
using System;
using Quabetro.Dungeon.Tiled.Enums;
using Quabetro.Dungeon.Theme.ObjectData;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Fence : Object, IThemeMaker, IFilterableByConnection, IRoomGroup, IVariant
    {
        Direction IFilterableByConnection.Dir { get; set; }

        int IVariant.Id { get; set; }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette) =>
            (((IVariant)this).GetOrRandom(palette.Fence), string.Empty);
    }
}
