// Stand-in for Kronnect's Volumetric Lights component (namespace VolumetricLights); it renders nothing here.
using UnityEngine;

namespace VolumetricLights
{
    public class VolumetricLight : MonoBehaviour { }
}

namespace VolumetricFogAndMist2
{
    // Kronnect's Volumetric Fog & Mist 2: the game imports the namespace without using anything from it.
    static class NamespaceAnchor { }
}
