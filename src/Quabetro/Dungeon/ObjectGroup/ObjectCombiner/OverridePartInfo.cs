/*
 * Replaces the pick weight, from 0 to 10, of parts whose Name equals PartName.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup.ObjectCombiner
{
    [Serializable]
    public class OverridePartInfo
    {
        public string PartName = "";
        [Range(0,10)] public int Probability = 10;
    }
}
