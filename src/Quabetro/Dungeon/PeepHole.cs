/*
 * Represents a peephole structure on the dungeon floor. Its scene rotation depends on its tile
 * gid, and its prefab comes from the palette. When set up, it configures camera movement toward
 * its linked references. Linking runs once for each of its two camera point indices. Mapping
 * writes the value 401 into a layer along its axis and records each written cell with that layer
 * in MappedTile.
 */
#nullable enable

using System.Collections.Generic;
using UnityEngine;

using Quabetro.Dungeon.Tiled;

namespace Quabetro.Dungeon
{
    public class PeepHole : Structure, IMappable, ILinkable, IMoveCamera
    {
        public HashSet<IObject> References { get; } = new HashSet<IObject>();
        public float MoveCameraDistance { get; set; } = -1.0f;
        public int MoveCameraToPointFront { get; set; } = 0;
        public int MoveCameraToPointBack { get; set; } = 0;
        public HashSet<KeyValuePair<Layer, Vector2Int>> MappedTile { get; private set; } = new HashSet<KeyValuePair<Layer, Vector2Int>>();

        int IMappable.Height { get; }

        public override Quaternion UnityRotate()
        {
            // Only the PeeHoleLR gid gets an extra 90 degrees about Y. With RotateOffset 0, that
            // tile faces 90 and any other gid faces 0.
            return Gid == (int)TileTypes.PeeHoleLR ? Quaternion.Euler(0, 90 + RotateOffset, 0) : Quaternion.Euler(0, RotateOffset, 0);
        }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = null)
        {
            // The address path is always null, so the prefab comes only from the palette's
            // Peephole entry.
            return (palette.Peephole, null);
        }

        public override void Setup(GameObject g)
        {
            ((IMoveCamera)this).SetupOpenDoorCamera(g, References);
        }

        /// <summary>
        /// Link is called twice with the same objects, first for the front point index and then for
        /// the back one.
        /// </summary>
        void ILinkable.Link(IEnumerable<IObject> objects)
        {
            ((ILinkable)this).Link(objects, MoveCameraToPointFront);
            ((ILinkable)this).Link(objects, MoveCameraToPointBack);
        }

        public void Mapping(Layer layer)
        {
            // Any axis value other than Horizontal or Vertical leaves the layer and MappedTile
            // unchanged.
            switch (Axis)
            {
            case AxisTypes.Horizontal:
                // End is exclusive: Start.x 2 and End.x 5 write x = 2, 3 and 4 on the row at
                // Position.z.
                for (int x = Start.x; x < End.x; x++)
                {
                    var pos = new Vector2Int(x, (int)Position.z);
                    layer.Set(pos.x, pos.y, 401);
                    // MappedTile is a set of (layer, cell) pairs, so mapping the same cell on the
                    // same layer again adds no duplicate.
                    MappedTile.Add(new KeyValuePair<Layer, Vector2Int>(layer, pos));
                }
                break;

            case AxisTypes.Vertical:
                for (int z = Start.z; z < End.z; z++)
                {
                    var pos = new Vector2Int((int)Position.x, z);
                    layer.Set(pos.x, pos.y, 401);
                    MappedTile.Add(new KeyValuePair<Layer, Vector2Int>(layer, pos));
                }
                break;
            }
        }
    }
}
