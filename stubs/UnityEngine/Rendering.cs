// Stand-in for Unity's rendering-side components: Camera, renderers, meshes, lights, textures,
// sprites. There is no renderer: these hold their values.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.SelectMany(
            GameObject.FindGameObjectsWithTag("MainCamera"), g => g.GetComponents<Camera>()), c => c.enabled);
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
    }

    public class Material : Object { public Vector2 mainTextureOffset; }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public bool isVisible => enabled;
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
        public bool IsInTransition(int layer) => false;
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
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public int particleCount { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Emit(int count) => particleCount += count;
    }
}

namespace UnityEngine.AI
{
    public class NavMeshPath { }

    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
        public float speed = 3.5f, stoppingDistance;
        public bool updateRotation = true;
        public Vector3 velocity;
        public bool hasPath;
        public bool isOnNavMesh => enabled;
        public NavMeshPath path { get => new NavMeshPath(); set => hasPath = false; }
        public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
    }

    public class NavMeshObstacle : Behaviour { public Vector3 center, size = Vector3.one; }
}
