/*
 * Checks the city gameplay pieces one at a time on hand-built scenes: walking and jumping, target
 * picking, the hook, rockets and grenades, guns, mechs, drones, the helper robot, the factory, the
 * camera and traffic. A few tests finish on the loaded city scene. Player builds the character
 * these tests and AmmoAndItemsTests use, while Mech, Shell, Spots and Ground build what fights,
 * flies or stands around it. Shared state is static: dataGlobal holds the target point cel, the
 * hook and attack flags, the lists of cars, factory pieces and attackers, and the spawn counts,
 * and PlayerPrefs holds score, HP and ammo. For that reason Player and Spots set the statics they
 * rely on, and NoErrors fails on any logged line starting with "Error: ".
 */
using System.Collections.Generic;
using System.Linq;
using globalData;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Build;

public class CityTests
{
    /// <summary>The city player as the scene wires it: at the origin facing +z, the main camera behind it.</summary>
    internal static mainCharacterCtrl Player()
    {
        // Statics left by earlier tests are set again here: the target point, the hook and fire
        // flags, and a fresh factory list.
        dataGlobal.cel = Vector3.zero;
        dataGlobal.uruchomHak = dataGlobal.mozeStrzelac = false;
        dataGlobal.fabryki = new List<GameObject>();
        // The main camera stands at (0, 4, -8) behind the player, and screen-point checks such as
        // the crosshair's are taken through it.
        Add<Camera>("camera", tag: "MainCamera").transform.position = new Vector3(0, 4, -8);
        // These tagged objects are looked up by the character's code; in J24 the streets and
        // people objects parent the spawn points.
        Obj("gameCtrl", tag: "gameCtrl");
        Obj("streets", tag: "p_ulica");
        Obj("people", tag: "p_cywile");
        var p = Obj("Player", tag: "Player");
        // Centring the controller one unit up makes its default two-unit capsule rest on y = 0
        // instead of sinking half below it.
        p.AddComponent<CharacterController>().center = Vector3.up;
        p.AddComponent<AudioSource>();
        var model = Obj("model", p);
        Obj("legs", model); Obj("arms", model);
        Obj("chest", model).transform.localPosition = Vector3.up;
        var m = p.AddComponent<mainCharacterCtrl>();
        // The Animator gets its transitions from City.PlayerTransitions and is then assigned to
        // _animator.
        City.PlayerTransitions(m._animator = p.AddComponent<Animator>());
        m._speedMovement = 10;
        m.auto_target = Obj("auto_target", p).transform;
        m.score = Add<Text>("score"); m.exp = Add<Text>("exp"); m.level = Add<Text>("level"); m.hpGracza = Add<Text>("hp");
        m.hpGraczaImg = Add<Image>("hpBar");
        m.iloscHak = Add<Text>("hooks");
        m.invetory = Enumerable.Range(0, 5).Select(i => Add<Text>("slot" + i)).ToArray();
        m.lockedPowerUps = new GameObject[4];
        m.lockedWeapons = new GameObject[5];
        m.bronie = new[] { Obj("arm0"), Obj("arm1") };
        m.celownik = Obj("crosshair").transform;
        m.hakEffect = Add<ParticleSystem>("hookEffect", p);
        m.hakLineRender = Add<LineRenderer>("hookLine", p);
        // The weapon controller gets six weapons under the player, each 1.5 up and 1 ahead with
        // muzzle and flash particle children, and six empty sound slots.
        var szk = m.szk = Add<strzelanieZkarabinu>("weapons");
        szk.mainChar = p.transform;
        szk.source = szk.gameObject.AddComponent<AudioSource>();
        szk.ammoCountTxt = Add<Text>("ammo");
        szk.reloadingObj = Add<Animator>("reloading").gameObject;
        szk.gunSounds = new AudioClip[6];
        szk.weapons = Enumerable.Range(0, 6).Select(i =>
        {
            var w = Obj("weapon" + i, p);
            w.transform.localPosition = new Vector3(0, 1.5f, 1);
            Add<ParticleSystem>("muzzle", w);
            Add<ParticleSystem>("flash", w);
            return w;
        }).ToArray();
        return m;
    }

