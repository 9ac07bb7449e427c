// Stand-in for Easy Decal's EasyDecal: the member that needs UnityEngine.Renderer.
using UnityEngine;

namespace ch.sycoforge.Decal
{
    public partial class EasyDecal
    {
        /// <summary>The renderer that draws the decal mesh: the one on this object or below it.</summary>
        public Renderer DecalRenderer => GetComponentInChildren<Renderer>(true);
    }
}
