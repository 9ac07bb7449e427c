/*
 * A rock that uses the palette's single Rock prefab and scales it from its tile footprint.
 */
using Quabetro.Dungeon.Theme;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Rock : Object, IScalable, IRoomGroup
    {
        public void Apply(GameObject g)
        {
            // Width is divided by 8, depth by 2, and height stays 1, so a 16×4 scale gives local
            // scale (2,1,2).
            var s = new Vector3(Scale.x / 8f, 1f, Scale.y / 2f);
            g.transform.localScale = s;
        }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette = default)
        {
            return (palette.Rock, null);
        }
    }
}