    /// <summary>A mech: a trigger that senses the player, a body box, a model with its skin at
    /// model/rig/2, and a gun whose particles carry the hit handler.</summary>
    static mechCtrl Mech(Vector3 at, float sense = 10)
    {
        var g = Obj("mech", tag: "mech");
        g.transform.position = at;
        var rig = Obj("rig", Obj("model", g));
        Obj("a", rig); Obj("b", rig); Add<SkinnedMeshRenderer>("skin", rig);
        // The trigger's radius is the sense distance: 10 by default, and 30 in J25.
        var trigger = g.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = sense;
        var m = g.AddComponent<mechCtrl>();
        m.bc = g.AddComponent<BoxCollider>();
        // The body box is 6 tall and centred 3 up, so it spans from the ground to y = 6.
        m.bc.center = new Vector3(0, 3, 0);
        m.bc.size = new Vector3(2, 6, 2);
        m.anim = g.AddComponent<Animator>();
        m.aSource = g.AddComponent<AudioSource>();
        m.aClips = new AudioClip[3];
        m.wrakRobota = Engine.MarkAsset(Obj("wreck"));
        m.naboje = new[] { Engine.MarkAsset(Obj("ammo")) };
        // The firing point is 3 up and 1.5 ahead. It carries two ParticleSystems and a
        // strzelanieZkarabinu sharing the mech's AudioSource, so these particles can hit the
        // player or the robot.
        m.pktWystrzalu = Obj("muzzle", g).transform;
        m.pktWystrzalu.localPosition = new Vector3(0, 3, 1.5f);
        m.ps = Add<ParticleSystem>("fire", m.pktWystrzalu.gameObject);
        m.ps2 = m.ps.gameObject.AddComponent<ParticleSystem>();
        m.ps.gameObject.AddComponent<strzelanieZkarabinu>().source = m.aSource;
        return m;
    }

    /// <summary>A rocket or grenade prefab: body, box, mesh and doCelu.</summary>
    static GameObject Shell(string name, string tag)
    {
        // The caller picks the name and tag (rakieta or grenade). The shell gets a 0.3-unit box,
        // and its doCelu gets a blast object as wrakGameObj.
        var g = Obj(name, tag: tag);
        g.AddComponent<Rigidbody>();
        g.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
        g.AddComponent<MeshRenderer>();
        g.AddComponent<doCelu>().wrakGameObj = Engine.MarkAsset(Obj("blast"));
        return Engine.MarkAsset(g);
    }

    /// <summary>Mech spots with one free place, the count at 17 (as tworcaMechow keeps it).</summary>
    static tworcaMechow Spots()
    {
        var t = Add<tworcaMechow>("mechSpots");
        t.mech = Engine.MarkAsset(Obj("newMech"));
        // The single spot sits at (50, 0, 50) and the spawner is registered as dataGlobal.tmechow.
        // J14 checks that a kill leaves a child under this spot.
        Obj("spot", t.gameObject).transform.position = new Vector3(50, 0, 50);
        dataGlobal.tmechow = t;
        dataGlobal.liczbaMechow = 17;
        return t;
    }

    static BoxCollider Ground()
    {
        // Centred half a unit down and one unit thick, the box's top face is exactly y = 0.
        var g = Add<BoxCollider>("ground");
        g.center = Vector3.down / 2;
        g.size = new Vector3(1000, 1, 1000);
        return g;
    }

    /// <summary>
    /// Joining the error lines makes a failure print them, and an empty join means there were none.
    /// </summary>
    static void NoErrors() => Assert.Equal("", string.Join("\n", Engine.Log.Where(l => l.StartsWith("Error: "))));

    [Fact]
    public void J10_JoystickWalksAndTurnsThePlayer()
    {
        Engine.Reset();
        var m = Player();
        var p = m.transform;
        Engine.Step();
        // Forward stick for 1 s at speed 10 gives z = 10, and back for 1 s gives z = 5, so reverse
        // walks at half speed. Stick (1, 0.2) only turns, 10 degrees in 1 s, without moving.
        Engine.Stick(0, 1);
        Engine.Run(1);
        Assert.Equal(10f, p.position.z, 3);
        Assert.True(m._animator.GetBool("biegnie"));
        Engine.Stick(0, -1);
        Engine.Run(1);
        Assert.Equal(5f, p.position.z, 3);
        Engine.Stick(1, 0.2f);
        Engine.Run(1);
        Assert.Equal(5f, p.position.z, 3);
        Assert.Equal(10f, p.eulerAngles.y, 2);
        Engine.Stick(0, 0);
        Engine.Step();
        Assert.False(m._animator.GetBool("biegnie"));

        // Once koniecGry is set the stick no longer moves the player. The crosshair goes to cel's
        // screen point: (0, 4, 40) seen from the camera at (0, 4, -8) is straight ahead at depth
        // 48.
        dataGlobal.cel = new Vector3(0, 4, 40);
        dataGlobal.koniecGry = true;
        Engine.Stick(0, 1);
        Engine.Run(0.5f);
        Assert.Equal(5f, p.position.z, 3);
        Assert.Equal(new Vector3(640, 360, 48), m.celownik.position);
        NoErrors();
    }

