/*
 * A floor trap that picks its prefab by variant Id and, for base Id 0 or 2, marks its footprint on
 * a layer. Mapping switches on the base Id, not on the variant Id that UnityPrefab uses. It writes
 * 1 over the span from Position to Position plus Scale through Layer.Set and stores each returned
 * cell, paired with its layer, in MappedTile. Other Ids leave the layer untouched.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Quabetro.Dungeon.Theme.ObjectData;
using Quabetro.Dungeon.Tiled.Enums;

namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// 床設置のトラップ（投石器など）
    /// </summary>
    public class GroundTrap : Object, IVariant, IFilterableByConnection, IParser, IThemeMaker, IMappable
    {
        Direction IFilterableByConnection.Dir { get; set; }
        int IVariant.Id { get; set; }

        /// <summary>
        /// This property holds one set for the object's lifetime, so tiles added in Mapping are
        /// kept.
        /// </summary>
        public HashSet<KeyValuePair<Layer, Vector2Int>> MappedTile { get; } = new HashSet<KeyValuePair<Layer, Vector2Int>>();

        int IMappable.Height { get; }

        public void Mapping(Layer layer)
        {
            switch (Id)
            {
                case 0:
                case 2:
                    // 0:武器庫、2:開けた場所に配置
                    var v = Position;
                    // Coordinates are truncated to int, so Position (3.7, 2) with Scale (2, 2)
                    // passes x 3 to 5 and y 2 to 4.
                    var markedPositions = layer.Set((int)v.x, (int)(v.x + Scale.x), (int)v.y, (int)(v.y + Scale.y), 1);
                    MappedTile.AddRange(markedPositions.Select(i => new KeyValuePair<Layer, Vector2Int>(layer, i)));
                    break;
            }
        }

        /// <summary>
        /// Unityオブジェクトを生成
        /// </summary>
        /// <param name="palette"></param>
        /// <returns></returns>
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            if (((IVariant)this).Id > palette.GroundTrap.Count)
            {
                throw new Exception(Game.Marker.D($"Id:{((IVariant)this).Id}のオブジェクトはありません.\n{this}").Text);
            }

            // Negative variant Ids fall back to entry 0.
            var index = Math.Max(0, ((IVariant)this).Id);

            return (palette.GroundTrap[index], string.Empty);
        }
    }
}
