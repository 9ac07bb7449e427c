// Stand-in for Unity's Camera, Light, Plane and GeometryUtility (UnityEngine.CoreModule): a real projection, nothing rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> s_Enabled = new List<Camera>();

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        /// <summary>
        /// aspect is read-only in this stub and always equals Screen.width divided by Screen.height
        /// (for example, 1920 by 1080 gives about 1.78). Unity's Camera.aspect can also be set by
        /// script.
        /// </summary>
        public float aspect => (float)pixelWidth / pixelHeight;

        /// <summary>The first enabled Camera (in the order they were enabled) whose GameObject is tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in s_Enabled) if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        internal override void OnEnableInternal() => s_Enabled.Add(this);
        internal override void OnDisableInternal() => s_Enabled.Remove(this);

        // Half extents of the view at distance z in camera space (x right, y up, z forward).
        Vector2 Half(float z)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(h * aspect, h);
        }
        Vector3 ToCamera(Vector3 p) => Quaternion.Inverse(transform.rotation) * (p - transform.position);
        Vector3 ToWorld(Vector3 c) => transform.position + transform.rotation * c;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var c = ToCamera(position);
            var h = Half(c.z);
            return new Vector3(c.x / h.x * 0.5f + 0.5f, c.y / h.y * 0.5f + 0.5f, c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var h = Half(position.z);
            return ToWorld(new Vector3((position.x - 0.5f) * 2f * h.x, (position.y - 0.5f) * 2f * h.y, position.z));
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        public Ray ViewportPointToRay(Vector3 position)
        {
            var near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            var far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(new Vector3(position.x / pixelWidth, position.y / pixelHeight, 0f));
        public Ray ScreenPointToRay(Vector2 position) => ScreenPointToRay((Vector3)position);
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3, Rectangle = 3, Disc = 4 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public LightShadows shadows { get; set; }
    }

    public struct Plane
    {
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            normal = Vector3.Normalize(Vector3.Cross(b - a, c - a));
            distance = -Vector3.Dot(normal, a);
        }
        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;
        public void Flip() { normal = -normal; distance = -distance; }
    }

    public static class GeometryUtility
    {
        /// <summary>Left, right, bottom, top, near, far; normals point into the frustum, as in Unity.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            float n = camera.nearClipPlane, f = camera.farClipPlane;
            Vector3 P(float x, float y, float z) => camera.ViewportToWorldPoint(new Vector3(x, y, z));
            var inside = P(0.5f, 0.5f, (n + f) * 0.5f);
            var planes = new[]
            {
                new Plane(P(0, 0, n), P(0, 1, n), P(0, 0, f)), new Plane(P(1, 0, n), P(1, 1, n), P(1, 0, f)),
                new Plane(P(0, 0, n), P(1, 0, n), P(0, 0, f)), new Plane(P(0, 1, n), P(1, 1, n), P(0, 1, f)),
                new Plane(P(0, 0, n), P(1, 0, n), P(0, 1, n)), new Plane(P(0, 0, f), P(1, 0, f), P(0, 1, f)),
            };
            for (int i = 0; i < planes.Length; i++) if (planes[i].GetDistanceToPoint(inside) < 0) planes[i].Flip();
            return planes;
        }
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var p in planes)
            {
                var n = p.normal;
                var e = bounds.extents;
                float r = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
                if (p.GetDistanceToPoint(bounds.center) + r < 0) return false;
            }
            return true;
        }
    }
}
