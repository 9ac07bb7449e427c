/*
 * Describes a flat fan shape by its centre, radius, axis and full angle, and tests whether a point
 * lies inside it. A point is inside when it is within the radius and no more than half the angle
 * away from the axis on either side.
 */
using UnityEngine;

public class CircularSector
{
    #region properties

    // 扇の中心
    public Vector3 Centre;

    // 扇の半径
    public float Radius;

    // 扇の軸
    public Vector3 Forward;

    // 扇の角度
    public float Degree;

    // 扇の半分の角度
    public float HalfDegree => Degree / 2f;

    #endregion

    #region constructor

    public CircularSector(Vector3 centre, float radius, Vector3 forward, float degree)
    {
        Centre = centre;
        Radius = radius;
        Forward = forward;
        Degree = degree;
    }

    #endregion

    public bool IsInArea(Vector3 targetPosition)
    {
        var direction = targetPosition - Centre;
        // Both tests are inclusive, so a point exactly on the rim or the edge angle counts; Degree
        // 90 accepts up to 45° off Forward.
        var isInRadius = Vector3.Distance(Centre, targetPosition) <= Radius;
        // Vector3.Angle works in 3D, so height differences add to the angle; a point at the centre
        // gives angle 0 and passes.
        var isInAngle = Vector3.Angle(Forward, direction) <= HalfDegree;
        return isInRadius && isInAngle;
    }

    public static bool IsInArea(CircularSector circularSector, Vector3 targetPosition)
    {
        var direction = targetPosition - circularSector.Centre;
        var isInRadius = Vector3.Distance(circularSector.Centre, targetPosition) <= circularSector.Radius;
        var isInAngle = Vector3.Angle(circularSector.Forward, direction) <= circularSector.HalfDegree;
        return isInRadius && isInAngle;
    }
}
