using System.Linq;
using globalData;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Build;

public class InputTests
{
    static Button Btn(string name, GameObject parent, UnityAction onClick)
    {
        var b = Add<Button>(name, parent);
        b.onClick.AddListener(onClick);
        return b;
    }

    static Image Banner(string name)
    {
        var image = Add<Image>(name);
        image.gameObject.AddComponent<IAS_HandlerCanvas>().enabled = false;
        return image;
    }

    static GameObject Off(GameObject g) { g.SetActive(false); return g; }

    /// <summary>The ability menu (komendy: bike, jetpack, hook, robot), its open button, the jetpack button
    /// with its flight control, and the counts, as the city scene wires them.</summary>
    static ibotonCtrl Boton(GameObject player)
    {
        dataGlobal.graczGlowny = player;
        dataGlobal.naMaszynie = dataGlobal.jetpackFuel = dataGlobal.jetpack = dataGlobal.uruchomHak = false;
        dataGlobal.iloscRobotow = 0;
        dataGlobal.robotyGracza.Clear();
        var b = Add<ibotonCtrl>("iboton");
        Btn("ibotonBtn", null, b.aktywujBoton);
        var menu = Off(Obj("komendy"));
        b.komendy = menu.transform;
        b.btnKomendy = new[] { Btn("bikeCmd", menu, b.przyjedzDoGracza), Btn("jetpackCmd", menu, b.jetpack), Btn("hookCmd", menu, b.hak) };
        Btn("robotCmd", menu, b.robot);
        b.gracz = player.transform;
        var bike = Obj("bike");
        bike.transform.position = new Vector3(7, 0.5f, 0);
        bike.AddComponent<NavMeshAgent>();
        Obj("meshes", bike);
        Off(Obj("bike_leci", bike));
        b.iBoton = bike.transform;
        var jc = Add<jetpackCtrl>("jetpack");
        b.jetPackGO = Off(jc.gameObject);
        (b.jump, b.childOfJetpack) = (Obj("jump"), Off(Obj("jetpackFlames")));
        b.im = Add<Image>("jetpackIcon");
        b.im.enabled = false;
        b.paliwoJetpacka = Add<Image>("fuel");
        b.paliwoJetpacka.fillAmount = 0;
        (b.iloscPrzyjazduCount, b.iloscRobotCount) = (Add<Text>("bikeCount"), Add<Text>("robotCount"));
        (b.hakPanel, b.touchAnim, b.levelUpToUnlock) = (Off(Obj("hakPanel")), Off(Obj("touchAnim")), Off(Obj("levelUpToUnlock")));
        b.spawnEffect = Engine.MarkAsset(Obj("spawnEffect"));
        b.policeCar = Engine.MarkAsset(Obj("policeCar"));
        b.robotGracza = new[] { Engine.MarkAsset(Obj("robotA")), Engine.MarkAsset(Obj("robotB")) };
        b.noInfo = Add<Animator>("noInfo").gameObject;
        b.noInfo.AddComponent<Text>();
        b.noInfoSound = b.noInfo.AddComponent<AudioSource>();
        (jc.chC, jc.postac, jc.fill, jc.boton) = (player.GetComponent<CharacterController>(), player.transform, b.paliwoJetpacka, b);
        (jc.lt, jc.rt, jc.audio) = (Add<ParticleSystem>("flameL"), Add<ParticleSystem>("flameR"), jc.gameObject.AddComponent<AudioSource>());
        jc.iloscJet = Add<Text>("jetpackCount");
        jc.cam = Add<Camera>("Main Camera", tag: "MainCamera");
        return b;
    }

    static GameObject Walker()
    {
        var player = Obj("Player", tag: "Player");
        player.AddComponent<CharacterController>();
        return player;
    }

    static void Counts(int n)
    {
        foreach (var key in new[] { "iloscPrzyjazdu", "iloscJetpack", "iloscHak", "iloscRobot" }) PlayerPrefs.SetInt(key, n);
    }

