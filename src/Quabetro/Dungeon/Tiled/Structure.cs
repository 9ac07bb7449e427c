/*
 * Base for line-shaped structures that write tile ids onto layers. Mapping builds a per-height id
 * table once and converts both the target layer's and the structure's own layer and hierarchy into
 * natural heights. The difference between them picks the id that is written along the line's axis.
 * Every written tile is recorded in MappedTile together with its layer.
 */
using System.Collections.Generic;
using Quabetro.Dungeon.Theme;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public abstract class Structure : Line, Theme.ObjectData.IThemeMaker, IMappable
    {
        /// <summary>
        /// The index is the height above the structure: 0 holds Structure, and each level from 1 up
        /// to Height holds Building.
        /// </summary>
        protected List<TileTypes> mappingId_ { get; } = new List<TileTypes>();

        HashSet<KeyValuePair<Layer, Vector2Int>> IMappable.MappedTile { get; } = new HashSet<KeyValuePair<Layer, Vector2Int>>();

        int IMappable.Height { get; }

        protected virtual void updateLayer(Layer target, Vector2Int p, int value)
        {
            // Overrides should keep the MappedTile record, since it lists every tile this
            // structure wrote.
            target.Set(p.x, p.y, value, false);
            ((IMappable)this).MappedTile.Add(
                new KeyValuePair<Layer, Vector2Int>(target, p));
        }
        protected virtual void createMappingId()
        {
            // The table is filled only once, and later calls reuse it.
            if (mappingId_.Count != 0)
            {
                return;
            }

            mappingId_.Add(TileTypes.Structure);
            // With Height 2 the table becomes Structure, Building, Building.
            for (var i = 0; i < ((IMappable)this).Height; i++)
            {
                mappingId_.Add(TileTypes.Building);
            }
        }

        void IMappable.Mapping(Layer target)
        {
            createMappingId();
            var targetHeight = IHierarchy.ToNaturalHeight((int)target.Height, target.Hierarchy);
            var ownHeight = IHierarchy.ToNaturalHeight(LayerNo, Hierarchy);
            // Example: a target natural height of 3 and an own height of 1 give h = 2, which needs
            // at least three table entries.
            var h = targetHeight - ownHeight; // パレット上の高さ
            if (mappingId_.Count <= h)
            {
                throw new System.Exception(Game.Marker.D($"[{GetType().Name}] {nameof(mappingId_)} に {h} 階部分のデータがありません.\n{this}").Text);
            }
            mapping(target: target, height: h);
        }

        protected virtual void mapping(Layer target, int height)
        {
            switch (Axis)
            {
                case AxisTypes.Horizontal:
                    // A horizontal line covers x from Start.x up to but not including End.x at the
                    // line's z; a vertical line does the same along z at its x.
                    for (var x = Start.x; x < End.x; x++)
                    {
                        var position = new Vector2Int(x, (int)Position.z);
                        updateLayer(target, position, (int)mappingId_[height]);
                    }

                    break;
                case AxisTypes.Vertical:
                    for (var y = Start.z; y < End.z; y++)
                    {
                        var position = new Vector2Int((int)Position.x, y);
                        updateLayer(target, position, (int)mappingId_[height]);
                    }

                    break;
            }
        }

        public override Quaternion UnityRotate()
        {
            // Tile types whose name ends in "LR" get an extra 90° yaw on top of the offset.
            if (((TileTypes)Gid).ToString().EndsWithFast("LR"))
            {
                return Quaternion.Euler(0, 90f + RotateOffset, 0);
            }

            return Quaternion.Euler(0, RotateOffset, 0);
        }
    }
}
