using UnityEngine;
namespace Pathfinding.RVO {
    [UnityEngine.AddComponentMenu("Pathfinding/Local Avoidance/Cylinder Obstacle")]
    /** Cylinder-shaped RVO Obstacle. \astarpro */
    public class RVOCylinderObstacle : RVOObstacle {
        /** Height of the cylinder */
        public float height = 1;

        /** Number of vertices to use for the polygon representing the cylinder */
        [UnityEngine.Range(5, 12)]
        public int edge = 5;

        /** Radius of the cylinder */
        public float radius = 1;

        /** Center of the cylinder in local space */
        public Vector2 center = Vector3.zero;

        protected override bool StaticObstacle { get { return false; } }
        protected override bool ExecuteInEditor { get { return true; } }
        protected override bool LocalCoordinates { get { return true; } }
        protected override float Height { get { return height; } }

        protected override bool AreGizmosDirty () {
            return false;
        }

        protected override void CreateObstacles () {
            // The Range attribute only limits the inspector, so values set from code are clamped
            // here as well.
            edge = Mathf.Clamp(edge, 5, 12);
            height = Mathf.Abs(height);

            // A negative radius becomes 0.1. A radius of zero is left as it is.
            if (radius < 0) radius = 0.1f;
            Vector3[] vertices = new Vector3[edge];
            // Degrees between vertices. Five edges give 72°, with vertices at 0, 72, 144, 216 and
            // 288 on the XZ plane. center.y maps to local z.
            float a = 360f / edge;
            float c = 0;
            for (int i = 0; i < vertices.Length; i++) {
                float x = center.x + radius * Mathf.Cos(c * Mathf.PI / 180);
                float y = center.y + radius * Mathf.Sin(c * Mathf.PI / 180);
                vertices[i] = new Vector3(x, 0, y);
                c += a;
            }
            AddObstacle(vertices, height);
        }
    }
}
