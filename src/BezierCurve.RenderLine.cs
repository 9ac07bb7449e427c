using System.Collections.Generic;
using UnityEngine;

public static partial class BezierCurve
{
    /// <summary>
    /// Debug: shows the curve of the control points on the object's LineRenderer, with count
    /// points evenly spaced in t.
    /// </summary>
    public static void RenderLine(GameObject g, List<Vector3> points, int count)
    {
        var curve = getPoints(points, count - 1, "Linear", Vector3.LerpUnclamped);
        var line = UnityExtensions.AddLineRender(g);
        line.positionCount = curve.Count;
        line.SetPositions(curve.ToArray());
    }
}
