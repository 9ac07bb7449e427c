/*
 * Names a group that GetTargetLinkLogicBySubGroup may move to, matched against RootGroupName, with
 * EnterHorizontalProbability weighting that choice.
 */
using System;
using Quabetro.Dungeon.Tiled;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup.ObjectCombiner
{
    [Serializable]
    public class SubGroupInfo
    {
        public string GroupName;

        public bool CanSetHorizontal;
        public bool CanSetUp;
        [Range(0,10)] public int EnterHorizontalProbability = 10;
        [Range(0,10)] public int EnterUpProbability = 10;
    }
}
