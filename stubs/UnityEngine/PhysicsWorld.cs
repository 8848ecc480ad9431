// Stand-in for Unity's physics step (the host side): each fixed step moves the non-kinematic bodies
// (wheels, gravity, resting on what is below), sends trigger and collision messages for the boxes
// that met over the step (a moving body's path counts), and steps the navigation agents and the
// particle systems.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Pairs of colliders whose boxes met at the last step; true for a trigger pair.</summary>
        static readonly Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        static partial void ResetPhysics() => contacts.Clear();

        internal static IEnumerable<T> Active<T>() => Live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());

        /// <summary>The enabled colliders on active objects.</summary>
        internal static List<Collider> Colliders() => Active<Collider>().Where(c => c.enabled).ToList();

        static partial void PhysicsStep()
        {
            float dt = Time.fixedDeltaTime;
            var moved = new Dictionary<Rigidbody, Vector3>();
            foreach (var body in Active<Rigidbody>().Where(r => !r.isKinematic).ToList())
            {
                Vector3 from = body.transform.position;
                Move(body, dt);
                moved[body] = body.transform.position - from;
            }
            Touch(moved);
            foreach (var agent in Active<NavMeshAgent>().ToList()) agent.Step(dt);
            foreach (var ps in Active<ParticleSystem>().ToList()) ps.Step(dt);
        }

        static void Move(Rigidbody body, float dt)
        {
            var own = Colliders().Where(c => !c.isTrigger && c.attachedRigidbody == body).ToList();
            var wheels = own.OfType<WheelCollider>().ToList();
            if (wheels.Count > 0) Drive(body, wheels, dt);
            if (body.useGravity) body.velocity += Physics.gravity * dt;
            Vector3 step = body.velocity * dt;
            body.transform.position += step;
            if (step.y >= 0) return;
            Bounds box = own.Count == 0 ? new Bounds(body.transform.position, Vector3.zero) : own.Select(c => c.box).Aggregate((a, b) => { a.Encapsulate(b); return a; });
            float? top = Physics.Floor(box, box.min.y - step.y, c => c.attachedRigidbody == null);
            if (top == null) return;
            body.transform.position += Vector3.up * (top.Value - box.min.y);
            body.velocity = wheels.Count > 0 ? new Vector3(body.velocity.x, 0, body.velocity.z) : Vector3.zero;
        }

        /// <summary>Wheels: motor torque pushes the body forward, brake torque slows it to a stop, the steer
        /// angle turns it in proportion to its speed (wheelbase 2), and rpm follows the speed.</summary>
        static void Drive(Rigidbody body, List<WheelCollider> wheels, float dt)
        {
            float speed = Vector3.Dot(body.velocity, body.transform.forward);
            speed += wheels.Sum(w => w.motorTorque / w.radius) / body.mass * dt;
            float brake = wheels.Sum(w => w.brakeTorque / w.radius) / body.mass * dt;
            speed = Math.Abs(speed) <= brake ? 0 : speed - Math.Sign(speed) * brake;
            float steer = wheels.Sum(w => w.steerAngle) * Mathf.Deg2Rad;
            body.transform.Rotate(0, Mathf.Rad2Deg * speed * MathF.Tan(steer) / 2 * dt, 0);
            body.velocity = body.transform.forward * speed + Vector3.up * body.velocity.y;
            foreach (var w in wheels) w.rpm = speed / (2 * MathF.PI * w.radius) * 60;
        }

        /// <summary>Sends OnTriggerEnter/Exit and OnCollisionEnter for the pairs whose boxes started or
        /// stopped meeting over the step; a pair with a disabled collider or inactive object is forgotten,
        /// also when an earlier event of the step disabled it.</summary>
        static void Touch(Dictionary<Rigidbody, Vector3> moved)
        {
            var cols = Colliders().OrderBy(c => c.GetInstanceID()).Select(c => (c, box: c.box, rb: c.attachedRigidbody,
                cc: c.GetComponent<CharacterController>() != null)).ToList();
            var now = new Dictionary<(Collider, Collider), bool>();
            var enter = new List<(Collider a, Collider b, bool trigger, Vector3 point)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var (a, boxA, ra, ca) = cols[i];
                    var (b, boxB, rb, cb) = cols[j];
                    if (a.gameObject == b.gameObject || ra != null && ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (trigger ? ra == null && rb == null && !ca && !cb
                        : !(ra != null && !ra.isKinematic || rb != null && !rb.isKinematic)) continue;
                    Vector3 da = ra != null && moved.TryGetValue(ra, out var m) ? m : Vector3.zero;
                    Vector3 db = rb != null && moved.TryGetValue(rb, out m) ? m : Vector3.zero;
                    if (!Meet(boxA, da, boxB, db, out Vector3 point)) continue;
                    now[(a, b)] = trigger;
                    if (!contacts.ContainsKey((a, b))) enter.Add((a, b, trigger, point));
                }
            var exits = contacts.Where(p => p.Value && !now.ContainsKey(p.Key) && p.Key.Item1.live && p.Key.Item2.live).Select(p => p.Key).ToList();
            contacts.Clear();
            foreach (var p in now) contacts[p.Key] = p.Value;
            foreach (var (a, b) in exits) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
            foreach (var (a, b, trigger, point) in enter.Where(e => e.a.enabled && e.b.enabled))
                if (trigger) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
                else
                {
                    Send(a, "OnCollisionEnter", Hit(b, point));
                    Send(b, "OnCollisionEnter", Hit(a, point));
                }
        }

        static Collision Hit(Collider other, Vector3 point)
        {
            var c = new Collision { collider = other };
            c.contacts[0].point = point;
            return c;
        }

        /// <summary>Sends a physics message to every behaviour on the collider's object, disabled ones too.</summary>
        internal static void Send(Component to, string name, object arg)
        {
            foreach (var b in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (b.awoken) Message(b, name, arg);
        }

        /// <summary>Whether box a, moved by da over the step, met box b, moved by db; point is the middle of
        /// their overlap when they first met.</summary>
        static bool Meet(Bounds a, Vector3 da, Bounds b, Vector3 db, out Vector3 point)
        {
            const float eps = 1e-3f;
            point = Vector3.zero;
            Vector3 a0 = a.center - da, b0 = b.center - db, grow = a.extents + Vector3.one * eps;
            if (!Physics.Slab(a0, da - db, b0 - b.extents - grow, b0 + b.extents + grow, out float t, out _) || t > 1) return false;
            t = Math.Max(t, 0);
            Vector3 ac = a0 + da * t, bc = b0 + db * t;
            Vector3 lo = Vector3.Max(ac - a.extents, bc - b.extents), hi = Vector3.Min(ac + a.extents, bc + b.extents);
            point = (lo + hi) / 2;
            return true;
        }
    }
}
