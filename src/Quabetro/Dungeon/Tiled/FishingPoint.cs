/*
 * Fishing point tile using the palette prefab, with item lot settings through IItemLot.
 */
using System;
using Quabetro.Protocol;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class FishingPoint : Object, IDispenser, IItemLot
    {
        // IItemLot =====================

        int IItemLot.Prob { get; set; }

        int IItemLot.Lottery { get; set; }

        int IItemLot.Fixed { get; set; }

        // ==============================

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette) =>
            (palette.FishingPoint, string.Empty);
    }
}
