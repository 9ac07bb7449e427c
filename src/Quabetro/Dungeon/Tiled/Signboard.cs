/*
 * A signboard whose prefab is taken from the palette's Signboard list by its variant id through
 * TryGetObjectFromList, with an empty path.
 */
using Quabetro.Dungeon.Theme;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Signboard : Object, IVariant
    {
        int IVariant.Id { get; set; }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
        {
            return (((IVariant)this).TryGetObjectFromList(palette.Signboard), string.Empty);
        }
    }
}
