// Stand-in for the Unity physics engine: colliders with axis-aligned bounds, rigidbodies that move by
// their velocity each fixed step (no gravity or solver), plain wheels that drive, brake and steer the
// body they belong to (no tyre model), and Raycast/OverlapSphere against enabled colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        internal bool Inside(Vector3 p) => p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        public bool Intersects(Bounds b) =>
            min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;

        /// <summary>Distance along the ray to the box and the face normal, or false.</summary>
        internal bool IntersectRay(Vector3 o, Vector3 d, out float dist, out Vector3 normal)
        {
            float tmin = 0f, tmax = float.MaxValue;
            normal = -d;
            float[] org = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-8f) { if (org[i] < lo[i] || org[i] > hi[i]) { dist = 0; return false; } continue; }
                float t1 = (lo[i] - org[i]) / dir[i], t2 = (hi[i] - org[i]) / dir[i];
                float sign = -1f;
                if (t1 > t2) { (t1, t2) = (t2, t1); sign = 1f; }
                if (t1 > tmin)
                {
                    tmin = t1;
                    normal = new Vector3(i == 0 ? sign : 0, i == 1 ? sign : 0, i == 2 ? sign : 0);
                }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) { dist = 0; return false; }
            }
            dist = tmin;
            return true;
        }
    }

    public class PhysicMaterial : Object { }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial sharedMaterial;
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        protected Bounds Box(Vector3 center, Vector3 size)
        {
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Quaternion r = transform.rotation;
            Vector3 ax = r * new Vector3(s.x, 0, 0), ay = r * new Vector3(0, s.y, 0), az = r * new Vector3(0, 0, s.z);
            var e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(transform.TransformPoint(center), e * 2f);
        }

        protected float MaxScale { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public override Bounds bounds => Box(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * (2f * radius * MaxScale));
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
        public override Bounds bounds =>
            Box(center, new Vector3(direction == 0 ? height : 2 * radius, direction == 1 ? height : 2 * radius, direction == 2 ? height : 2 * radius));
    }

    public struct WheelFrictionCurve
    {
        public float stiffness;
    }

    public struct WheelHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float force;
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f, motorTorque, brakeTorque, steerAngle;
        /// <summary>
        /// Drive never reads this friction, while in Unity the forward friction curve sets how much
        /// grip the tyre has along its rolling direction.
        /// </summary>
        public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { stiffness = 1f };

        /// <summary>
        /// Unity's pose includes suspension travel and the wheel's spin; here it is only the
        /// collider's transform turned by the steer angle.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation * Quaternion.Euler(0, steerAngle, 0);
        }

        /// <summary>Grounded when a collider lies under the wheel within its radius; the load is a quarter of the body's weight.</summary>
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = default;
            Rigidbody body = attachedRigidbody;
            foreach (RaycastHit h in Physics.RaycastAll(new Ray(transform.position, Vector3.down), radius * MaxScale + 0.05f))
            {
                if (h.rigidbody != null && h.rigidbody == body) continue;
                hit = new WheelHit { collider = h.collider, point = h.point, normal = h.normal, force = (body ? body.mass : 1f) * 9.81f / 4f };
                return true;
            }
            return false;
        }
    }

    public enum ForceMode { Force, Impulse, VelocityChange, Acceleration }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        public float mass = 1f, drag, angularDrag = 0.05f, sleepThreshold = 0.005f;
        public bool isKinematic, useGravity = true, freezeRotation;
        public Vector3 velocity, angularVelocity, centerOfMass;
        public RigidbodyInterpolation interpolation;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            // Velocity changes at once here, while Unity applies added forces during the next
            // physics step, so velocity read straight after the call differs.
            velocity += mode switch
            {
                ForceMode.Impulse => force / mass,
                ForceMode.VelocityChange => force,
                ForceMode.Acceleration => force * dt,
                _ => force * dt / mass
            };
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // Torque is divided by mass, not by the inertia tensor as in Unity, and VelocityChange
            // and Acceleration are treated as Force.
            if (!isKinematic) angularVelocity += transform.rotation * torque * (mode == ForceMode.Impulse ? 1f / mass : Time.fixedDeltaTime / mass);
        }

        /// <summary>Pushes the body away from the centre, falling off linearly to zero at the radius.</summary>
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 d = transform.position - position;
            float dist = d.magnitude;
            // A radius of 0 gives nothing to any body away from the centre, whereas Unity applies
            // the full force at any distance when the radius is 0.
            if (dist > radius) return;
            Vector3 dir = (dist > 1e-5f ? d / dist : Vector3.up) + Vector3.up * upwardsModifier;
            AddForce(dir.normalized * force * (1f - dist / radius), mode);
        }

        /// <summary>The body's grounded wheels push it along their steered forward with motor torque,
        /// slow it with brake torque and keep it from sliding sideways; steered wheels turn it as a
        /// bicycle of twice the wheel's distance from the centre would turn.</summary>
        void Drive(float dt)
        {
            var grounded = gameObject.GetComponentsInChildren<WheelCollider>()
                .Where(w => w.enabled && w.attachedRigidbody == this && w.GetGroundHit(out _)).ToList();
            if (grounded.Count == 0) return;
            Vector3 forward = transform.forward, push = Vector3.zero;
            float speed = Vector3.Dot(velocity, forward), brake = 0f, yaw = 0f;
            foreach (WheelCollider w in grounded)
            {
                float radius = Math.Max(0.05f, w.radius);
                push += transform.rotation * Quaternion.Euler(0f, w.steerAngle, 0f) * Vector3.forward * (w.motorTorque / radius);
                brake += w.brakeTorque / radius;
                float reach = Math.Max(0.5f, 2f * Math.Abs(transform.InverseTransformPoint(w.transform.position).z));
                yaw += speed * (float)Math.Tan(w.steerAngle * Mathf.Deg2Rad) / reach / grounded.Count;
            }
            speed += Vector3.Dot(push, forward) / mass * dt;
            float slow = brake / mass * dt;
            speed = Math.Abs(speed) <= slow ? 0f : speed - Math.Sign(speed) * slow;
            transform.rotation = Quaternion.AngleAxis(yaw * dt * Mathf.Rad2Deg, transform.up) * transform.rotation;
            velocity = transform.forward * speed + Vector3.up * velocity.y;
        }

        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            Drive(dt);
            velocity *= Math.Max(0f, 1f - drag * dt);
            // Only FreezePositionY is honoured, while Unity applies every position and rotation
            // freeze flag.
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            transform.position += velocity * dt;
            if (!freezeRotation && angularVelocity.sqrMagnitude > 0)
            {
                angularVelocity *= Math.Max(0f, 1f - angularDrag * dt);
                float deg = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                transform.rotation = Quaternion.AngleAxis(deg, angularVelocity.normalized) * transform.rotation;
            }
        }
    }

    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Vector3 relativeVelocity { get; }
        public Collision(Collider other, Vector3 relativeVelocity) { collider = other; this.relativeVelocity = relativeVelocity; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float d) => origin + direction * d;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider ? collider.transform : null;
        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        static IEnumerable<Collider> Enabled(int mask) => HostLoop.LiveObjects().Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
            .SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled && !(c is WheelCollider));

        /// <summary>
        /// Colliders are hit as their world axis-aligned bounds, so a sphere, capsule or rotated
        /// box is hit at its box rather than at its exact surface as in Unity.
        /// </summary>
        internal static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int mask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            // As in the engine, a collider that the ray starts inside is not hit.
            foreach (Collider c in Enabled(mask).Where(c => !c.bounds.Inside(ray.origin)))
                if (c.bounds.IntersectRay(ray.origin, ray.direction, out float d, out Vector3 n) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = n });
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hit = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

        /// <summary>
        /// The overlap is tested against each collider's axis-aligned bounds, not its exact shape
        /// as in Unity.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            var sphere = new Bounds(position, Vector3.one * (2 * radius));
            return Enabled(layerMask).Where(c =>
            {
                Bounds b = c.bounds;
                Vector3 p = Vector3.Max(b.min, Vector3.Min(b.max, position));
                return (p - position).sqrMagnitude <= radius * radius && sphere.Intersects(b);
            }).ToArray();
        }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in HostLoop.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToList())
                rb.Integrate(dt);
        }
    }
}
