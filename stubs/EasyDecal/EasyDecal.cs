// Stand-in for Easy Decal's EasyDecal component (ch.sycoforge.Decal); it projects nothing here.
using UnityEngine;

namespace ch.sycoforge.Decal
{
    public partial class EasyDecal : MonoBehaviour { }
}

namespace ch.sycoforge.Decal.Extensions
{
    // The game imports this namespace of the package without using anything from it.
    static class NamespaceAnchor { }
}
