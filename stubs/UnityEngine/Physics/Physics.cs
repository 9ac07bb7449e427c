// Stand-in for Unity's Physics queries, RaycastHit, Collision and PhysicMaterial (UnityEngine.PhysicsModule); queries test collider boxes.
using System;
using System.Collections.Generic;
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

    /// <summary>
    /// Queries test the enabled colliders of active objects by their world boxes (Collider.bounds): rays and sphere casts
    /// hit a box (grown by the sphere's radius) from outside, nearest first; overlaps take shapes (ClosestPoint) within the radius. No
    /// contacts are simulated: a simulation step moves each non-kinematic body by its velocity (Rigidbody) and sends trigger messages.
    /// </summary>
    public static class Physics
    {
        const int Default = -5, All = -1;
        const QueryTriggerInteraction Global = QueryTriggerInteraction.UseGlobal;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool autoSimulation { get; set; } = true;
        public static bool queriesHitBackfaces { get; set; }
        public static bool queriesHitTriggers { get; set; } = true;
        static readonly HashSet<(int, int)> s_IgnoredLayers = new HashSet<(int, int)>();
        /// <summary>The layer collision matrix: the pairs set to ignore each other (none at first).</summary>
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => s_IgnoredLayers.Contains((Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2)));
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) s_IgnoredLayers.Add((Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2)));
            else s_IgnoredLayers.Remove((Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2)));
        }
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global)
        {
            var hits = Cast(origin, 0f, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => Cast(origin, 0f, direction, maxDistance, layerMask, queryTriggerInteraction);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => Cast(ray.origin, 0f, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => Fill(Cast(origin, 0f, direction, maxDistance, layerMask, queryTriggerInteraction), results);
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => RaycastNonAlloc(ray.origin, ray.direction, results, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => Raycast(start, end - start, (end - start).magnitude, layerMask, queryTriggerInteraction);
        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => Fill(Cast(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction), results);
        public static int SphereCastNonAlloc(Ray ray, float radius, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = Default, QueryTriggerInteraction queryTriggerInteraction = Global) => SphereCastNonAlloc(ray.origin, radius, ray.direction, results, maxDistance, layerMask, queryTriggerInteraction);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = All, QueryTriggerInteraction queryTriggerInteraction = Global) =>
            Colliders(layerMask, queryTriggerInteraction).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        /// <summary>
        /// As OverlapSphere, into the buffer; one too small for them all keeps triggers (zones, areas) before solid colliders (PhysX leaves
        /// the order open; here each cell of a floor is a collider of its own, so the solid ones would fill a small buffer).
        /// </summary>
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = All, QueryTriggerInteraction queryTriggerInteraction = Global) =>
            Fill(OverlapSphere(position, radius, layerMask, queryTriggerInteraction).OrderBy(c => !c.isTrigger).ToArray(), results);
        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation = default, int mask = All, QueryTriggerInteraction queryTriggerInteraction = Global) =>
            Fill(Colliders(mask, queryTriggerInteraction).Where(c => c.bounds.Intersects(new Bounds(center, halfExtents * 2f))).ToArray(), results);
        public static int OverlapCapsuleNonAlloc(Vector3 point0, Vector3 point1, float radius, Collider[] results, int layerMask = All, QueryTriggerInteraction queryTriggerInteraction = Global)
        {
            var box = new Bounds((point0 + point1) * 0.5f, Vector3.zero);
            box.Encapsulate(point0); box.Encapsulate(point1); box.size += Vector3.one * (radius * 2f);
            return Fill(Colliders(layerMask, queryTriggerInteraction).Where(c => c.bounds.Intersects(box)).ToArray(), results);
        }
        public static bool ComputePenetration(Collider colliderA, Vector3 positionA, Quaternion rotationA, Collider colliderB, Vector3 positionB, Quaternion rotationB, out Vector3 direction, out float distance)
        {
            direction = Vector3.zero; distance = 0f;
            return false;
        }

        /// <summary>The enabled colliders of active objects.</summary>
        static IEnumerable<Collider> Live() => Collider.s_All.ToArray().Where(c => !c.m_Destroyed && c.enabled && c.gameObject.activeInHierarchy);

        static IEnumerable<Collider> Colliders(int mask, QueryTriggerInteraction q) =>
            Live().Where(c => (mask & (1 << c.gameObject.layer)) != 0
                && (!c.isTrigger || q == QueryTriggerInteraction.Collide || q == Global && queriesHitTriggers));

        /// <summary>Hits of a ray (radius 0) or sphere along direction, nearest first; a box the cast starts in is not hit.</summary>
        static RaycastHit[] Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int mask, QueryTriggerInteraction q)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit>();
            if (dir == Vector3.zero) return hits.ToArray();
            foreach (var c in Colliders(mask, q))
            {
                var b = c.bounds;
                b.size += Vector3.one * (radius * 2f);
                if (b.Contains(origin)) continue;
                float enter = 0f, exit = float.PositiveInfinity;
                int axis = -1;
                for (int i = 0; i < 3; i++)
                {
                    if (Mathf.Abs(dir[i]) < 1e-8f) { if (origin[i] < b.min[i] || origin[i] > b.max[i]) { exit = -1; break; } continue; }
                    float t1 = (b.min[i] - origin[i]) / dir[i], t2 = (b.max[i] - origin[i]) / dir[i];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > enter) { enter = t1; axis = i; }
                    exit = Mathf.Min(exit, t2);
                }
                if (axis < 0 || enter > exit || enter > maxDistance) continue;
                var normal = Vector3.zero;
                normal[axis] = dir[axis] > 0 ? -1f : 1f;
                hits.Add(new RaycastHit { collider = c, distance = enter, normal = normal, point = origin + dir * enter - normal * radius });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static int Fill<T>(T[] found, T[] results)
        {
            int n = Mathf.Min(found.Length, results.Length);
            Array.Copy(found, results, n);
            return n;
        }

        static IDisposable s_Step;
        internal static void EnsureStep() => s_Step ??= EngineLoop.Subscribe(EnginePhase.FixedUpdate, Step);

        /// <summary>One simulation step (each fixed step while autoSimulation is on): non-kinematic bodies move by their velocity (a falling one lands, Land) along the axes their constraints leave free (a frozen axis's velocity is zeroed), then trigger messages are sent.</summary>
        internal static void Step()
        {
            if (!autoSimulation) return;
            foreach (var r in Rigidbody.s_All.ToArray())
                if (!r.m_Destroyed && r.gameObject.activeInHierarchy && !r.isKinematic && r.velocity != Vector3.zero)
                {
                    var (v, f) = (r.velocity, r.constraints);
                    r.velocity = new Vector3((f & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : v.x, (f & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : v.y, (f & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : v.z);
                    r.transform.position += Land(r, r.velocity * Time.fixedDeltaTime);
                }
            Triggers();
        }

        /// <summary>
        /// The one contact there is: a body's step down ends where the bottom of its solid colliders (those whose layer collides with
        /// the Field layer) would pass the top of a solid collider of the Field layer (the ground) under them, and its fall stops there.
        /// </summary>
        static Vector3 Land(Rigidbody r, Vector3 step)
        {
            if (step.y >= 0f) return step;
            var field = LayerMask.NameToLayer("Field");
            var own = r.GetComponentsInChildren<Collider>().Where(c => !c.isTrigger && c.enabled && c.attachedRigidbody == r && !GetIgnoreLayerCollision(c.gameObject.layer, field))
                .Select(c => c.bounds).ToArray();
            if (own.Length == 0) return step;
            var body = own[0];
            foreach (var b in own) body.Encapsulate(b);
            var top = float.NegativeInfinity;
            foreach (var c in Live())
            {
                if (c.isTrigger || c.gameObject.layer != field || c.transform.IsChildOf(r.transform)) continue;
                var g = c.bounds;
                if (g.max.y <= body.min.y && g.max.y > body.min.y + step.y && g.max.y > top
                    && g.min.x < body.max.x + step.x && g.max.x > body.min.x + step.x && g.min.z < body.max.z + step.z && g.max.z > body.min.z + step.z) top = g.max.y;
            }
            if (float.IsNegativeInfinity(top)) return step;
            r.velocity = new Vector3(r.velocity.x, 0f, r.velocity.z);
            return new Vector3(step.x, top - body.min.y, step.z);
        }

        static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Pairs of live colliders, one a trigger, one side with a Rigidbody, whose world boxes intersect and whose layers collide:
        /// OnTriggerEnter on the first step, OnTriggerStay while it lasts, OnTriggerExit when it ends or a side is gone.
        /// </summary>
        static void Triggers()
        {
            var live = Live().ToArray();
            var boxes = live.Select(c => c.bounds).ToArray();
            var bodies = new Rigidbody[live.Length]; var looked = new bool[live.Length];
            Rigidbody Body(int i) { if (!looked[i]) { looked[i] = true; bodies[i] = live[i].attachedRigidbody; } return bodies[i]; }
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
            {
                if (!live[i].isTrigger) continue;
                for (int j = 0; j < live.Length; j++)
                    if (j != i && !(live[j].isTrigger && j < i) && boxes[i].Intersects(boxes[j]) && (Body(i) || Body(j))
                        && !GetIgnoreLayerCollision(live[i].gameObject.layer, live[j].gameObject.layer)) now.Add((live[i], live[j]));
            }
            foreach (var p in now) Notify(p, s_Touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            var ended = s_Touching.Where(p => !now.Contains(p)).ToArray();
            s_Touching = now;
            foreach (var p in ended) Notify(p, "OnTriggerExit");
        }

        static void Notify((Collider a, Collider b) p, string message)
        {
            Send(p.a, p.b, message); Send(p.b, p.a, message);
        }

        /// <summary>To the MonoBehaviours of the collider's object and of its rigidbody's object (disabled ones too, as Unity does).</summary>
        static void Send(Collider c, Collider other, string message)
        {
            if (!c) return;
            var r = c.attachedRigidbody;
            foreach (var go in r && r.gameObject != c.gameObject ? new[] { c.gameObject, r.gameObject } : new[] { c.gameObject })
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (mb) Messages.Send(mb, message, other);
        }
    }
}
