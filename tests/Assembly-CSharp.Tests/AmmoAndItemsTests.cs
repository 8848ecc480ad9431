/*
 * Exercises rocket firing, item pickups, video-ad rewards and the multiplayer player. The scene
 * objects are either built by hand with Build's Obj and Add or come from the loaded city scene.
 * Each test begins with Engine.Reset and wires the component fields a scene file would hold. It
 * then steps once and drives time with Engine.Run and input with Engine.Stick, Engine.Tap or
 * direct method calls. PlayerPrefs and the dataGlobal statics serve as shared state: a test sets
 * them before acting and reads them back as the counts the code keeps, so their values carry from
 * one step to the next.
 */
using System.Linq;
using globalData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Build;

public class AmmoAndItemsTests
{
    [Fact]
    public void J13_RocketsFireCoolDownAndRunOut()
    {
        Engine.Reset();
        var mch = Add<mainCharacterCtrl>("Player", tag: "Player");
        // Disabling the character keeps its per-frame code from running, so only its plusAmmo
        // object and fields take part.
        mch.enabled = false;
        mch.plusAmmo = Obj("plusAmmo");
        mch.plusAmmo.SetActive(false);
        var s = Add<strzelaj>("rocketButton");
        s.mchctrl = mch;
        s.punktyStrzalu = new[] { Obj("launcher").transform };
        s.punktyStrzalu[0].position = new Vector3(1, 2, 3);
        s.rakieta = Engine.MarkAsset(Obj("rakieta"));
        s.mainCharAnim = Add<Animator>("model");
        s.iloscRakiet = Add<Text>("rockets");
        s.animOdejmnij = Add<Animator>("minusOne");
        s.animOutOfAmmo = Add<Animator>("noAmmo");
        // The no-ammo animator's object also gets a Text, which is where the NO AMMO message is
        // read back later.
        s.animOutOfAmmo.gameObject.AddComponent<Text>();
        s.pe = Add<ParticleSystem>("noAmmoEffect");
        s.aSource = Add<AudioSource>("noAmmoSound");
        s.videoAd = Obj("videoAd");
        s.videoAd.SetActive(false);
        Engine.Step();

        // With two rockets, the first shot spends one. A second shot straight after is refused,
        // and after a 1 s wait the next shot spends the last. The pref therefore reads 1, 1, then
        // 0, and the label follows as x1 then x0.
        PlayerPrefs.SetInt("iloscRakiet", 2);
        s.strzelanie();
        // The clone appears at the launcher's position, (1, 2, 3).
        Assert.Equal(new Vector3(1, 2, 3), GameObject.Find("rakieta(Clone)").transform.position);
        Assert.Equal((1, "x1"), (PlayerPrefs.GetInt("iloscRakiet"), s.iloscRakiet.text));
        s.strzelanie();
        Assert.Equal(1, PlayerPrefs.GetInt("iloscRakiet"));
        Engine.Run(1f);
        s.strzelanie();
        Assert.Equal((0, "x0"), (PlayerPrefs.GetInt("iloscRakiet"), s.iloscRakiet.text));

        // With the pref at 0 a further shot only shows NO AMMO. Between 2.9 s and 3.1 s later
        // videoAd turns on, and plusAmmo on the character turns on only some 3 s after that.
        Engine.Run(1f);
        s.strzelanie();
        Assert.Equal("NO AMMO", s.animOutOfAmmo.GetComponent<Text>().text);
        Engine.Run(2.9f);
        Assert.False(s.videoAd.activeSelf);
        Engine.Run(0.2f);
        Assert.True(s.videoAd.activeSelf);
        Assert.False(mch.plusAmmo.activeSelf);
        Engine.Run(3f);
        Assert.True(mch.plusAmmo.activeSelf);
    }

    /// <summary>
    /// Gives a character the HUD fields its item and reward code writes to: five count texts, ten
    /// named sprites, the item and reward images and texts, and a notice. The notice starts hidden,
    /// so a later activeSelf check proves it was turned on.
    /// </summary>
    static void HudFields(mainCharacterCtrl m)
    {
        m.invetory = Enumerable.Range(0, 5).Select(i => Add<Text>("count" + i)).ToArray();
        m.imgItemu = Enumerable.Range(0, 10).Select(i => new Sprite { name = "item" + i }).ToArray();
        m.rodzajItemu = Add<Image>("itemImg");
        m.iloscItemu = Add<Text>("itemCount");
        m.nagrodyImg = Add<Image>("rewardImg");
        m.iloscNagrody = Add<Text>("rewardCount");
        m.infoMineraly = Obj("itemNotice");
        m.infoMineraly.SetActive(false);
    }