    [Fact]
    public void J11_JumpLiftsOnceAtATimeAndLandsOnTheGround()
    {
        Engine.Reset();
        var m = Player();
        // The ground is 100 by 100 with its top at y = 0.
        var ground = Add<BoxCollider>("ground");
        ground.center = Vector3.down / 2;
        ground.size = new Vector3(100, 1, 100);
        var j = Add<jetpackCtrl>("jetpack");
        j.chC = m.GetComponent<CharacterController>();
        j.postac = m.transform;
        j.cam = Camera.main;
        Engine.Step();
        // A second call during the jump adds nothing. After 0.15 s the height is between 2.5 and
        // 4.5, and 0.1 s later it is falling. After another 1 s it rests at 0 with addJump
        // cleared.
        m.addJumpFunc();
        m.addJumpFunc();
        Engine.Run(0.15f);
        float top = m.transform.position.y;
        Assert.InRange(top, 2.5f, 4.5f);
        Engine.Run(0.1f);
        Assert.True(m.transform.position.y < top);
        Engine.Run(1);
        Assert.Equal(0f, m.transform.position.y, 4);
        Assert.False(m.addJump);
        NoErrors();
    }

    [Fact]
    public void J12_CrosshairTakesVisibleCarOrPieceThenMechInRangeElsePlayerAndAntennasHigh()
    {
        Engine.Reset();
        var m = Player();
        var car = Obj("car", tag: "auto");
        car.transform.position = new Vector3(0, 0, 30);
        // The car stands 30 ahead with a mesh child.
        Add<MeshRenderer>("body", car);
        var aim = Add<celownik>("aim");
        aim.mainChar = m.transform;
        aim.auto_target = m.auto_target;
        aim.wszystkieAnteny = Obj("antennas").transform;
        // The lamp node is at (0, 45, 100), under a mast under wszystkieAnteny.
        var node = Obj("node", Obj("mast", aim.wszystkieAnteny.gameObject));
        node.transform.position = new Vector3(0, 45, 100);
        Add<MeshRenderer>("lamp", node);
        Engine.Step();
        // The car becomes the target only once it is in dataGlobal.auta. The next step sets cel to
        // its position and moves aim to its screen point.
        dataGlobal.auta.Add(car);
        Engine.Step();
        Assert.Equal(car.transform.position, dataGlobal.cel);
        Assert.Equal(Camera.main.WorldToScreenPoint(car.transform.position), aim.transform.position);
        var piece = Add<MeshRenderer>("piece", tag: "factory").gameObject;
        Obj("beam", piece);
        piece.transform.position = new Vector3(5, 0, 20);
        // A factory piece added to dataGlobal.fabryki takes over from the car within 0.05 s.
        dataGlobal.fabryki.Add(piece);
        Engine.Run(0.05f);
        Assert.Equal(piece.transform.position, dataGlobal.cel);

        // With the car and piece moved behind the player, a mech 50 ahead becomes the target at 4
        // above its base, (10, 4, 50). Moved to z = 150, it no longer counts, and cel falls back
        // to the player's own position.
        car.transform.position = piece.transform.position = new Vector3(0, 0, -20);
        var mech = Mech(new Vector3(10, 0, 50));
        Engine.Run(0.1f);
        Assert.Equal(new Vector3(10, 4, 50), dataGlobal.cel);
        mech.transform.position = new Vector3(10, 0, 150);
        Engine.Run(0.1f);
        Assert.Equal(m.transform.position, dataGlobal.cel);
        // Lifted to y = 50, the player targets the antenna node.
        m.transform.position = Vector3.up * 50;
        Engine.Run(0.05f);
        Assert.Equal(node.transform.position, dataGlobal.cel);
        NoErrors();

        // The city: an awake mech beside the unbroken factory, then an antenna from the jetpack.
        Engine.Reset();
        var pg = StartTests.LoadCity();
        pg.playGameOn();
        Engine.Step();
        // At lvl 5, a mech placed near the player becomes the target at 4 up within 1 s. The
        // jetpack is then started through iBoton and jetpackCommand and held for 4.5 s, which
        // moves the target to the antenna at (0, 50, 120).
        PlayerPrefs.SetInt("lvl", 5);
        pg.mCh.transform.position = new Vector3(-40, 0, 19);
        Object.Instantiate(pg.tm.mech, new Vector3(-28, 0, 38), Quaternion.identity);
        Engine.Run(1);
        Assert.Equal(new Vector3(-28, 4, 38), dataGlobal.cel);
        pg.mCh.transform.position = Vector3.zero;
        Engine.Tap(pg.iBoton);
        Engine.Tap(GameObject.Find("jetpackCommand"));
        Engine.Press(GameObject.Find("jetpackButton"));
        Engine.Run(4.5f);
        Assert.Equal(new Vector3(0, 50, 120), dataGlobal.cel);
        NoErrors();
    }

