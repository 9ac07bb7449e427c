using System;
using System.Collections.Generic;
using Game;
using UnityEngine;

/// <summary>
/// Points along the Bezier curve whose control points are nodes (first and last are the ends).
/// GetPoints(nodes, count, ease) gives count + 1 points, for t = 0, 1/count, ..., 1 with t eased,
/// i.e. one step per frame for count frames.
/// </summary>
public static partial class BezierCurve
{
    public static List<Vector3> GetPoints(List<Vector3> nodes, int count, EasingFunction.Ease ease)
        => getPoints(nodes, count, ease.ToString(), Vector3.LerpUnclamped);

    public static List<QuabetroVector3> GetPoints(List<QuabetroVector3> nodes, int count, EasingFunction.Ease ease)
        => getPoints(nodes, count, ease.ToString(), (a, b, t) => new QuabetroVector3(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t, a.Z + (b.Z - a.Z) * t));

    static List<T> getPoints<T>(List<T> nodes, int count, string ease, Func<T, T, float, T> lerp)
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
            var t = Evaluate(ease, (float)i / count);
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

    /// <summary>
    /// The eased value of t (0 to 1) for an ease named like "EaseInOutCubic", "Linear" or
    /// "Spring"; unknown names are linear.
    /// </summary>
    public static float Evaluate(string ease, float t)
    {
        if (ease == "Spring")
        {
            return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
        }
        string kind;
        Func<Func<float, float>, float> shape;
        if (ease.StartsWith("EaseInOut", StringComparison.Ordinal))
        {
            kind = ease.Substring(9);
            shape = f => t < 0.5f ? f(2f * t) / 2f : 1f - f(2f - 2f * t) / 2f;
        }
        else if (ease.StartsWith("EaseIn", StringComparison.Ordinal))
        {
            kind = ease.Substring(6);
            shape = f => f(t);
        }
        else if (ease.StartsWith("EaseOut", StringComparison.Ordinal))
        {
            kind = ease.Substring(7);
            shape = f => 1f - f(1f - t);
        }
        else return t;
        return shape(x => easeIn(kind, x));
    }

    static float easeIn(string kind, float x)
    {
        switch (kind)
        {
            case "Quad": return x * x;
            case "Cubic": return x * x * x;
            case "Quart": return x * x * x * x;
            case "Quint": return x * x * x * x * x;
            case "Sine": return 1f - Mathf.Cos(x * Mathf.PI / 2f);
            case "Expo": return x <= 0f ? 0f : Mathf.Pow(2f, 10f * (x - 1f));
            case "Circ": return 1f - Mathf.Sqrt(1f - x * x);
            case "Back": return x * x * (2.70158f * x - 1.70158f);
            case "Elastic":
                if (x <= 0f || x >= 1f) return x;
                return -Mathf.Pow(2f, 10f * (x - 1f)) * Mathf.Sin((x - 1.075f) * 2f * Mathf.PI / 0.3f);
            case "Bounce": return 1f - bounceOut(1f - x);
            default: return x;
        }
    }

    static float bounceOut(float x)
    {
        const float n = 7.5625f, d = 2.75f;
        if (x < 1f / d) return n * x * x;
        if (x < 2f / d) return n * (x -= 1.5f / d) * x + 0.75f;
        if (x < 2.5f / d) return n * (x -= 2.25f / d) * x + 0.9375f;
        return n * (x -= 2.625f / d) * x + 0.984375f;
    }
}
