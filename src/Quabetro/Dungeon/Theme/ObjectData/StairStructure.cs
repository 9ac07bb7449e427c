/*
 * Holds two inspector-assigned transforms, Left and Right, on a stair object.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Tilemaps;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    public class StairStructure:MonoBehaviour
    {
        public Transform Left;
        public Transform Right;
    }
}
