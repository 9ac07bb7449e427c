/*
 * Computes where a look-at aim point moves next. GetNextPosition first lets a subclass clamp the
 * target into its allowed field, then lets it step the aim toward that goal, usually through
 * getNextFramePosition. That helper caps the straight step at maxVelocity. If the step would enter
 * the centre's sphere, it pushes the point onto the sphere surface and rotates it toward the goal
 * by at most maxAngleVelocity, so the aim slides around the sphere rather than through it. All
 * distance checks use the centre's local space.
 */
using Game;
using UnityEngine;

namespace Views.FigureResponseHandler.FigureIk.LookAt.Rule.AimMover
{
    public abstract class BaseAimPosCalculator
    {
        protected abstract Vector3 getAimGoalPosition(Vector3 targetPosition);
        protected abstract Vector3 getNextPosition(Vector3 aimGoalPosition, Transform aim);

        public abstract void DrawAimMovableField(Color color);
        
        public Vector3 GetNextPosition(Vector3 targetPosition, Transform aim)
        {
            var aimGoalPosition = getAimGoalPosition(targetPosition);
            return getNextPosition(aimGoalPosition, aim);
        }
        
        protected Vector3 getNextFramePosition(Vector3 aimGoalPosition, Transform aim,Transform center,float sphereRadius,float maxVelocity,float maxAngleVelocity)
        {
            var direction = aimGoalPosition - aim.position;
            // The cap applies per call and is not scaled by time: with maxVelocity 1, a goal 3
            // units away gives a 1-unit step, while a goal 0.5 away is reached in one step.
            Vector3 nextMove = direction.magnitude > maxVelocity ? direction.normalized * maxVelocity : direction;
            Vector3 nextPosition = aim.position + nextMove;
            // A step that ends outside the sphere is returned unchanged.
            if (!isInSphere(nextPosition, center, sphereRadius))
                return nextPosition;
            
            var castPosition = getCastOnSphere(nextPosition, center, sphereRadius);
            
            var aimVector = QuabetroUtil.ToQuabetro(getLocalVector(aim.position, center));
            var targetVector = QuabetroUtil.ToQuabetro(getLocalVector(aimGoalPosition, center));
            // The angle between the aim direction and the goal direction, as seen from the centre,
            // is limited to maxAngleVelocity.
            float rotateAngle = getRotateAngle(aimVector, targetVector, maxAngleVelocity);

            // A zero angle means the directions already match (or the limit is zero), so the
            // projected point is kept without rotating.
            if (rotateAngle != 0)
            {
                var normal = QuabetroAngleCalculator.GetNormalVector(aimVector, targetVector);
                var castVectorLocal = QuabetroUtil.ToQuabetro(getLocalVector(castPosition,center));

                var rotatedVector = QuabetroAngleCalculator.Rotate(castVectorLocal, rotateAngle, normal);
                castPosition = center.TransformPoint(rotatedVector.ToUnity());
            }
            return castPosition;
        }
        
        private float getRotateAngle(QuabetroVector3 aimVector,QuabetroVector3 targetVector,float maxAngleVelocity)
        {
            var angle = QuabetroAngleCalculator.Angle(aimVector, targetVector);
            return angle > maxAngleVelocity ? maxAngleVelocity : angle;
        }
        
        protected bool isInSphere(Vector3 position, Transform center, float sphereRadius)
        {
            var localPosition = getLocalVector(position,center);
            var distance = localPosition.magnitude;
            // A strict comparison is used, so a point exactly on the surface counts as outside.
            return distance < sphereRadius;
        }


        protected Vector3 getCastOnSphere(Vector3 position, Transform center, float sphereRadius)
        {
            var localPosition = getLocalVector(position, center);
            // The local direction is scaled to the radius; a point exactly at the centre
            // normalizes to zero and so maps back to the centre.
            var lengthCastedLocal = localPosition.normalized * sphereRadius;
            return center.TransformPoint(lengthCastedLocal);
        }
        
        protected Vector3 getLocalVector(Vector3 position,Transform center)
        {
            var unityVector = position - center.position;
            // InverseTransformVector applies the centre's rotation and scale but not its position,
            // so lengths are measured in the centre's scaled local units.
            return center.InverseTransformVector(unityVector);
        }
    }
}
