/*
 * A named GameObject with its file path; MeshCombinerField matches entries by Name plus filePath.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup.ObjectCombiner
{
    [Serializable]
    public class MeshInfo{
        public string filePath;
        public GameObject Body;
        public string Name;
    }
}
