/*
 * Runs several small behaviours together for one simulated second and checks each one. It then
 * calls ActionStateItems.UpdateItems and onDragRebuildGrid.OnDrag directly and compares the exact
 * Engine.Log lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Build;

public class WorldTests
{
    /// <summary>
    /// Three vertices with uv and tangent arrays of the same length. The two tree meshes built from
    /// it merge into a mesh with six vertices and six indices.
    /// </summary>
    static Mesh Triangle() => new Mesh
    {
        vertices = new[] { Vector3.zero, Vector3.up, Vector3.right },
        uv = new Vector2[3],
        tangents = new Vector4[3],
        triangles = new[] { 0, 1, 2 },
    };

    [Fact]
    public void J39_SmallBehaviours()
    {
        Engine.Reset();
        var water = Add<WaterFlow>("water").gameObject.AddComponent<MeshRenderer>();
        var region = Add<BillboardRegion>("trees");
        var trees = Enumerable.Range(0, 2).Select(i => Add<MeshRenderer>("tree" + i, region.gameObject)).ToList();
        trees.ForEach(t => t.gameObject.AddComponent<MeshFilter>().sharedMesh = Triangle());
        var crate = Obj("crate");
        crate.AddComponent<Rigidbody>().useGravity = false;
        crate.AddComponent<forceRB>().direction = new[] { false, false, false, true };
        var score = Add<znisz>("punkty(Clone)");
        var smoke = Add<znisz>("smoke");
        var grid = Add<onDragRebuildGrid>("grid");
        // After 1 s the water offset is (0.1, -0.1), the tree renderers are off and the crate is
        // 45 to 50 along x. The punkty(Clone) object is destroyed, while smoke lasts until past 6
        // s.
        Engine.Run(1);
        Assert.Equal(new Vector2(0.1f, -0.1f), water.material.mainTextureOffset);
        Assert.Equal((6, 6), (region.GetComponent<MeshFilter>().sharedMesh.vertexCount, region.GetComponent<MeshFilter>().sharedMesh.triangles.Length));
        Assert.All(trees, t => Assert.False(t.enabled));
        Assert.InRange(crate.transform.position.x, 45, 50);
        Assert.True(score == null && smoke != null);
        Engine.Run(5.1f);
        Assert.True(smoke == null);

        var items = new ActionStateItems();
        items.items.Add(new ActionStateChecks(false, "a"));
        items.items.Add(new ActionStateChecks(false, "b"));
        // Three states for two items: the first two are applied, and the mismatch logs the first
        // expected line.
        items.UpdateItems(new List<bool> { true, false, true });
        Assert.Equal(new[] { true, false }, items.items.Select(i => i.State));
        grid.OnDrag(new PointerEventData());
        Assert.Equal(new[] { "Invalid inItem count!", "works" }, Engine.Log);
    }
}
