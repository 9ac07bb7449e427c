/*
 * Bundles one Tiled object with its GameObject, per-layer wall group data, the Tmx, a layer list
 * and a success flag.
 */
using System.Collections.Generic;
using Quabetro.Dungeon.Tiled;
using static Quabetro.Dungeon.Theme.TileData.TileBase;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    public class AddSelfToTargetGroupPointEntity
    {
        public KeyValuePair<Tiled.Object, GameObject> Target;
        public List<WallGroupData> PerLayerGroupPointDatas = new List<WallGroupData>();
        public Tmx Tmx;

        public List<Layer> Maps = new List<Layer>();

        public bool IsSuccess = false;

        public void Clear()
        {
            // Resets only Target and IsSuccess; the lists and Tmx are kept.
            Target = default(KeyValuePair<Tiled.Object, GameObject>);
            IsSuccess = false;
        }
    }
}
