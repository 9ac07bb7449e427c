/*
 * Aim field shaped as a circular cone around the centre's local forward axis, with a sphere around
 * the centre cut out. getAimGoalPosition first rotates a target outside the cone onto the cone
 * surface while keeping its distance from the centre, then pushes a point inside the sphere out to
 * the sphere's surface. Movement toward that goal uses the shared getNextFramePosition with this
 * info's speed limits, and DrawAimMovableField draws the cone and the sphere as gizmos.
 */
using Game;
using UnityEngine;

namespace Views.FigureResponseHandler.FigureIk.LookAt.Rule.AimMover
{
    public class ConeRestriction : BaseAimPosCalculator
    {
        private LookAtAimMover.MoveConstraintInfo targetMoveConstraintSetting_;

        public ConeRestriction(LookAtAimMover.MoveConstraintInfo moveConstraintInfo)
        {
            targetMoveConstraintSetting_ = moveConstraintInfo;
        }

        private bool isOutOfCone(Vector3 position)
        {
            var localVector = QuabetroUtil.ToQuabetro(getLocalVector(position,targetMoveConstraintSetting_.Center));
            var innerAngle = QuabetroAngleCalculator.Angle(QuabetroVector3.Forward,localVector);
            // ConeAngle is compared with the angle between local forward and the point, so it acts
            // as the half-angle of the cone.
            return innerAngle > targetMoveConstraintSetting_.ConeAngle;
        }
        
        private Vector3 getCastOnCone(Vector3 position)
        {
            var localVector = QuabetroUtil.ToQuabetro(getLocalVector(position,targetMoveConstraintSetting_.Center));
            // This normal defines the plane that holds both forward and the point; rotating
            // forward by ConeAngle about it gives the cone edge on that plane.
            var normalVector = QuabetroAngleCalculator.GetNormalVector(QuabetroVector3.Forward,localVector);
            var distantEndPoint =
                QuabetroAngleCalculator.Rotate(QuabetroVector3.Forward, targetMoveConstraintSetting_.ConeAngle,
                    normalVector);
            
            var distantEndPointFactor = distantEndPoint.Normalized;
            var magnitude = localVector.Magnitude;
            // The point keeps its original distance: a point 4 units from the centre ends up 4
            // units along the cone edge.
            var castedPositionQuabetro = distantEndPointFactor * magnitude;
            
            return targetMoveConstraintSetting_.Center.TransformPoint(castedPositionQuabetro.ToUnity());
        }

        protected override Vector3 getAimGoalPosition(Vector3 targetPosition)
        {
            var castedPosition = targetPosition;
            if (isOutOfCone(castedPosition))
            {
                castedPosition = getCastOnCone(castedPosition);
            }

            // The sphere check runs after the cone projection, so the final goal satisfies both
            // limits.
            if (isInSphere(castedPosition, targetMoveConstraintSetting_.Center,
                targetMoveConstraintSetting_.SphereRadius))
            {
                castedPosition = getCastOnSphere(castedPosition, targetMoveConstraintSetting_.Center,
                    targetMoveConstraintSetting_.SphereRadius);
            }

            return castedPosition;
        }

        protected override Vector3 getNextPosition(Vector3 aimGoalPosition, Transform aim)
        {
            return getNextFramePosition(aimGoalPosition, aim, targetMoveConstraintSetting_.Center, targetMoveConstraintSetting_.SphereRadius,targetMoveConstraintSetting_.MaxMoveOffsetVelocity,targetMoveConstraintSetting_.MaxAngularVelocity);
        }
        
        public override void DrawAimMovableField(Color fieldColor)
        {
            // Doubled to draw the full opening from the half-angle used in isOutOfCone.
            var angle = targetMoveConstraintSetting_.ConeAngle * 2;
            Popcron.Gizmos.Cone(targetMoveConstraintSetting_.Center.position, targetMoveConstraintSetting_.Center.rotation,100,angle,fieldColor);
            Popcron.Gizmos.Sphere(targetMoveConstraintSetting_.Center.position,targetMoveConstraintSetting_.SphereRadius,fieldColor);
        }
        
    }
}
