// A plain stand-in for the Unity engine, written from the calls of the game's scripts: 2D physics.
using System.Collections.Generic;

namespace UnityEngine {
    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public bool isKinematic;
    }

    public class Collider2D : Component {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;
    }

    public class Collision2D {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit2D {
        public float distance;
    }

    public static class Physics2D {
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => new Collider2D[0];

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) => new RaycastHit2D[0];

        internal static void Step() { }
    }
}
