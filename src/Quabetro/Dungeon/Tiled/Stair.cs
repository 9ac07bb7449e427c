/*
 * A stair tied to an area id, whose prefab comes from the palette's Stair list and which marks its
 * rotated footprint on a layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Stair : Object, IVariant, IMappable, IAreaId
    {
        int IVariant.Id { get; set; }
        public int AreaId { get; set; }
        int IMappable.Height { get; }
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            return ((this as IVariant).TryGetObjectFromList(palette.Stair), string.Empty);
        }

        public HashSet<KeyValuePair<Layer,Vector2Int>> MappedTile { get; private set; } = new ();
        public void Mapping(Layer layer)
        {

            // 生成前に、マッピングされてはいけない
            if (IsLoser)
            {
                // Stairs that lost the draw in Stairs.Filtering mark nothing.
                return;
            }

            var p = UnityPosition();
            // The yaw in radians rotates the footprint: at 90° a 4×2 scale gives w = -2 and h = 4,
            // so the x bounds come out in reverse order.
            var r = UnityRotate().eulerAngles.y * Mathf.Deg2Rad;
            var s = Mathf.Sin(r);
            var c = Mathf.Cos(r);

            var w = Mathf.RoundToInt(Scale.x * c - Scale.y * s);
            var h = Mathf.RoundToInt(Scale.x * s + Scale.y * c);

            // Each bound is the centre plus or minus half the size, with z negated for the layer's
            // rows; the tiles that Set returns are recorded together with the layer.
            var mapped = layer.Set((int)(p.x - w / 2), (int)(p.x + w / 2), -(int)(p.z - h / 2), -(int)(p.z + h / 2), 1);
            MappedTile.AddRange(mapped.Select(i => new KeyValuePair<Layer, Vector2Int>(layer, i)));
        }
    }
}
