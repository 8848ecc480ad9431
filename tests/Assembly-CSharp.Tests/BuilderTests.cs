using System.IO;
using System.Linq;
using globalData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Build;

public class BuilderTests
{
    static GameObject Off(GameObject g) { g.SetActive(false); return g; }

    /// <summary>The island as its scene holds it: the player (model with a shoulder, minerals info), the canvas
    /// (inventory with three slots and a craft slot, builder panels), the world with its grid, two cameras, gameCtrl.</summary>
    static builderHUD Island()
    {
        var player = Add<CharacterController>("Player", tag: "Player").gameObject;
        player.AddComponent<Animator>();
        var model = Obj("model", player);
        Obj("hips", model); Obj("legs", model);
        Obj("shoulder", Obj("arm", Obj("spine", model)));
        Obj("weapon", player);
        var info = Obj("mineralsInfo", player);
        foreach (var n in new[] { "woodInfo", "leavesInfo", "seedInfo" }) Off(Obj(n, info));
        var canvas = Obj("Canvas");
        var inventory = Off(Obj("inventory", canvas, "inventory"));
        var minerals = Obj("minerals", Obj("left_side", inventory));
        for (int i = 0; i < 3; i++) Obj("slot" + i, minerals).AddComponent<dropItem>().transform.position = new Vector3(100 + 100 * i, 100);
        var craft = Obj("craft", inventory).AddComponent<dropItem>();
        (craft.craft, craft.transform.position) = (true, new Vector3(600, 100));
        Off(Obj("builder_ui", canvas));
        var panels = Obj("all_builder_UI", canvas);
        Off(Obj("palmEditor", panels));
        var world = Obj("world", tag: "world");
        world.transform.position = new Vector3(0, 10, 40);
        Obj("grid", world);
        var ara = Obj("ara", Obj("ara_target", world));
        Obj("wings", ara); Obj("tail", ara); Off(Obj("sparkles", ara));
        ara.AddComponent<BoxCollider>();
        ara.AddComponent<Animator>();
        ara.AddComponent<ara_Ctrl>();
        Add<Camera>("Main Camera", tag: "MainCamera").transform.position = new Vector3(0, 0, -10);
        var h = Add<AudioSource>("gameCtrl", tag: "gameCtrl").gameObject.AddComponent<builderHUD>();
        h.soundClips = Enumerable.Range(0, 19).Select(i => new AudioClip { name = "clip" + i }).ToArray();
        (h.inventory, h.allBuilderUI) = (inventory.transform, panels);
        h.builderCamera = Off(Add<Camera>("builderCamera", tag: "MainCamera").gameObject).transform;
        return h;
    }

    static dragItem Item(string tag, GameObject slot = null)
    {
        var item = Obj(tag, slot, tag);
        item.AddComponent<CanvasGroup>();
        Add<Text>("n", Off(Obj("count", item)));
        return item.AddComponent<dragItem>();
    }

    static GameObject Tile(string tag, Vector3 at)
    {
        var tile = Obj("tile", GameObject.Find("grid"), tag);
        tile.transform.position = at;
        tile.AddComponent<MeshRenderer>();
        tile.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
        return tile;
    }

    static AudioClip Played(builderHUD h) => h.GetComponent<AudioSource>().lastOneShot;

