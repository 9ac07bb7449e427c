/*
 * Fog tile whose prefab is chosen at random from the palette for its variant; Setup can recolor
 * the particles.
 */
using System;
using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    public class Fog : Object, IVariant, IRoomGroup
    {
        public Color ColorMin { get; protected set; }

        public Color ColorMax { get; protected set; }

        int IVariant.Id { get; set; }

        public override (GameObject Prefab, string AddressiblePath) UnityPrefab(Palette palette) =>
            ((this as IVariant)?.TryGetRandomObject(palette.Fog), string.Empty);

        public override void Setup(GameObject g)
        {
            foreach (var fxmodule in g.GetComponentsInChildren<ParticleSystem>())
            {
                // When both colors are default, the particle colors from the prefab are kept; if
                // either is set, each particle system gets a two-color start gradient from
                // ColorMin to ColorMax.
                if (default(Color) != ColorMin || default(Color) != ColorMax)
                {
                    // main is a view over the particle system, so writing startColor back through
                    // it changes the system itself.
                    var main = fxmodule.main;
                    var gradient = fxmodule.main.startColor;
                    gradient.mode = ParticleSystemGradientMode.TwoColors;
                    gradient.colorMin = ColorMin;
                    gradient.colorMax = ColorMax;
                    main.startColor = gradient;
                }
            }
        }
    }
}
