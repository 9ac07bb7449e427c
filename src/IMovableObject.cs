/*
 * Exposes an object's current velocity as a read-only vector.
 */
using UnityEngine;

public interface IMovableObject
{
    Vector3 Velocity { get; }
}
