// Stand-in for Unity's physics: colliders (axis-aligned world boxes, rotation ignored), rigidbodies,
// the character controller, wheel colliders, raycasts and collision data. The step that moves
// bodies and sends trigger and collision messages is in PhysicsWorld.cs.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody r && r) return r;
                return null;
            }
        }
        internal virtual Vector3 Center => Vector3.zero;
        internal virtual Vector3 Extents => Vector3.one / 2;

        /// <summary>The world box: position, center and extents scaled by the lossy scale, rotation ignored.</summary>
        internal Bounds box
        {
            get
            {
                Vector3 s = transform.lossyScale;
                s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                return new Bounds(transform.position + Vector3.Scale(s, Center), Vector3.Scale(s, Extents) * 2);
            }
        }
        internal bool live => !destroyed && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Vector3 Center => center;
        internal override Vector3 Extents => size / 2;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 Center => center;
        internal override Vector3 Extents => Vector3.one * radius;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        internal override Vector3 Center => center;
        /// <summary>
        /// The capsule always stands along y; Unity's CapsuleCollider has a direction that can lay
        /// it along x or z.
        /// </summary>
        internal override Vector3 Extents => new Vector3(radius, Math.Max(height / 2, radius), radius);
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        internal override Vector3 Center => center;
        internal override Vector3 Extents => new Vector3(radius, Math.Max(height / 2, radius), radius);

        /// <summary>Moves the transform; a downward move stops on the top of the first non-trigger collider below.</summary>
        public void Move(Vector3 motion)
        {
            // Only a downward move is ever stopped, and nothing is returned; Unity's Move slides
            // the controller against colliders in every direction and returns CollisionFlags.
            if (!enabled) return;
            Bounds from = box;
            transform.position += motion;
            if (motion.y >= 0) return;
            float? top = Physics.Floor(box, from.min.y, c => !Physics.Within(c.transform, transform));
            if (top is float y) transform.position += Vector3.up * (y - box.min.y);
        }
    }

    public class WheelCollider : Collider
    {
        public float motorTorque, brakeTorque, steerAngle, radius = 0.5f;
        public float rpm { get; internal set; }
        internal override Vector3 Extents => Vector3.one * radius;
        /// <summary>
        /// Gives the collider's own transform; Unity's GetWorldPose gives the wheel after
        /// suspension travel, with its spin and steering in the rotation.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat) { pos = transform.position; quat = transform.rotation; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, centerOfMass;
        public float mass = 1;
        public bool isKinematic, useGravity = true;
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        /// <summary>
        /// Every mode is treated as Force: velocity gains force / mass * fixedDeltaTime, so 10 on
        /// mass 2 at 0.02 s adds 0.1; Unity adds 5 for Impulse, 10 for VelocityChange and 0.2 for
        /// Acceleration.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass * Time.fixedDeltaTime;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Transform transform => collider == null ? null : collider.transform;
    }

    public struct ContactPoint { public Vector3 point, normal; }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[1];
        public Transform transform => collider.transform;
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) =>
            Raycast(origin, direction, out hit, Mathf.Infinity);
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity);

        /// <summary>The nearest enabled non-trigger collider on an active object, skipping layer 2 (Ignore
        /// Raycast) and colliders whose box holds the origin.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            Vector3 d = direction.normalized;
            foreach (var c in Engine.Colliders())
            {
                if (c.isTrigger || c.gameObject.layer == 2) continue;
                Bounds b = c.box;
                if (Inside(origin, b.min, b.max)) continue;
                if (Slab(origin, d, b.min, b.max, out float t, out Vector3 n) && t >= 0 && t <= maxDistance && (hit.collider == null || t < hit.distance))
                    hit = new RaycastHit { collider = c, point = origin + d * t, normal = n, distance = t };
            }
            return hit.collider != null;
        }

        internal static bool Within(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }

        static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
        internal static bool Inside(Vector3 p, Vector3 min, Vector3 max) =>
            p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;

        /// <summary>Where o + d * t first lies in the box (t may be negative when o is inside); false when never
        /// or only behind o.</summary>
        internal static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 normal)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float oi = At(o, i), di = At(d, i), lo = At(min, i), hi = At(max, i);
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi) { t = 0; return false; }
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > near)
                {
                    near = t1;
                    normal = new Vector3(i == 0 ? -Math.Sign(di) : 0, i == 1 ? -Math.Sign(di) : 0, i == 2 ? -Math.Sign(di) : 0);
                }
                far = Math.Min(far, t2);
            }
            t = near;
            return near <= far && far >= 0;
        }

        /// <summary>The top of the highest usable non-trigger collider that a box, moved down so that its
        /// bottom went from fromBottom to box.min.y, passed through (null when none).</summary>
        internal static float? Floor(Bounds box, float fromBottom, Predicate<Collider> usable)
        {
            float? best = null;
            foreach (var c in Engine.Colliders())
            {
                if (c.isTrigger || !usable(c)) continue;
                Bounds g = c.box;
                float top = g.max.y;
                if (top > fromBottom + 1e-3f || top < box.min.y || (best ?? float.MinValue) >= top) continue;
                if (box.min.x < g.max.x && box.max.x > g.min.x && box.min.z < g.max.z && box.max.z > g.min.z) best = top;
            }
            return best;
        }
    }
}