    [Fact]
    public void J33_BuilderModeWeaponInventoryAndEditor()
    {
        Engine.Reset();
        var h = Island();
        var place = Obj("palmPlace");
        place.transform.position = new Vector3(0, 0, 20);
        Off(Obj("grids_data", place));
        var icon = Obj("palmIcon", place, "allIconsToShowHide");
        var (editor, sprite, box) = (icon.AddComponent<onTouchOpenEditor>(), icon.AddComponent<SpriteRenderer>(), icon.AddComponent<BoxCollider>());
        (editor.uiOfBuilder, editor.enabled, sprite.enabled, box.enabled) = ("palmEditor", false, false, false);
        var tile = Tile("grid_on", new Vector3(0, 0, 50));
        var built = Obj("built", tag: "allObjToShowHide");
        var spot = Add<BoxCollider>("buildSpot");
        (spot.isTrigger, spot.size) = (true, new Vector3(4, 4, 4));
        spot.gameObject.AddComponent<objBuildTrigger>();
        var mainCam = GameObject.Find("Main Camera").GetComponent<Camera>();
        Engine.Run(0.05f);
        Assert.Equal(spot.transform, h.buildTarget);
        h.enableBuilder();
        Engine.Step();
        Assert.True(h.enable && h.builderCamera.gameObject.activeSelf && GameObject.Find("builder_ui") && !mainCam.enabled);
        Assert.True(editor.enabled && sprite.enabled && box.enabled && RenderSettings.fogEndDistance == 1200);
        Engine.Click(new Vector2(640, 360));
        Assert.True(GameObject.Find("palmEditor") && GameObject.Find("grids_data") && h.builderBuilding);
        Assert.False(GameObject.Find("builder_ui") || tile.GetComponent<MeshRenderer>().enabled);
        Engine.Click(new Vector2(640, 360));
        Assert.True(GameObject.Find("builder_ui") && !GameObject.Find("palmEditor") && !h.builderBuilding);
        h.enableBuilder();
        Assert.False(h.enable || h.builderCamera.gameObject.activeSelf || built.activeSelf || box.enabled || tile.GetComponent<BoxCollider>().enabled);
        Assert.True(mainCam.enabled && RenderSettings.fogEndDistance == 800);

        dataGlobal.bronDoWlaczenia = Off(GameObject.Find("weapon"));
        h.enableWeapon();
        Engine.Step();
        Assert.Equal((true, true, "clip5"), (h.weaponsOn, dataGlobal.bronDoWlaczenia.activeSelf, Played(h).name));
        h.enableWeapon();
        Assert.False(h.weaponsOn || dataGlobal.bronDoWlaczenia.activeSelf);
        h.activateInventory();
        Assert.True(h.inventory.gameObject.activeSelf);
        h.activateInventory();
        Assert.False(h.inventory.gameObject.activeSelf);
        h.StartCoroutine(h.audioManager("builded", 0.5f));
        Engine.Run(0.4f);
        Assert.Equal("clip5", Played(h).name);
        Engine.Run(0.2f);
        Assert.Equal("clip7", Played(h).name);
    }

    [Fact]
    public void J36_InventoryDragsStacksAndCrafts()
    {
        Engine.Reset();
        var h = Island();
        h.inventory.gameObject.SetActive(true);
        var slots = h.inventory.Find("left_side/minerals");
        var craft = h.inventory.Find("craft");
        PlayerPrefs.SetInt("wood", 2);
        var wood = Item("wood", slots.GetChild(0).gameObject);
        Engine.RegisterResource("inventory/wood", Item("wood").gameObject);
        Engine.RegisterResource("inventory/leaves", Item("leaves").gameObject);
        var pile = Obj("pile");
        foreach (var tag in new[] { "wood", "leaves" })
        {
            var mineral = Add<MeshRenderer>(tag, pile, tag).gameObject;
            mineral.AddComponent<BoxCollider>().isTrigger = true;
            mineral.AddComponent<rotateObj>();
        }
        Engine.Run(0.05f);
        var count = wood.transform.Find("count/n").GetComponent<Text>();
        Assert.Equal(("3", 1, "leaves(Clone)"), (count.text, PlayerPrefs.GetInt("leaves"), slots.GetChild(1).GetChild(0).name));
        Assert.True(GameObject.Find("leavesInfo") != null);
        Engine.Run(1.5f);
        Assert.True(GameObject.Find("leavesInfo") == null && pile.transform.childCount == 0);

        Engine.Drag(wood, craft.position, craft);
        var crafted = craft.GetChild(0).GetComponent<dragItem>();
        Assert.True(crafted.craftMode);
        Assert.Equal(("2", 2, slots.GetChild(0)), (count.text, PlayerPrefs.GetInt("wood"), wood.transform.parent));
        Engine.Drag(wood, slots.GetChild(2).position, slots.GetChild(2));
        Assert.Equal((slots.GetChild(2), new Vector3(300, 100)), (wood.transform.parent, wood.transform.position));
        Engine.Drag(crafted, slots.GetChild(2).position, slots.GetChild(2));
        Assert.True(crafted == null);
        Assert.Equal(("3", 3), (count.text, PlayerPrefs.GetInt("wood")));
    }

