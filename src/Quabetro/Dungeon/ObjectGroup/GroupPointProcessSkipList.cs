/*
 * Holds a list of transforms and answers whether a given transform is in it; an empty list matches
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup
{
    public class GroupPointProcessSkipList : MonoBehaviour
    {
        public bool IsContains(Transform target)
        {
            return SkipProcessList.Contains(target);
        }

        public List<Transform> SkipProcessList = new List<Transform>();
    }
}
