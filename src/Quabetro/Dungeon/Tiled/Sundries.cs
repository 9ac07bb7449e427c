/*
 * A themed sundries object with item-lot settings and a connection direction, whose prefab is
 * chosen from the palette's Sundries list by variant id.
 */
using Quabetro.Dungeon.Theme;
using Quabetro.Protocol;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Sundries : Object, IVariant, IFilterableByConnection, IDispenser, Theme.ObjectData.IThemeMaker
    {
        /// <summary>
        /// Prob and Fixed start at 0 until they are assigned.
        /// </summary>
        int IItemLot.Prob { get; set; } = 0;
        int IItemLot.Lottery { get; set; }
        int IItemLot.Fixed { get; set; } = 0; // 配置制限 全マップの総数
        Enums.Direction IFilterableByConnection.Dir { get; set; }
        int IVariant.Id { get; set; }
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            return ((this as IVariant).GetOrRandom(palette.Sundries), string.Empty);
        }
    }
}
