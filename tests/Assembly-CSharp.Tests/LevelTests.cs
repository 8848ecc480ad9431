/*
 * Drives the level-up and unlock flow of mainCharacterCtrl on a hand-built scene. Locks and Notice
 * create the lock objects and the unlock notice that the component writes to. The tests then raise
 * experience or preload a saved level. They check PlayerPrefs, the level text, the notice and
 * which locks were destroyed. Each test starts with Engine.Reset because the scene and prefs live
 * in the shared Engine.
 */
using System.Linq;
using globalData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Build;

public class LevelTests
{
    /// <summary>
    /// Returns one lock per button, each a child of a non-interactable button named name plus its
    /// index. For example, Locks("weaponButton", 5)[0] belongs to weaponButton0, so an unlock shows
    /// up as that button turning interactable.
    /// </summary>
    static GameObject[] Locks(string name, int n) => Enumerable.Range(0, n).Select(i =>
    {
        var button = Add<Button>(name + i);
        button.interactable = false;
        return Obj("lock", button.gameObject);
    }).ToArray();

    /// <summary>The unlock notice in the layout infoUnlockedFunc reads: board, heading box, image, name.</summary>
    static (Text, Image, Text) Notice(mainCharacterCtrl mch)
    {
        mch.infoUnlocked = Obj("infoUnlocked");
        var board = Obj("board", mch.infoUnlocked);
        return (Add<Text>("heading", Obj("headingBox", board)), Add<Image>("image", board), Add<Text>("name", board));
    }

    [Fact]
    public void J17_ExperienceLevelsUpAndUnlocks()
    {
        Engine.Reset();
        var mch = Add<mainCharacterCtrl>("Player", tag: "Player");
        mch.enabled = false;
        mch.exp = Add<Text>("exp");
        mch.level = Add<Text>("level");
        mch.imgItemu = Enumerable.Range(0, 10).Select(i => new Sprite { name = "item" + i }).ToArray();
        mch.lockedPowerUps = Locks("powerUp", 4);
        mch.lockedWeapons = Locks("weaponButton", 5);
        var (heading, image, itemName) = Notice(mch);
        mch.infoUnlocked.SetActive(false);
        Engine.Step();

        // With exp at 99 and lvl at 4, a single dodajExp call moves lvl to 5. That level unlocks
        // the first weapon and the first power-up.
        PlayerPrefs.SetInt("lvl", 4);
        PlayerPrefs.SetInt("exp", 99);
        dataGlobal.dodajExp();
        Assert.Equal(5, PlayerPrefs.GetInt("lvl"));
        Assert.Equal("Level 5", mch.level.text);
        Assert.True(mch.infoUnlocked.activeSelf);
        Assert.Equal("(i) NEW WEAPON UNLOCKED", heading.text);
        Assert.Equal(("UZI", "item6"), (itemName.text, image.sprite.name));
        // The reference is taken before stepping because Unity's Destroy takes effect at the end
        // of the frame. The lock still exists here and compares equal to null only after
        // Engine.Step.
        var uziLock = mch.lockedWeapons[0];
        Assert.True(uziLock != null);
        Engine.Step();
        Assert.True(uziLock == null && mch.lockedPowerUps[0] == null);
        Assert.True(GameObject.Find("weaponButton0").GetComponent<Button>().interactable);
        Assert.True(GameObject.Find("powerUp0").GetComponent<Button>().interactable);
        Assert.Equal(1, PlayerPrefs.GetInt("uzi"));

        // From lvl 9 the same single call reaches level 10. It shows a power-up notice and sets
        // powerUps to 2, but the second weapon stays locked.
        PlayerPrefs.SetInt("lvl", 9);
        PlayerPrefs.SetInt("exp", 99);
        dataGlobal.dodajExp();
        Assert.Equal("(i) NEW POWER-UP UNLOCKED", heading.text);
        Assert.Equal("CALL BIKE", itemName.text);
        Assert.Equal(2, PlayerPrefs.GetInt("powerUps"));
        Assert.False(GameObject.Find("weaponButton1").GetComponent<Button>().interactable);
    }

    [Fact]
    public void J17_SavedLevelUnlocksAtStartAndNoticeEquipsWeapon()
    {
        Engine.Reset();
        var m = CityTests.Player();
        m.lockedPowerUps = Locks("powerUp", 4);
        m.lockedWeapons = Locks("weaponButton", 5);
        var (heading, _, itemName) = Notice(m);
        // The notice is prefilled as if it showed MK4, so wylaczDialogUnlocked below has a weapon
        // to act on.
        heading.text = "(i) NEW WEAPON UNLOCKED";
        itemName.text = "MK4";
        PlayerPrefs.SetInt("exp", 0);
        PlayerPrefs.SetInt("lvl", 12);
        // A saved lvl of 12 is applied during these first frames. Only the first two locks of each
        // list are removed.
        Engine.Run(0.05f);
        bool Open(string button) => GameObject.Find(button).GetComponent<Button>().interactable;
        Assert.Equal(new[] { true, true, false }, new[] { "powerUp0", "powerUp1", "powerUp2" }.Select(Open));
        Assert.Equal(new[] { true, true, false }, new[] { "weaponButton0", "weaponButton1", "weaponButton2" }.Select(Open));
        Assert.True(m.lockedWeapons[1] == null && m.lockedWeapons[2] != null);
        Assert.Equal(3, m.szk.bron);

        m.wylaczDialogUnlocked();
        Assert.Equal((2, "30 / 90"), (m.szk.bron, m.szk.ammoCountTxt.text));
        Assert.False(m.infoUnlocked.activeSelf);
    }
}