    [Fact]
    public void J22_HookPullsThePlayerToTheTouchedPointAndLetsGo()
    {
        Engine.Reset();
        var m = Player();
        var wall = Add<BoxCollider>("wall");
        // The wall is 20 by 20 and one unit thick, so a press at screen centre hooks its near
        // face, half a unit in front of its centre.
        wall.size = new Vector3(20, 20, 1);
        var hook = Add<hakCtrl>("hookPanel");
        hook.touchAnim = Obj("touchHint");
        Engine.Step();
        // Two passes, at z = 40 and 80, each spend one hook, so the label goes x2 then x1. While
        // the hook pulls, the field of view is 100. After 3 s the hook has let go, the player is 9
        // to 10 units from the point, and the view is back at 60.
        for (int z = 40; z < 90; z += 40)
        {
            wall.transform.position = new Vector3(0, 4, z);
            hook.OnPointerDown(new PointerEventData { pressPosition = new Vector2(640, 360) });
            Assert.Equal(new Vector3(0, 4, z - .5f), dataGlobal.hakPosition);
            Assert.False(hook.gameObject.activeSelf || hook.touchAnim.activeSelf);
            Engine.Run(.5f);
            Assert.Equal(("x" + (3 - z / 40), 100f), (m.iloscHak.text, Camera.main.fieldOfView));
            Engine.Run(3);
            Assert.False(dataGlobal.uruchomHak);
            Assert.InRange(Vector3.Distance(m.transform.position, dataGlobal.hakPosition), 9f, 10f);
            Assert.Equal(3 - z / 40, PlayerPrefs.GetInt("iloscHak"));
            Assert.Equal(60f, Camera.main.fieldOfView);
        }
        // A press high on the screen starts no hook.
        hook.OnPointerDown(new PointerEventData { pressPosition = new Vector2(640, 700) });
        Assert.False(dataGlobal.uruchomHak);
        NoErrors();
    }

    [Fact]
    public void J14_RocketsKillAMechAndWreckACarAndAGrenadeHitsAtMostThreeMechs()
    {
        Engine.Reset();
        var m = Player();
        var mech = Mech(new Vector3(0, 0, 30));
        var car = Obj("car", tag: "auto");
        car.transform.position = new Vector3(-20, 1, 30);
        car.AddComponent<BoxCollider>().size = new Vector3(2, 2, 4);
        Add<MeshRenderer>("body", car);
        var wreck = Obj("carWreck", car);
        wreck.SetActive(false);
        // Fire instantiates the shell at (0, 1.5, 1), where it flies to whatever cel holds.
        var rocket = Shell("rocket", "rakieta");
        Engine.Run(1.1f);
        var spots = Spots();
        dataGlobal.auta.Add(car);
        // The car count starts at 1 so that wrecking the car can take it to 0.
        dataGlobal.liczbaAut = 1;
        void Fire(GameObject shell, Vector3 at, float wait)
        {
            dataGlobal.cel = at;
            Object.Instantiate(shell, new Vector3(0, 1.5f, 1), Quaternion.identity);
            Engine.Run(wait);
        }
        // Two rockets leave the mech at 3 health in the bazooka_dostal state.
        Fire(rocket, new Vector3(0, 4, 30), 0.3f);
        Fire(rocket, new Vector3(0, 4, 30), 0.3f);
        Assert.Equal((3, "bazooka_dostal"), (mech.mojeZdrowie, mech.anim.state));
        // The third rocket kills the mech. The score is 1 in both the text and aktualnyWynik, an
        // Exp label appears, bc is off and a new mech goes under the spot. After 2 s the mech is
        // gone and an ammo clone has dropped.
        Fire(rocket, new Vector3(0, 4, 30), 0.3f);
        Assert.Equal(("1", 1), (m.score.text, PlayerPrefs.GetInt("aktualnyWynik")));
        Assert.StartsWith("Exp ", m.exp.text);
        Assert.False(mech.bc.enabled);
        Assert.Equal(1, spots.transform.GetChild(0).childCount);
        Engine.Run(2);
        Assert.True(mech == null);
        Assert.NotNull(GameObject.Find("ammo(Clone)"));
        // A rocket at the car destroys it, leaves its wreck child active and unparented, and takes
        // liczbaAut to 0.
        Fire(rocket, car.transform.position, 0.3f);
        Assert.True(car == null && wreck.activeSelf && wreck.transform.parent == null);
        Assert.Equal(0, dataGlobal.liczbaAut);

        Ground();
        // Four mechs stand 10, 10, 15 and 15 units from the blast point (0, 0, 40), each with bc
        // off.
        var mechs = new[] { new Vector3(10, 0, 40), new Vector3(-10, 0, 40), new Vector3(0, 0, 55), new Vector3(0, 0, 25) }
            .Select(at => Mech(at)).ToList();
        mechs.ForEach(x => x.bc.enabled = false);
        Engine.Run(1.1f);
        // After 3.2 s three mechs read 53 and one reads 103, so the grenade hurt at most three of
        // them.
        Fire(Shell("grenade", "grenade"), new Vector3(0, 0, 40), 3.2f);
        Assert.Equal(3, mechs.Count(x => x.mojeZdrowie == 53));
        Assert.Equal(1, mechs.Count(x => x.mojeZdrowie == 103));

        // A mech killed by a grenade is not killed again by a rocket that reaches it before it goes.
        mechs.ForEach(x => Object.Destroy(x.gameObject));
        mech = Mech(new Vector3(0, 0, 40));
        // Two more spot children are added under the spawner.
        Obj("b", spots.gameObject); Obj("c", spots.gameObject);
        Engine.Run(1.1f);
        // Two rockets and then the grenade score the kill once, for 2. A rocket after that leaves
        // the score at 2.
        Fire(rocket, new Vector3(0, 4, 40), 0.3f);
        Fire(rocket, new Vector3(0, 4, 40), 0.3f);
        Fire(Shell("grenade", "grenade"), new Vector3(0, 0, 40), 3.2f);
        Assert.Equal("2", m.score.text);
        Fire(rocket, new Vector3(0, 4, 40), 0.3f);
        Assert.Equal("2", m.score.text);
        NoErrors();
    }

