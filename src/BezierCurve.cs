using System;
using System.Collections.Generic;
using Game;
using UnityEngine;

/// <summary>
/// Points along the Bezier curve whose control points are nodes (first and last are the ends).
/// GetPoints(nodes, count, ease) gives count + 1 points, for t = 0, 1/count, ..., 1 with t eased,
/// i.e. one step per frame for count frames.
/// </summary>
public static class BezierCurve
{
    public static List<Vector3> GetPoints(List<Vector3> nodes, int count, EasingFunction.Ease ease)
        => getPoints(nodes, count, EasingFunction.Easing.GetEasingFunction(ease), Vector3.LerpUnclamped);

    public static List<QuabetroVector3> GetPoints(List<QuabetroVector3> nodes, int count, EasingFunction.Ease ease)
        => getPoints(nodes, count, EasingFunction.Easing.GetEasingFunction(ease), (a, b, t) => new QuabetroVector3(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t, a.Z + (b.Z - a.Z) * t));

    /// <summary>
    /// Debug: shows the curve of the control points on the object's LineRenderer, with count
    /// points evenly spaced in t.
    /// </summary>
    public static void RenderLine(GameObject g, List<Vector3> points, int count)
    {
        var curve = getPoints(points, count - 1, (start, end, t) => t, Vector3.LerpUnclamped);
        var line = UnityExtensions.AddLineRender(g);
        line.positionCount = curve.Count;
        line.SetPositions(curve.ToArray());
    }

    static List<T> getPoints<T>(List<T> nodes, int count, EasingFunction.Function ease, Func<T, T, float, T> lerp)
    {
        var points = new List<T>(count + 1);
        if (nodes == null || nodes.Count == 0) return points;
        if (count <= 0)
        {
            points.Add(nodes[0]);
            return points;
        }
        var work = new T[nodes.Count];
        for (var i = 0; i <= count; i++)
        {
            var t = ease(0f, 1f, (float)i / count);
            nodes.CopyTo(work);
            // de Casteljau: blend neighbouring points until one is left.
            for (var n = work.Length - 1; n > 0; n--)
            {
                for (var k = 0; k < n; k++) work[k] = lerp(work[k], work[k + 1], t);
            }
            points.Add(work[0]);
        }
        return points;
    }
}
