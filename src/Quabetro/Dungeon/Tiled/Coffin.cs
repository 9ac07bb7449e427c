/*
 * A sarcophagus map object that carries a variant id, a connection direction and item-lot values
 * through explicit interface properties, and takes its prefab from the palette's coffin list using
 * that 1-based id.
 */
using System;
using UnityEngine;
using Quabetro.Protocol;
using Quabetro.Dungeon.Tiled.Enums;
using Zenject;

namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// 石棺.
    /// </summary>
    public class Coffin :
        Object, IVariant, IFilterableByConnection, IItemLot, IRoomGroup
    {
        int IVariant.Id { get; set; }
        Direction IFilterableByConnection.Dir { get; set; }
        int IItemLot.Prob { get; set; }
        int IItemLot.Lottery { get; set; }
        int IItemLot.Fixed { get; set; }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            // Id is 1-based, so an Id equal to the list count still selects the last entry; only
            // larger ids throw.
            if (((IVariant)this).Id > palette.Coffin.Count)
            {
                throw new Exception(Game.Marker.D($"Id: {((IVariant)this).Id} の石棺はありません.\n{this}").Text);
            }

            // Id 1 maps to palette.Coffin[0], and the addressable path is left empty.
            return (palette.Coffin[((IVariant)this).Id - 1], string.Empty);
        }
    }
}
