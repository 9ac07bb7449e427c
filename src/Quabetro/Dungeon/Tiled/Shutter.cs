/*
 * A one-way door whose prefab is picked by its length and whose map height depends on that length.
 */
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Shutter : Door, IMappable
    {
        int IMappable.Height
        {
            get
            {
                // Lengths under 6 map at height 0, and lengths of 6 or more map at height 1.
                if (Length < 6)
                {
                    return 0;
                }

                return 1;
            }
        }

        /// <summary>
        /// Only LR shutters (6 m and 8 m) clear FrontOnly. All other types keep the
        /// prefab's setting.
        /// </summary>
        public override void Setup(GameObject g)
        {
            base.Setup(g);
            // Gid is read as a TileTypes value; any type other than DoorVerticalLR returns before
            // the gimmick is touched.
            switch ((TileTypes)Gid)
            {
                case TileTypes.DoorVerticalLR:
                    break;
                default:
                    return;
            }

            g.GetComponentInChildren<DoorGimmick>().FrontOnly = false;
        }
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            // Only lengths 6 and 8 have prefabs; any other length throws with the name, type and
            // original position.
            return Length switch
            {
                6 => (palette.OneWayDoor6m, null),
                8 => (palette.OneWayDoor8m, null),
                _ => throw new System.Exception(Game.Marker.D($"[{Name}] {Length}m の{(TileTypes)Gid}はありません{OriginalPosition}.\n{this}").Text),
            };
        }
    }
}
