/*
 * A spot light that uses the palette's fog variant prefab and, when linked, adds its volumetric
 * light to a fog-void animation found among the spawned objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using UnityEngine;
using VolumetricLights;

namespace Quabetro.Dungeon.Tiled
{
    public class SpotLightInFog : SpotLight, ILinkable
    {
        HashSet<IObject> ILinkable.References { get; } = new HashSet<IObject>();
        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette)
        {
            return (palette.SpotLightInFog, string.Empty);
        }

        void ILinkable.Link(GameObject self, Dictionary<Object, GameObject> objects)
        {
            var p = self.transform.position;
            var from = new Vector2(p.x, p.z);
            // Chooses the first spawned object that holds an AnimationFogVoid, provided this
            // light's position lies inside this light's own rect.
            var c = objects.FirstOrDefault(v => v.Value.Contains<AnimationFogVoid>() && self.ToRect().Contains(from)).Value;
            if (c == null)
            {
                // Without a fog void there is nothing to register the light with.
                return;
            }

            var l = self.GetComponentInChildren<VolumetricLight>();
            // The fog void is searched for among inactive children too.
            c.GetComponentInChildren<AnimationFogVoid>(true).VolumetricLights.Add(l);
        }

        /// <summary>
        /// The object-level overload does nothing for this type.
        /// </summary>
        void ILinkable.Link(IEnumerable<IObject> objects)
        {
        }
    }
}
