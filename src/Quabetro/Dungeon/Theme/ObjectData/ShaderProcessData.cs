/*
 * Bundles the six category lists that group-point setup sorts renderers, particles and volumetric
 * lights into, so they can be held together and emptied in one Clear call.
 */
using Quabetro.Dungeon.ObjectGroup.ShaderProcess;
using System.Collections.Generic;
using UnityEngine;

namespace Quabetro.Dungeon.Theme.ObjectData
{
    internal class ShaderProcessData
    {
        public List<MeshRenderer> HalfAlphaFade = new List<MeshRenderer>();
        public List<MeshRenderer> AlphaFade = new List<MeshRenderer>();
        public List<MeshRenderer> WallBaseTopDown = new List<MeshRenderer>();
        public List<MeshRenderer> ArchTopDown = new List<MeshRenderer>();
        public List<ParticleSystem> Particles = new List<ParticleSystem>();
        public List<VolumetricLights.VolumetricLight> VolumetricLights = new List<VolumetricLights.VolumetricLight>();

        /// <summary>
        /// Empties every list in place while keeping the list objects themselves.
        /// </summary>
        public void Clear()
        {
            HalfAlphaFade.Clear();
            AlphaFade.Clear();
            WallBaseTopDown.Clear();
            ArchTopDown.Clear();
            Particles.Clear();
            VolumetricLights.Clear();
        }
    }
}
