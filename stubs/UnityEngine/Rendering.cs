// Stand-in for Unity's rendering-side components: Camera (a pinhole projection over Screen),
// renderers (visible when in front of an enabled camera and on the screen), meshes, lights,
// textures, sprites, audio, the animator (with the transitions the scene declares), particle systems
// (emission, particle rays) and the navigation agent. There is no renderer: the rest hold their values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").SelectMany(g => g.GetComponents<Camera>()).FirstOrDefault(c => c.enabled);
        float focal => Screen.height / 2f / MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        /// <summary>Pixels from the bottom left; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Screen.width / 2f + p.x * focal / p.z, Screen.height / 2f + p.y * focal / p.z, p.z);
        }

        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position,
            transform.rotation * new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, focal));

        internal bool Sees(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return s.z > 0 && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
        }
    }

    public class Material : Object { public Vector2 mainTextureOffset; }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Renderer.material is a plain field holding one shared Material here, whereas Unity's
        /// getter hands each renderer its own copy on first access.
        /// </summary>
        public Material material = new Material();
        /// <summary>
        /// Only the transform's position is tested against each enabled camera, unlike Unity, which
        /// goes by the renderer's bounds.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy && Engine.Active<Camera>().Any(c => c.enabled && c.Sees(transform.position));
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; }
    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Reading mesh returns sharedMesh itself in this stub, unlike Unity, which copies the
        /// shared mesh on first access so edits stay on this filter.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Vector4[] tangents = new Vector4[0];
        public int[] triangles = new int[0];
        public Bounds bounds;
        public int vertexCount => vertices.Length;
    }

    public class Light : Behaviour { public Color color = Color.white; }
    public class Texture : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot;
        /// <summary>
        /// No clip is played: isPlaying stays true until Stop, even for a clip that is not looping,
        /// whereas Unity clears it when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
        public void PlayOneShot(AudioClip clip, float volumeScale) => lastOneShot = clip;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public string state;
        readonly System.Collections.Generic.Dictionary<string, bool> bools = new System.Collections.Generic.Dictionary<string, bool>();
        public void Play(string stateName) => state = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = state };
        /// <summary>
        /// Always false, because Follow switches state in a single step with no blend time.
        /// </summary>
        public bool IsInTransition(int layer) => false;
        /// <summary>The controller's transitions, which Engine.Transition declares.</summary>
        internal List<(string from, string to, string name, bool value)> transitions = new List<(string, string, string, bool)>();
        /// <summary>The animator's update after the scripts' Update: takes the first transition whose condition holds.</summary>
        internal void Follow()
        {
            var t = transitions.FirstOrDefault(t => (t.from ?? state) == state && t.to != state && GetBool(t.name) == t.value);
            if (t.to != null) state = t.to;
        }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;
            public float startRotationY { get => system.startRotationY; set => system.startRotationY = value; }
        }
        float startRotationY;
        public MainModule main => new MainModule { system = this };
        readonly List<float> ages = new List<float>();
        float due;
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public int particleCount => ages.Count;
        public void Stop() => isPlaying = false;
        /// <summary>Its object switched off: as in Unity, it stops and its particles go.</summary>
        internal void SwitchedOff() { isPlaying = false; ages.Clear(); }

        /// <summary>Emits 10 particles a second from now on, the first at the next step.</summary>
        public void Play()
        {
            if (!isPlaying) due = 1;
            isPlaying = true;
        }

        /// <summary>Each particle lives 1 s and casts a ray along the system's forward: a hit sends
        /// OnParticleCollision to both sides.</summary>
        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
            {
                ages.Add(0);
                if (!Physics.Raycast(transform.position, transform.forward, out RaycastHit hit)) continue;
                Engine.Send(this, "OnParticleCollision", hit.collider.gameObject);
                Engine.Send(hit.collider, "OnParticleCollision", gameObject);
            }
        }

        internal void Step(float dt)
        {
            for (int i = 0; i < ages.Count; i++) ages[i] += dt;
            ages.RemoveAll(a => a >= 1 - 1e-4f);
            if (!isPlaying) return;
            // The rate is fixed at 10 a second rather than taken from an emission module; with
            // Play setting due to 1 and dt 0.02, the first step emits one and leaves 0.2, then one
            // particle comes every 5 steps.
            for (due += 10 * dt; due >= 1 - 1e-4f; due--) Emit(1);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshPath { }

    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        public float speed = 3.5f, stoppingDistance;
        public bool updateRotation = true;
        public Vector3 velocity;
        public bool hasPath;
        /// <summary>
        /// Being enabled is all it takes to count as on the navmesh; there is no mesh to sample.
        /// </summary>
        public bool isOnNavMesh => enabled;
        public Vector3 destination { get => target; set { target = value; hasPath = true; } }
        public NavMeshPath path { get => new NavMeshPath(); set { hasPath = false; velocity = Vector3.zero; } }
        public bool SetDestination(Vector3 target) { destination = target; return true; }

        /// <summary>Moves straight toward the destination at speed, facing its way; stops within stoppingDistance.</summary>
        internal void Step(float dt)
        {
            if (!enabled) velocity = Vector3.zero;
            if (!enabled || !hasPath) return;
            Vector3 d = target - transform.position;
            if (d.magnitude <= Math.Max(stoppingDistance, 1e-3f)) { hasPath = false; velocity = Vector3.zero; return; }
            velocity = d.normalized * speed;
            transform.position += d.normalized * Math.Min(speed * dt, d.magnitude);
            if (updateRotation && (d.x != 0 || d.z != 0)) transform.rotation = Quaternion.LookRotation(new Vector3(d.x, 0, d.z));
        }
    }

    public class NavMeshObstacle : Behaviour { public Vector3 center, size = Vector3.one; }
}
