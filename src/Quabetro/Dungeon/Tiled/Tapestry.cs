/*
 * A tapestry in a single group that stores its group id and an IsNeedUnlockCallingByPlayer flag,
 * with its prefab chosen from the palette's Tapestries list by variant id.
 */
using Quabetro.Dungeon.Theme;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Tapestry : Object, ISingleGroup, IVariant
    {
        int ISingleGroup.SingleGroupId
        {
            get;
            set;
        }
        bool ISingleGroup.IsNeedUnlockCallingByPlayer
        {
            get;
            set;
        }
        int IVariant.Id { get; set ; }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            return ((this as IVariant).GetOrRandom(palette.Tapestries), string.Empty);
        }
    }

}
