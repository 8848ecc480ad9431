using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Build;

public class WorldTests
{
    static Mesh Triangle() => new Mesh
    {
        vertices = new[] { Vector3.zero, Vector3.up, Vector3.right },
        uv = new Vector2[3],
        tangents = new Vector4[3],
        triangles = new[] { 0, 1, 2 },
    };

    [Fact]
    public void J35_FirstStartScattersPalmsSaveAndTheNextStartRebuilds()
    {
        Engine.Reset();
        var palm = Obj("build_palm", tag: "palm");
        palm.AddComponent<CapsuleCollider>().enabled = false;
        Engine.RegisterResource("environment/build_palm", palm);
        var wood = Obj("wood", tag: "wood");
        wood.AddComponent<dragItem>();
        Add<Text>("count", Obj("counter", wood));
        Engine.RegisterResource("inventory/wood", wood);
        loadGridData world = null;
        void Island()
        {
            Obj("gameCtrl", tag: "gameCtrl");
            world = Add<loadGridData>("island");
            var grid = Obj("grid_system", world.gameObject);
            for (int i = 0; i < 20; i++)
            {
                var tile = Obj("tile" + i, grid, "grid_on");
                tile.transform.localPosition = new Vector3(i * 4, 0, 0);
                tile.AddComponent<MeshRenderer>();
                tile.AddComponent<BoxCollider>();
            }
            world.inventory = Obj("inventory").transform;
            var slots = Obj("minerals", Obj("left_side", world.inventory.gameObject));
            Obj("slot0", slots);
            Obj("slot1", slots);
        }
        List<string> Palmed() => world.transform.Find("grid_system").Cast<Transform>()
            .Where(t => t.childCount == 1 && t.tag == "grid_off").Select(t => t.name).ToList();
        Engine.RegisterScene(0, "island", Island);
        Island();
        Engine.Step();
        var palmed = Palmed();
        Assert.NotEmpty(palmed);
        Assert.Equal(20 - palmed.Count, GameObject.FindGameObjectsWithTag("grid_on").Length);
        Assert.All(GameObject.FindGameObjectsWithTag("palm"), p => Assert.True(p.GetComponent<CapsuleCollider>().enabled));
        Assert.Equal("world", PlayerPrefs.GetString("world"));

        var item = Object.Instantiate(wood);
        item.transform.SetParent(world.inventory.Find("left_side/minerals/slot1"));
        item.GetComponent<dragItem>().countOfItem = 3;
        world.saveAllGridData();
        Assert.Equal(("palm", "wood", 3), (PlayerPrefs.GetString(palmed[0]), PlayerPrefs.GetString("slot1"), PlayerPrefs.GetInt("wood")));

        SceneManager.LoadScene(0);
        Engine.Run(0.05f);
        Assert.Equal(palmed, Palmed());
        var slot = world.inventory.Find("left_side/minerals/slot1");
        Assert.Equal("3", slot.GetChild(0).GetComponentsInChildren<Text>().Single().text);
        Assert.False(world.transform.Find("grid_system/" + palmed[0]).GetComponent<MeshRenderer>().enabled);
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error: "));
    }

    [Fact]
    public void J38_BlackEnemyTakesFiveHitsDiesOnTheSixthAndGoes()
    {
        Engine.Reset();
        var e = Add<enemy>("enemy");
        var anim = e.gameObject.AddComponent<Animator>();
        e.gameObject.AddComponent<BoxCollider>();
        var die = Add<ParticleSystem>("die", e.gameObject);
        var body = Obj("body", e.gameObject);
        e.mainCharacter = Obj("player").transform;
        e.mainCharacter.position = new Vector3(5, 0, 0);
        Engine.Step();
        Assert.InRange(anim.speed, 0.9f, 1.3f);
        e.hitten = true;
        Engine.Step();
        Assert.Equal(Vector3.right, e.transform.forward);
        for (int i = 0; i < 5; i++) e.healthSubtract();
        Engine.Step();
        Assert.True(e.GetComponent<BoxCollider>() != null);
        e.healthSubtract();
        Engine.Step();
        Assert.True(e.GetComponent<BoxCollider>() == null && !e.hitten);
        Assert.Equal("die_black_enemy", anim.state);
        Engine.Run(1);
        Assert.True(die.isPlaying && !body.activeSelf);
        Engine.Run(3);
        Assert.True(e == null);
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error: "));
    }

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
        items.UpdateItems(new List<bool> { true, false, true });
        Assert.Equal(new[] { true, false }, items.items.Select(i => i.State));
        grid.OnDrag(new PointerEventData());
        Assert.Equal(new[] { "Invalid inItem count!", "works" }, Engine.Log);
    }
}
