/*
 * Holds per-object data on a Unity component: owning file name, id, height rate defaulting to 1,
 * origin position and rotation, and a rotate flag.
 */
using UnityEngine;

namespace Quabetro.Dungeon
{
    public class Serial : MonoBehaviour
    {
        public string OwnerFileName { get; set; }
        public int Id { get; set; }

        public float HeightRate { get; set; } = 1.0f;
        public Vector3 OriginPosition { get; set; }
        public float OriginRotation { get; set; }
        public bool CanRotate { get; set; }
    }
}
