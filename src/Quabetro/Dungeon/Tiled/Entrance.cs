/*
 * An entrance map object that carries a single group id and a flag for whether the player must
 * break through, and loads the palette's Entrance prefab.
 */
using UnityEngine;
using Quabetro.Dungeon.Tiled.Enums;

namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// 入口.
    /// </summary>
    public class Entrance :
        Object, ISingleGroup, IRoomGroup
    {
        public int SingleGroupId { get; set; }

        /// <summary>
        /// 突破が必要か？.
        /// </summary>
        public bool IsNeedUnlockCallingByPlayer
        {
            get;
            set;
        }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette) 
            => (palette.Entrance, string.Empty);
    }
}
