using UnityEngine;

namespace Quabetro.Dungeon.Tiled
{
    /// <summary>
    /// Marks a volume that clears fog: fog (AnimationFogVoid) whose trigger it touches disappears. A door
    /// holds one, scaled to its FogVolumeVoidRange, and shows it when opened.
    /// </summary>
    public class FogVoid : MonoBehaviour
    {
    }
}
