// The city scene (build index 0) as the scene file would hold it: the objects the scripts look up,
// named, tagged and laid out as they expect, their public fields and the buttons' persistent
// listeners wired. Missing art and sound are blank named placeholders.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class City
{
    /// <summary>
    /// Prefabs come first because the scene objects built after them hold references to them: items
    /// must exist before the mech's ammo list, and rocket and grenade before the robot, the guns
    /// and the rocket button. Each object with children is passed to Prefab only after its last
    /// child is added.
    /// </summary>
    public static void Build()
    {
        // Prefabs: outside the scene, instantiated by the scripts.
        var explosion = Prefab(O("explosion"));
        explosion.AddComponent<ParticleSystem>();
        // The value 2 is set on the explosion before it is copied, so spawnEffect starts with the
        // same component and value.
        explosion.AddComponent<znisz>().czasDoZniszczenia = 2;
        // spawnEffect is a copy of the already marked explosion, which is then marked in its own
        // right. It gets its own name next, because the copy starts from explosion's.
        var spawnEffect = Prefab(Object.Instantiate(explosion));
        spawnEffect.name = "spawnEffect";
        // Indices matter: 0 grenade, 3 mk4, 4 pistolet, 8 uzi, 9 rakieta. The mech's ammo list
        // below picks from them by position. Four items (hak, jetpack, robot, rower) have a null
        // tag, which O treats as no tag. The number is each pickup's ileDodacJednostek.
        var items = new[] { Item("item_grenade", "grenade", 5), Item("item_hak", null, 1), Item("item_jetpack", null, 1),
            Item("item_mk4", "mk4", 30), Item("item_pistolet", "pistolet", 27), Item("item_hp", "hp", 100),
            Item("item_robot", null, 1), Item("item_rower", null, 1), Item("item_uzi", "uzi", 32), Item("item_rakieta", "rakieta", 5) };
        // The rocket gets a null wrakGameObj, while the grenade gets the explosion. Each
        // projectile's name and tag are both the string passed in.
        var rocket = Projectile("rakieta", null);
        var grenade = Projectile("grenade", explosion);

        // The mech is built whole and only then marked as a prefab, so its model, gun and flash
        // are part of it.
        var mech = O("mech", null, 0, 0, 0, "mech");
        var m = mech.AddComponent<mechCtrl>();
        m.anim = mech.AddComponent<Animator>();
        // The mech starts inert: animator off, body collider off and model hidden. Only the
        // trigger sphere stays on.
        m.anim.enabled = false;
        m.aSource = mech.AddComponent<AudioSource>();
        m.aClips = new[] { Clip("mechAlert"), Clip("mechFire"), Clip("mechDeath") };
        var sense = mech.AddComponent<SphereCollider>();
        (sense.isTrigger, sense.center, sense.radius) = (true, new Vector3(0, 3, 0), 20);
        // With its centre at 3 and a height of 6, the body box spans from the ground at y 0 to y
        // 6.
        m.bc = Box(mech, new Vector3(0, 3, 0), new Vector3(4, 6, 4), false);
        m.bc.enabled = false;
        var mechModel = O("model", mech);
        mechModel.SetActive(false);
        // Rig returns the head, so the renderer sits on the armature's head, 5 up.
        m.smr = Rig(O("armature", mechModel), 5).AddComponent<SkinnedMeshRenderer>();
        // The muzzle sits 4 up and 1 forward and carries weapon index 0. The same transform serves
        // as the firing point.
        m.ps = Gun("gun", mechModel, 0, 0, 4, 1);
        m.pktWystrzalu = m.ps.transform;
        m.ps2 = O("flash", m.ps.gameObject).AddComponent<ParticleSystem>();
        m.wrakRobota = explosion;
        // In order these are pistolet, uzi, mk4, rakieta and grenade: items[4], [8], [3], [9] and
        // [0].
        m.naboje = new[] { items[4], items[8], items[3], items[9], items[0] };
        Prefab(mech);

        var robot = O("robot", null, 0, 0, 0, "robotGracza");
        var r = robot.AddComponent<mojRobot>();
        r.nma = robot.AddComponent<NavMeshAgent>();
        r.mojAnim = robot.AddComponent<Animator>();
        robot.AddComponent<Rigidbody>();
        // The box is 3 tall and centred at 1.5, so it stands on the ground.
        Box(robot, new Vector3(0, 1.5f, 0), new Vector3(2, 3, 2), false);
        // Audio returns the AudioSource it adds, already holding a clip named robotHit, and that
        // source goes straight into the controller.
        robot.AddComponent<mojRobotCtrl>().audioS = Audio(robot, "robotHit");
        Rig(O("model", robot), 2);
        // The robot's gun uses weapon index 1, 2 up and 0.8 forward. Its transform also becomes
        // the robot's firing point.
        var robotGun = Gun("gun", robot, 1, 0, 2, 0.8f);
        (r.pktWystrzalu, r.ps2, r.rakieta, r.wrak) = (robotGun.transform, O("flash", robotGun.gameObject).AddComponent<ParticleSystem>(), rocket, explosion);
        Prefab(robot);
        var policeCar = O("policeCar");
        // The police car has a single solid 2 x 2 x 4 box, 1 up, and no script.
        Box(policeCar, new Vector3(0, 1, 0), new Vector3(2, 2, 4), false);
        O("body", policeCar).AddComponent<MeshRenderer>();
        Prefab(policeCar);

        var car = O("car", null, 0, 0, 0, "auto");
        var sc = car.AddComponent<samochod_ctrl>();
        sc.agent = car.AddComponent<NavMeshAgent>();
        // The car is driven by its NavMeshAgent at speed 20. The kinematic Rigidbody below keeps
        // physics from pushing it.
        sc.agent.speed = 20;
        sc.icon = Sprite("icon_car");
        car.AddComponent<Rigidbody>().isKinematic = true;
        // The car has two boxes: a 6 x 3 x 8 trigger zone around the body and a smaller 2 x 1.5 x
        // 4 solid box inside it.
        Box(car, Vector3.zero, new Vector3(6, 3, 8), true);
        Box(car, Vector3.zero, new Vector3(2, 1.5f, 4), false);
        O("body", car).AddComponent<MeshRenderer>();
        // The wreck child is present but hidden at start.
        O("wreck", car).SetActive(false);
        Prefab(car);
        var person = O("person");
        person.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        // The body is placed 1 up, matching the capsule's centre, and its SkinnedMeshRenderer is
        // handed to cywil_ctrl.
        person.AddComponent<cywil_ctrl>().smr = O("body", person, 0, 1, 0).AddComponent<SkinnedMeshRenderer>();
        Prefab(person);

        // The world.
        Box(O("ground", null, 0, -0.5f, 0), Vector3.zero, new Vector3(2000, 1, 2000), false);
        var camObj = O("Main Camera", null, 0, 3, -3, "MainCamera");
        var cam = camObj.AddComponent<Camera>();
        camObj.AddComponent<Animator>();
        var follow = camObj.AddComponent<SmoothFollow2>();
        var closer = camObj.AddComponent<przybizKamere>();
        // The main camera is built but switched off. The intro camera, tagged MainCamera too and
        // left active, is the one showing at start.
        camObj.SetActive(false);
        var intro = O("introCamera", null, 0, 20, -40, "MainCamera");
        intro.AddComponent<Camera>();
        intro.AddComponent<Animator>();
        var ias = O("IAS_Manager");
        ias.AddComponent<IAS_Manager>();
        var gameCtrl = O("gameCtrl", null, 0, 0, 0, "gameCtrl");
        var bHUD = gameCtrl.AddComponent<builderHUD>();
        // Select(Clip) makes one blank clip per name, so the clips keep this list's order by
        // index.
        bHUD.soundClips = new[] { "tree_fall_down", "hit_wood", "walk", "disapear", "attempt", "pull", "spring", "builded",
            "changeItemPos", "collectItem", "parrot", "enemyPunch", "enemyHammerMiss", "enemyHitPlayer", "timeWrap",
            "bicycleBreak", "bicycleHit", "bicycleWoodHit", "peopleScream" }.Select(Clip).ToArray();
        gameCtrl.AddComponent<AudioSource>();
        // gameCtrl is inactive from the start, so the world built under it later stays inactive
        // too.
        gameCtrl.SetActive(false);

        var player = O("Player", null, 0, 0, 0, "Player");
        player.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        var anim = player.AddComponent<Animator>();
        // The hook-to-stand transition is added to the player's Animator before anything else uses
        // it.
        PlayerTransitions(anim);
        // A null clip name gives an AudioSource with no clip.
        Audio(player, null);
        var mCh = player.AddComponent<mainCharacterCtrl>();
        // Both player controllers start disabled.
        mCh.enabled = false;
        var vc = player.AddComponent<vehicleController>();
        vc.enabled = false;
        // The model's children are legs, body at 0.7 and head at 1.4. The builder section later
        // finds that head by the path model/head.
        Rig(O("model", player), 1.4f);
        // auto_target is 5 ahead of the player at height 1.
        var autoTarget = O("auto_target", player, 0, 1, 5);
        // One camTarget transform, 2.5 up, serves both camera scripts. It is the player's third
        // child, after model and auto_target; the mineral notices later rely on that, so adding a
        // child before it would shift it.
        follow.target = closer.camTarget = O("camTarget", player, 0, 2.5f, 0).transform;
        var guns = O("guns", player, 0.4f, 1.4f, 0.6f);
        var szk = guns.AddComponent<strzelanieZkarabinu>();
        szk.source = Audio(guns, "bulletHit");
        // The weapon names and their order matter: each weapon's muzzle Gun gets its position in
        // this list as its weapon index (pistol 0 up to rocketLauncher 5). The same index picks
        // its button later, and gunSounds follow this order.
        szk.weapons = new[] { "pistol", "uzi", "mk4", "bazooka", "grenadeLauncher", "rocketLauncher" }.Select((n, i) =>
        {
            var w = O(n, guns);
            Gun("muzzle", w, i, 0, 0, 0.8f);
            O("flash", w, 0, 0, 0.8f).AddComponent<ParticleSystem>();
            // Every weapon starts hidden.
            w.SetActive(false);
            return w;
        }).ToArray();
        // Each clip is named shot_ plus the weapon's name, so gunSounds[3] is shot_bazooka, lined
        // up with weapons[3].
        szk.gunSounds = szk.weapons.Select(w => Clip("shot_" + w.name)).ToArray();
        (szk.mainChar, szk.rakieta, szk.grenade) = (player.transform, rocket, grenade);
        var jetpack = O("jetpack", player, 0, 1.2f, -0.4f);
        var flames = new[] { -0.2f, 0.2f }.Select(x => O("flame", jetpack, x, 0, 0).AddComponent<ParticleSystem>()).ToArray();
        // A 90 degree turn about x points each flame's forward axis straight down, under the
        // jetpack.
        foreach (var f in flames) f.transform.localEulerAngles = new Vector3(90, 0, 0);
        jetpack.SetActive(false);
        var line = O("hookLine", player, 0, 1.4f, 0).AddComponent<LineRenderer>();
        line.enabled = false;
        // The launcher, 2 up and 1.2 forward on the right, becomes the rocket button's only firing
        // point.
        var launcher = O("launcher", player, 0.6f, 2, 1.2f);

        var ulica = O("p_ulica", null, 0, 0, 0, "p_ulica");
        // The ten street points stand 1.5 up, at 150 or 220 from the origin on the axes and the
        // diagonals.
        foreach (var (x, z) in new[] { (150, 0), (-150, 0), (0, 150), (0, -150), (150, 150), (-150, 150), (150, -150), (-150, -150), (220, 0), (-220, 0) })
            O("point", ulica, x, 1.5f, z);
        var cywile = O("p_cywile", null, 0, 0, 0, "p_cywile");
        // The angles step by 45 from 20, and the radii cycle 40, 60, 80. For example, i 0 gives 20
        // degrees at 40, i 1 gives 65 at 60, i 2 gives 110 at 80 and i 3 gives 155 at 40.
        for (int i = 0; i < 8; i++) Ring("point", cywile, i * 45 + 20, 40 + i % 3 * 20);

        var bike = O("bike", null, 0, 0, 70, "vehicle_two_wheels");
        var comeInBike = bike.AddComponent<enableComeIn>();
        bike.AddComponent<Rigidbody>().mass = 100;
        // As with the car, a large trigger box surrounds a small solid one.
        Box(bike, new Vector3(0, 1, 0), new Vector3(3, 2, 4), true);
        Box(bike, new Vector3(0, 0.8f, 0), new Vector3(0.6f, 1.2f, 2), false);
        var bikeAgent = bike.AddComponent<NavMeshAgent>();
        (bikeAgent.speed, bikeAgent.stoppingDistance) = (20, 3);
        Audio(bike, "bikeEngine");
        var meshes = O("meshes", bike);
        // The front wheel hangs under steer_mesh: 1 up minus 0.6 puts it at 0.4, level with the
        // back wheel.
        O("front_wheel_mesh", O("steer_mesh", meshes, 0, 1, 0.7f), 0, -0.6f, 0);
        O("back_wheel_mesh", meshes, 0, 0.4f, -0.7f);
        var wheels = O("colliders", bike);
        // Both wheel colliders sit 0.5 up, 0.7 in front of and behind the centre.
        O("front_wheel", wheels, 0, 0.5f, 0.7f).AddComponent<WheelCollider>();
        O("back_wheel", wheels, 0, 0.5f, -0.7f).AddComponent<WheelCollider>();
        var effects = O("effects", bike);
        // All the bike's effects start off: the light is disabled and the other objects are
        // inactive.
        O("redLight", effects, 0, 1, -1).AddComponent<Light>().enabled = false;
        O("brakeEffect", effects).AddComponent<ParticleSystem>().gameObject.SetActive(false);
        O("brakeEffect_sand", effects).SetActive(false);
        O("bike_leci", bike).SetActive(false);

        var spawner = O("mechSpawner");
        var tm = spawner.AddComponent<tworcaMechow>();
        tm.mech = mech;
        // Twenty spawn spots, 18 degrees apart, sit 80 out on a full circle from 0 to 342 degrees.
        for (int i = 0; i < 20; i++) Ring("spot", spawner, i * 18, 80);
        var itemSpawner = O("itemSpawner");
        itemSpawner.AddComponent<tworzenieItemow>().items = items;
        // Twelve item spots sit 25 out, every 30 degrees starting at 15.
        for (int i = 0; i < 12; i++) Ring("spot", itemSpawner, i * 30 + 15, 25);

        var factory = O("factory", null, -40, 0, 40);
        var fc = factory.AddComponent<factory_ctrl>();
        // A 12 x 10 x 12 trigger wraps the 10 x 10 x 10 solid box of the whole building.
        Box(factory, new Vector3(0, 5, 0), new Vector3(12, 10, 12), true);
        fc.whole = O("whole", factory);
        fc.whole.AddComponent<MeshRenderer>();
        Box(fc.whole, new Vector3(0, 5, 0), new Vector3(10, 10, 10), false);
        fc.pieces = O("pieces", factory);
        fc.allPieces = Enumerable.Range(0, 3).Select(i =>
        {
            // The three pieces sit at x -4, 0 and 4, 3 up, each tagged factory.
            var p = O("piece", fc.pieces, i * 4 - 4, 3, 0, "factory");
            p.AddComponent<detach>();
            p.AddComponent<MeshRenderer>();
            Box(p, Vector3.zero, new Vector3(3, 3, 3), false);
            O("chunk", p);
            return p;
        }).ToList();
        // Only the whole building shows at start; the pieces group is hidden.
        fc.pieces.SetActive(false);
        // Antennas high up, as celownik reads them: each mast's first child, whose first child is drawn.
        var antennas = O("antennas");
        foreach (var (x, z) in new[] { (0, 120), (120, 0), (-120, 0), (0, -120) })
            O("lamp", O("top", O("mast", antennas, x, 0, z), 0, 50, 0)).AddComponent<MeshRenderer>();

        var border = O("borderCrossing", null, 0, 0, -300);
        // The border crossing sits 300 south of the origin, behind a 40 x 4 x 4 trigger box.
        var crossing = border.AddComponent<przejscieGraniczne>();
        Box(border, new Vector3(0, 2, 0), new Vector3(40, 4, 4), true);
        Audio(border, "crossing");

        // The canvas: the HUD under wstepnyUI, the dialogs and the menu beside it.
        var canvas = UI("Canvas", null, tag: "canvas");
        var hud = UI("wstepnyUI", canvas, tag: "wstepnyUI");
        var score = Txt("wynik", hud, "0", "wynik");
        var level = Txt("level", hud, "Level 1");
        var exp = Txt("exp", hud, "EXP 0/100");
        var hpText = Txt("hpText", hud, "HP100/100", "hpText");
        var hpImg = Img("hpImg", hud, "hpImg");
        // The count texts are bikes 0, jetpacks 1, rockets 2, hooks 3 and robots 4. Later wiring
        // picks them by these indices: the rocket button takes counts[2], the jetpack takes
        // counts[1], ib takes counts[0] and counts[4], and the hook takes counts[3].
        var counts = new[] { "bikes", "jetpacks", "rockets", "hooks", "robots" }.Select(n => Txt(n, hud, "x0")).ToArray();
        // Rockets are the only count that starts above zero.
        counts[2].text = "x100";
        var aim = UI("celownik", hud, false);
        var cel = aim.AddComponent<celownik>();
        (cel.mainChar, cel.auto_target) = (player.transform, autoTarget.transform);
        // The factory is added to a list the celownik already holds, not assigned.
        cel.fabryki.Add(factory);
        cel.wszystkieAnteny = antennas.transform;
        var joystick = UI("Joystick", hud, false);
        // noInfo, with its Animator and noAmmo source, is shared by the rocket button and the
        // abilities controller.
        var noInfo = Txt("noInfo", hud, "");
        noInfo.gameObject.AddComponent<Animator>();
        var noInfoSound = Audio(noInfo.gameObject, "noAmmo");
        var videoAdGO = UI("videoAd", canvas, false);
        var va = videoAdGO.AddComponent<videoAd>();
        va.mCh = mCh;
        // The listener is a persistent one on the button, created while the ad dialog is still
        // inactive.
        Btn("watchVideo", videoAdGO, va.wlaczVideoAd);

        var shoot = UI("shootButtons", hud, false);
        // The button is created without a listener. The strzelaj component has to exist before its
        // method can be the target, so the listener is added after the component.
        var rocketButton = Btn("rocketButton", shoot, null);
        var st = rocketButton.gameObject.AddComponent<strzelaj>();
        rocketButton.onClick.AddListener(st.strzelanie);
        (st.punktyStrzalu, st.mainCharAnim, st.iloscRakiet, st.mchctrl, st.videoAd, st.rakieta) =
            (new[] { launcher.transform }, anim, counts[2], mCh, videoAdGO, rocket);
        st.animOdejmnij = UI("minusRocket", hud).AddComponent<Animator>();
        (st.animOutOfAmmo, st.aSource) = (noInfo.GetComponent<Animator>(), noInfoSound);
        st.pe = UI("noAmmoEffect", rocketButton.gameObject).AddComponent<ParticleSystem>();
        var gunButton = UI("gunButton", shoot);
        // The gun button has no Button component, only an Image and an EventTrigger. Pressing
        // calls strzelaj and releasing calls przestanStrzelac, so the gun fires only while the
        // button is held.
        gunButton.AddComponent<Image>();
        var trigger = gunButton.AddComponent<EventTrigger>();
        Bind(trigger, EventTriggerType.PointerDown, szk.strzelaj);
        Bind(trigger, EventTriggerType.PointerUp, szk.przestanStrzelac);
        var jumpButton = Btn("jumpButton", shoot, mCh.addJumpFunc);
        var weaponList = UI("weaponList", hud, false);
        // Select's index parameter gives each lambda its own i, so, for example, bazookaButton
        // calls setWeapon(3). The buttons start inactive.
        var weaponButtons = szk.weapons.Select((w, i) => Btn(w.name + "Button", weaponList, () => szk.setWeapon(i), false)).ToArray();
        var weaponsButton = Btn("weaponsButton", shoot, null);
        // The same pattern as the rocket button: the component is added first, then its method is
        // wired.
        var list = weaponsButton.gameObject.AddComponent<bronie>();
        list.wszystkieBronie = weaponList.transform;
        weaponsButton.onClick.AddListener(list.listaBroni);
        szk.ammoCountTxt = Txt("ammo", hud, "");
        szk.reloadingObj = UI("reloading", hud, false);
        szk.reloadingObj.AddComponent<Animator>();

        var abilities = Btn("abilitiesButton", hud, null, false);
        var ib = abilities.gameObject.AddComponent<ibotonCtrl>();
        abilities.onClick.AddListener(ib.aktywujBoton);
        var commands = UI("commands", hud, false);
        // The commands are bike 0, jetpack 1, hook 2 and robot 3. btnKomendy takes the first
        // three; the lock list reorders them.
        var cmd = new[] { Btn("bikeCommand", commands, ib.przyjedzDoGracza), Btn("jetpackCommand", commands, ib.jetpack),
            Btn("hookCommand", commands, ib.hak), Btn("robotCommand", commands, ib.robot) };
        var fuelFrame = Img("fuelFrame", hud);
        // The fuel bar sits inside a frame whose Image is disabled, and it starts with a fill of
        // 0.
        fuelFrame.enabled = false;
        var fuel = Img("fuel", fuelFrame.gameObject);
        fuel.fillAmount = 0;
        // jetpackCtrl runs all the time (it is also the player's fall); its button shows with the jetpack.
        var jetControl = UI("jetpackControl", hud);
        var jc = jetControl.AddComponent<jetpackCtrl>();
        // The jetpack button starts inactive under an always-active controller.
        var jetButton = UI("jetpackButton", jetControl, false);
        jetButton.AddComponent<Image>();
        (jc.chC, jc.postac, jc.lt, jc.rt, jc.audio) = (player.GetComponent<CharacterController>(), player.transform, flames[0], flames[1], Audio(jetControl, "jetpack"));
        (jc.fill, jc.boton, jc.iloscJet, jc.cam) = (fuel, ib, counts[1], cam);
        var hookPanel = UI("hookPanel", hud, false);
        // The hook panel is placed at screen point 640, 480.
        hookPanel.transform.position = new Vector3(640, 480, 0);
        var touchHint = UI("touchHint", hud, false);
        // The same touchHint object goes to hakCtrl and, below, to ib.
        hookPanel.AddComponent<hakCtrl>().touchAnim = touchHint;
        var levelUpToUnlock = Txt("levelUpToUnlock", hud, "LEVEL UP TO UNLOCK").gameObject;
        levelUpToUnlock.SetActive(false);
        (ib.komendy, ib.iBoton, ib.gracz, ib.jetPackGO, ib.jump, ib.aSource, ib.im, ib.childOfJetpack) =
            (commands.transform, bike.transform, player.transform, jetButton, jumpButton.gameObject, Audio(abilities.gameObject, "click"), fuelFrame, jetpack);
        (ib.iloscPrzyjazduCount, ib.iloscRobotCount, ib.paliwoJetpacka, ib.hakPanel, ib.touchAnim, ib.spawnEffect) =
            (counts[0], counts[4], fuel, hookPanel, touchHint, spawnEffect);
        (ib.noInfo, ib.noInfoSound, ib.robotGracza, ib.policeCar, ib.levelUpToUnlock, ib.btnKomendy) =
            (noInfo.gameObject, noInfoSound, new[] { robot, robot, robot }, policeCar, levelUpToUnlock, cmd.Take(3).ToArray());

        var comeIn = Btn("comeIn", hud, vc.driveVehicle, false);
        var gas = UI("gasButton", hud, false);
        // The gas and brake controls, like the gun button, are images plus scripts rather than
        // Buttons.
        gas.AddComponent<Image>();
        var gv = gas.AddComponent<gasVehicle>();
        (gv.vc, gv.mainCharacter) = (vc, player.transform);
        var brake = UI("brakeButton", hud, false);
        brake.AddComponent<Image>();
        var sv = brake.AddComponent<stopVehicle>();
        (sv.vc, sv.mainCharacter) = (vc, player.transform);
        (comeInBike.come_in, comeInBike.bHUD, comeInBike.icon) = (comeIn.gameObject, bHUD, Sprite("icon_bike"));
        (vc.characterAnim, vc.bikeBrake, vc.bHUD, vc.stop_btn, vc.gaz_btn, vc.come_in, vc.iBooton, vc.mCh) =
            (anim, Clip("bikeBrake"), bHUD, brake, gas, comeIn.gameObject, ib, mCh);
        // 300 is the bike's vehicleSpeed.
        vc.vehicleSpeed = 300;
        // The UIdata order is weapons, gun, rocket, jump.
        vc.UIdata = new[] { weaponsButton.gameObject, gunButton, rocketButton.gameObject, jumpButton.gameObject };

        var notice = UI("itemNotice", hud, false);
        // UI always creates a RectTransform, so this cast holds. The same is true of the
        // satisfaction bar.
        var adPanel = (RectTransform)UI("adPanel", canvas).transform;
        var quit = UI("quitDialog", canvas);
        var q = quit.AddComponent<quitdialog>();
        var pausePanel = UI("pausePanel", hud);
        (q.p, q.pauseBg, q.ad) = (pausePanel.transform, pausePanel.AddComponent<Image>(), adPanel);
        // The pause panel stays active, but its background Image starts disabled.
        q.pauseBg.enabled = false;
        q.im = UI("pauseIcon", pausePanel, false);
        Btn("pauseButton", hud, q.pause);
        var satisfaction = UI("satisfaction", hud);
        satisfaction.AddComponent<poziomZadowolenia>().rt = (RectTransform)UI("satisfactionBar", satisfaction).transform;
        var shop = UI("shop", canvas, false);
        var zk = shop.AddComponent<zakupy>();
        (zk.GooglePlay, zk.joystick) = (true, joystick);
        foreach (var item in new[] { "rockets", "jetpacks", "bikes", "bigpack" })
            Btn("buy_" + item, shop, () => zk.buy(item));
        Btn("closeShop", shop, zk.uruchomSklep);
        // Both closeShop and shopButton call uruchomSklep.
        Btn("shopButton", hud, zk.uruchomSklep);
        UI("noAdsButton", hud).AddComponent<NoAdsButtonHandler>();

        q.g = UI("quitPanel", quit);
        (q.ias1, q.ias2, q.ias3) = (Banner(q.g), Banner(q.g), Banner(q.g));
        Btn("resumeButton", q.g, q.wroc);
        Btn("exitButton", q.g, q.wylacz);
        Btn("menuButton", q.g, q.menu);
        Btn("respawnButton", q.g, q.respawn);
        Btn("rateButton", q.g, q.rate);
        Btn("addExpButton", q.g, q.addExp);

        var info = UI("infoUnlocked", canvas, false);
        var board = UI("board", info);
        Txt("heading", UI("headingBox", board), "");
        Img("image", board);
        Txt("name", board, "");
        Btn("closeUnlocked", board, mCh.wylaczDialogUnlocked);
        var endMission = UI("endMission", canvas, false);
        Txt("missionText", endMission, "MISSION COMPLETE");
        UI("gameOver", canvas, tag: "gameOver").AddComponent<Animator>();
        var plusAmmo = UI("plusAmmo", canvas, false);
        Txt("plusAmmoText", plusAmmo, "+ AMMO");
        var levelUp = UI("levelUp", canvas);
        Btn("rewardButton", levelUp, mCh.dodajNagrode);
        (crossing.ui, crossing.uiCelownik, crossing.ibotonC, crossing.zaladujScene) = (hud, aim, ib, 0);
        crossing.zmnniejszObraz = UI("screenShrink", canvas).AddComponent<Animator>();
        crossing.sciemnijObraz = UI("screenFade", canvas).AddComponent<Animator>();

        var menu = UI("menu", canvas);
        var pg = Btn("playButton", menu, null).gameObject.AddComponent<playGame>();
        // The play button follows the same order as the rocket button: component first, then its
        // listener.
        pg.GetComponent<Button>().onClick.AddListener(pg.playGameOn);
        pg.gameObject.AddComponent<Animator>();
        (pg.title, pg.mCh, pg.gameCtrl, pg.mainCam, pg.camA, pg.iBoton, pg.Joystick, pg.strzelaj, pg.celownik, pg.ad, pg.tm) =
            (menu.AddComponent<Animator>(), mCh, gameCtrl, camObj, intro, abilities.gameObject, joystick, shoot, aim, adPanel, tm);
        // The tutorial hint that play shows: its button ends the tutorial (playGame.unPause) and closes it.
        var tutorial = UI("tutorial", shoot);
        Txt("tutorialText", tutorial, "MOVE WITH THE STICK, TAP TO FIRE");
        // The two listeners run in order: unPause first, then the hint hides itself.
        Btn("tutorialOk", tutorial, pg.unPause).onClick.AddListener(() => tutorial.SetActive(false));

        (mCh._animator, mCh._speedMovement, mCh.rotateSpeed, mCh.auto_target, mCh.bronie) = (anim, 10, 100, autoTarget.transform, szk.weapons);
        (mCh.level, mCh.exp, mCh.score, mCh.auta, mCh.cywile, mCh.invetory) = (level, exp, score, new[] { car }, new[] { person }, counts);
        (mCh.infoMineraly, mCh.rodzajItemu, mCh.iloscItemu) = (notice, Img("itemImage", notice), Txt("itemCount", notice, ""));
        // The sprite order differs from the items array. Each sprite is named item_ plus the name.
        mCh.imgItemu = new[] { "rakieta", "jetpack", "rower", "hak", "robot", "hp", "uzi", "mk4", "grenade", "bazooka" }.Select(n => Sprite("item_" + n)).ToArray();
        (mCh.levelUpAnim, mCh.aSourceLevelUp, mCh.nagrodyImg, mCh.iloscNagrody) =
            (levelUp.AddComponent<Animator>(), Audio(levelUp, "levelUp"), Img("rewardImage", levelUp), Txt("rewardCount", levelUp, ""));
        (mCh.endOfGame, mCh.graczDostalClip, mCh.hpGracza, mCh.hpGraczaImg) = (Clip("endOfGame"), Clip("playerHit"), hpText, hpImg);
        (mCh.hakEffect, mCh.hakAudio, mCh.hakLineRender, mCh.iloscHak) = (O("hookEffect", player).AddComponent<ParticleSystem>(), Clip("hook"), line, counts[3]);
        (mCh.ad, mCh.comeIn, mCh.celownik, mCh.szk, mCh.endMission, mCh.infoUnlocked, mCh.plusAmmo) =
            (adPanel, comeIn.gameObject, aim.transform, szk, endMission, info, plusAmmo);
        // The lock order is jetpack, bike, hook, robot. Lock disables each button and adds its
        // lock child.
        mCh.lockedPowerUps = new[] { cmd[1], cmd[0], cmd[2], cmd[3] }.Select(Lock).ToArray();
        // Indices 1, 2, 5, 4 and 3 are uzi, mk4, rocketLauncher, grenadeLauncher and bazooka. The
        // pistol, index 0, is never locked.
        mCh.lockedWeapons = new[] { 1, 2, 5, 4, 3 }.Select(i => Lock(weaponButtons[i])).ToArray();

        // Builder mode: the island east of the start, under gameCtrl, which play switches on (its scripts look
        // gameCtrl up as they wake). Its 4 x 4 tiles are 4 apart; the builder camera looks straight down on them
        // at 20 pixels a metre (grid0 at the screen's 520 240, grid15 at 760 480).
        var palm = Prefab(O("palm", null, 0, 0, 0, "palm"));
        // The palm's collider and gridRays both start off.
        palm.AddComponent<CapsuleCollider>().enabled = false;
        palm.AddComponent<gridRays>().enabled = false;
        // The 90 degree turn about x points grid_ray's forward axis straight down from 2 up.
        O("grid_ray", palm, 0, 2, 0).transform.localEulerAngles = new Vector3(90, 0, 0);
        Engine.RegisterResource("environment/palm", palm);
        // The same palm object is registered under both resource paths.
        Engine.RegisterResource("environment/build_palm", palm);
        foreach (var mineral in new[] { "wood", "leaves", "seed" })
        {
            // Each mineral is a root UI object tagged with its own name. Its count child starts
            // inactive.
            var item = UI(mineral, null, tag: mineral);
            item.AddComponent<CanvasGroup>();
            item.AddComponent<dragItem>();
            Txt("n", UI("count", item, false), "");
            Engine.RegisterResource("inventory/" + mineral, item);
            O(mineral + "Info", follow.target.gameObject).SetActive(false); // rotateObj's notices: the player's third child
        }
        // model/head exists because Rig made it at 1.4 under the player's model.
        O("shoulder", O("arm", player.transform.Find("model/head").gameObject)); // where the parrot lands

        // The world sits at 40, 0, 16 under inactive gameCtrl.
        var world = O("world", gameCtrl, 40, 0, 16, "world");
        var grids = world.AddComponent<loadGridData>();
        var gridSystem = O("grid_system", world);
        for (int i = 0; i < 16; i++)
        {
            // Tile i sits at x i%4*4-6 and z i/4*4-6. grid0 is at (-6, -6), grid5 at (-2, -2) and
            // grid15 at (6, 6), so the island spans world x 34 to 46 and z 10 to 22.
            var tile = O("grid" + i, gridSystem, i % 4 * 4 - 6, 0, i / 4 * 4 - 6, "grid_on");
            tile.AddComponent<MeshRenderer>().enabled = false;
            // Both the tile's renderer and its 0.2 thick box start disabled.
            Box(tile, Vector3.zero, new Vector3(4, 0.2f, 4), false).enabled = false;
        }
        // The parrot hangs under ara_target, 2 up at (-8, 8) in world space.
        var ara = O("ara", O("ara_target", world, -8, 2, 8));
        O("wings", ara);
        O("tail", ara);
        O("sparkles", ara).SetActive(false);
        Box(ara, Vector3.zero, Vector3.one, false);
        // The fly transition is added before the parrot's controller script.
        ParrotTransitions(ara.AddComponent<Animator>());
        ara.AddComponent<ara_Ctrl>();
        var pile = O("pile", world, -10, 0, -4);
        // The pile's three pieces sit 0.4 apart, 0.5 up, each tagged with its mineral.
        foreach (var (mineral, x) in new[] { ("wood", 0f), ("wood", 0.4f), ("leaves", 0.8f) })
        {
            var piece = O(mineral, pile, x, 0.5f, 0, mineral);
            piece.AddComponent<MeshRenderer>();
            Box(piece, Vector3.zero, Vector3.one, true);
            piece.AddComponent<rotateObj>();
        }
        var place = O("housePlace", world, 12, 0, 0);
        place.AddComponent<objBuildTrigger>();
        Box(place, new Vector3(0, 1, 0), new Vector3(4, 2, 4), true);
        O("grids_data", place).SetActive(false);
        var icon = O("houseIcon", place, 0, 3, 0, "allIconsToShowHide");
        var editor = icon.AddComponent<onTouchOpenEditor>();
        (editor.uiOfBuilder, editor.enabled) = ("houseEditor", false);
        icon.AddComponent<SpriteRenderer>().enabled = false;
        // The icon's sprite and box both start disabled.
        Box(icon, Vector3.zero, new Vector3(2, 2, 2), false).enabled = false;
        foreach (var z in new[] { -4, 4 })
        {
            // Two enemies stand at x -14, z -4 and 4, both aimed at the player.
            var e = O("blackEnemy", world, -14, 0, z).AddComponent<enemy>();
            e.mainCharacter = player.transform;
            e.gameObject.AddComponent<Animator>();
            Box(e.gameObject, new Vector3(0, 1, 0), new Vector3(1, 2, 1), false);
            O("body", e.gameObject).AddComponent<SkinnedMeshRenderer>();
            O("die", e.gameObject).AddComponent<ParticleSystem>();
            Bind(e.gameObject.AddComponent<EventTrigger>(), EventTriggerType.PointerUp, e.healthSubtract); // in the game its animation events hit it
        }
        var builderCam = O("builderCamera", null, 40, 31.3f, 16, "MainCamera");
        // The builder camera is 31.3 above the world's centre, pitched 90 degrees to look straight
        // down.
        builderCam.transform.localEulerAngles = new Vector3(90, 0, 0);
        var bCam = builderCam.AddComponent<Camera>();
        builderCam.SetActive(false);
        // Camera.main once the main camera is off (made after it and the builder camera), facing out past the gate, away from the city.
        var crossingCam = O("crossingCamera", border, 0, 5, 10, "MainCamera");
        // Local (0, 5, 10) under the border gives world (0, 5, -290). A 180 degree yaw faces it
        // toward -z.
        crossingCam.transform.localEulerAngles = new Vector3(0, 180, 0);
        crossingCam.AddComponent<Camera>();
        // The crossing camera stays active, so two MainCamera-tagged cameras are live from the
        // start.
        crossing.cameraAnim = crossingCam.AddComponent<Animator>();

        var builderUI = UI("builder_ui", canvas, false);
        var palmItem = UI("palmItem", builderUI, tag: "palm");
        // palmItem sits at screen point 640, 60 and drags through the builder camera.
        palmItem.transform.position = new Vector3(640, 60, 0);
        palmItem.AddComponent<DragHandeler>().cameraS = bCam;
        Btn("weaponButton", builderUI, bHUD.enableWeapon);
        Btn("inventoryButton", builderUI, bHUD.activateInventory);
        Btn("saveButton", builderUI, grids.saveAllGridData);
        var editors = UI("all_builder_UI", canvas);
        UI("houseEditor", editors, false);
        var inventory = UI("inventory", canvas, false, "inventory");
        var slots = UI("minerals", UI("left_side", inventory));
        // The four slots sit at screen x 100, 200, 300 and 400, height 600.
        for (int i = 0; i < 4; i++) UI("slot" + i, slots).AddComponent<dropItem>().transform.position = new Vector3(100 + 100 * i, 600, 0);
        var craft = UI("craft", inventory).AddComponent<dropItem>();
        (craft.craft, craft.transform.position) = (true, new Vector3(700, 600, 0));
        Btn("builderButton", shoot, bHUD.enableBuilder);
        (bHUD.builderCamera, bHUD.allBuilderUI, bHUD.inventory, grids.inventory) = (builderCam.transform, editors, inventory.transform, inventory.transform);
    }

    /// <summary>The player's animator controller: it leaves the hook's state when "hak" is cleared.</summary>
    public static void PlayerTransitions(Animator a) => Engine.Transition(a, "bazooka_hak", "bazooka_stoi", "hak", false);

    /// <summary>The parrot's animator controller: from any state it flies once "canFly" is set.</summary>
    public static void ParrotTransitions(Animator a) => Engine.Transition(a, null, "fly", "canFly", true);

    /// <summary>
    /// The object is parented without keeping its world position, so x, y and z are local to the
    /// parent, or world coordinates when there is no parent. A null tag leaves the tag unset.
    /// </summary>
    static GameObject O(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = null)
    {
        var g = new GameObject(name);
        // Parenting comes before the position is set, so the position lands in the parent's space.
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = new Vector3(x, y, z);
        if (tag != null) g.tag = tag;
        return g;
    }

    /// <summary>
    /// Ring ignores O's position and places the object on a flat circle. Degrees turn clockwise
    /// from +z seen from above: Ring at 90 degrees with radius 80 gives (80, 0, 0).
    /// </summary>
    static GameObject Ring(string name, GameObject parent, float degrees, float radius)
    {
        var g = O(name, parent);
        g.transform.localPosition = Quaternion.Euler(0, degrees, 0) * Vector3.forward * radius;
        return g;
    }

    /// <summary>A model whose third child (the chest or head that shooters aim at) stands at the given height.</summary>
    static GameObject Rig(GameObject model, float height)
    {
        // The order of the children gives legs, body at half the height, and head third at the
        // full height.
        O("legs", model);
        O("body", model, 0, height / 2);
        return O("head", model, 0, height);
    }

    /// <summary>
    /// Every prefab passes through Engine.MarkAsset, and callers use what it returns.
    /// </summary>
    static GameObject Prefab(GameObject g) => Engine.MarkAsset(g);

    static BoxCollider Box(GameObject g, Vector3 center, Vector3 size, bool trigger)
    {
        // The tuple sets the centre, size and trigger flag in one step, and the collider is
        // returned so callers can disable it.
        var b = g.AddComponent<BoxCollider>();
        (b.center, b.size, b.isTrigger) = (center, size, trigger);
        return b;
    }

    /// <summary>
    /// Every call makes a new object, so two Clip("bulletHit") calls give two separate clips that
    /// share a name.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };
    static Sprite Sprite(string name) => new Sprite { name = name };

    static AudioSource Audio(GameObject g, string clip)
    {
        var a = g.AddComponent<AudioSource>();
        // A null name gives an AudioSource with no clip.
        if (clip != null) a.clip = Clip(clip);
        return a;
    }

    /// <summary>A particle system whose hits count: it holds a strzelanieZkarabinu for its weapon.</summary>
    static ParticleSystem Gun(string name, GameObject parent, int weapon, float x, float y, float z)
    {
        var g = O(name, parent, x, y, z);
        // Every Gun carries its own strzelanieZkarabinu, separate from the one on the player's
        // guns object. Its bron value is the weapon index.
        var s = g.AddComponent<strzelanieZkarabinu>();
        (s.bron, s.source) = (weapon, Audio(g, "bulletHit"));
        return g.AddComponent<ParticleSystem>();
    }

    static GameObject Item(string name, string tag, int amount)
    {
        var g = O(name, null, 0, 0, 0, tag);
        // The pickup trigger is 2 x 2 x 2 and centred 1 up. Its amount goes into
        // ileDodacJednostek.
        var z = g.AddComponent<zabierzObiekt>();
        (z.aSource, z.bc, z.ileDodacJednostek) = (Audio(g, "pickup"), Box(g, new Vector3(0, 1, 0), new Vector3(2, 2, 2), true), amount);
        // halo and the rendered object both sit 1 up, at the box's centre.
        O("halo", g, 0, 1, 0);
        O("object", g, 0, 1, 0).AddComponent<MeshRenderer>();
        return Prefab(g);
    }

    static GameObject Projectile(string tag, GameObject blast)
    {
        // A projectile's name and tag are both the tag string.
        var g = O(tag, null, 0, 0, 0, tag);
        g.AddComponent<doCelu>().wrakGameObj = blast;
        g.AddComponent<Rigidbody>();
        // The box is long on z, 0.3 x 0.3 x 1.
        Box(g, Vector3.zero, new Vector3(0.3f, 0.3f, 1), false);
        g.AddComponent<MeshRenderer>();
        return Prefab(g);
    }

    static GameObject UI(string name, GameObject parent, bool active = true, string tag = null)
    {
        // Passing typeof(RectTransform) makes the transform a RectTransform, which the casts
        // elsewhere rely on.
        var g = new GameObject(name, typeof(RectTransform));
        if (parent != null) g.transform.SetParent(parent.transform, false);
        if (tag != null) g.tag = tag;
        // The active flag is set last, after parenting and tagging, so objects built inactive are
        // still fully set up.
        g.SetActive(active);
        return g;
    }

    static Text Txt(string name, GameObject parent, string text, string tag = null)
    {
        // A Txt is always created active.
        var t = UI(name, parent, true, tag).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(string name, GameObject parent, string tag = null) => UI(name, parent, true, tag).AddComponent<Image>();

    static Button Btn(string name, GameObject parent, UnityAction onClick, bool active = true)
    {
        // Every Btn also gets an Image.
        var b = UI(name, parent, active).AddComponent<Button>();
        b.gameObject.AddComponent<Image>();
        // A null listener adds nothing, so the caller can add a component first and wire it
        // afterwards.
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>A lock overlay under a button, which stays off until its unlock.</summary>
    static GameObject Lock(Button b)
    {
        // The button is made non-interactable, and the returned lock child goes into mCh's lists.
        b.interactable = false;
        return UI("lock", b.gameObject);
    }

    static Image Banner(GameObject parent)
    {
        var image = Img("banner", parent);
        // Disabling the handler keeps its OnEnable from running now. Once it is enabled, it fills
        // the image's sprite.
        image.gameObject.AddComponent<IAS_HandlerCanvas>().enabled = false;
        return image;
    }

    static void Bind(EventTrigger trigger, EventTriggerType type, UnityAction call)
    {
        var entry = new EventTrigger.Entry { eventID = type };
        // The lambda drops the event data and calls the parameterless action. Every Bind adds a
        // new entry, even for a type already bound.
        entry.callback.AddListener(data => call());
        trigger.triggers.Add(entry);
    }
}
