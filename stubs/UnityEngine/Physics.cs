// Stand-in for the Unity engine (see README.md): colliders with world bounds, trigger messages,
// raycasts, Rigidbody motion, CharacterController and NavMeshAgent. No collision response, except
// that a CharacterController moving down and a body falling under gravity stop on the top of the
// solid collider beneath them (a body with the lowest point of its solid colliders); solid contacts
// of a moving body only send OnCollisionEnter.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public bool Intersects(Bounds o)
        {
            return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        }
    }

    public class Collider : Component
    {
        bool enabledFlag = true;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal virtual bool IsSphere { get { return false; } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return LocalSize.x * 0.5f * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 c = transform.TransformPoint(LocalCenter);
                if (IsSphere) { float r = WorldRadius; return new Bounds(c, new Vector3(r, r, r) * 2f); }
                Vector3 s = transform.lossyScale, size = LocalSize;
                Vector3 e = new Vector3(Mathf.Abs(s.x * size.x), Mathf.Abs(s.y * size.y), Mathf.Abs(s.z * size.z)) * 0.5f;
                Quaternion q = transform.rotation;
                Vector3 ax = q * new Vector3(e.x, 0, 0), ay = q * new Vector3(0, e.y, 0), az = q * new Vector3(0, 0, e.z);
                var ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(c, ext * 2f);
            }
        }

        internal bool Live { get { return enabledFlag && !destroyed && gameObject.activeInHierarchy; } }

        internal bool Overlaps(Collider o)
        {
            Bounds a = bounds, b = o.bounds;
            if (IsSphere && o.IsSphere) return Vector3.Distance(a.center, b.center) <= WorldRadius + o.WorldRadius;
            if (IsSphere || o.IsSphere)
            {
                Collider s = IsSphere ? this : o;
                Bounds box = IsSphere ? b : a, sb = s.bounds;
                Vector3 p = sb.center, mn = box.min, mx = box.max;
                var closest = new Vector3(Mathf.Clamp(p.x, mn.x, mx.x), Mathf.Clamp(p.y, mn.y, mx.y), Mathf.Clamp(p.z, mn.z, mx.z));
                return Vector3.Distance(closest, p) <= s.WorldRadius;
            }
            return a.Intersects(b);
        }

        // As in Unity, a ray that starts inside a collider does not hit it.
        internal bool Raycast(Ray ray, out float distance)
        {
            distance = 0f;
            Bounds b = bounds;
            if (IsSphere)
            {
                Vector3 oc = ray.origin - b.center;
                float r = WorldRadius, bq = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
                if (c <= 0f) return false;
                float disc = bq * bq - c;
                if (bq > 0f || disc < 0f) return false;
                distance = -bq - Mathf.Sqrt(disc);
                return true;
            }
            float tmin = 0f, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
                if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = Mathf.Max(tmin, t1); tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            distance = tmin;
            return tmin > 0f;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override bool IsSphere { get { return true; } }
        internal override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); } }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public bool isGrounded { get; private set; }
        internal override Vector3 LocalCenter { get { return center; } }
        // Unity's default capsule: radius 0.5, height 2.
        internal override Vector3 LocalSize { get { return new Vector3(1f, 2f, 1f); } }

        public CollisionFlags Move(Vector3 motion)
        {
            isGrounded = false;
            if (motion.y < 0f)
            {
                Bounds b = bounds;
                float bottom = b.min.y, floor = Physics.Floor(transform, new Vector3(b.center.x, bottom, b.center.z));
                if (bottom + motion.y < floor)
                {
                    motion.y = floor - bottom;
                    isGrounded = true;
                }
            }
            transform.position += motion;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(Collider, Collider)> colliding = new HashSet<(Collider, Collider)>();

        internal static void Reset() { touching.Clear(); colliding.Clear(); Rigidbody.all.Clear(); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (var c in Host.colliders)
            {
                if (!c.Live || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                if (c.Raycast(ray, out float d) && d <= best)
                {
                    best = d; found = true;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return found;
        }

        // One physics step: bodies move, then trigger messages go to both objects of each
        // overlapping pair where one collider is a trigger.
        internal static void Step(float dt)
        {
            foreach (var body in Rigidbody.all.ToArray())
                if (!body.destroyed && body.gameObject.activeInHierarchy) body.Integrate(dt);
            var live = Host.colliders.Where(c => c.Live).ToArray();
            var box = live.Select(c => c.bounds).ToArray();
            // Overlapping pairs: with a trigger they get trigger messages; solid pairs where one side
            // has a non-kinematic body get OnCollisionEnter when they first touch.
            var now = new HashSet<(Collider, Collider)>();
            var hits = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!box[i].Intersects(box[j]) || a.gameObject == b.gameObject || !trigger && !(Moving(a) || Moving(b)) || !a.Overlaps(b)) continue;
                    (trigger ? now : hits).Add((a, b));
                }
            foreach (var pair in now)
            {
                if (!pair.Item1.Live || !pair.Item2.Live) continue;
                string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(pair.Item1, pair.Item2, message);
                Send(pair.Item2, pair.Item1, message);
            }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray())
            {
                if (!pair.Item1.Live || !pair.Item2.Live) continue;
                Send(pair.Item1, pair.Item2, "OnTriggerExit");
                Send(pair.Item2, pair.Item1, "OnTriggerExit");
            }
            touching.Clear();
            touching.UnionWith(now);
            foreach (var pair in hits.Where(p => !colliding.Contains(p)).ToArray())
            {
                Send(pair.Item1, new Collision { collider = pair.Item2 }, "OnCollisionEnter");
                Send(pair.Item2, new Collision { collider = pair.Item1 }, "OnCollisionEnter");
            }
            colliding.Clear();
            colliding.UnionWith(hits);
        }

        // The highest top of a solid collider under the point, at or below it; the colliders of
        // self and its children are left out, and so are those beside it that reach above it.
        internal static float Floor(Transform self, Vector3 feet)
        {
            float floor = float.MinValue;
            var ray = new Ray(feet + Vector3.up, Vector3.down);
            foreach (var c in Host.colliders)
            {
                if (c.isTrigger || !c.Live || c.transform.IsChildOf(self)) continue;
                if (c.Raycast(ray, out float d) && d >= 1f - 1e-4f) floor = Mathf.Max(floor, ray.origin.y - d);
            }
            return floor;
        }

        static bool Moving(Collider c) { Rigidbody r = c.attachedRigidbody; return r != null && !r.isKinematic; }

        static void Send(Collider self, object other, string message)
        {
            if (!self.Live) return;
            foreach (var b in self.GetComponents<MonoBehaviour>())
                if (b.awoken) Messages.Send(b, message, other);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
                foreach (var b in body.GetComponents<MonoBehaviour>())
                    if (b.awoken) Messages.Send(b, message, other);
        }
    }

    public class Rigidbody : Component
    {
        [System.NonSerialized] internal static readonly List<Rigidbody> all = new List<Rigidbody>();
        public Rigidbody() { all.Add(this); all.RemoveAll(b => b.destroyed); }

        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return; // as in Unity, a force does not act on a kinematic body
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
        public void AddTorque(Vector3 torque) { if (!isKinematic) angularVelocity += torque / mass * Time.fixedDeltaTime; }

        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            Vector3 step = velocity * dt, at = transform.position;
            // A falling body comes to rest with the lowest point of its solid colliders (its position,
            // where it has none) on the top of the solid collider under its position; one that is
            // sunk into that collider is lifted onto it.
            if (useGravity && step.y < 0f)
            {
                float floor = Physics.Floor(transform, at);
                float lowest = GetComponentsInChildren<Collider>().Where(c => !c.isTrigger && c.Live && c.attachedRigidbody == this)
                    .Select(c => c.bounds.min.y).DefaultIfEmpty(at.y).Min();
                if (lowest + step.y < floor) { step.y = floor - lowest; velocity.y = 0f; }
            }
            transform.position += step;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public Vector3 destination { get; set; }
        public bool isStopped { get; set; }
        bool hasPath;

        public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }

        internal static void StepAll(float dt)
        {
            foreach (var agent in Host.behaviours.OfType<NavMeshAgent>().ToArray())
            {
                if (!agent.isActiveAndEnabled || agent.destroyed || agent.isStopped || !agent.hasPath) continue;
                Vector3 pos = agent.transform.position, to = agent.destination - pos;
                if (to.magnitude <= agent.stoppingDistance) continue;
                agent.transform.position = Vector3.MoveTowards(pos, agent.destination, agent.speed * dt);
                to.y = 0f;
                if (to.sqrMagnitude > 1e-6f) agent.transform.rotation = Quaternion.LookRotation(to);
            }
        }
    }
}
