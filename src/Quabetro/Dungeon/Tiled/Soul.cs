/*
 * A room-group object spawned from the palette's single Soul prefab, with an empty addressable
 * path.
 */
using Quabetro.Dungeon.Theme;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Soul : Object, IRoomGroup
    {
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            return (palette.Soul, string.Empty);
        }
    }
}
