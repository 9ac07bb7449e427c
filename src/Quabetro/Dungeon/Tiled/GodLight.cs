using UnityEngine;
using Quabetro.Dungeon.Theme.ObjectData;

namespace Quabetro.Dungeon.Tiled
{
    public class GodLight : Object, IVariant, IRoomGroup
    {
        int IVariant.Id { get; set; }

        /// <summary>
        /// Unityオブジェクトを生成
        /// </summary>
        /// <param name="palette"></param>
        /// <returns></returns>
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            // GetOrRandom's result is treated as starting at 1, so it is lowered to index from 0.
            var v = ((IVariant)this).GetOrRandom(palette.GodLight.Count) - 1;
            // The result is clamped so it never goes below index 0.
            var id = Mathf.Max(0, v);

            return (palette.GodLight[id], string.Empty);
        }
    }

}
