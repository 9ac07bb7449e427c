/*
 * Ties one GameObject to a PartPositions slot; PartInfo.GetPart finds parts by that slot.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup.ObjectCombiner
{
    [Serializable]
    public class Part
    {
        public PartPositions PartPosition;
        public GameObject Object;
        public bool HasThemeMaker;
    }
}
