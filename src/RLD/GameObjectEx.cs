using System.Collections.Generic;
using UnityEngine;

namespace RLD
{
    public static class GameObjectEx
    {
        /// <summary>
        /// Every descendant of root (inactive ones too), depth first; root itself is not included.
        /// </summary>
        public static List<GameObject> GetAllChildren(this GameObject root)
        {
            var result = new List<GameObject>();
            if (root != null) collect(root.transform, result);
            return result;
        }

        static void collect(Transform parent, List<GameObject> result)
        {
            for (var i = 0; i < parent.childCount; i++)
            {
                var child = parent.GetChild(i);
                result.Add(child.gameObject);
                collect(child, result);
            }
        }
    }
}
