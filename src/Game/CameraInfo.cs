/*
 * Tracks a camera's mode as combinable bit flags, a rotation angle in degrees kept within [-180,
 * 180], and a velocity vector. Two lock flags gate these separately. While RotationLocked is set,
 * every rotation method returns without change. While ModeChangeLocked is set, the mode methods
 * return false and leave Mode as it was.
 */
using System;

namespace Game
{
    public class CameraInfo : IReadOnlyCameraInfo
    {
        /// <summary>
        /// Values are bit flags combined by AddMode and RemoveMode; Player is 0 and carries no bit,
        /// so removing Observation from a Mode of Observation leaves Player.
        /// </summary>
        public enum CameraMode
        {
            Player = 0,
            Observation = 1,
            Window = 2,
            BossHead = 4,
        }

        public enum CameraAction
        {
            GazeBoss,
        }

        public CameraMode Mode { get; private set; }
        
        public bool IsObservation => Mode == CameraMode.Observation;
        public bool ModeChangeLocked { get; private set; } = false;
        public bool RotationLocked { get; private set; } = false;
        /// <summary>
        /// True when Mode shares a bit with mode, e.g. Mode Observation|Window (3) with Window (2)
        /// gives 3 &amp; 2 = 2, so true.
        /// </summary>
        public bool ContainsCameraMode(CameraInfo.CameraMode mode) => (Mode & mode) != 0;
        
        public float RotationSpeed { get; private set; } = 1.44f;
        public float Rotation { get; private set; }
        /// <summary>
        /// Sign applied by Left/RightRotation; RotationReversal flips it between 1 and -1, swapping
        /// which way those two turn.
        /// </summary>
        public float RotationDirection { get; private set; } = 1;
        public QuabetroVector2 Velocity { get; private set; } = new QuabetroVector2();

        IReadOnlyQuabetroVector2 IReadOnlyCameraInfo.Velocity => Velocity;
        public void UpdateVelocity(float x, float y) => Velocity.Set(x, y);

        public void UpdateRotation(float value)
        {
            if (RotationLocked)
            {
                return;
            }
            Rotation = value;
            formatRotation();
        }

        /// <summary>
        /// Multiplier is clamped to [0, 1], so one call turns by at most RotationSpeed: speed 1.44,
        /// direction 1, multiplier 2 takes 10 to 8.56.
        /// </summary>
        public void RightRotation(float multiplier)
        {
            if (RotationLocked)
            {
                return;
            }
            
            Rotation -= RotationSpeed * Math.Clamp(multiplier, 0.0f, 1.0f) * RotationDirection;
            formatRotation();
        }

        /// <summary>
        /// Mirror of RightRotation: 179.5 + 1.44 = 180.94, which formatRotation wraps to -179.06.
        /// </summary>
        public void LeftRotation(float multiplier)
        {
            if (RotationLocked)
            {
                return;
            }
            
            Rotation += RotationSpeed * Math.Clamp(multiplier, 0.0f, 1.0f) * RotationDirection;
            formatRotation();
        }

        public void FixedRotation(float value)
        {
            if (RotationLocked)
            {
                return;
            }
            
            Rotation += value;
            formatRotation();
        }

        public void NextStepRotation() => stepRotation(true);
        public void BeforeStepRotation() => stepRotation(false);
        
        /// <summary>
        /// Snaps to a diagonal among -135, -45, 45 and 135 by quadrant: from 30, right gives -45
        /// and left gives 135. Exactly 180 matches no case and stays unchanged.
        /// </summary>
        private void stepRotation(bool right)
        {
            if (RotationLocked)
            {
                return;
            }

            switch (Rotation)
            {
                case < -90:
                    Rotation = right ? 135 : -45;
                    break;
                case < 0:
                    Rotation = right ? -135 : 45;
                    break;
                case < 90:
                    Rotation = right ? -45 : 135;
                    break;
                case < 180:
                    Rotation = right ? 45 : -135;
                    break;
            }
        }

        public void RotationReversal() => RotationDirection *= -1;

        /// <summary>
        /// A single 360 shift, so only angles within [-540, 540] land in [-180, 180]; 200 becomes
        /// -160.
        /// </summary>
        private void formatRotation()
        {
            if (Rotation > 180f)
            {
                Rotation -= 360f;
            }

            if (Rotation < -180f)
            {
                Rotation += 360f;
            }
        }

        public void RotationLock() => RotationLocked = true;
        public void RotationUnlock() => RotationLocked = false;
        public void ModeChangeLock() => ModeChangeLocked = true;
        public void ModeChangeUnlock() => ModeChangeLocked = false;

        public bool ChangeMode(CameraMode mode)
        {
            if (ModeChangeLocked)
            {
                return false;
            }

            Mode = mode;
            return true;
        }

        public bool AddMode(CameraMode mode)
        {
            if (ModeChangeLocked)
            {
                return false;
            }

            Mode |= mode;
            return true;
        }

        public bool RemoveMode(CameraMode mode)
        {
            if (ModeChangeLocked)
            {
                return false;
            }

            Mode &= ~mode;
            return true;
        }
    }
}
