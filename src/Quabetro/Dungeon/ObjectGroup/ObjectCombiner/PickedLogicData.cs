/*
 * The result of a part pick in LinkLogicData. It holds the chosen PartInfo and its source link
 * logic, with GroupName taken from RootGroupName and SubGroupInfos taken from that logic.
 */
using System.Collections.Generic;
using Quabetro.Dungeon.Theme.TileData.AroundTileData;
using Quabetro.Dungeon.Theme.TileData.Flag;
using Quabetro.Dungeon.Tiled;
using Quabetro.Utility.Tiled.Data.Layer;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup.ObjectCombiner
{
    public class PickedLogicData
    {
        // Field
        public string GroupName;
        public TileTypePackData LinkLogic;
        public TileTypes TileType;
        public List<SubGroupInfo> SubGroupInfos;
        public PartInfo PartInfo;
    }
}
