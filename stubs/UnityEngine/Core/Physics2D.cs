// Stand-in for Unity's 2D physics: no dynamics. Colliders have box bounds; OnTriggerEnter2D/Exit2D (and
// OnCollisionEnter2D/Exit2D between solid colliders) are sent when boxes start or stop overlapping, where one side
// has a Rigidbody2D; Rigidbody2D moves the transform, by MovePosition or, unless static, by its velocity each step,
// and a dynamic body's move stops at the first solid box in its way; raycasts test the active colliders' boxes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public bool simulated { get; set; } = true;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public RigidbodyType2D bodyType { get; set; }
        public float gravityScale { get; set; } = 1f;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public void MovePosition(Vector2 p) => position = bodyType == RigidbodyType2D.Dynamic && simulated ? position + Physics2D.Sweep(this, p - position) : p;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        /// <summary>The layers whose colliders this one never meets: no trigger or collision between them.</summary>
        public LayerMask excludeLayers { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal virtual Vector2 LocalSize => Vector2.zero;
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 size = LocalSize;
                Vector3 center = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0f);
                return new Bounds(center, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0f));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public struct ContactPoint2D
    {
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> s_Overlaps = new HashSet<(Collider2D, Collider2D)>();
        public static bool queriesHitTriggers { get; set; } = true;

        /// <summary>The nearest hit, or none.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        /// <summary>Every active collider on the mask whose box the ray meets within distance, nearest first; one the
        /// ray starts inside is hit at distance 0. Triggers count while queriesHitTriggers is set.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (c.isActiveAndEnabled && (layerMask & 1 << c.gameObject.layer) != 0 && (queriesHitTriggers || !c.isTrigger)
                    && Enter(c.bounds, origin, d, out float t, out Vector2 normal) && t <= distance)
                    hits.Add(new RaycastHit2D { collider = c, point = origin + d * Mathf.Max(t, 0f), normal = t < 0f ? -d : normal, distance = Mathf.Max(t, 0f) });
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>Where a ray along the unit direction d enters the box: the distance (below 0 when it starts inside) and
        /// the normal of the side it enters by; false when it misses the box or the box is behind it.</summary>
        static bool Enter(Bounds box, Vector2 o, Vector2 d, out float enter, out Vector2 normal)
        {
            enter = float.NegativeInfinity;
            normal = Vector2.zero;
            float exit = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                float lo = box.min[i] - o[i], hi = box.max[i] - o[i];
                if (d[i] == 0f)
                {
                    if (lo > 0f || hi < 0f) return false;
                    continue;
                }
                float near = (d[i] > 0f ? lo : hi) / d[i], far = (d[i] > 0f ? hi : lo) / d[i];
                if (near > enter)
                {
                    enter = near;
                    normal = Vector2.zero;
                    normal[i] = -Mathf.Sign(d[i]);
                }
                exit = Mathf.Min(exit, far);
            }
            return enter <= exit && exit >= 0f;
        }

        /// <summary>The part of a move that a body's solid boxes make before one meets another solid box; boxes that
        /// already overlap let it go on.</summary>
        internal static Vector2 Sweep(Rigidbody2D body, Vector2 move)
        {
            float allowed = move.magnitude;
            if (allowed == 0f) return move;
            Vector2 d = move / allowed;
            var solid = Object.FindObjectsOfType<Collider2D>().Where(c => c.isActiveAndEnabled && !c.isTrigger).ToList();
            foreach (var own in solid.Where(c => c.attachedRigidbody == body))
                foreach (var other in solid.Where(c => c.attachedRigidbody != body))
                {
                    Bounds a = own.bounds, b = other.bounds;
                    if (Enter(new Bounds(b.center, b.size + a.size), a.center, d, out float t, out _) && t > -0.001f && t < allowed)
                        allowed = Mathf.Max(t, 0f);
                }
            return d * allowed;
        }

        internal static bool Overlaps(Collider2D a, Collider2D b)
        {
            Bounds x = a.bounds, y = b.bounds;
            return x.min.x <= y.max.x && x.max.x >= y.min.x && x.min.y <= y.max.y && x.max.y >= y.min.y;
        }

        static void Send(Collider2D self, Collider2D other, string message, object arg)
        {
            foreach (var b in self.gameObject.GetComponents<MonoBehaviour>().ToList())
                if (b.isActiveAndEnabled || message.EndsWith("Exit2D") && !b.m_Destroyed) Engine.Send(b, message, arg);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
                foreach (var b in body.gameObject.GetComponents<MonoBehaviour>().ToList())
                    if (b.isActiveAndEnabled) Engine.Send(b, message, arg);
        }

        static void Notify(Collider2D a, Collider2D b, bool enter)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + (enter ? "Enter2D" : "Exit2D");
            if (trigger)
            {
                Send(a, b, message, b);
                Send(b, a, message, a);
            }
            else
            {
                Send(a, b, message, new Collision2D { collider = b, otherCollider = a });
                Send(b, a, message, new Collision2D { collider = a, otherCollider = b });
            }
        }

        /// <summary>One physics step: moves the bodies by their velocity, then finds the pairs of colliders that start
        /// or stop overlapping.</summary>
        internal static void Step()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
                if (body.simulated && body.bodyType != RigidbodyType2D.Static && body.velocity != Vector2.zero)
                    body.position += body.velocity * Time.fixedDeltaTime;
            var colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.isActiveAndEnabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb || Excludes(a, b) || Excludes(b, a)) continue;
                    if (Overlaps(a, b)) now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            foreach (var pair in s_Overlaps.Where(p => !now.Contains(p)).ToList())
            {
                s_Overlaps.Remove(pair);
                if (pair.Item1 && pair.Item2) Notify(pair.Item1, pair.Item2, false);
            }
            foreach (var pair in now.Where(p => !s_Overlaps.Contains(p)).ToList())
            {
                s_Overlaps.Add(pair);
                Notify(pair.Item1, pair.Item2, true);
            }
        }

        static bool Excludes(Collider2D a, Collider2D b) => (a.excludeLayers.value & (1 << b.gameObject.layer)) != 0;

        internal static void Reset() => s_Overlaps.Clear();
    }
}
