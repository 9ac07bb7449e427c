/*
 * Aim field shaped as an elliptical cone along the centre's local +z axis, with separate
 * left-right and up-down angles and a sphere around the centre cut out. getAimGoalPosition
 * projects a target outside the cone onto the cone's ellipse at the target's own depth, then
 * pushes a point inside the sphere out to the sphere's surface. Movement toward the goal uses the
 * shared getNextFramePosition with this info's speed limits. DrawAimMovableField sketches a
 * cross-section at a fixed depth, four edge rays and the sphere.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Views.FigureResponseHandler.FigureIk.LookAt.Rule.AimMover
{
    public class OvalConeRestriction : BaseAimPosCalculator
    {
        private LookAtAimMover.OvalConeMoveConstraintInfo targetMoveConstraintSetting_;

        public OvalConeRestriction(LookAtAimMover.OvalConeMoveConstraintInfo targetMoveConstraintSetting)
        {
            targetMoveConstraintSetting_ = targetMoveConstraintSetting;
        }

        protected override Vector3 getAimGoalPosition(Vector3 targetPosition)
        {
            var castedPosition = targetPosition;
            if (isOutOfOvalCone(castedPosition))
            {
                castedPosition = getCastOnOvalCone(castedPosition);
            }

            if (isInSphere(castedPosition, targetMoveConstraintSetting_.Center,
                targetMoveConstraintSetting_.SphereRadius))
            {
                castedPosition = getCastOnSphere(castedPosition,
                    targetMoveConstraintSetting_.Center,
                    targetMoveConstraintSetting_.SphereRadius);
            }

            return castedPosition;
        }

        private bool isOutOfOvalCone(Vector3 goalPosition)
        {
            var localPosition = getLocalVector(goalPosition, targetMoveConstraintSetting_.Center);
            // Any point at or behind the centre's local z = 0 plane counts as outside the cone.
            if (localPosition.z <= 0)
                return true;
        
        
            var ovalInfo = getOvalInfoAtZ(localPosition);
            // This is the ellipse test x²/a² + y²/b² > 1, using the half-widths at this depth. For
            // example, half-widths 2 and 1 with the point (1.5, 0.8) give 0.5625 + 0.64 ≈ 1.20, so
            // the point is outside.
            var result = (localPosition.x / ovalInfo.LinearEccentricity) * (localPosition.x / ovalInfo.LinearEccentricity)
                     + (localPosition.y / ovalInfo.SemiMirrorAxis) * (localPosition.y / ovalInfo.SemiMirrorAxis);
            return result > 1;
        }

        
        
        private OvalInfo getOvalInfoAtZ(Vector3 localPosition)
        {
            // The half-width grows linearly with depth: at z = 5 with LeftRightAngle 45, it is 5 ×
            // tan 45° = 5. It is stored as LinearEccentricity and used as the x semi-axis.
            var linearEccentricity =
                localPosition.z * Mathf.Tan(targetMoveConstraintSetting_.LeftRightAngle * Mathf.Deg2Rad);
            
            var semiMirrorAxis = localPosition.z * Mathf.Tan(targetMoveConstraintSetting_.UpDownAngle * Mathf.Deg2Rad) ;
            
            return new OvalInfo()
            {
                LinearEccentricity = linearEccentricity,
                SemiMirrorAxis = semiMirrorAxis
            };
        }

        private Vector3 getCastOnOvalCone(Vector3 goalPosition)
        {
            var localPosition = getLocalVector(goalPosition, targetMoveConstraintSetting_.Center);
            // At z = 0 the cone has no width, and Vector3.zero is returned directly.
            if(localPosition.z == 0)
                return Vector3.zero;
            
            // A point behind the centre is mirrored to the front, so it projects onto the cone at
            // the same depth ahead.
            if (localPosition.z < 0)
            {
                localPosition.z = -localPosition.z;
            }
            var currentInfo = getOvalInfoAtZ(localPosition);
            // Signed angle in degrees, between -180 and 180, measured from local +x in the xy
            // plane.
            var angle = getAngleAtZPlane(localPosition);
            // The polar angle is used as the ellipse's parametric angle: with half-widths 2 and 1,
            // an angle of 90 gives (0, 1).
            var ovalPoint = currentInfo.GetPositionWithAngle(angle);
            Vector3 projectedLocalVector = new Vector3(ovalPoint.x, ovalPoint.y, localPosition.z);
            
            return targetMoveConstraintSetting_.Center.TransformPoint(projectedLocalVector);
        }

        private float getAngleAtZPlane(Vector3 localPosition)
        {
            var target = new Vector2(localPosition.x, localPosition.y);
            var axis = Vector2.right;
            return Vector2.SignedAngle(axis, target);
        }
    
        protected override Vector3 getNextPosition(Vector3 aimGoalPosition, Transform aim)
        {
            return getNextFramePosition(aimGoalPosition, aim, targetMoveConstraintSetting_.Center, targetMoveConstraintSetting_.SphereRadius,targetMoveConstraintSetting_.MaxMoveOffsetVelocity,targetMoveConstraintSetting_.MaxAngularVelocity);
        }

        public override void DrawAimMovableField(Color color)
        {
            // The fixed local depth at which the cross-section is drawn.
            int debugPositionZ = 5;
        
            var info = getOvalInfoAtZ(Vector3.forward * debugPositionZ);
            var vertices = getDebugFieldVertices(info, debugPositionZ);
            Vector3[] outlinePoints = vertices.Select(v => targetMoveConstraintSetting_.Center.TransformPoint(v)).ToArray();

            List<Vector3> quarterPoints = new List<Vector3>();
            // Rays at 0, 90, 180 and 270 degrees mark the ends of both ellipse axes.
            int loopCount = 4;
            for (int i = 0; i < loopCount; ++i)
            {
                var angle = 90 * i;
                var point = info.GetPositionWithAngle(angle);
                quarterPoints.Add(new Vector3(point.x, point.y, debugPositionZ));
            }

            foreach (var quarterPoint in quarterPoints)
            {
                var cutPoint = targetMoveConstraintSetting_.Center.TransformPoint(quarterPoint);
                Popcron.Gizmos.Line(targetMoveConstraintSetting_.Center.position, cutPoint, color);
            }
        
            // Connects the outline vertices, already converted to world space.
            Popcron.Gizmos.Lines(outlinePoints,color);
            
            // The cut-out sphere is drawn around the centre.
            Popcron.Gizmos.Sphere(targetMoveConstraintSetting_.Center.position,targetMoveConstraintSetting_.SphereRadius,color);
        }

        private List<Vector3> getDebugFieldVertices(OvalInfo info, float z)
        {
            // Steps of 5 degrees give 72 vertices around the ellipse.
            int angleInterval = 5;
            List<Vector3> result = new List<Vector3>();

            for (int angle = 0; angle < 360; angle += angleInterval) {
                var point = info.GetPositionWithAngle(angle);
                result.Add(new Vector3(point.x, point.y, z));
            }

            return result;
        }
    
        private struct OvalInfo
        {
            public float LinearEccentricity;
            public float SemiMirrorAxis;

            /// <summary>
            /// LinearEccentricity acts as the x semi-axis and SemiMirrorAxis as the y semi-axis;
            /// the angle is in degrees.
            /// </summary>
            public Vector2 GetPositionWithAngle(float angle)
            {
                var x = LinearEccentricity * Mathf.Cos(angle * Mathf.Deg2Rad);
                var y = SemiMirrorAxis * Mathf.Sin(angle * Mathf.Deg2Rad);
                return new Vector2(x, y);
            }
        }
    }
    
}