    [Fact]
    public void J28_PickupsSpawnExpireAndRewardsAdd()
    {
        Engine.Reset();
        var mch = Add<mainCharacterCtrl>("Player", tag: "Player");
        mch.enabled = false;
        HudFields(mch);
        var spawner = Add<tworzenieItemow>("items");
        // Sixty spawn spots are made as children of the spawner, far off at x = 500 and spread
        // along z, so each can be found by name later.
        for (int i = 0; i < 60; i++) Obj("spot" + i, spawner.gameObject).transform.position = new Vector3(500, 0, i);
        // There are ten item prefabs, each with a zabierzObiekt and halo and object children, like
        // the pickups that Pickup below builds.
        spawner.items = Enumerable.Range(0, 10).Select(i =>
        {
            var item = Obj("item" + i);
            item.AddComponent<zabierzObiekt>();
            Obj("halo", item); Obj("object", item);
            return Engine.MarkAsset(item);
        }).ToArray();
        var ad = Obj("videoAd");
        ad.SetActive(false);
        // The ad is wired to mch, whose item count text and notice are checked after the ad runs.
        ad.AddComponent<videoAd>().mCh = mch;
        // The item count starts at 0 so that the spawned total can be compared with it.
        dataGlobal.liczbaItemow = 0;
        Engine.Step();

        var spots = Enumerable.Range(0, 60).Select(i => GameObject.Find("spot" + i).transform).ToList();
        Engine.Run(3f);
        // A spawned item is the first child of its spot; those present after 3 s are the early
        // batch.
        var early = spots.Where(t => t.childCount > 0).Select(t => t.GetChild(0).gameObject).ToList();
        Assert.NotEmpty(early);
        // 10.5 s later every early item has been destroyed, and destroyed Unity objects compare
        // equal to null. The items present now match dataGlobal.liczbaItemow, number between 5 and
        // 50, and are only clones of item5 or item9.
        Engine.Run(10.5f);
        Assert.All(early, item => Assert.True(item == null));
        var spawned = spots.Where(t => t.childCount > 0).Select(t => t.GetChild(0).name).ToList();
        Assert.Equal(dataGlobal.liczbaItemow, spawned.Count);
        Assert.InRange(spawned.Count, 5, 50);
        Assert.All(spawned, n => Assert.Contains(n, new[] { "item5(Clone)", "item9(Clone)" }));

        // With iloscRakiet at 0, running the ad hides its object at once. After 1.1 s the pref
        // reads 10, the item count text reads x10 and the notice is shown.
        PlayerPrefs.SetInt("iloscRakiet", 0);
        ad.SetActive(true);
        ad.GetComponent<videoAd>().wlaczVideoAd();
        Assert.False(ad.activeSelf);
        Engine.Run(1.1f);
        Assert.Equal((10, "x10"), (PlayerPrefs.GetInt("iloscRakiet"), mch.iloscItemu.text));
        Assert.True(mch.infoMineraly.activeSelf);

        // Each kind set in rodzajItemu adds 10 to its own pref, so 1 becomes 11 for all four
        // pairs.
        foreach (var (kind, key) in new[] { ("rakieta", "iloscRakiet"), ("jetpack", "iloscJetpack"), ("rower", "iloscPrzyjazdu"), ("hak", "iloscHak") })
        {
            PlayerPrefs.SetInt(key, 1);
            dataGlobal.rodzajItemu = kind;
            mch.dodajNagrode();
            Assert.Equal(11, PlayerPrefs.GetInt(key));
        }

        // The city: after a level-up, the levelUp panel's reward button gives 10 of the last kind (hooks).
        Engine.Reset();
        var pg = StartTests.LoadCity();
        pg.playGameOn();
        Engine.Step();
        // exp at 99 followed by an update gives a level-up to lvl 2 with a reward label of x10.
        // Tapping rewardButton then leaves iloscHak at 13, shown on the hooks text.
        PlayerPrefs.SetInt("exp", 99);
        pg.mCh.aktualnijExp();
        Engine.Run(1.1f);
        Assert.Equal(("x10", 2), (GameObject.Find("rewardCount").GetComponent<Text>().text, PlayerPrefs.GetInt("lvl")));
        Engine.Tap(GameObject.Find("rewardButton"));
        Assert.Equal((13, "x13"), (PlayerPrefs.GetInt("iloscHak"), GameObject.Find("hooks").GetComponent<Text>().text));
    }

