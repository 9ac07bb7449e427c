// Stand-in for Popcron.Gizmos (run-time gizmo drawing); there is no renderer here, so the calls draw nothing.
using UnityEngine;

namespace Popcron
{
    public static class Gizmos
    {
        public static void Line(Vector3 a, Vector3 b, Color? color = null, bool dashed = false) { }
        public static void Lines(Vector3[] lines, Color? color = null, bool dashed = false) { }
        public static void Sphere(Vector3 position, float radius, Color? color = null, bool dashed = false, int pointsCount = 16) { }
        public static void Cone(Vector3 position, Quaternion rotation, float length, float angle, Color? color = null, bool dashed = false, int pointsCount = 16) { }
    }
}
