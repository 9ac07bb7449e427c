/*
 * Read-only camera state: mode, rotation, velocity, observation and rotation-lock flags, and a
 * check for whether a mode is contained.
 */
using UnityEngine;

namespace Game
{
    public interface IReadOnlyCameraInfo
    {
        CameraInfo.CameraMode Mode { get; }
        float Rotation { get; }
        IReadOnlyQuabetroVector2 Velocity { get; }
        bool IsObservation { get; }
        
        bool ContainsCameraMode(CameraInfo.CameraMode mode);

        bool RotationLocked { get; }
    }
}