    [Fact]
    public void J34_DraggedPalmBuildsOnFreeTilesOnly()
    {
        Engine.Reset();
        Island();
        var cam = Add<Camera>("topCamera");
        (cam.transform.position, cam.transform.rotation) = (new Vector3(0, 50, 0), Quaternion.Euler(90, 0, 0));
        var palm = Obj("palm", tag: "palm");
        palm.AddComponent<CapsuleCollider>().enabled = false;
        palm.AddComponent<gridRays>().enabled = false;
        var ray = Obj("grid_ray", palm).transform;
        (ray.position, ray.rotation) = (new Vector3(0, 2, 0), Quaternion.Euler(90, 0, 0));
        Engine.RegisterResource("environment/palm", palm);
        var free = Tile("grid_on", new Vector3(10, 0, 0));
        var taken = Tile("grid_off", new Vector3(-10, 0, 0));
        var item = Add<DragHandeler>("palmItem", tag: "palm");
        (item.cameraS, item.transform.position) = (cam, new Vector3(640, 50));
        Engine.Step();

        Engine.Drag(item, cam.WorldToScreenPoint(free.transform.position));
        var built = free.transform.GetChild(0);
        Assert.Equal(("palm(Clone)", "grid_off", new Vector3(640, 50)), (built.name, free.tag, item.transform.position));
        Assert.True(built.GetComponent<CapsuleCollider>().enabled && built.GetComponent<gridRays>() == null);
        Assert.False(free.GetComponent<BoxCollider>().enabled || free.GetComponent<MeshRenderer>().enabled);
        Engine.Drag(item, cam.WorldToScreenPoint(taken.transform.position));
        Assert.Single(GameObject.FindGameObjectsWithTag("palm"), g => g.name == "palm(Clone)");
        Assert.Equal(0, taken.transform.childCount);
    }

    [Fact]
    public void J37_ParrotFliesToTheShoulderAndBack()
    {
        Engine.Reset();
        Island();
        var ara = GameObject.Find("ara");
        var target = ara.transform.parent;
        City.ParrotTransitions(ara.GetComponent<Animator>());
        Engine.Step();
        Engine.Click(Camera.main.WorldToScreenPoint(ara.transform.position));
        Engine.Run(1);
        Assert.Equal(("shoulder", new Vector3(-2, 1, 0)), (ara.transform.parent.name, ara.transform.localPosition));
        Engine.Click(Camera.main.WorldToScreenPoint(ara.transform.position));
        Engine.Run(4);
        Assert.Equal((target, new Vector3(0, 10, 40)), (ara.transform.parent, ara.transform.position));
    }

    [Fact]
    public void ConsoleDrivesTapsHoldsDragsAndClicks()
    {
        Engine.Reset();
        var h = Island();
        var inventoryButton = Add<Button>("inventoryButton");
        inventoryButton.onClick.AddListener(h.activateInventory);
        var gun = Add<strzelanieZkarabinu>("gun");
        (gun.source, gun.gunSounds, gun.ammoCountTxt) = (gun.gameObject.AddComponent<AudioSource>(), new AudioClip[1], Add<Text>("ammo"));
        (gun.ps, gun.ps2) = (Add<ParticleSystem>("muzzle"), Add<ParticleSystem>("smoke"));
        var trigger = Add<EventTrigger>("gunButton");
        foreach (var (id, call) in new (EventTriggerType, System.Action)[] { (EventTriggerType.PointerDown, gun.strzelaj), (EventTriggerType.PointerUp, gun.przestanStrzelac) })
        {
            var entry = new EventTrigger.Entry { eventID = id };
            entry.callback.AddListener(data => call());
            trigger.triggers.Add(entry);
        }
        Item("wood", h.inventory.Find("left_side/minerals/slot0").gameObject);
        var output = new StringWriter();
        Engine.Console(new StringReader("tap inventoryButton\npress gunButton\nwait 0.5\nrelease gunButton\nwait 0.5\n" +
            "drag wood 300 100 slot2\nwhere wood\nclick 640 485\nshow\nquit\ntap inventoryButton\n"), output);
        Assert.Equal("> tap inventoryButton|inventory: on|> press gunButton|ammo: 8 /  ∞|> wait 0.5|ammo: 6 /  ∞|> release gunButton|" +
            "> wait 0.5|> drag wood 300 100 slot2|> where wood|wood: active, position (300, 100, 0), tag wood|> click 640 485|sparkles: on|" +
            "> show|ammo: 6 /  ∞|Null|> quit|",
            output.ToString().Replace(System.Environment.NewLine, "|"));
    }
}