    [Fact]
    public void J20_AbilityMenuLocksAndRunsAbilities()
    {
        Engine.Reset();
        var b = Boton(Walker());
        var menu = b.komendy.gameObject;
        Button Cmd(string name) => menu.transform.Find(name).GetComponent<Button>();
        Counts(2);
        PlayerPrefs.SetInt("lvl", 4);
        Engine.Tap(GameObject.Find("ibotonBtn"));
        Engine.Tap(Cmd("jetpackCmd"));
        Assert.True(b.levelUpToUnlock.activeSelf);
        Assert.False(b.jetPackGO.activeSelf);

        PlayerPrefs.SetInt("lvl", 20);
        Engine.Tap(Cmd("jetpackCmd"));
        Assert.True(b.jetPackGO.activeSelf && dataGlobal.jetpackFuel && b.im.enabled);
        Assert.Equal((false, 1f), (menu.activeSelf, b.paliwoJetpacka.fillAmount));
        Engine.Tap(GameObject.Find("ibotonBtn"));
        Assert.Equal(new[] { false, true, false }, b.btnKomendy.Select(x => x.interactable));
        Engine.Tap(Cmd("bikeCmd"));
        Assert.True(menu.activeSelf);
        Engine.Tap(Cmd("jetpackCmd"));
        Assert.False(b.jetPackGO.activeSelf || dataGlobal.jetpackFuel);
        Assert.All(b.btnKomendy, x => Assert.True(x.interactable));

        dataGlobal.naMaszynie = true;
        Engine.Tap(GameObject.Find("ibotonBtn"));
        Assert.All(b.btnKomendy, x => Assert.False(x.interactable));
        Engine.Tap(Cmd("jetpackCmd"));
        Engine.Tap(GameObject.Find("ibotonBtn"));
        Assert.False(menu.activeSelf || b.jetPackGO.activeSelf);
        dataGlobal.naMaszynie = false;
        Engine.Tap(GameObject.Find("ibotonBtn"));
        Engine.Tap(Cmd("hookCmd"));
        Assert.True(b.hakPanel.activeSelf && b.touchAnim.activeSelf);

        Engine.Tap(GameObject.Find("ibotonBtn"));
        Engine.Tap(Cmd("bikeCmd"));
        var bike = b.iBoton;
        Assert.Equal(("x1", false, true), (b.iloscPrzyjazduCount.text, bike.Find("meshes").gameObject.activeSelf, bike.Find("bike_leci").gameObject.activeSelf));
        Assert.Equal(b.gracz.position, bike.GetComponent<NavMeshAgent>().destination);

        Engine.Tap(GameObject.Find("ibotonBtn"));
        Engine.Tap(Cmd("robotCmd"));
        Assert.NotNull(GameObject.Find("spawnEffect(Clone)"));
        Engine.Run(3.5f);
        Assert.Equal((true, false), (bike.Find("meshes").gameObject.activeSelf, bike.Find("bike_leci").gameObject.activeSelf));
        Assert.True(Vector3.Distance(bike.position, b.gracz.position) < 0.01f);
        Assert.Equal((1, "x1"), (dataGlobal.iloscRobotow, b.iloscRobotCount.text));
        Assert.NotNull(GameObject.Find("policeCar(Clone)"));
        Assert.Single(dataGlobal.robotyGracza);
        dataGlobal.iloscRobotow = 3;
        Engine.Tap(GameObject.Find("ibotonBtn"));
        Engine.Tap(Cmd("robotCmd"));
        Assert.Equal(("MAXIMUM", "anim_noAmmo", 1), (b.noInfo.GetComponent<Text>().text, b.noInfo.GetComponent<Animator>().state, PlayerPrefs.GetInt("iloscRobot")));
        dataGlobal.iloscRobotow = 0;
        var wall = Add<BoxCollider>("wall");
        (wall.size, wall.transform.position) = (Vector3.one * 4, new Vector3(0, 0, 10));
        Engine.Tap(GameObject.Find("ibotonBtn"));
        Engine.Tap(Cmd("robotCmd"));
        Assert.Equal("NO SPACE", b.noInfo.GetComponent<Text>().text);
    }

    [Fact]
    public void J21_JetpackFliesSinksAndRunsDry()
    {
        Engine.Reset();
        var b = Boton(Walker());
        var jc = b.jetPackGO.GetComponent<jetpackCtrl>();
        var player = b.gracz;
        Counts(2);
        PlayerPrefs.SetInt("lvl", 5);
        b.jetpack();
        Engine.Press(jc);
        Engine.Run(1);
        float top = player.position.y;
        Assert.InRange(top, 9.5f, 10.5f);
        Assert.True(jc.lt.isPlaying && jc.rt.isPlaying);
        Assert.Equal(90f, jc.cam.fieldOfView);
        Engine.Release(jc);
        Engine.Run(0.25f);
        Assert.InRange(player.position.y, top - 5.5f, top - 4.5f);
        Assert.False(jc.lt.isPlaying);
        Assert.True(jc.cam.fieldOfView < 90);
        Assert.InRange(b.paliwoJetpacka.fillAmount, 0.94f, 0.96f);

        player.position = new Vector3(0, 100, 0);
        b.paliwoJetpacka.fillAmount = 0.01f;
        Engine.Press(jc);
        Engine.Run(0.3f);
        Assert.Equal(100f, player.position.y);
        Assert.Equal((1, "x1"), (PlayerPrefs.GetInt("iloscJetpack"), jc.iloscJet.text));
        Assert.False(b.jetPackGO.activeSelf || dataGlobal.jetpackFuel || jc.lt.isPlaying);
        Assert.True(b.jump.activeSelf);
    }

