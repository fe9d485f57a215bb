// Stand-in for Unity's 2D physics: no dynamics. Colliders have box bounds; OnTriggerEnter2D/Exit2D (and
// OnCollisionEnter2D/Exit2D between solid colliders) are sent when boxes start or stop overlapping, where one side
// has a Rigidbody2D; Rigidbody2D moves the transform, by MovePosition or, unless static, by its velocity each step;
// raycasts hit nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public Vector2 linearVelocity { get => velocity; set => velocity = value; }
        public float angularVelocity { get; set; }
        public bool simulated { get; set; } = true;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public RigidbodyType2D bodyType { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool freezeRotation { get; set; }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public float rotation { get => transform.eulerAngles.z; set => transform.eulerAngles = new Vector3(0, 0, value); }
        public void MovePosition(Vector2 p) => position = p;
        public void MoveRotation(float angle) => rotation = angle;
        public void AddForce(Vector2 force) { }
        public void Sleep() { }
        public void WakeUp() { }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public bool usedByEffector { get; set; }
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
        public bool OverlapPoint(Vector2 point) { var b = bounds; return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y; }
        public bool IsTouching(Collider2D other) => Physics2D.Overlaps(this, other);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public enum CapsuleDirection2D { Vertical, Horizontal }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public CapsuleDirection2D direction { get; set; }
        internal override Vector2 LocalSize => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector2 LocalSize => new Vector2(radius * 2f, radius * 2f);
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public Vector2 relativeVelocity => Vector2.zero;
        public ContactPoint2D[] contacts => new[] { GetContact(0) };
        public int contactCount => 1;
        public ContactPoint2D GetContact(int index) => new ContactPoint2D { point = otherCollider.bounds.center, collider = collider, otherCollider = otherCollider };
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Transform transform => collider?.transform;
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ContactFilter2D
    {
        public bool useTriggers, useLayerMask;
        public LayerMask layerMask;
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> s_Overlaps = new HashSet<(Collider2D, Collider2D)>();
        public static bool queriesHitTriggers { get; set; } = true;
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => default;
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => default;
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => default;
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth = Mathf.Infinity) => default;
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -5) => new RaycastHit2D[0];
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = -5) => default;
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true) { }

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
                    if (ra == null && rb == null || ra == rb) continue;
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

        internal static void Reset() => s_Overlaps.Clear();
    }
}
