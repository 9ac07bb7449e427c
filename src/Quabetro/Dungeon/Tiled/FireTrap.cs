/*
 * Trap tile that always loads a fixed addressable path and ignores the palette.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class FireTrap : Object, IRoomGroup
    {
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null) =>
            (null, "Map/Object/001_StoneStatue");
    }
}