    [Fact]
    public void J23_BikeAndCarAreEnteredDrivenAndLeft()
    {
        Engine.Reset();
        var player = Walker();
        player.transform.position = Vector3.up;
        var vc = player.AddComponent<vehicleController>();
        var mch = player.AddComponent<mainCharacterCtrl>();
        vc.enabled = mch.enabled = false;
        Obj("view", player); Obj("auto_target", player);
        var b = Boton(player);
        var bHUD = Add<AudioSource>("gameCtrl", tag: "gameCtrl").gameObject.AddComponent<builderHUD>();
        bHUD.soundClips = new AudioClip[19];
        (mch.celownik, mch.pktWystrzalu, mch.szk) = (Add<celownik>("aim").transform, Obj("muzzle").transform, Add<strzelanieZkarabinu>("gun"));
        mch.celownik.GetComponent<celownik>().mainChar = mch.celownik.GetComponent<celownik>().auto_target = player.transform;
        (vc.mCh, vc.bHUD, vc.iBooton, vc.characterAnim, vc.vehicleSpeed) = (mch, bHUD, b, player.AddComponent<Animator>(), 1);
        vc.come_in = mch.comeIn = Off(Btn("comeIn", null, vc.driveVehicle).gameObject);
        vc.come_in.AddComponent<Image>();
        var (gas, brake) = (Add<gasVehicle>("gas"), Add<stopVehicle>("brake"));
        (gas.vc, brake.vc, vc.gaz_btn, vc.stop_btn) = (vc, vc, Off(gas.gameObject), Off(brake.gameObject));
        vc.UIdata = new[] { Obj("hud0"), Obj("hud1"), Obj("hud2"), Obj("hud3") };
        var ground = Add<BoxCollider>("ground");
        (ground.center, ground.size) = (Vector3.down / 2, new Vector3(500, 1, 500));

        var bike = b.iBoton.gameObject;
        bike.tag = "vehicle_two_wheels";
        bike.AddComponent<Rigidbody>(); bike.AddComponent<AudioSource>();
        (bike.AddComponent<BoxCollider>().isTrigger, bike.GetComponent<BoxCollider>().size) = (true, Vector3.one * 2);
        var comeIn = bike.AddComponent<enableComeIn>();
        (comeIn.come_in, comeIn.bHUD, comeIn.icon) = (vc.come_in, bHUD, new Sprite { name = "bikeIcon" });
        var meshes = bike.transform.Find("meshes").gameObject;
        Obj("front_wheel_mesh", Obj("steer_mesh", meshes)); Obj("back_wheel_mesh", meshes);
        var wheels = Obj("colliders", bike);
        foreach (var z in new[] { 1, -1 }) Add<WheelCollider>("wheel", wheels).transform.localPosition = new Vector3(0, 0, z);
        var fx = Obj("effects", bike);
        (Add<Light>("redLight", fx), Off(Add<ParticleSystem>("brakeEffect", fx).gameObject), Off(Obj("brakeEffect_sand", fx))).ToString();
        Engine.Step();
        player.GetComponent<CharacterController>().Move(new Vector3(7, 0, 0));
        Engine.Run(0.05f);
        Assert.Equal((true, "bikeIcon", bike), (vc.come_in.activeSelf, vc.come_in.GetComponent<Image>().sprite.name, vc.vehicleToDrive));
        Engine.Tap(vc.come_in);
        Assert.Equal((bike.transform, true, true), (player.transform.parent, vc.gaz_btn.activeSelf, dataGlobal.naMaszynie));
        Assert.All(b.btnKomendy, x => Assert.False(x.interactable));
        Engine.Press(gas);
        Engine.Run(1);
        Engine.Release(gas);
        Engine.Press(brake);
        Engine.Run(0.5f);
        float z0 = bike.transform.position.z;
        Assert.True(z0 > 1 && fx.transform.Find("redLight").GetComponent<Light>().enabled);
        Engine.Run(0.25f);
        Assert.Equal(z0, bike.transform.position.z);
        Engine.Run(1);
        Assert.True(bike.transform.position.z < z0 - 0.1f);
        Engine.Release(brake);
        Engine.Tap(vc.come_in);
        Assert.Equal((null, false, false), (player.transform.parent, vc.gaz_btn.activeSelf, dataGlobal.naMaszynie));
        Assert.True(mch.enabled && player.GetComponent<CharacterController>().enabled && bike.GetComponent<Rigidbody>().isKinematic);

        var car = Add<samochod_ctrl>("car", tag: "auto");
        (car.agent, car.icon, car.transform.position) = (car.gameObject.AddComponent<NavMeshAgent>(), new Sprite { name = "carIcon" }, player.transform.position);
        car.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        car.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        dataGlobal.p_ulica.Add(Obj("street"));
        dataGlobal.p_ulica[0].transform.position = new Vector3(0, 0, 100);
        Engine.Run(0.05f);
        Assert.Equal((true, "carIcon", 0.1f), (vc.come_in.activeSelf, vc.come_in.GetComponent<Image>().sprite.name, car.agent.speed));
        Engine.Tap(vc.come_in);
        Assert.Equal((car.transform, "Untagged", false, false), (player.transform.parent, car.tag, car.enabled, car.agent.enabled));
        Engine.Tap(vc.come_in);
        Engine.Run(1.5f);
        Assert.Equal((null, "auto", true, true), (player.transform.parent, car.tag, car.enabled, car.agent.hasPath));
    }

