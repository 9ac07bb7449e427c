/*
 * Fireplace structure that takes one map cell with no height, turns when its Gid is FireplaceLR,
 * and has only a 4 m variant.
 */
using System;
using Quabetro.Dungeon.Tiled.Enums;
using Quabetro.Dungeon.Theme;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Fireplace : Structure, IMappable, IReversible, IVariant
    {
        int IMappable.Height => 0;

        int IVariant.Id { get; set; }

        bool IReversible.IsReverse { get; set; }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            return Length switch
            {
                var v when 4 == v => (((IVariant)this).GetOrRandom(palette.FirePlaces4m), null),
                _ => throw new Exception(Game.Marker.D($"{Length} m の暖炉は存在しません.\n{this}").Text),
            };
        }

        /// <summary>
        /// The FireplaceLR tile turns 90 degrees more than the other fireplace tile.
        /// </summary>
        public override Quaternion UnityRotate() => Gid == (int)TileTypes.FireplaceLR ?
            Quaternion.Euler(0, 90 + RotateOffset, 0) : Quaternion.Euler(0, RotateOffset, 0);

        /// <summary>
        /// Builds the mapping list only once; with Height 0 the loop adds no Building entries, so
        /// the list holds only StructureFog.
        /// </summary>
        protected override void createMappingId()
        {
            if (mappingId_.Count > 0)
                return;

            mappingId_.Add(TileTypes.StructureFog);
            for (int i = 0; i < (this as IMappable).Height; ++i) mappingId_.Add(TileTypes.Building);
        }
    }
}
