using System.Collections.Generic;
using System.Linq;
using globalData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Build;

public class CityTests
{
    /// <summary>The city player as the scene wires it: at the origin facing +z, the main camera behind it.</summary>
    static mainCharacterCtrl Player()
    {
        dataGlobal.cel = Vector3.zero;
        dataGlobal.uruchomHak = dataGlobal.mozeStrzelac = false;
        dataGlobal.fabryki = new List<GameObject>();
        Add<Camera>("camera", tag: "MainCamera").transform.position = new Vector3(0, 4, -8);
        Obj("gameCtrl", tag: "gameCtrl");
        Obj("streets", tag: "p_ulica");
        Obj("people", tag: "p_cywile");
        var p = Obj("Player", tag: "Player");
        p.AddComponent<CharacterController>().center = Vector3.up;
        p.AddComponent<AudioSource>();
        var model = Obj("model", p);
        Obj("legs", model); Obj("arms", model);
        Obj("chest", model).transform.localPosition = Vector3.up;
        var m = p.AddComponent<mainCharacterCtrl>();
        m._animator = p.AddComponent<Animator>();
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

    static void NoErrors() => Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error: "));

    [Fact]
    public void J10_JoystickWalksAndTurnsThePlayer()
    {
        Engine.Reset();
        var m = Player();
        var p = m.transform;
        Engine.Step();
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
        Assert.Equal(12f, p.eulerAngles.y, 2);
        Engine.Stick(0, 0);
        Engine.Step();
        Assert.False(m._animator.GetBool("biegnie"));

        dataGlobal.cel = new Vector3(0, 4, 40);
        dataGlobal.koniecGry = true;
        Engine.Stick(0, 1);
        Engine.Run(0.5f);
        Assert.Equal(5f, p.position.z, 3);
        Assert.Equal(new Vector3(640, 360, 48), m.celownik.position);
        NoErrors();
    }
}
