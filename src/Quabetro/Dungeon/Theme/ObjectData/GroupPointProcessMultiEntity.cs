/*
 * Carries the inputs for processing several group objects together: the objects, a name, a
 * container, a tile position, per-layer wall data, surrounding-tile data under int keys, and a
 * total length.
 */
using System.Collections.Generic;
using UnityEngine;
using Quabetro.Dungeon.Theme.TileData.AroundTileData;
using static Quabetro.Dungeon.Theme.TileData.TileBase;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    public class GroupPointProcessMultiEntity
    {
        public List<GameObject> GroupObjects = new List<GameObject>();
        public string ProcessGameObjectName;
        public Transform Container;
        public KeyValuePair<int, Vector2Int> TilePosition;
        public List<WallGroupData> PerLayerGroupPointDatas;
        public Dictionary<int, List<AroundTileDataBase>> AllTileAroundTileDatas;
        public int TotalLength;
        public Vector2 YRange = new Vector2(999, -999);
    }
}