    [Fact]
    public void J15_GunsShootReloadAndTheirParticlesHitAMech()
    {
        Engine.Reset();
        var m = Player();
        var szk = m.szk;
        szk.rakieta = Shell("rocket", "rakieta");
        // Weapon 1's first child, its muzzle, gets a strzelanieZkarabinu with bron 1, so its
        // particles count as that weapon's hits.
        var uziHits = szk.weapons[1].transform.GetChild(0).gameObject.AddComponent<strzelanieZkarabinu>();
        uziHits.source = szk.source;
        uziHits.bron = 1;
        var mech = Mech(new Vector3(0, 0, 30));
        Engine.Run(1.1f);
        Spots();
        dataGlobal.cel = new Vector3(0, 4, 30);
        // The label is the rounds in the weapon, then the reserve; the reload below shows this by
        // moving 5 from the second number to the first.
        Assert.Equal("1 / 50", szk.ammoCountTxt.text);
        // Weapon 0 shows 9 with an unlimited reserve, and firing for 0.5 s spends 3.
        szk.setWeapon(0);
        Assert.True(szk.weapons[0].activeSelf && !szk.weapons[3].activeSelf);
        Assert.Equal("9 /  ∞", szk.ammoCountTxt.text);
        szk.strzelaj();
        Engine.Run(0.5f);
        szk.przestanStrzelac();
        Assert.Equal("6 /  ∞", szk.ammoCountTxt.text);

        // Weapon 1 firing for 0.45 s leaves 27 with 96 in reserve, and the mech's health ends
        // between 33 and 93. A reload over 1.5 s moves 5 rounds: 27 + 5 = 32 and 96 - 5 = 91.
        szk.setWeapon(1);
        szk.strzelaj();
        Engine.Run(0.45f);
        szk.przestanStrzelac();
        Assert.Equal("27 / 96", szk.ammoCountTxt.text);
        Assert.InRange(mech.mojeZdrowie, 33, 93);
        szk.reloadFunc();
        Engine.Run(1.5f);
        Assert.Equal("32 / 91", szk.ammoCountTxt.text);
        // With the mech's health at 0, one more burst kills it: it is untagged and the score is 1.
        mech.mojeZdrowie = 0;
        szk.strzelaj();
        Engine.Run(0.1f);
        szk.przestanStrzelac();
        Assert.Equal(("Untagged", "1"), (mech.tag, m.score.text));

        // Weapon 3 fires a rocket clone and empties to 0 / 50. 1.5 s later one round has come from
        // the reserve, giving 1 / 49.
        szk.setWeapon(3);
        szk.strzelaj();
        Assert.NotNull(GameObject.Find("rocket(Clone)"));
        Assert.Equal("0 / 50", szk.ammoCountTxt.text);
        Engine.Run(1.5f);
        Assert.Equal("1 / 49", szk.ammoCountTxt.text);
        NoErrors();
    }

