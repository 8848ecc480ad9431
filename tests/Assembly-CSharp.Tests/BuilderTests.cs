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
        var player = Add<Animator>("Player", tag: "Player").gameObject;
        var model = Obj("model", player);
        Obj("hips", model); Obj("legs", model);
        Obj("shoulder", Obj("arm", Obj("spine", model)));
        Obj("weapon", player);
        foreach (var n in new[] { "woodInfo", "leavesInfo", "seedInfo" }) Off(Obj(n, Obj("mineralsInfo", player)));
        var canvas = Obj("Canvas");
        var inventory = Off(Obj("inventory", canvas, "inventory"));
        var minerals = Obj("minerals", Obj("left_side", inventory));
        for (int i = 0; i < 3; i++) Obj("slot" + i, minerals).AddComponent<dropItem>().transform.position = new Vector3(100 + 100 * i, 100);
        var craft = Obj("craft", inventory).AddComponent<dropItem>();
        (craft.craft, craft.transform.position) = (true, new Vector3(600, 100));
        Off(Obj("builder_ui", canvas));
        var panels = Obj("all_builder_UI", canvas);
        Off(Obj("palmEditor", panels));
        Obj("ara_target", Obj("grid", Obj("world", tag: "world")).transform.parent.gameObject);
        Add<Camera>("Main Camera", tag: "MainCamera");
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
        Off(Obj("grids_data", place));
        var icon = Obj("palmIcon", place, "allIconsToShowHide");
        icon.AddComponent<onTouchOpenEditor>().uiOfBuilder = "palmEditor";
        icon.AddComponent<SpriteRenderer>();
        icon.AddComponent<BoxCollider>();
        icon.GetComponent<onTouchOpenEditor>().enabled = icon.GetComponent<SpriteRenderer>().enabled = icon.GetComponent<BoxCollider>().enabled = false;
        var tile = Tile("grid_on", new Vector3(0, 0, 50));
        var built = Obj("built", tag: "allObjToShowHide");
        Engine.Step();
        h.enableBuilder();
        Engine.Step();
        Assert.True(h.enable && h.builderCamera.gameObject.activeSelf && GameObject.Find("builder_ui") != null);
        Assert.False(GameObject.Find("Main Camera").GetComponent<Camera>().enabled);
        Assert.Equal(1200f, RenderSettings.fogEndDistance);
        Assert.True(icon.GetComponent<onTouchOpenEditor>().enabled && icon.GetComponent<SpriteRenderer>().enabled && icon.GetComponent<BoxCollider>().enabled);

        h.enableBuilder();
        Assert.False(h.enable || h.builderCamera.gameObject.activeSelf || built.activeSelf || icon.GetComponent<BoxCollider>().enabled);
        Assert.False(tile.GetComponent<MeshRenderer>().enabled || tile.GetComponent<BoxCollider>().enabled);
        Assert.Equal((true, 800f), (GameObject.Find("Main Camera").GetComponent<Camera>().enabled, RenderSettings.fogEndDistance));

        dataGlobal.bronDoWlaczenia = Off(GameObject.Find("weapon"));
        h.enableWeapon();
        Engine.Step();
        Assert.True(h.weaponsOn && dataGlobal.bronDoWlaczenia.activeSelf);
        Assert.Equal("clip5", Played(h).name);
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
        PlayerPrefs.SetInt("wood", 3);
        var wood = Item("wood", slots.GetChild(0).gameObject);
        Engine.RegisterResource("inventory/wood", Item("wood").gameObject);
        Engine.Step();
        var count = wood.transform.Find("count/n").GetComponent<Text>();
        Assert.Equal("3", count.text);

        Engine.Drag(wood, craft.position, craft);
        var crafted = craft.GetChild(0).GetComponent<dragItem>();
        Assert.True(crafted.craftMode);
        Assert.Equal(("2", 2, slots.GetChild(0)), (count.text, PlayerPrefs.GetInt("wood"), wood.transform.parent));
        Engine.Drag(wood, slots.GetChild(1).position, slots.GetChild(1));
        Assert.Equal((slots.GetChild(1), new Vector3(200, 100)), (wood.transform.parent, wood.transform.position));
        Engine.Drag(crafted, slots.GetChild(1).position, slots.GetChild(1));
        Assert.True(crafted == null);
        Assert.Equal(("3", 3), (count.text, PlayerPrefs.GetInt("wood")));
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
            "drag wood 300 100 slot2\nwhere wood\nshow\nquit\ntap inventoryButton\n"), output);
        Assert.Equal("> tap inventoryButton|inventory: on|> press gunButton|ammo: 8 /  ∞|> wait 0.5|ammo: 6 /  ∞|> release gunButton|" +
            "> wait 0.5|> drag wood 300 100 slot2|> where wood|wood: active, position (300, 100, 0), tag wood|> show|ammo: 6 /  ∞|Null|> quit|",
            output.ToString().Replace(System.Environment.NewLine, "|"));
    }
}
