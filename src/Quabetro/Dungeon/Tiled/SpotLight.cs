/*
 * A spot light object that carries height, intensity, range and colour, with its prefab chosen
 * from the palette's SpotLight list by variant id.
 */
using System.Linq;
using System.Security.Policy;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class SpotLight : Object, ILight, IColor, IHeight, IVariant
    {
        public float Height { get; set; }
        /// <summary>
        /// Intensity, Range and Color have protected setters, which SpotLightInFog inherits.
        /// </summary>
        public int Intensity { get; protected set; }
        public float Range { get; protected set; }
        public Color Color { get; protected set; }
        int IVariant.Id { get; set; }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            // 1-based like StructureObject. For example, id 1 picks index 0, and id 0 picks at
            // random.
            return ((this as IVariant).GetOrRandom(palette.SpotLight), string.Empty);
        }
    }
}
