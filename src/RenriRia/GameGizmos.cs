/*
 * Holds debug shapes asked for by game code and draws them in Unity's gizmo pass. A point's look
 * is read from its key's setting at every draw, but its expiry is fixed from that setting when the
 * point is added, so AddSetting must come first. Attached shapes are keyed by owner and key, so
 * repeat calls with one pair update one entry. Update drops expired points and entries whose owner
 * is gone; OnDrawGizmos only reads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RenriRia
{
    /// <summary>
    /// Debug gizmos requested from game code, drawn in OnDrawGizmos. Point gizmos (Add) use the
    /// look of their key's setting and disappear after its lifetime; object gizmos (colliders,
    /// circles, surveillance ranges) follow their owner until it is destroyed.
    /// </summary>
    public class GameGizmos : MonoSingleton<GameGizmos>
    {
        public enum GizmosType
        {
            Sphere,
            Arrow,
        }

        class Setting
        {
            public GizmosType Type;
            public Color Color;
            public float LifeSeconds;
        }

        class Point
        {
            public string Key;
            public Vector3 Position;
            public Vector3 Direction;
            public float Radius;
            /// <summary>
            /// Time.time at Add plus the key's LifeSeconds. With no setting the life is 0, and the
            /// point goes at the first Update where time has moved on.
            /// </summary>
            public float ExpireAt;
        }

        class Attached
        {
            public GameObject Owner;
            public Color Color;
            public Collider[] Colliders;
            public float Radius;
            public float Height;
        }

        readonly Dictionary<string, Setting> settings_ = new Dictionary<string, Setting>();
        readonly List<Point> points_ = new List<Point>();
        readonly Dictionary<(GameObject, string), Attached> attached_ = new Dictionary<(GameObject, string), Attached>();

        public void AddSetting(string key, GizmosType type, Color color, float lifeSeconds)
            => settings_[key] = new Setting { Type = type, Color = color, LifeSeconds = lifeSeconds };

        /// <summary>
        /// Sets only a radius; if the key's setting is Arrow, the zero direction makes a
        /// zero-length line.
        /// </summary>
        public void Add(string key, Vector3 position, float radius) => addPoint(key, position, Vector3.zero, radius);

        public void Add(string key, Vector3 position, Vector3 direction) => addPoint(key, position, direction, 0f);

        public void AddColliders(GameObject owner, string key, string htmlColor, Collider[] colliders)
            => attach(owner, key, htmlColor).Colliders = colliders;

        public void AddCollider(GameObject owner, string key, string htmlColor, Collider collider)
            => attach(owner, key, htmlColor).Colliders = new[] { collider };

        public void AddCircle2D(GameObject owner, string key, string htmlColor, float radius)
            => attach(owner, key, htmlColor).Radius = radius;

        public void UpdateCircle2D(GameObject owner, string key, float radius)
        {
            // Does nothing for a pair that was never attached; it never creates an entry.
            if (attached_.TryGetValue((owner, key), out var a)) a.Radius = radius;
        }

        /// <summary>
        /// A range of radius around the owner, height above its position.
        /// </summary>
        public void AddSurveillanceGameObject(GameObject owner, string key, string htmlColor, float height, float radius)
        {
            var a = attach(owner, key, htmlColor);
            a.Height = height;
            a.Radius = radius;
        }

        void addPoint(string key, Vector3 position, Vector3 direction, float radius)
        {
            var life = settings_.TryGetValue(key, out var s) ? s.LifeSeconds : 0f;
            points_.Add(new Point { Key = key, Position = position, Direction = direction, Radius = radius, ExpireAt = Time.time + life });
        }

        Attached attach(GameObject owner, string key, string htmlColor)
        {
            // The entry is made on first use and kept afterwards: AddCircle2D then AddCollider on
            // one pair leaves both the radius and the collider box.
            if (!attached_.TryGetValue((owner, key), out var a)) attached_[(owner, key)] = a = new Attached { Owner = owner };
            // The colour is replaced on every call; text that does not parse gives white.
            a.Color = ColorUtility.TryParseHtmlString(htmlColor, out var c) ? c : Color.white;
            return a;
        }

        void Update()
        {
            // A point whose ExpireAt equals Time.time is kept, so a zero-life point survives until
            // time moves on.
            points_.RemoveAll(p => p.ExpireAt < Time.time);
            // A destroyed owner compares equal to null in Unity, so its entries go. The keys are
            // copied with ToList first because the dictionary may not change while it is
            // enumerated.
            foreach (var k in attached_.Where(v => v.Key.Item1 == null).Select(v => v.Key).ToList()) attached_.Remove(k);
        }

        void OnDrawGizmos()
        {
            foreach (var p in points_)
            {
                // A key with no setting draws as a white sphere, since Type defaults to Sphere,
                // the first enum value.
                var s = settings_.TryGetValue(p.Key, out var v) ? v : new Setting { Color = Color.white };
                Gizmos.color = s.Color;
                if (s.Type == GizmosType.Arrow) Gizmos.DrawLine(p.Position, p.Position + p.Direction);
                else Gizmos.DrawWireSphere(p.Position, p.Radius);
            }
            foreach (var a in attached_.Values.Where(v => v.Owner != null))
            {
                Gizmos.color = a.Color;
                foreach (var c in a.Colliders ?? new Collider[0])
                {
                    // Disabled and destroyed colliders are skipped; the box is the world-space
                    // bounds, not the collider's shape.
                    if (c != null && c.enabled) Gizmos.DrawWireCube(c.bounds.center, c.bounds.size);
                }
                // Radius 0 draws no sphere, so a collider-only entry shows only boxes. Height
                // lifts the sphere and is 0 unless set by AddSurveillanceGameObject.
                if (a.Radius > 0) Gizmos.DrawWireSphere(a.Owner.transform.position + Vector3.up * a.Height, a.Radius);
            }
        }
    }
}
