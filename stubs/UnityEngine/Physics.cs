// Stand-in for Unity's physics: rigid bodies moved by gravity and forces each fixed step that come to rest on the top of a solid collider below them (OnCollisionEnter, then OnCollisionStay, friction 0.6), box colliders for ray and sphere queries, ignored collider pairs, and the collision data the host delivers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotation = 112
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Rigidbody : Component
    {
        Vector3 pendingVelocity;
        Vector3 pendingAngular;
        internal Collider resting;

        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        public Rigidbody()
        {
            Physics.bodies.Add(this);
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            pendingVelocity += Change(force, mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            pendingAngular += Change(transform.TransformDirection(torque), mode);
        }

        Vector3 Change(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    return v * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration:
                    return v * Time.fixedDeltaTime;
                case ForceMode.Impulse:
                    return v / mass;
                default:
                    return v;
            }
        }

        internal bool Simulated
        {
            get
            {
                if (destroyed || isKinematic || !gameObject.activeInHierarchy || gameObject.IsAsset)
                {
                    return false;
                }
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    if (t.GetComponent<Rigidbody>() != null)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal void Step(float dt)
        {
            velocity += pendingVelocity + (useGravity ? Physics.gravity * dt : Vector3.zero);
            // Torque only builds up angularVelocity: Step never turns the transform, and
            // angularDrag and FreezeRotation go unused, while Unity rotates the body.
            angularVelocity += pendingAngular;
            pendingVelocity = Vector3.zero;
            pendingAngular = Vector3.zero;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0)
            {
                velocity.x = 0;
            }
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
            {
                velocity.y = 0;
            }
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
            {
                velocity.z = 0;
            }
            transform.position += velocity * dt;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Collider()
        {
            Physics.colliders.Add(this);
        }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                var max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    var p = transform.TransformPoint(corner);
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }

        public Collision(Collider self, Collider other, Vector3 relativeVelocity, Vector3 point, Vector3 normal)
        {
            this.relativeVelocity = relativeVelocity;
            contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other } };
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        const float StepUp = 0.5f;
        const float Friction = 0.6f;

        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<(Collider, Collider)> IgnoredPairs = new List<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        internal static void Reset()
        {
            bodies.Clear();
            colliders.Clear();
            IgnoredPairs.Clear();
            gravity = new Vector3(0, -9.81f, 0);
        }

        internal static void Step(float dt)
        {
            bodies.RemoveAll(b => b.destroyed);
            foreach (var b in bodies.ToArray())
            {
                if (b.Simulated)
                {
                    b.Step(dt);
                    Contact(b, dt);
                }
                else
                {
                    b.resting = null;
                }
            }
        }

        /// <summary>
        /// Only the top face of a collider below the body stops it, and a body whose bottom is up
        /// to StepUp below such a top is lifted onto it; Unity's solver also blocks sideways and
        /// upward motion and does not lift bodies this way.
        /// </summary>
        static void Contact(Rigidbody body, float dt)
        {
            var self = body.GetComponent<Collider>();
            if (self == null || self.isTrigger || !self.enabled)
            {
                body.resting = null;
                return;
            }
            var b = self.bounds;
            float reach = Math.Max(StepUp, -body.velocity.y * dt);
            Collider ground = null;
            float top = 0f;
            foreach (var (c, o) in Active(~0))
            {
                // Triggers are skipped here, and no OnTriggerEnter or related message is ever
                // sent, unlike Unity.
                if (c.isTrigger || Within(c.transform, body.transform) || GetIgnoreCollision(self, c))
                {
                    continue;
                }
                float depth = o.max.y - b.min.y;
                bool under = b.min.x < o.max.x && b.max.x > o.min.x && b.min.z < o.max.z && b.max.z > o.min.z;
                if (under && depth >= 0 && depth <= reach && (ground == null || o.max.y > top))
                {
                    ground = c;
                    top = o.max.y;
                }
            }
            if (ground == null)
            {
                body.resting = null;
                return;
            }
            var before = body.velocity;
            body.transform.position += Vector3.up * (top - b.min.y);
            var flat = new Vector3(before.x, 0, before.z);
            float speed = flat.magnitude;
            if (speed > 0)
            {
                flat *= Math.Max(0f, speed - Friction * gravity.magnitude * dt) / speed;
            }
            body.velocity = new Vector3(flat.x, Math.Max(0f, before.y), flat.z);
            var p = body.transform.position;
            var collision = new Collision(self, ground, -before, new Vector3(p.x, top, p.z), Vector3.up);
            string message = ground == body.resting ? "OnCollisionStay" : "OnCollisionEnter";
            body.resting = ground;
            // Only this body receives the message; Unity also messages the other collider's object
            // and sends OnCollisionExit when contact ends, which never happens here.
            body.gameObject.SendMessage(message, collision);
        }

        static bool Within(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
            {
                if (t == root)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
        {
            return IgnoredPairs.Contains((collider1, collider2)) || IgnoredPairs.Contains((collider2, collider1));
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            IgnoredPairs.Add((collider1, collider2));
        }

        static IEnumerable<(Collider, Bounds)> Active(int layerMask)
        {
            colliders.RemoveAll(c => c.destroyed);
            foreach (var c in colliders.ToArray())
            {
                if (c.enabled && c.gameObject.activeInHierarchy && !c.gameObject.IsAsset && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    yield return (c, c.bounds);
                }
            }
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (var (_, b) in Active(layerMask))
            {
                var closest = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
                if ((closest - position).sqrMagnitude <= radius * radius)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (var (c, b) in Active(layerMask))
            {
                float enter = 0f;
                float exit = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                    float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                    float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z;
                    float hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                    if (Math.Abs(d) < 1e-9f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d;
                    float t2 = (hi - o) / d;
                    if (t1 > t2)
                    {
                        (t1, t2) = (t2, t1);
                    }
                    if (t1 > enter)
                    {
                        enter = t1;
                        axis = i;
                    }
                    exit = Math.Min(exit, t2);
                    miss = enter > exit;
                }
                // A ray that starts inside a box keeps enter at 0 and axis at -1, so it reports a
                // hit at distance 0 with a zero normal; Unity ignores colliders that contain the
                // ray origin.
                if (miss || enter > best || axis < 0 && enter > 0)
                {
                    continue;
                }
                var normal = Vector3.zero;
                if (axis == 0)
                {
                    normal.x = -Math.Sign(ray.direction.x);
                }
                else if (axis == 1)
                {
                    normal.y = -Math.Sign(ray.direction.y);
                }
                else if (axis == 2)
                {
                    normal.z = -Math.Sign(ray.direction.z);
                }
                best = enter;
                found = true;
                hitInfo = new RaycastHit { point = ray.GetPoint(enter), normal = normal, distance = enter, collider = c };
            }
            return found;
        }
    }
}
