// Stand-in for Unity's Physics queries, RaycastHit, Collision and PhysicMaterial (UnityEngine.PhysicsModule); sphere overlaps find colliders, other queries find nothing.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public class PhysicMaterial : Object
    {
        public float staticFriction { get; set; } = 0.6f;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider == null ? null : collider.attachedRigidbody is Rigidbody r && r ? r.transform : collider.transform;
    }

    /// <summary>Never sent here (nothing collides); holds the other collider.</summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider == null ? null : collider.attachedRigidbody is Rigidbody r && r ? r.transform : collider.transform;
        public GameObject gameObject => collider == null ? null : collider.gameObject;
    }

    /// <summary>No colliders are simulated: sphere overlaps test the colliders' shapes; other queries find nothing (false, empty arrays, 0 hits).</summary>
    public static class Physics
    {
        const int Default = -5, All = -1;
        const QueryTriggerInteraction Global = QueryTriggerInteraction.UseGlobal;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool autoSimulation { get; set; } = true;
        public static bool queriesHitBackfaces { get; set; }
        /// <summary>No layer pair is set to ignore each other.</summary>
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => false;
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => false;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) { hitInfo = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) { hitInfo = default; return false; }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => Array.Empty<RaycastHit>();
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => Array.Empty<RaycastHit>();
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => 0;
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => 0;
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => false;
        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => 0;
        public static int SphereCastNonAlloc(Ray ray, float radius, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => 0;
        /// <summary>The enabled colliders on active objects in the layer mask whose shape (its box, ClosestPoint) is within radius.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = All, QueryTriggerInteraction queryTriggerInteraction = Global)
            => Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0
                && !(c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                && (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = All, QueryTriggerInteraction queryTriggerInteraction = Global)
        {
            var found = OverlapSphere(position, radius, layerMask, queryTriggerInteraction);
            var n = Math.Min(found.Length, results.Length);
            Array.Copy(found, results, n);
            return n;
        }
        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation = default, int mask = All, QueryTriggerInteraction queryTriggerInteraction = Global) => 0;
        public static int OverlapCapsuleNonAlloc(Vector3 point0, Vector3 point1, float radius, Collider[] results, int layerMask = All, QueryTriggerInteraction queryTriggerInteraction = Global) => 0;
        public static bool ComputePenetration(Collider colliderA, Vector3 positionA, Quaternion rotationA, Collider colliderB, Vector3 positionB, Quaternion rotationB, out Vector3 direction, out float distance)
        {
            direction = Vector3.zero; distance = 0f;
            return false;
        }
    }
}
