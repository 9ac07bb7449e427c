using Quabetro.Dungeon.Theme;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Soul : Object, IRoomGroup
    {
        /// <summary>
        /// One fixed prefab, with no variants.
        /// </summary>
        public override (GameObject gameObject, string address) UnityPrefab(Palette palette)
        {
            return (palette.Soul, string.Empty);
        }
    }
}