    [Fact]
    public void J40_MultiplayerPlayerWalksHooksAndKeepsCounts()
    {
        Engine.Reset();
        Add<Camera>("Main Camera", tag: "MainCamera");
        // The multiplayer player is built by hand: CharacterController, Animator and AudioSource
        // share its object, with speed 10 and turn rate 90.
        var player = Obj("Player", tag: "Player");
        player.AddComponent<CharacterController>();
        var anim = player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        var m = player.AddComponent<mainChar_multi>();
        m._speedMovement = 10;
        m.rotateSpeed = 90;
        m.iloscHak = Add<Text>("hakCount");
        m.hakLineRender = Add<LineRenderer>("hakLine");
        m.hakEffect = Add<ParticleSystem>("hakEffect");
        m.exp = Add<Text>("exp");
        m.level = Add<Text>("level");
        m.aSourceLevelUp = Add<AudioSource>("levelUpSound");
        m.invetory = Enumerable.Range(0, 5).Select(i => Add<Text>("count" + i)).ToArray();
        m.rodzajItemu = Add<Image>("itemImg");
        m.iloscItemu = Add<Text>("itemCount");
        m.imgItemu = Enumerable.Range(0, 5).Select(i => new Sprite { name = "item" + i }).ToArray();
        m.infoMineraly = Obj("itemNotice");
        (m.levelUpAnim, m.nagrodyImg, m.iloscNagrody) = (Add<Animator>("levelUp"), Add<Image>("rewardImg"), Add<Text>("rewardCount"));
        var h = Add<AudioSource>("gameCtrl", tag: "gameCtrl").gameObject.AddComponent<builderHUD>();
        (h.soundClips, h.punktacjaImgs) = (new AudioClip[19], new Sprite[1]);
        // No hook is pending at the start, so the walk below is plain movement.
        dataGlobal.uruchomHak = false;
        Engine.Step();

        // Forward stick for 1 s at speed 10 puts z near 10 with biegnie set. Sideways stick for 1
        // s turns about 90 degrees at 90 per second. A centred stick clears biegnie after one
        // step.
        Engine.Stick(0, 1);
        Engine.Run(1f);
        Assert.InRange(player.transform.position.z, 9f, 11f);
        Assert.True(anim.GetBool("biegnie"));
        Engine.Stick(1, 0);
        Engine.Run(1f);
        Assert.InRange(player.transform.eulerAngles.y, 85f, 95f);
        Engine.Stick(0, 0);
        Engine.Step();
        Assert.False(anim.GetBool("biegnie"));

        // The hook point is 60 units ahead. Within 0.1 s one of three hooks is spent (3 to 2,
        // label x2). Within 3 s uruchomHak is cleared, the player is within 10 units of the point
        // and no further hook has been spent.
        PlayerPrefs.SetInt("iloscHak", 3);
        dataGlobal.hakPosition = player.transform.position + new Vector3(0, 0, 60);
        dataGlobal.uruchomHak = true;
        Engine.Run(0.1f);
        Assert.Equal((2, "x2"), (PlayerPrefs.GetInt("iloscHak"), m.iloscHak.text));
        Engine.Run(3f);
        Assert.False(dataGlobal.uruchomHak);
        Assert.True(Vector3.Distance(player.transform.position, dataGlobal.hakPosition) <= 10f);
        Assert.Equal(2, PlayerPrefs.GetInt("iloscHak"));

        // The rocket button in multiplayer mode uses mchctrl_multi and a doCelu_multi rocket. The
        // car stands at dataGlobal.cel, 40 units behind the start.
        var s = Add<strzelaj>("rocketButton");
        (s.multiplayer, s.mchctrl_multi, s.mainCharAnim, s.iloscRakiet, s.animOdejmnij) = (true, m, anim, Add<Text>("rockets"), Add<Animator>("minusOne"));
        s.punktyStrzalu = new[] { Obj("launcher").transform };
        s.rakieta = Obj("rakieta");
        s.rakieta.AddComponent<Rigidbody>();
        s.rakieta.AddComponent<BoxCollider>();
        s.rakieta.AddComponent<MeshRenderer>();
        s.rakieta.AddComponent<doCelu_multi>().punktyImg = Engine.MarkAsset(Add<Image>("points").gameObject);
        Engine.MarkAsset(s.rakieta);
        Obj("Canvas", tag: "canvas");
        var score = Add<Text>("wynik", tag: "wynik");
        var car = Add<BoxCollider>("car", tag: "auto");
        dataGlobal.cel = car.transform.position = new Vector3(0, 0, -40);
        // With exp at 99 the hit crosses a level: score 100, EXP 0/100, level pref 1 and reward
        // label x10. The car and the rocket clone are gone after 1.5 s.
        PlayerPrefs.SetInt("exp", 99);
        dataGlobal.rodzajItemu = "jetpack";
        s.strzelanie();
        Assert.NotNull(GameObject.Find("rakieta(Clone)"));
        Engine.Run(1.5f);
        Assert.True(car == null);
        Assert.Equal(("100", "EXP 0/100", 1, "x10"), (score.text, m.exp.text, PlayerPrefs.GetInt("level"), m.iloscNagrody.text));
        Assert.Null(GameObject.Find("rakieta(Clone)"));
        PlayerPrefs.SetInt("iloscJetpack", 2);
        // The kind was set to jetpack above, so infoItemow(5, false) takes the jetpack pref from 2
        // to 7. It also writes x7 into invetory slot 1 and x5 into the item count, and shows the
        // notice for about a second.
        m.infoItemow(5, false);
        Assert.Equal((7, "x7", "x5"), (PlayerPrefs.GetInt("iloscJetpack"), m.invetory[1].text, m.iloscItemu.text));
        Assert.True(m.infoMineraly.activeSelf);
        Engine.Run(1.1f);
        Assert.False(m.infoMineraly.activeSelf);
    }

