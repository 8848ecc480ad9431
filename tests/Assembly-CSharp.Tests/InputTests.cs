using System.Linq;
using globalData;
using UnityEngine;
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
