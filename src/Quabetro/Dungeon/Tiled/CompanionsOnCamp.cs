/*
 * A camping-companions map object whose prefab is taken from the palette's CompanionsOnCamp list
 * at index Id − 1; ids above the list size throw with the object's description.
 */
using System;
using System.Linq;
using UnityEngine;
using Zenject;
using Quabetro.Dungeon.Tiled.Enums;
using Quabetro.Protocol;

namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// キャンプ中の仲間.
    /// </summary>
    public class CompanionsOnCamp :
        Object, IVariant, IRoomGroup
    {
        int IVariant.Id { get; set; }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            if (((IVariant)this).Id > palette.CompanionsOnCamp.Count)
            {
                throw new Exception(Game.Marker.D($"Id: {((IVariant)this).Id} のキャンプ中の仲間はありません.\n{this}").Text);
            }

            // Id 1 selects the first entry, and the addressable path is left empty.
            return (palette.CompanionsOnCamp[((IVariant)this).Id - 1], string.Empty);
        }
    }
}
