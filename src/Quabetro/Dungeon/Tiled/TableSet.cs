/*
 * A themed table set whose prefab is chosen from the palette's TableSets list by variant id
 * through GetOrRandom, with an empty path.
 */
using Quabetro.Dungeon.Theme;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class TableSet : Object, IVariant, Theme.ObjectData.IThemeMaker
    {
        int IVariant.Id { get; set; }
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            return ((this as IVariant).GetOrRandom(palette.TableSets), string.Empty);
        }
    }
}
