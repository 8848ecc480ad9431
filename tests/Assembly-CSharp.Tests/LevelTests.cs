using System.Linq;
using globalData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Build;

public class LevelTests
{
    static GameObject[] Locks(string name, int n) => Enumerable.Range(0, n).Select(i =>
    {
        var button = Add<Button>(name + i);
        button.interactable = false;
        return Obj("lock", button.gameObject);
    }).ToArray();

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
        mch.lockedWeapons = Locks("weapon", 5);
        mch.infoUnlocked = Obj("infoUnlocked");
        var board = Obj("board", mch.infoUnlocked);
        var heading = Add<Text>("heading", Obj("headingBox", board));
        var image = Add<Image>("image", board);
        var itemName = Add<Text>("name", board);
        mch.infoUnlocked.SetActive(false);
        Engine.Step();

        PlayerPrefs.SetInt("lvl", 4);
        PlayerPrefs.SetInt("exp", 99);
        dataGlobal.dodajExp();
        Assert.Equal(5, PlayerPrefs.GetInt("lvl"));
        Assert.Equal("Level 5", mch.level.text);
        Assert.True(mch.infoUnlocked.activeSelf);
        Assert.Equal("(i) NEW WEAPON UNLOCKED", heading.text);
        Assert.Equal(("UZI", "item6"), (itemName.text, image.sprite.name));
        var uziLock = mch.lockedWeapons[0];
        Assert.True(uziLock != null);
        Engine.Step();
        Assert.True(uziLock == null && mch.lockedPowerUps[0] == null);
        Assert.True(GameObject.Find("weapon0").GetComponent<Button>().interactable);
        Assert.True(GameObject.Find("powerUp0").GetComponent<Button>().interactable);
        Assert.Equal(1, PlayerPrefs.GetInt("uzi"));

        PlayerPrefs.SetInt("lvl", 9);
        PlayerPrefs.SetInt("exp", 99);
        dataGlobal.dodajExp();
        Assert.Equal("(i) NEW POWER-UP UNLOCKED", heading.text);
        Assert.Equal("CALL BIKE", itemName.text);
        Assert.Equal(2, PlayerPrefs.GetInt("powerUps"));
        Assert.False(GameObject.Find("weapon1").GetComponent<Button>().interactable);
    }
}
