/*
 * Carries one frame's fade inputs to each collector's DoUpdate. FadeObjectCollector reuses a
 * single instance and points its list fields at its own lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup
{
    public class FadeObjectCollectorUpdateEntity
    {
        public List<Bounds> Bounds = new List<Bounds>();
        public Vector3 PlayerPosition;
        public List<Vector3> PositionForBoundCheckList;
        public bool ForceUpdateFadeOut;
        public Camera MainCamera;
    }
}