    /// <summary>
    /// Builds a pickup named and tagged by its kind at the given position. It has a 2-unit trigger
    /// box, an AudioSource, and halo and object children.
    /// </summary>
    static zabierzObiekt Pickup(string kind, Vector3 at)
    {
        var z = Add<zabierzObiekt>(kind, tag: kind);
        z.transform.position = at;
        z.aSource = z.gameObject.AddComponent<AudioSource>();
        z.bc = z.gameObject.AddComponent<BoxCollider>();
        z.bc.isTrigger = true;
        z.bc.size = Vector3.one * 2;
        Obj("halo", z.gameObject); Obj("object", z.gameObject);
        return z;
    }

    [Fact]
    public void J28_WalkingIntoPickupsFillsReserveAndHealth()
    {
        Engine.Reset();
        // The city player from CityTests stands at the origin with speed 10, plus the HUD fields.
        var m = CityTests.Player();
        HudFields(m);
        var uzi = Pickup("uzi", new Vector3(0, 1, 3));
        uzi.ileDodacJednostek = 32;
        var hp = Pickup("hp", new Vector3(0, 1, 8));
        Engine.Step();
        // The reserve is 50 and HP is 40 before walking; the item count of 2 matches the two
        // pickups.
        PlayerPrefs.SetInt("ammo_b_1", 50);
        PlayerPrefs.SetInt("hpGracza", 40);
        dataGlobal.liczbaItemow = 2;

        // Walking forward at 10 units per second reaches the uzi at z = 3 inside 0.4 s. Its 32
        // units take ammo_b_1 from 50 to 82, the weapon index becomes 3 and the notice shows.
        Engine.Stick(0, 1);
        Engine.Run(0.4f);
        Assert.Equal(82, PlayerPrefs.GetInt("ammo_b_1"));
        Assert.Equal(3, m.szk.bron);
        Assert.True(m.infoMineraly.activeSelf);
        // By 1 s the HP pickup at z = 8 has been reached, and HP goes from 40 to 100 with the text
        // and bar full.
        Engine.Run(0.6f);
        Engine.Stick(0, 0);
        Assert.Equal((100, "HP 100/100", 1f), (PlayerPrefs.GetInt("hpGracza"), dataGlobal.hpText.text, dataGlobal.hpImg.fillAmount));
        // 1.1 s later both pickups are destroyed and the count is back to 0.
        Engine.Run(1.1f);
        Assert.True(uzi == null && hp == null);
        Assert.Equal(0, dataGlobal.liczbaItemow);

        // A second uzi pickup, whose unit count is left at the component's own value, takes a
        // reserve of 90 to 96.
        var more = Pickup("uzi", m.transform.position + new Vector3(0, 1, 3));
        PlayerPrefs.SetInt("ammo_b_1", 90);
        Engine.Stick(0, 1);
        Engine.Run(0.4f);
        Assert.Equal(96, PlayerPrefs.GetInt("ammo_b_1"));
    }
}