    [Fact]
    public void J3_QuitDialogOpensOnEscape()
    {
        Engine.Reset();
        dataGlobal.inTutorial = dataGlobal.inPause = false;
        quitdialog q = null;
        GameObject dialog = null;
        Engine.RegisterScene(0, "city", () =>
        {
            q = Add<quitdialog>("quitDialog");
            dialog = Obj("dialog", q.gameObject);
            q.g = new GameObject("adBanner", typeof(RectTransform));
            (q.ias1, q.ias2, q.ias3) = (Banner("ias1"), Banner("ias2"), Banner("ias3"));
            foreach (var (name, act) in new (string, UnityAction)[] { ("back", q.wroc), ("quit", q.wylacz), ("menu", q.menu),
                ("respawn", q.respawn), ("rate", q.rate), ("addExp", q.addExp) }) Btn(name, dialog, act);
        });
        SceneManager.LoadScene(0);
        Engine.Run(0.1f);
        Assert.True(dialog.activeSelf);
        Add<IAS_Manager>("ias");
        Engine.Run(0.1f);
        Assert.False(dialog.activeSelf);
        Assert.Equal("ias_banner_placeholder", q.ias3.sprite.name);

        Engine.Key(KeyCode.Escape);
        Assert.True(dialog.activeSelf);
        Assert.Equal((0f, 0f), (Time.timeScale, AudioListener.volume));
        Assert.Equal(new[] { "AdMob: banner hidden", "IAS: banners refreshed (0, 1, True)" }, Engine.Log.Skip(Engine.Log.Count - 2));
        Engine.Tap(dialog.transform.Find("back"));
        Assert.False(dialog.activeSelf);
        Assert.Equal((1f, 1f, "AdMob: banner shown"), (Time.timeScale, AudioListener.volume, Engine.Log.Last()));

        PlayerPrefs.SetInt("noAds", 1);
        dataGlobal.inPause = true;
        Engine.Key(KeyCode.Escape);
        Engine.Tap(dialog.transform.Find("back"));
        Assert.Equal((false, 0f), (dialog.activeSelf, Time.timeScale));
        Assert.NotEqual("AdMob: banner shown", Engine.Log.Last());
        dataGlobal.inPause = false;

        Engine.Key(KeyCode.Escape);
        Engine.Tap(dialog.transform.Find("rate"));
        Assert.StartsWith("Application.OpenURL: https://play.google.com/store/apps/details?id=", Engine.Log.Last());
        dataGlobal.graczGlowny = Obj("Player", tag: "Player");
        Engine.Tap(dialog.transform.Find("respawn"));
        Assert.Equal(new Vector3(-205.57f, 0.3f, -366.35f), dataGlobal.graczGlowny.transform.position);
        PlayerPrefs.SetInt("lvl", 1);
        dataGlobal.expTxt = Add<Text>("exp");
        Engine.Tap(dialog.transform.Find("addExp"));
        Assert.Matches("^Exp [2-4][0-9]/100$", dataGlobal.expTxt.text);
        PlayerPrefs.SetInt("firstRun", 1);
        Engine.Tap(dialog.transform.Find("quit"));
        Assert.True(Engine.QuitRequested);
        Assert.False(PlayerPrefs.HasKey("firstRun"));
        Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));

        var old = q;
        Engine.Tap(dialog.transform.Find("menu"));
        Assert.Contains("IAS: banners refreshed (0, 1, False)", Engine.Log);
        Assert.True(old == null && q != null);
    }
}
