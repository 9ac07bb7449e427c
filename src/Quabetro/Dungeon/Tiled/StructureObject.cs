using System;
using Quabetro.Dungeon.Theme;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class StructureObject : Object, IVariant, Theme.ObjectData.IThemeMaker, IHeight
    {
        int IVariant.Id { get; set; }
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            // Variant ids are 1-based here. For example, id 3 picks index 2, and id 0 picks at
            // random.
            return ((this as IVariant).GetOrRandom(palette.StructureObject), string.Empty);
        }

        public float Height { get; set; }
    }
}
