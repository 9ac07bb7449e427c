/*
 * One link logic: the tile type it serves, the groups it draws parts from by GUID, its fallback
 * group name, and its weight among logics for the same tile type. It also holds per-part weight
 * overrides and the sub-groups that follow it.
 */
using System;
using System.Collections.Generic;
using Quabetro.Dungeon.Tiled;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup.ObjectCombiner
{
    [Serializable]
    public class TileTypePackData
    {
        public string Name;
        public string StyleName;
        public TileTypes TileType;
        public string RootGroupName;
        public string FilterName;
        public string FallCallBackGroup;
        [Range(0,10)] public int EnterGroupProbability = 10;
        public List<string> GroupDataGuid = new List<string>();
        public List<OverridePartInfo> OverridePartDatas = new List<OverridePartInfo>();

        public List<SubGroupInfo> SubGroupInfos = new List<SubGroupInfo>();
    }
}
