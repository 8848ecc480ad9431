// Stand-in for Unity's physics: colliders, rigidbodies, the character controller, wheel colliders,
// raycasts and collision data.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
    }

    public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
    public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }
    public class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f, height = 2; }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public class WheelCollider : Collider
    {
        public float motorTorque, brakeTorque, steerAngle, radius = 0.5f;
        public float rpm { get; internal set; }
        public void GetWorldPose(out Vector3 pos, out Quaternion quat) { pos = transform.position; quat = transform.rotation; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, centerOfMass;
        public float mass = 1;
        public bool isKinematic, useGravity = true;
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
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
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            return false;
        }
    }
}