    [Fact]
    public void J25_MechWakesTurnsFiresAtThePlayerSleepsAndDrops()
    {
        Engine.Reset();
        PlayerPrefs.SetInt("exp", 0);
        PlayerPrefs.SetInt("lvl", 3);
        var m = Player();
        // The mech senses 30 units and stands 20 ahead, put to sleep with bc, Animator and model
        // off.
        var mech = Mech(new Vector3(0, 0, 20), 30);
        mech.bc.enabled = mech.anim.enabled = false;
        mech.transform.GetChild(0).gameObject.SetActive(false);
        var spots = Add<tworcaMechow>("spots");
        // There are twenty spot children. rozpocznijTworzenieMechow puts a mech under 17 of them
        // and wakes the sleeping mech.
        for (int i = 0; i < 20; i++) Obj("spot" + i, spots.gameObject);
        spots.mech = Engine.MarkAsset(Obj("newMech"));
        Engine.Run(0.05f);
        spots.rozpocznijTworzenieMechow();
        Assert.Equal(17, spots.transform.Cast<Transform>().Count(t => t.childCount == 1));
        Assert.True(mech.bc.enabled && mech.anim.enabled && mech.transform.GetChild(0).gameObject.activeSelf);
        // After 6 s awake the mech has health 109, faces -z toward the player and is listed in
        // atakujaceMniePostacie. The player's HP is between 1 and 99 and shown as HP n/100.
        Engine.Run(6);
        Assert.Equal(109, mech.mojeZdrowie);
        Assert.True(mech.transform.forward.z < -0.99f);
        Assert.Contains(mech.gameObject, dataGlobal.atakujaceMniePostacie);
        Assert.InRange(PlayerPrefs.GetInt("hpGracza"), 1, 99);
        Assert.Equal("HP " + PlayerPrefs.GetInt("hpGracza") + "/100", m.hpGracza.text);

        // With the player moved 100 behind, one frame later the mech sleeps again and atakowanie
        // is clear.
        m.transform.position = new Vector3(0, 0, -100);
        Engine.Run(0.05f);
        Assert.False(mech.bc.enabled || mech.anim.enabled || dataGlobal.atakowanie);
        // Ridden in, left there and then moved off, the bike leaves the mech polling.
        var bike = Obj("bike", tag: "vehicle_two_wheels");
        bike.AddComponent<Rigidbody>().isKinematic = true;
        bike.AddComponent<BoxCollider>();
        for (int i = 0; i < 5; i++) Obj("part", bike);
        // naMaszynie with the bike present wakes the mech; then the flag is cleared and the bike
        // moved 100 behind.
        dataGlobal.naMaszynie = true;
        Engine.Run(0.05f);
        Assert.True(mech.bc.enabled);
        dataGlobal.naMaszynie = false;
        bike.transform.position = Vector3.back * 100;
        Engine.Run(0.1f);
        // The drops are the first naboje entry plus four uziAmmo entries, and after zniszcz only
        // the first one's clone appears.
        mech.naboje = new[] { mech.naboje[0] }.Concat(Enumerable.Repeat(Engine.MarkAsset(Obj("uziAmmo")), 4)).ToArray();
        mech.zniszcz();
        Engine.Step();
        Assert.True(mech == null && GameObject.Find("ammo(Clone)") != null && GameObject.Find("uziAmmo(Clone)") == null);
        NoErrors();

        // The city's mech, put to sleep mid-burst, stops firing.
        Engine.Reset();
        var pg = StartTests.LoadCity();
        pg.playGameOn();
        Engine.Step();
        // A city mech 15 ahead, turned to face the player, is firing within 1.1 s. One step after
        // the player leaves, both particle systems have stopped.
        mech = Object.Instantiate(pg.tm.mech, new Vector3(0, 0, 15), Quaternion.Euler(0, 180, 0)).GetComponent<mechCtrl>();
        Engine.Run(1.1f);
        Assert.True(mech.ps.isPlaying);
        pg.mCh.transform.position = Vector3.back * 100;
        Engine.Step();
        Assert.False(mech.ps.isPlaying || mech.ps2.isPlaying);
    }

    [Fact]
    public void J26_DronesAreTargetsTurnToThePlayerAndSmokeWhereTheyAim()
    {
        Engine.Reset();
        Player();
        Ground();
        var drones = Add<tworcaDronow>("drones");
        // The drone is a child of the drone spawner, 30 ahead and 10 up, pitched 90 degrees.
        var d = Add<dronCtrl>("drone", drones.gameObject);
        d.transform.position = new Vector3(0, 10, 30);
        d.transform.rotation = Quaternion.Euler(90, 0, 0);
        d.dym = Engine.MarkAsset(Obj("smoke"));
        Engine.Step();
        // The drone joins dataGlobal.auta, the list the targeting in J12 reads.
        Assert.Contains(d.gameObject, dataGlobal.auta);
        // 200 units higher it lays no smoke in 1.1 s. Back at 10 up it smokes a ground point
        // between the player and itself (y = 0, 0 < z < 30).
        d.transform.position += Vector3.up * 200;
        Engine.Run(1.1f);
        Assert.True(GameObject.Find("smoke(Clone)") == null);
        d.transform.position -= Vector3.up * 200;
        Engine.Run(1.1f);
        var smoke = GameObject.Find("smoke(Clone)").transform.position;
        Assert.True(smoke.y == 0 && smoke.z > 0 && smoke.z < 30);
        // After 10 s it faces the point one unit above the player's origin.
        Engine.Run(10);
        Assert.True(Vector3.Dot(d.transform.forward, (Vector3.up - d.transform.position).normalized) > 0.99f);
        NoErrors();
    }

