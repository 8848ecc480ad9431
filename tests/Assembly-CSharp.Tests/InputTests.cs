/*
 * Checks the ability menu, the jetpack flight, entering and leaving vehicles, and the quit dialog.
 * Each xUnit fact builds its objects in code and drives them with Engine taps, presses, key events
 * and timed runs. Boton builds the shared rig and resets the dataGlobal flags and PlayerPrefs
 * counts that ibotonCtrl and jetpackCtrl read, which is why each fact calls Engine.Reset before
 * it. Each fact is one ordered sequence in which later steps rely on state left by earlier ones,
 * so steps cannot be reordered freely.
 */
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
    /// <summary>
    /// Tapping the returned button through Engine.Tap calls onClick directly. Callers pass a null
    /// parent for buttons they later look up by name with GameObject.Find.
    /// </summary>
    static Button Btn(string name, GameObject parent, UnityAction onClick)
    {
        var b = Add<Button>(name, parent);
        b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// Returns the same object it deactivates, so it can be inlined in tuple assignments. It is
    /// used for panels the code under test must switch on, such as komendy, hakPanel and the
    /// jetpack.
    /// </summary>
    static GameObject Off(GameObject g) { g.SetActive(false); return g; }

    /// <summary>A walking player, the ability menu (komendy: bike, jetpack, hook, robot) with its open button, the
    /// bike it calls, the jetpack button with its flight control, and the counts, as the city scene wires them.</summary>
    static ibotonCtrl Boton()
    {
        // The player gets the "Player" tag and a CharacterController, which is later handed to
        // jetpackCtrl as chC.
        var player = Add<CharacterController>("Player", tag: "Player").gameObject;
        dataGlobal.graczGlowny = player;
        // dataGlobal is static and outlives each fact, so these flags and robotyGracza must be
        // cleared here. A leftover naMaszynie of true would disable every command, as J20 shows
        // when it sets it.
        dataGlobal.naMaszynie = dataGlobal.jetpackFuel = dataGlobal.jetpack = dataGlobal.uruchomHak = false;
        dataGlobal.iloscRobotow = 0;
        dataGlobal.robotyGracza.Clear();
        // Each ability starts with two uses, so after one use J20 and J21 expect a stored 1 and
        // the text "x1".
        foreach (var key in new[] { "iloscPrzyjazdu", "iloscJetpack", "iloscHak", "iloscRobot" }) PlayerPrefs.SetInt(key, 2);
        var b = Add<ibotonCtrl>("iboton");
        // J20's Use helper finds this button by the name ibotonBtn, so renaming it breaks that
        // fact.
        Btn("ibotonBtn", null, b.aktywujBoton);
        var menu = Off(Obj("komendy"));
        (b.komendy, b.gracz) = (menu.transform, player.transform);
        // Only bike, jetpack and hook go into btnKomendy. robotCmd stays outside, so J20's
        // interactable checks cover exactly three buttons.
        b.btnKomendy = new[] { Btn("bikeCmd", menu, b.przyjedzDoGracza), Btn("jetpackCmd", menu, b.jetpack), Btn("hookCmd", menu, b.hak) };
        Btn("robotCmd", menu, b.robot);
        // The bike sits at x=7, which is why J23 moves the player 7 units along x to reach its
        // trigger.
        b.iBoton = Add<NavMeshAgent>("bike").transform;
        b.iBoton.position = new Vector3(7, 0.5f, 0);
        // J20 expects meshes off and bike_leci on right after bikeCmd, and the reverse once the
        // bike has arrived.
        Obj("meshes", b.iBoton.gameObject);
        Off(Obj("bike_leci", b.iBoton.gameObject));
        // The jetpack, flames, levelUp and icon start off and the fuel bar starts at 0. The facts
        // can then see the jetpack command switch them on and refill the fuel to 1.
        var jc = Add<jetpackCtrl>("jetpack");
        (b.jetPackGO, b.jump, b.childOfJetpack, b.im, b.paliwoJetpacka) = (Off(jc.gameObject), Obj("jump"), Off(Obj("flames")), Add<Image>("jetIcon"), Add<Image>("fuel"));
        (b.im.enabled, b.paliwoJetpacka.fillAmount) = (false, 0);
        (b.iloscPrzyjazduCount, b.iloscRobotCount) = (Add<Text>("bikeCount"), Add<Text>("robotCount"));
        (b.hakPanel, b.touchAnim, b.levelUpToUnlock) = (Off(Obj("hakPanel")), Off(Obj("touchAnim")), Off(Obj("levelUp")));
        (b.spawnEffect, b.policeCar) = (Engine.MarkAsset(Obj("spawnEffect")), Engine.MarkAsset(Obj("policeCar")));
        // These marked assets are the instantiation sources: J20 looks for "policeCar(Clone)" and
        // "spawnEffect(Clone)" after a robot call.
        b.robotGracza = new[] { Engine.MarkAsset(Obj("robotA")), Engine.MarkAsset(Obj("robotB")) };
        // J20 reads the Text and Animator state on noInfo to learn why a robot call was refused.
        b.noInfo = Add<Text>("noInfo").gameObject;
        (b.noInfoSound, _) = (b.noInfo.AddComponent<AudioSource>(), b.noInfo.AddComponent<Animator>());
        (jc.chC, jc.postac, jc.fill, jc.boton, jc.iloscJet) = (player.GetComponent<CharacterController>(), player.transform, b.paliwoJetpacka, b, Add<Text>("jetCount"));
        (jc.lt, jc.rt, jc.audio) = (Add<ParticleSystem>("flameL"), Add<ParticleSystem>("flameR"), jc.gameObject.AddComponent<AudioSource>());
        // Tagged MainCamera so J21 can watch its fieldOfView go to 90 in flight and back to 60
        // afterwards.
        jc.cam = Add<Camera>("Main Camera", tag: "MainCamera");
        return b;
    }

    [Fact]
    public void J20_AbilityMenuLocksAndRunsAbilities()
    {
        // Engine.Reset must come before Boton, otherwise objects left by an earlier fact would
        // still be found by name.
        Engine.Reset();
        var b = Boton();
        var (menu, bike) = (b.komendy, b.iBoton);
        // Use opens the menu through ibotonBtn and then taps the named command inside it.
        void Use(string cmd) { Engine.Tap(GameObject.Find("ibotonBtn")); Engine.Tap(menu.Find(cmd)); }
        // At lvl 4 the jetpack is locked: the tap shows levelUp, leaves the menu open and does not
        // activate the jetpack.
        PlayerPrefs.SetInt("lvl", 4);
        Use("jetpackCmd");
        Assert.True(b.levelUpToUnlock.activeSelf && menu.gameObject.activeSelf && !b.jetPackGO.activeSelf);

        // The failed tap left the menu open, so at lvl 20 the command can be tapped again without
        // reopening. This time the jetpack turns on, the fuel fills to 1 and the menu closes.
        PlayerPrefs.SetInt("lvl", 20);
        Engine.Tap(menu.Find("jetpackCmd"));
        Assert.True(b.jetPackGO.activeSelf && dataGlobal.jetpackFuel && b.im.enabled && !menu.gameObject.activeSelf && b.paliwoJetpacka.fillAmount == 1);
        // While the jetpack is active, the bike command does nothing: the menu stays open, the
        // count text stays empty, and only the jetpack button is interactable.
        Use("bikeCmd");
        Assert.Equal((true, ""), (menu.gameObject.activeSelf, b.iloscPrzyjazduCount.text));
        Assert.Equal(new[] { false, true, false }, b.btnKomendy.Select(x => x.interactable));
        // A second jetpack tap during flight turns the jetpack off and closes the menu.
        Engine.Tap(menu.Find("jetpackCmd"));
        Assert.False(b.jetPackGO.activeSelf || dataGlobal.jetpackFuel || menu.gameObject.activeSelf);
        // With naMaszynie true, every command button is disabled and the jetpack tap has no
        // effect.
        dataGlobal.naMaszynie = true;
        Use("jetpackCmd");
        Assert.True(menu.gameObject.activeSelf && !b.jetPackGO.activeSelf && b.btnKomendy.All(x => !x.interactable));
        // This tap closes the menu. After naMaszynie is cleared, reopening it in Use makes all
        // three buttons interactable again.
        Engine.Tap(GameObject.Find("ibotonBtn"));
        dataGlobal.naMaszynie = false;
        Use("hookCmd");
        Assert.True(b.hakPanel.activeSelf && b.touchAnim.activeSelf && b.btnKomendy.All(x => x.interactable));

        // The bike use takes the count from 2 to 1, shown as "x1", and shows the flying bike_leci
        // model.
        Use("bikeCmd");
        Assert.Equal(("x1", false, true), (b.iloscPrzyjazduCount.text, bike.Find("meshes").gameObject.activeSelf, bike.Find("bike_leci").gameObject.activeSelf));
        Use("robotCmd");
        // After 3.5 s the bike has landed exactly at the player's position. The robot count is 1,
        // and the police car and spawn effect have been cloned.
        Engine.Run(3.5f);
        Assert.Equal((true, false, b.gracz.position), (bike.Find("meshes").gameObject.activeSelf, bike.Find("bike_leci").gameObject.activeSelf, bike.position));
        Assert.Equal((1, "x1", 1), (dataGlobal.iloscRobotow, b.iloscRobotCount.text, dataGlobal.robotyGracza.Count));
        Assert.True(GameObject.Find("policeCar(Clone)") && GameObject.Find("spawnEffect(Clone)"));
        // With iloscRobotow already at 3, the robot call is refused with "MAXIMUM" and the
        // anim_noAmmo state.
        dataGlobal.iloscRobotow = 3;
        Use("robotCmd");
        Assert.Equal(("MAXIMUM", "anim_noAmmo"), (b.noInfo.GetComponent<Text>().text, b.noInfo.GetComponent<Animator>().state));
        dataGlobal.iloscRobotow = 0;
        // With a 4-unit box placed at z=10, the robot call reports "NO SPACE". The stored
        // iloscRobot stays at 1, so a refused spawn does not use up a robot.
        var wall = Add<BoxCollider>("wall");
        (wall.size, wall.transform.position) = (Vector3.one * 4, new Vector3(0, 0, 10));
        Use("robotCmd");
        Assert.Equal(("NO SPACE", 1), (b.noInfo.GetComponent<Text>().text, PlayerPrefs.GetInt("iloscRobot")));
    }

    [Fact]
    public void J21_JetpackFliesSinksAndRunsDry()
    {
        Engine.Reset();
        var b = Boton();
        var (jc, player) = (b.jetPackGO.GetComponent<jetpackCtrl>(), b.gracz);
        // Level 5 is enough here, unlike the lvl 4 lock that J20 hits.
        PlayerPrefs.SetInt("lvl", 5);
        b.jetpack();
        // Holding the press for 1 s lifts the player to about y=10, starts both flame systems and
        // sets the field of view to 90.
        Engine.Press(jc);
        Engine.Run(1);
        float top = player.position.y;
        Assert.InRange(top, 9.5f, 10.5f);
        Assert.Equal((true, true, 90f), (jc.lt.isPlaying, jc.rt.isPlaying, jc.cam.fieldOfView));
        // Within 0.25 s of release the player drops about 5 units and the flames stop. The field
        // of view is easing back, and about 5% of the fuel has been used.
        Engine.Release(jc);
        Engine.Run(0.25f);
        Assert.InRange(player.position.y, top - 5.5f, top - 4.5f);
        Assert.True(!jc.lt.isPlaying);
        Assert.InRange(jc.cam.fieldOfView, 88.5f, 88.8f);
        Assert.InRange(b.paliwoJetpacka.fillAmount, 0.94f, 0.96f);
        // Six more seconds bring the field of view fully back to 60.
        Engine.Run(6);
        Assert.Equal(60f, jc.cam.fieldOfView);

        // At y=100 with 0.01 fuel, a 0.3 s press does not lift the player at all. The jetpack runs
        // dry: iloscJetpack goes from 2 to 1, the jetpack and jetpackFuel are switched off, and
        // the jump button returns.
        player.position = new Vector3(0, 100, 0);
        b.paliwoJetpacka.fillAmount = 0.01f;
        Engine.Press(jc);
        Engine.Run(0.3f);
        Assert.Equal((100f, 1, "x1"), (player.position.y, PlayerPrefs.GetInt("iloscJetpack"), jc.iloscJet.text));
        Assert.True(!b.jetPackGO.activeSelf && !dataGlobal.jetpackFuel && !jc.lt.isPlaying && b.jump.activeSelf);
    }

    [Fact]
    public void J23_BikeAndCarAreEnteredDrivenAndLeft()
    {
        Engine.Reset();
        var b = Boton();
        var player = b.gracz.gameObject;
        // The player starts at y=1, just above the ground box, whose top face is at y=0 (centre
        // -0.5, height 1).
        player.transform.position = Vector3.up;
        var (vc, mch) = (player.AddComponent<vehicleController>(), player.AddComponent<mainCharacterCtrl>());
        // Both controllers start disabled. Leaving the bike later must re-enable mch, which the
        // fact asserts.
        vc.enabled = mch.enabled = false;
        Obj("view", player); Obj("auto_target", player);
        var bHUD = Add<AudioSource>("gameCtrl", tag: "gameCtrl").gameObject.AddComponent<builderHUD>();
        bHUD.soundClips = new AudioClip[19];
        var aim = Add<celownik>("aim");
        (aim.mainChar, aim.auto_target, mch.celownik, mch.pktWystrzalu, mch.szk) = (player.transform, player.transform, aim.transform, Obj("muzzle").transform, Add<strzelanieZkarabinu>("gun"));
        (vc.mCh, vc.bHUD, vc.iBooton, vc.characterAnim, vc.vehicleSpeed) = (mch, bHUD, b, player.AddComponent<Animator>(), 1);
        // One button is shared by vc and mch, and each tap calls driveVehicle. The fact uses it
        // both to enter and to leave a vehicle.
        vc.come_in = mch.comeIn = Off(Btn("comeIn", null, vc.driveVehicle).gameObject);
        var icon = vc.come_in.AddComponent<Image>();
        var (gas, brake) = (Add<gasVehicle>("gas"), Add<stopVehicle>("brake"));
        (gas.vc, brake.vc, vc.gaz_btn, vc.stop_btn) = (vc, vc, Off(gas.gameObject), Off(brake.gameObject));
        vc.UIdata = new[] { Obj("hud0"), Obj("hud1"), Obj("hud2"), Obj("hud3") };
        var ground = Add<BoxCollider>("ground");
        (ground.center, ground.size) = (Vector3.down / 2, new Vector3(500, 1, 500));

        // The bike becomes drivable through its tag, a Rigidbody, a 2-unit trigger and an
        // enableComeIn that offers the bikeIcon sprite.
        var bike = b.iBoton.gameObject;
        bike.tag = "vehicle_two_wheels";
        bike.AddComponent<Rigidbody>();
        bike.AddComponent<AudioSource>();
        var trigger = bike.AddComponent<BoxCollider>();
        (trigger.isTrigger, trigger.size) = (true, Vector3.one * 2);
        var comeIn = bike.AddComponent<enableComeIn>();
        (comeIn.come_in, comeIn.bHUD, comeIn.icon) = (vc.come_in, bHUD, new Sprite { name = "bikeIcon" });
        var meshes = bike.transform.Find("meshes").gameObject;
        Obj("front_wheel_mesh", Obj("steer_mesh", meshes)); Obj("back_wheel_mesh", meshes);
        var wheels = Obj("colliders", bike);
        // Two WheelColliders are placed one unit ahead of and one unit behind the bike's centre.
        foreach (var z in new[] { 1, -1 }) Add<WheelCollider>("wheel", wheels).transform.localPosition = new Vector3(0, 0, z);
        var fx = Obj("effects", bike);
        var light = Add<Light>("redLight", fx);
        Off(Add<ParticleSystem>("brakeEffect", fx).gameObject); Off(Obj("brakeEffect_sand", fx));
        Engine.Step();
        // Moving 7 units along x puts the player inside the bike trigger at x=7. The entry button
        // then appears with the bike's icon, and the bike becomes vehicleToDrive.
        player.GetComponent<CharacterController>().Move(new Vector3(7, 0, 0));
        Engine.Run(0.05f);
        Assert.Equal((true, "bikeIcon", bike), (vc.come_in.activeSelf, icon.sprite.name, vc.vehicleToDrive));
        // Entering parents the player to the bike, shows the gas button and sets naMaszynie.
        Engine.Tap(vc.come_in);
        Assert.Equal((bike.transform, true, true), (player.transform.parent, vc.gaz_btn.activeSelf, dataGlobal.naMaszynie));
        // After 1 s of gas, 0.5 s of brake holds the bike still for the next 0.25 s with redLight
        // on. Braking for a further 1.25 s moves it back by more than 0.1.
        Engine.Press(gas);
        Engine.Run(1);
        Engine.Release(gas);
        Engine.Press(brake);
        Engine.Run(0.5f);
        float z0 = bike.transform.position.z;
        Engine.Run(0.25f);
        Assert.True(z0 > 1 && light.enabled && bike.transform.position.z == z0);
        Engine.Run(1.25f);
        Assert.True(bike.transform.position.z < z0 - 0.1f);
        Engine.Release(brake);
        // Leaving unparents the player, hides the gas button, clears naMaszynie, restores the
        // player controllers and makes the bike kinematic.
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
        Assert.Equal((true, "carIcon", 0.1f), (vc.come_in.activeSelf, icon.sprite.name, car.agent.speed));
        // Entering the car removes its "auto" tag and disables the car and its agent. Leaving
        // restores them, and within 1.5 s the agent has a path again.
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
        // Both flags are cleared so that the Escape key reaches the dialog.
        dataGlobal.inTutorial = dataGlobal.inPause = false;
        quitdialog q = null;
        Transform dialog = null;
        // LoadScene(0) runs this builder. The "menu" button later loads the scene again and
        // rebuilds it, which replaces q.
        Engine.RegisterScene(0, "city", () =>
        {
            q = Add<quitdialog>("quitDialog");
            dialog = Obj("dialog", q.gameObject).transform;
            q.g = new GameObject("adBanner", typeof(RectTransform));
            (q.ias1, q.ias2, q.ias3) = (Add<Image>("ias1"), Add<Image>("ias2"), Add<Image>("ias3"));
            foreach (var ias in new[] { q.ias1, q.ias2, q.ias3 }) ias.gameObject.AddComponent<IAS_HandlerCanvas>().enabled = false;
            foreach (var (name, act) in new (string, UnityAction)[] { ("back", q.wroc), ("quit", q.wylacz), ("menu", q.menu),
                ("respawn", q.respawn), ("rate", q.rate), ("addExp", q.addExp) }) Btn(name, dialog.gameObject, act);
        });
        SceneManager.LoadScene(0);
        Engine.Run(0.1f);
        // The dialog is shown after load until an IAS_Manager exists. Once one is added, the
        // dialog closes and ias3 shows the placeholder sprite.
        Assert.True(dialog.gameObject.activeSelf);
        Add<IAS_Manager>("ias");
        Engine.Run(0.1f);
        Assert.Equal((false, "ias_banner_placeholder"), (dialog.gameObject.activeSelf, q.ias3.sprite.name));

        // Escape opens the dialog and mutes the game by setting timeScale and volume to 0. It also
        // logs a hidden banner and an IAS refresh.
        Engine.Key(KeyCode.Escape);
        Assert.Equal((true, 0f, 0f), (dialog.gameObject.activeSelf, Time.timeScale, AudioListener.volume));
        Assert.Equal(new[] { "AdMob: banner hidden", "IAS: banners refreshed (0, 1, True)" }, Engine.Log.Skip(Engine.Log.Count - 2));
        // The back button undoes the pause and shows the banner again.
        Engine.Tap(dialog.Find("back"));
        Assert.Equal((false, 1f, 1f, "AdMob: banner shown"), (dialog.gameObject.activeSelf, Time.timeScale, AudioListener.volume, Engine.Log.Last()));
        // With noAds set and the game paused, back closes the dialog but leaves timeScale at 0 and
        // shows no banner.
        PlayerPrefs.SetInt("noAds", 1);
        dataGlobal.inPause = true;
        Engine.Key(KeyCode.Escape);
        Engine.Tap(dialog.Find("back"));
        Assert.Equal((false, 0f, "IAS: banners refreshed (0, 1, True)"), (dialog.gameObject.activeSelf, Time.timeScale, Engine.Log.Last()));
        dataGlobal.inPause = false;

        Engine.Key(KeyCode.Escape);
        // The rate button is checked only by the prefix of the logged OpenURL call.
        Engine.Tap(dialog.Find("rate"));
        Assert.StartsWith("Application.OpenURL: https://play.google.com/store/apps/details?id=", Engine.Log.Last());
        dataGlobal.graczGlowny = Obj("Player");
        // Respawn moves the current graczGlowny to a fixed position.
        Engine.Tap(dialog.Find("respawn"));
        Assert.Equal(new Vector3(-205.57f, 0.3f, -366.35f), dataGlobal.graczGlowny.transform.position);
        PlayerPrefs.SetInt("lvl", 1);
        dataGlobal.expTxt = Add<Text>("exp");
        // At lvl 1, addExp leaves the experience text between 20 and 49 out of 100, as the regular
        // expression allows.
        Engine.Tap(dialog.Find("addExp"));
        Assert.Matches("^Exp [2-4][0-9]/100$", dataGlobal.expTxt.text);
        PlayerPrefs.SetInt("firstRun", 1);
        // Quit requests an application quit, deletes firstRun, and sets timeScale and volume back
        // to 1.
        Engine.Tap(dialog.Find("quit"));
        Assert.Equal((true, false, 1f, 1f), (Engine.QuitRequested, PlayerPrefs.HasKey("firstRun"), Time.timeScale, AudioListener.volume));
        var old = q;
        // The menu button reloads the scene. The old quitdialog compares equal to null afterwards,
        // and the builder supplies a new one.
        Engine.Tap(dialog.Find("menu"));
        Assert.Equal("IAS: banners refreshed (0, 1, False)", Engine.Log.Last(l => l.StartsWith("IAS")));
        Assert.True(old == null && q != null);
    }
}
