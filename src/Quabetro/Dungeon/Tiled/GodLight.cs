/*
 * Resolves its prefab from the palette's GodLight entries through IVariant.GetOrRandom and pairs
 * it with an empty addressable path; the variant Id lives in an explicit interface property.
 */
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
            return (((IVariant)this).GetOrRandom(palette.GodLight), string.Empty);
        }
    }

}
