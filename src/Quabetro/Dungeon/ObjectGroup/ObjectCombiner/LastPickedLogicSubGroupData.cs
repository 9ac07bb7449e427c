/*
 * Input to GetTargetLinkLogicBySubGroup, which reads its SubGroupInfos and its LinkLogic's
 * FilterName.
 */
using System.Collections.Generic;
using Quabetro.Dungeon.Tiled;

namespace Quabetro.Dungeon.ObjectGroup.ObjectCombiner
{
    public class LastPickedLogicSubGroupData
    {
        public string GroupName;
        public TileTypePackData LinkLogic;
        public TileTypes TileType;
        public List<SubGroupInfo> SubGroupInfos;
    }
}
