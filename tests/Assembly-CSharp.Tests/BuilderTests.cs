/*
 * Drives builder mode on the loaded city scene through taps, clicks and drags. It covers entering
 * and leaving the mode, placing palms on grid tiles, saving and rebuilding the world, the mineral
 * inventory and crafting, the parrot, the black enemy and the text console. Play taps the object
 * LoadCity returns, steps once and returns the builderHUD on gameCtrl for later checks. PickUp
 * leaves the pile's minerals in the inventory before builder mode goes on. Saved state lives in
 * PlayerPrefs, which is how a second Play sees what the first one saved.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Builder mode, on the example's city scene once play is on (the island wakes with gameCtrl).</summary>
public class BuilderTests
{
    static builderHUD Play()
    {
        // The step lets the tap take effect before gameCtrl is looked up.
        Engine.Tap(StartTests.LoadCity().gameObject);
        Engine.Step();
        return GameObject.Find("gameCtrl").GetComponent<builderHUD>();
    }

    static void Tap(string name) => Engine.Tap(GameObject.Find(name));

    /// <summary>The player walks onto the mineral pile (two woods and leaves), then builder mode goes on.</summary>
    static void PickUp()
    {
        GameObject.Find("Player").transform.position = GameObject.Find("pile").transform.position;
        Engine.Step();
        Tap("builderButton");
    }

    [Fact]
    public void J33_BuilderModeWeaponInventoryAndEditor()
    {
        Engine.Reset();
        var h = Play();
        // Standing on housePlace makes it the build target. Entering builder mode then switches to
        // the builder camera and UI, disables the main camera and sets the fog end to 1200. It
        // also enables the house icon's editor opener and box, and the free tiles' renderers.
        var place = GameObject.Find("housePlace").transform;
        GameObject.Find("Player").transform.position = place.position;
        Engine.Step();
        Assert.Equal(place, h.buildTarget);
        Tap("builderButton");
        Engine.Step();
        var (mainCam, icon, tile) = (GameObject.Find("Main Camera").GetComponent<Camera>(), GameObject.Find("houseIcon"), GameObject.FindGameObjectWithTag("grid_on"));
        Assert.True(h.builderCamera.gameObject.activeSelf && GameObject.Find("builder_ui") && !mainCam.enabled && RenderSettings.fogEndDistance == 1200);
        Assert.True(icon.GetComponent<onTouchOpenEditor>().enabled && icon.GetComponent<BoxCollider>().enabled && tile.GetComponent<MeshRenderer>().enabled);
        // The weapon button toggles. The first tap sets weaponsOn, makes an uzi appear and plays
        // the pull clip; the second tap removes both.
        Tap("weaponButton");
        Engine.Step();
        Assert.Equal((true, true, "pull"), (h.weaponsOn, GameObject.Find("uzi") != null, h.GetComponent<AudioSource>().lastOneShot.name));
        Tap("weaponButton");
        Assert.False(h.weaponsOn || GameObject.Find("uzi"));
        Tap("inventoryButton");
        Assert.True(h.inventory.gameObject.activeSelf);
        Tap("inventoryButton");
        Assert.False(h.inventory.gameObject.activeSelf);

        // Clicking the house icon's screen point opens the editor and grid data and hides
        // builder_ui and the tile renderers. A second click at the same point goes back.
        var at = Camera.main.WorldToScreenPoint(icon.transform.position);
        Engine.Click(at);
        Assert.True(GameObject.Find("houseEditor") && GameObject.Find("grids_data") && h.builderBuilding);
        Assert.False(GameObject.Find("builder_ui") || tile.GetComponent<MeshRenderer>().enabled);
        Engine.Click(at);
        Assert.True(GameObject.Find("builder_ui") && !GameObject.Find("houseEditor") && !h.builderBuilding);
        // Leaving builder mode undoes the entry: the boxes go off, the main camera comes back and
        // the fog end is 800. After entering again, the same click reopens the editor.
        Tap("builderButton");
        Assert.False(h.enable || h.builderCamera.gameObject.activeSelf || icon.GetComponent<BoxCollider>().enabled || tile.GetComponent<BoxCollider>().enabled);
        Assert.True(mainCam.enabled && RenderSettings.fogEndDistance == 800);
        Tap("builderButton");
        Engine.Click(at);
        Assert.True(GameObject.Find("houseEditor") != null);
    }

    [Fact]
    public void J34_DraggedPalmBuildsOnFreeTilesOnly()
    {
        Engine.Reset();
        Play();
        Tap("builderButton");
        // Free tiles are tagged grid_on and taken ones grid_off. The palm item is dragged to a
        // tile's screen point and then springs back to its start.
        var (free, taken, item) = (GameObject.FindGameObjectsWithTag("grid_on"), GameObject.FindGameObjectWithTag("grid_off"), GameObject.Find("palmItem"));
        var start = item.transform.position;
        void Build(GameObject tile) => Engine.Drag(item, Camera.main.WorldToScreenPoint(tile.transform.position));
        // A drop on a free tile builds a palm clone as its child and retags the tile grid_off,
        // turning off its box and renderer. The palm keeps its CapsuleCollider enabled and has no
        // gridRays.
        Build(free[0]);
        var built = free[0].transform.GetChild(0);
        Assert.Equal(("palm(Clone)", "grid_off", start), (built.name, free[0].tag, item.transform.position));
        Assert.True(built.GetComponent<CapsuleCollider>().enabled && built.GetComponent<gridRays>() == null);
        Assert.False(free[0].GetComponent<BoxCollider>().enabled || free[0].GetComponent<MeshRenderer>().enabled);
        int palms = GameObject.FindGameObjectsWithTag("palm").Length;
        // A drop on a taken tile builds nothing, so the palm count and the tile's single child
        // stay as they were.
        Build(taken);
        Assert.Equal((palms, 1), (GameObject.FindGameObjectsWithTag("palm").Length, taken.transform.childCount));
        // After leaving and re-entering builder mode, building still works on the next free tile.
        Tap("builderButton");
        Tap("builderButton");
        Engine.Step();
        Build(free[1]);
        Assert.Equal(("grid_off", 1), (free[1].tag, free[1].transform.childCount));
    }

    [Fact]
    public void J35_FirstStartScattersPalmsSaveAndTheNextStartRebuilds()
    {
        Engine.Reset();
        Play();
        // Palmed tiles are grid_off tiles holding one child. The scene has 16 tiles, so the free
        // ones number 16 minus the palmed ones.
        string[] Palmed() => GameObject.FindGameObjectsWithTag("grid_off").Where(t => t.transform.childCount == 1).Select(t => t.name).ToArray();
        var palmed = Palmed();
        Assert.NotEmpty(palmed);
        Assert.Equal(16 - palmed.Length, GameObject.FindGameObjectsWithTag("grid_on").Length);
        Assert.All(GameObject.FindGameObjectsWithTag("palm"), p => Assert.True(p.GetComponent<CapsuleCollider>().enabled));
        Assert.Equal("world", PlayerPrefs.GetString("world"));
        PickUp();
        // Saving after the pickup stores palm under each palmed tile's name, wood in slot0, 2 in
        // wood and 5 in iloscJetpack.
        Tap("saveButton");
        Assert.Equal(("palm", "wood", 2, 5), (PlayerPrefs.GetString(palmed[0]), PlayerPrefs.GetString("slot0"), PlayerPrefs.GetInt("wood"), PlayerPrefs.GetInt("iloscJetpack")));

        // A second Play without a Reset brings back the same palmed tiles with their renderers
        // off. The inventory then shows the saved wood clone with count 2, and nothing is logged
        // as an error.
        Play();
        Assert.Equal(palmed, Palmed());
        Assert.False(GameObject.Find(palmed[0]).GetComponent<MeshRenderer>().enabled);
        Tap("builderButton");
        Tap("inventoryButton");
        Engine.Step();
        Assert.Equal(("wood(Clone)", "2"), (GameObject.Find("slot0").transform.GetChild(0).name, GameObject.Find("n").GetComponent<Text>().text));
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error: "));
    }

    [Fact]
    public void J36_InventoryDragsStacksAndCrafts()
    {
        Engine.Reset();
        Play();
        PickUp();
        Tap("inventoryButton");
        // The pile gives 2 wood in slot 0 and leaves in slot 1, with a leavesInfo notice. After
        // 1.5 s the notice is gone, along with the pile's children.
        var (slots, craft) = (GameObject.Find("left_side/minerals").transform, GameObject.Find("craft").transform);
        var wood = slots.GetChild(0).GetChild(0).gameObject;
        var count = wood.transform.Find("count/n").GetComponent<Text>();
        Assert.Equal(("2", 2, "leaves(Clone)"), (count.text, PlayerPrefs.GetInt("wood"), slots.GetChild(1).GetChild(0).name));
        Assert.True(GameObject.Find("leavesInfo") != null);
        Engine.Run(1.5f);
        Assert.True(GameObject.Find("leavesInfo") == null && GameObject.Find("pile").transform.childCount == 0);

        // Dragging the wood onto craft moves one unit into a new crafting item and leaves the
        // stack at 1. Dragging that crafted item onto craft again changes nothing.
        Engine.Drag(wood, craft.position, craft);
        var crafted = craft.GetChild(0).GetComponent<dragItem>();
        Assert.True(crafted.craftMode);
        Assert.Equal(("1", 1, slots.GetChild(0)), (count.text, PlayerPrefs.GetInt("wood"), wood.transform.parent));
        Engine.Drag(crafted, craft.position, craft);
        Assert.Equal((1, crafted.transform), (PlayerPrefs.GetInt("wood"), craft.GetChild(0)));
        // The stack moves to the empty slot 2 at (300, 600). Dropping the crafted item there
        // destroys it and returns its unit, so the count is 2 again.
        Engine.Drag(wood, slots.GetChild(2).position, slots.GetChild(2));
        Assert.Equal((slots.GetChild(2), new Vector3(300, 600)), (wood.transform.parent, wood.transform.position));
        Engine.Drag(crafted, slots.GetChild(2).position, slots.GetChild(2));
        Assert.True(crafted == null);
        Assert.Equal(("2", 2), (count.text, PlayerPrefs.GetInt("wood")));
    }

    [Fact]
    public void J37_ParrotFliesToTheShoulderAndBack()
    {
        Engine.Reset();
        Play();
        Tap("builderButton");
        var ara = GameObject.Find("ara");
        // The starting parent is kept to check the return. One click flies the parrot within 1 s
        // to shoulder at (-2, 1, 0); a second click brings it back within 4 s to a zero local
        // position.
        var target = ara.transform.parent;
        Engine.Click(Camera.main.WorldToScreenPoint(ara.transform.position));
        Engine.Run(1);
        Assert.Equal(("shoulder", new Vector3(-2, 1, 0)), (ara.transform.parent.name, ara.transform.localPosition));
        Engine.Click(Camera.main.WorldToScreenPoint(ara.transform.position));
        Engine.Run(4);
        Assert.Equal((target, Vector3.zero), (ara.transform.parent, ara.transform.localPosition));
    }

    [Fact]
    public void J38_BlackEnemyTakesFiveHitsDiesOnTheSixthAndGoes()
    {
        Engine.Reset();
        Play();
        var e = GameObject.Find("blackEnemy");
        var anim = e.GetComponent<Animator>();
        // Animator speed starts between 0.9 and 1.3. Five taps leave the BoxCollider in place, and
        // the sixth removes it and sets die_black_enemy. After 1 s the die particles play and the
        // body is hidden, and 3 s later the object is gone.
        Assert.InRange(anim.speed, 0.9f, 1.3f);
        for (int i = 0; i < 5; i++) Engine.Tap(e);
        Assert.True(e.GetComponent<BoxCollider>() != null);
        Engine.Tap(e);
        Assert.Equal((null, "die_black_enemy"), (e.GetComponent<BoxCollider>(), anim.state));
        Engine.Run(1);
        Assert.True(e.transform.Find("die").GetComponent<ParticleSystem>().isPlaying && !e.transform.Find("body").gameObject.activeSelf);
        Engine.Run(3);
        Assert.True(e == null);
    }

    [Fact]
    public void ConsoleDrivesTapsHoldsDragsAndClicks()
    {
        Engine.Reset();
        Play();
        PickUp();
        // The console reads one command per line and echoes each with a "> " prefix before its
        // output. Lines after quit are not run, so the output ends at the quit echo.
        var output = new StringWriter();
        Engine.Console(new StringReader("tap inventoryButton\npress gunButton\nwait 0.5\nrelease gunButton\n" +
            "drag wood(Clone) 300 600 slot2\nwhere wood(Clone)\nclick 469 531\nshow\nquit\ntap inventoryButton\n"), output);
        var o = output.ToString().Replace(System.Environment.NewLine, "|");
        Assert.StartsWith("> tap inventoryButton|inventory: on|n: 2|> press gunButton|reloading: on|", o);
        Assert.Contains("> where wood(Clone)|wood(Clone): active, position (300, 600, 0), tag wood|> click 469 531|sparkles: on|> show|", o);
        Assert.EndsWith("|> quit|", o);
    }
}