    [Fact]
    public void J27_HelperRobotFollowsAttacksAndDiesWhenHit()
    {
        Engine.Reset();
        var m = Player();
        Ground();
        // The helper robot starts 30 behind the player, with a NavMeshAgent at speed 10 and a gun
        // point 2 up carrying its particles.
        var r = Obj("robot", tag: "robotGracza");
        r.transform.position = new Vector3(0, 0, -30);
        var box = r.AddComponent<BoxCollider>();
        box.center = Vector3.up;
        box.size = new Vector3(1, 2, 1);
        var bot = r.AddComponent<mojRobot>();
        bot.nma = r.AddComponent<NavMeshAgent>();
        bot.nma.speed = 10;
        bot.mojAnim = r.AddComponent<Animator>();
        bot.pktWystrzalu = Obj("gun", r).transform;
        bot.pktWystrzalu.localPosition = Vector3.up * 2;
        var gun = bot.pktWystrzalu.gameObject.AddComponent<ParticleSystem>();
        bot.ps2 = Add<ParticleSystem>("flash", r);
        var ctrl = r.AddComponent<mojRobotCtrl>();
        ctrl.audioS = r.AddComponent<AudioSource>();
        // Within 1 s it is running, and within 4 s it is 4 to 15 units from the player.
        Engine.Run(1);
        Assert.True(bot.mojAnim.GetBool("biegnie"));
        Engine.Run(3);
        Assert.InRange(Vector3.Distance(r.transform.position, m.transform.position), 4, 15);

        // A foe in the attackers list, with atakowanie set, draws the robot to 29 to 30 units from
        // it, firing.
        var foe = Obj("foe", tag: "mech");
        foe.transform.position = new Vector3(0, 0, 60);
        foe.AddComponent<BoxCollider>().size = new Vector3(2, 12, 2);
        dataGlobal.atakujaceMniePostacie.Add(foe);
        dataGlobal.atakowanie = true;
        Engine.Run(6);
        Assert.InRange(Vector3.Distance(r.transform.position, foe.transform.position), 29, 30);
        Assert.True(gun.isPlaying);
        // A new attack draws the second attacker, which dies; the robot turns to the one left.
        dataGlobal.atakowanie = false;
        Engine.Step();
        // foe2 is placed 20 units to the robot's right, and the fixed seed makes the random pick
        // repeatable. After 4 s the gun points along +x at foe2; once foe2 is destroyed the gun
        // turns to +z toward foe.
        var foe2 = Object.Instantiate(foe, r.transform.position + Vector3.right * 20, Quaternion.identity);
        dataGlobal.atakujaceMniePostacie = new List<GameObject> { foe, foe2 };
        Random.InitState(0);
        dataGlobal.atakowanie = true;
        Engine.Run(4);
        Assert.True(bot.pktWystrzalu.forward.x > 0.9f);
        Object.Destroy(foe2);
        Engine.Run(6);
        Assert.True(bot.pktWystrzalu.forward.z > 0.9f);
        Object.Destroy(foe);
        Engine.Run(6);

        // A crate dropped from 5 up onto the robot makes its audio play.
        var crate = Obj("crate");
        crate.transform.position = r.transform.position + Vector3.up * 5;
        crate.AddComponent<Rigidbody>();
        crate.AddComponent<BoxCollider>();
        Engine.Run(1);
        Assert.True(ctrl.audioS.isPlaying);

        // At health 1, one particle from a mech gun aimed at the robot kills it: untagged and in
        // bazooka_koniecgry. The robot is gone after 5.1 s.
        bot.mojeZdrowie = 1;
        var mechGun = Add<ParticleSystem>("mechGun");
        mechGun.transform.position = r.transform.position + new Vector3(5, 1, 0);
        mechGun.transform.LookAt(r.transform.position + Vector3.up);
        mechGun.gameObject.AddComponent<strzelanieZkarabinu>().source = ctrl.audioS;
        mechGun.Emit(1);
        Assert.Equal(("Untagged", "bazooka_koniecgry"), (r.tag, bot.mojAnim.state));
        Engine.Run(5.1f);
        Assert.True(r == null);
        NoErrors();
    }

    [Fact]
    public void J29_RocketBreaksTheFactoryIntoTargetPieces()
    {
        Engine.Reset();
        // The factory stands 40 ahead with a 20-unit trigger zone. whole is shown and pieces
        // hidden, and every piece has a detach.
        var f = Add<factory_ctrl>("factory");
        f.transform.position = new Vector3(0, 0, 40);
        var zone = f.gameObject.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.size = new Vector3(20, 20, 20);
        f.whole = Obj("whole", f.gameObject);
        f.pieces = Obj("pieces", f.gameObject);
        f.allPieces = new List<GameObject> { Obj("wall", f.pieces), Obj("roof", f.pieces) };
        f.allPieces.ForEach(p => p.AddComponent<detach>());
        f.pieces.SetActive(false);
        // A rocket aimed at the factory hides whole and moves every piece to the root, tagged
        // factory and shown. dataGlobal.fabryki then holds that same list object.
        dataGlobal.cel = f.transform.position;
        Object.Instantiate(Shell("rocket", "rakieta"));
        Engine.Run(0.3f);
        Assert.False(f.whole.activeSelf);
        Assert.All(f.allPieces, p => Assert.True(p.transform.parent == null && p.tag == "factory" && p.activeInHierarchy));
        Assert.Same(f.allPieces, dataGlobal.fabryki);
        NoErrors();
    }

