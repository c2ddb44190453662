// A plain stand-in for the Unity engine, written from the calls of the game's scripts: 2D physics
// with axis-aligned boxes only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>A kinematic body, or an object with none, is not moved by physics.</summary>
    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public bool isKinematic;
    }

    /// <summary>A box centred on its object, its size in local units times the object's scale.</summary>
    public class Collider2D : Component {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;

        internal Vector2 Half => new Vector2(Math.Abs(size.x * transform.localScale.x) / 2, Math.Abs(size.y * transform.localScale.y) / 2);

        /// <summary>How far the two boxes overlap on each axis; negative where they are apart.</summary>
        internal Vector2 Overlap(Collider2D other) {
            var d = other.transform.position - transform.position;
            return new Vector2(Half.x + other.Half.x - Math.Abs(d.x), Half.y + other.Half.y - Math.Abs(d.y));
        }
    }

    public class Collision2D {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit2D {
        public float distance;
    }

    public static class Physics2D {
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Engine.All<Collider2D>().Where(c => {
                Vector2 at = c.transform.position;
                float dx = Math.Max(Math.Abs(point.x - at.x) - c.Half.x, 0), dy = Math.Max(Math.Abs(point.y - at.y) - c.Half.y, 0);
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();

        /// <summary>The distance at which the ray enters each box; 0 when it starts inside.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) {
            var hits = new List<RaycastHit2D>();
            foreach (var c in Engine.All<Collider2D>()) {
                Vector2 at = c.transform.position;
                float near = 0, far = distance;
                if (Slab(origin.x, direction.x, at.x, c.Half.x, ref near, ref far) && Slab(origin.y, direction.y, at.y, c.Half.y, ref near, ref far))
                    hits.Add(new RaycastHit2D { distance = near });
            }
            return hits.ToArray();
        }

        static bool Slab(float origin, float direction, float centre, float half, ref float near, ref float far) {
            if (Math.Abs(direction) < 1e-6f) return Math.Abs(origin - centre) <= half;
            float a = (centre - half - origin) / direction, b = (centre + half - origin) / direction;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return near <= far;
        }

        /// <summary>
        /// Gravity and motion for every body, which is then pushed out of each solid box it overlaps
        /// (the largest overlap first) along the axis of least overlap; then the contact messages for
        /// boxes that began to touch, when at least one of the two has a body.
        /// </summary>
        internal static void Step() {
            var colliders = Engine.All<Collider2D>().ToList();
            foreach (var body in Engine.All<Rigidbody2D>().Where(b => !b.isKinematic).ToList()) {
                body.velocity.y -= 9.81f * Time.deltaTime;
                body.transform.position += (Vector3) body.velocity * Time.deltaTime;
                var own = body.GetComponent<Collider2D>();
                if (own is null) continue;
                var solids = colliders.Where(c => c != own && !c.isTrigger).OrderByDescending(c => Area(own.Overlap(c)));
                foreach (var c in solids) {
                    var o = own.Overlap(c);
                    if (o.x <= 0 || o.y <= 0) continue;
                    bool below = c.transform.position.y > own.transform.position.y, left = c.transform.position.x > own.transform.position.x;
                    if (o.x < o.y) {
                        body.transform.position += new Vector3(left ? -o.x : o.x, 0);
                        body.velocity.x = 0;
                    }
                    else {
                        body.transform.position += new Vector3(0, below ? -o.y : o.y);
                        body.velocity.y = 0;
                    }
                }
            }
            var touching = new HashSet<(Collider2D, Collider2D)>();
            var bodied = colliders.Where(c => c.GetComponent<Rigidbody2D>() is not null).ToHashSet();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    var o = a.Overlap(b);
                    if (o.x < -1e-3f || o.y < -1e-3f || !bodied.Contains(a) && !bodied.Contains(b)) continue;
                    touching.Add((a, b));
                    if (contacts.Contains((a, b)) || a.destroyed || b.destroyed) continue;
                    Tell(a, b);
                    Tell(b, a);
                }
            contacts = touching;
        }

        static float Area(Vector2 o) => Math.Max(o.x, 0) * Math.Max(o.y, 0);

        static void Tell(Collider2D to, Collider2D other) {
            bool trigger = to.isTrigger || other.isTrigger;
            foreach (var b in to.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                if (trigger) Engine.Call(b, "OnTriggerEnter2D", other);
                else Engine.Call(b, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
            }
        }
    }
}
