using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Makes scene objects for the tests, as a scene file would hold them.</summary>
static class Build
{
    public static GameObject Obj(string name, GameObject parent = null, string tag = null)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        if (tag != null) g.tag = tag;
        return g;
    }

    public static T Add<T>(string name, GameObject parent = null, string tag = null) where T : Component =>
        Obj(name, parent, tag).AddComponent<T>();
}