    [Fact]
    public void J32_CameraFollowsBehindPullsInWhenBlockedAndIsFaced()
    {
        Engine.Reset();
        var target = Obj("target");
        var cam = Add<Camera>("camera", tag: "MainCamera");
        // Both SmoothFollow2 and przybizKamere are given the same target.
        cam.gameObject.AddComponent<SmoothFollow2>().target = target.transform;
        cam.gameObject.AddComponent<przybizKamere>().camTarget = target.transform;
        var sign = Add<lookAtCamera>("sign");
        sign.transform.position = new Vector3(10, 0, 0);
        // After 2 s with nothing in the way, the camera sits 3 up and 8 behind the target at (0,
        // 3, -8), and the sign at x = 10 faces it.
        Engine.Run(2);
        Assert.True(Vector3.Distance(cam.transform.position, new Vector3(0, 3, -8)) < 0.01f);
        Assert.True(Vector3.Dot(sign.transform.forward, (cam.transform.position - sign.transform.position).normalized) > 0.999f);
        // A wall across z = -5 blocks that spot, and after 2 s the camera has pulled in to (0, 3,
        // -3).
        var wall = Add<BoxCollider>("wall");
        wall.transform.position = new Vector3(0, 0, -5);
        wall.size = new Vector3(10, 10, 1);
        Engine.Run(2);
        Assert.True(Vector3.Distance(cam.transform.position, new Vector3(0, 3, -3)) < 0.01f);
        NoErrors();
    }

    [Fact]
    public void J24_CarsAndPeopleSpawnAroundThePlayerMoveStopAndGo()
    {
        Engine.Reset();
        var m = Player();
        // Streets stand at z 50, 150 and 300, and walkways at z 10, 60 and 200, under the tagged
        // parents from Player.
        foreach (var z in new[] { 50, 150, 300 })
            Obj("street" + z, GameObject.FindGameObjectWithTag("p_ulica")).transform.position = new Vector3(0, 1.5f, z);
        foreach (var z in new[] { 10, 60, 200 })
            Obj("walk" + z, GameObject.FindGameObjectWithTag("p_cywile")).transform.position = new Vector3(20, 0, z);
        var car = Obj("car", tag: "auto");
        car.AddComponent<BoxCollider>();
        car.AddComponent<samochod_ctrl>().agent = car.AddComponent<NavMeshAgent>();
        // One car prefab and one person prefab are given to the player to spawn from.
        m.auta = new[] { Engine.MarkAsset(car) };
        var person = Obj("person");
        person.AddComponent<cywil_ctrl>().smr = Add<SkinnedMeshRenderer>("skin", person);
        m.cywile = new[] { Engine.MarkAsset(person) };
        var wall = Add<BoxCollider>("wall");
        // A default one-unit wall sits at (20, 0, 68), 8 ahead of the walkway point at z 60.
        wall.transform.position = new Vector3(20, 0, 68);
        // After 0.6 s one person stands near the walkway at z 60. By 1.1 s one car is near the
        // street at z 150. 2 s later the person faces -z and the car has moved more than 10 units.
        Engine.Run(0.6f);
        var walker = GameObject.Find("person(Clone)").transform;
        Assert.Equal(1, dataGlobal.liczbaCywili);
        Assert.True(Vector3.Distance(walker.position, new Vector3(20, 0, 60)) < 1);
        Engine.Run(0.5f);
        var driver = dataGlobal.auta.Single().transform;
        Assert.Equal(1, dataGlobal.liczbaAut);
        Assert.True(Vector3.Distance(driver.position, new Vector3(0, 1.5f, 150)) < 1);
        Engine.Run(2);
        Assert.True(walker.forward.z < -0.99f);
        Assert.True(Vector3.Distance(driver.position, new Vector3(0, 1.5f, 150)) > 10);

        // Putting the player 10 ahead of the car stops it: its position is unchanged over 0.5 s
        // and its agent speed is 0.
        m.transform.position = driver.position + driver.forward * 10 - Vector3.up * 1.5f;
        Engine.Run(0.3f);
        var stopped = driver.position;
        Engine.Run(0.5f);
        Assert.Equal((stopped, 0f), (driver.position, driver.GetComponent<NavMeshAgent>().speed));

        // With the player far off and the camera turned around, the car and person are removed
        // within 1.2 s and both counts return to 0.
        m.transform.position = new Vector3(1000, 0, 0);
        Camera.main.transform.rotation = Quaternion.Euler(0, 180, 0);
        Engine.Run(1.2f);
        Assert.True(driver == null && walker == null);
        Assert.Equal((0, 0), (dataGlobal.liczbaAut, dataGlobal.liczbaCywili));
        NoErrors();
    }
}
