/*
 * Read-only 2D vector with X and Y components, a zero check, and conversion to a Unity Vector2.
 */
using UnityEngine;

namespace Game
{
    public interface IReadOnlyQuabetroVector2
    {
        float X { get; }
        float Y { get; }
        Vector2 ToUnity();
        public bool IsZero { get; }
    }
}
