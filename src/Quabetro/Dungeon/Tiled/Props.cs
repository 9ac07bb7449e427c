/*
 * A themed prop whose prefab is chosen from the palette's Props list by its variant id through
 * GetOrRandom, with an empty addressable path.
 */
using Quabetro.Dungeon.Theme;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Props : Object, IVariant, Theme.ObjectData.IThemeMaker
    {
        int IVariant.Id { get; set; }
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            return ((this as IVariant).GetOrRandom(palette.Props), string.Empty);
        }
    }
}
