/*
 * Checks menu and interface behaviours, one scenario per test, on objects built by hand with the
 * Build helpers. Each test starts from Engine.Reset. Time is advanced with Engine.Step for one
 * frame or Engine.Run for a span of seconds. Results are read from Time, PlayerPrefs, active flags
 * and the Engine.Log lines written by stubbed platform calls such as URL opening and billing. A
 * scene has to be registered with Engine.RegisterScene before it can be loaded.
 */
using System.Linq;
using globalData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Build;

public class MenuTests
{
    [Fact]
    public void J2_PauseStopsAndResumesTime()
    {
        Engine.Reset();
        var pg = Add<playGame>("play");
        dataGlobal.inTutorial = true;
        pg.pause();
        Assert.Equal(0f, Time.timeScale);
        pg.unPause();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(dataGlobal.inTutorial);

        var q = Add<quitdialog>("quit");
        q.p = Obj("pausePanel").AddComponent<RectTransform>();
        q.pauseBg = Add<Image>("pauseBg");
        q.im = Obj("pauseIcon");
        q.ad = new GameObject("ad", typeof(RectTransform)).GetComponent<RectTransform>();
        // quitdialog.pause toggles. The first call sets inPause and drops time scale and volume to
        // 0, and the second call clears inPause and restores both to 1.
        q.pause();
        Assert.True(dataGlobal.inPause);
        Assert.True(q.pauseBg.enabled);
        Assert.Equal((0f, 0f), (Time.timeScale, AudioListener.volume));
        q.pause();
        Assert.False(dataGlobal.inPause);
        Assert.Equal((1f, 1f), (Time.timeScale, AudioListener.volume));
    }

    [Fact]
    public void J4_LoadingScreenLoadsSceneAndShowsProgress()
    {
        Engine.Reset();
        Engine.RegisterScene(1, "city", () => Obj("cityRoot"));
        var go = Obj("loading");
        // The loader starts inactive and is switched on after a frame. Two frames later its text
        // reads 25%, and within 0.1 s scene 1 replaces the current scene, taking the loading
        // object with it.
        go.SetActive(false);
        var l = go.AddComponent<loadLvl>();
        l.txtOfProgress = Add<Text>("progress");
        l.lvlToload = "city";
        Engine.Step();
        go.SetActive(true);
        Engine.Step();
        Engine.Step();
        Assert.Equal("LOADING..25%", l.txtOfProgress.text);
        Engine.Run(0.1f);
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("cityRoot"));
        Assert.Null(GameObject.Find("loading"));

        l = Add<loadLvl>("loading2");
        l.txtOfProgress = Add<Text>("progress2");
        // An unregistered scene name never loads, so progress stays at 0% and the city scene
        // remains.
        l.lvlToload = "nowhere";
        Engine.Run(0.5f);
        Assert.Equal("LOADING..0%", l.txtOfProgress.text);
        Assert.NotNull(GameObject.Find("cityRoot"));
    }

    [Fact]
    public void J8_NoAdsButtonHidesWhenNoAdsBought()
    {
        Engine.Reset();
        var shown = Add<NoAdsButtonHandler>("noAdsShown");
        Engine.Step();
        Assert.True(shown.gameObject.activeSelf);
        // With noAds set, the handler hides its object as soon as the object is activated, with no
        // frame stepped.
        PlayerPrefs.SetInt("noAds", 1);
        var hidden = Obj("noAdsHidden");
        hidden.SetActive(false);
        hidden.AddComponent<NoAdsButtonHandler>();
        hidden.SetActive(true);
        Assert.False(hidden.activeSelf);
    }

    [Fact]
    public void J9_MultiplayerNickIsSavedAndDialogRemoved()
    {
        Engine.Reset();
        var dialog = Obj("dialog");
        var z = Add<zacznijLaczycMulti>("nickPanel", dialog);
        z.nick = Add<InputField>("nick");
        z.connection = Obj("connection");
        z.connection.SetActive(false);
        Engine.Step();
        // With no saved name, the field is filled with Quest followed by digits. The ok call then
        // saves the typed name and shows the connection object. The parent dialog is destroyed
        // between 0.1 s and 0.2 s later.
        Assert.Matches("^Quest[0-9]+$", z.nick.text);
        z.nick.text = "Ala";
        z.ok();
        Assert.Equal("Ala", PlayerPrefs.GetString("playerName"));
        Assert.True(z.connection.activeSelf);
        Engine.Run(0.1f);
        Assert.True(dialog != null);
        Engine.Run(0.1f);
        Assert.True(dialog == null);
    }

    [Fact]
    public void J16_WeaponListUnfoldsOneByOneAndFolds()
    {
        Engine.Reset();
        var b = Add<bronie>("bronie");
        var list = Obj("weaponList");
        for (int i = 0; i < 3; i++) Obj("w" + i, list).SetActive(false);
        list.SetActive(false);
        b.wszystkieBronie = list.transform;
        Engine.Step();
        // listaBroni toggles the list. Opening shows the list and then its children one at a time:
        // only the first after 0.05 s, all of them by 0.25 s. The second call hides every child
        // and the list within 0.3 s.
        b.listaBroni();
        Assert.True(list.activeSelf);
        Engine.Run(0.05f);
        Assert.Equal(new[] { true, false, false }, new[] { 0, 1, 2 }.Select(i => list.transform.GetChild(i).gameObject.activeSelf));
        Engine.Run(0.2f);
        Assert.All(new[] { 0, 1, 2 }, i => Assert.True(list.transform.GetChild(i).gameObject.activeSelf));
        b.listaBroni();
        Engine.Run(0.3f);
        Assert.False(list.activeSelf);
        Assert.All(new[] { 0, 1, 2 }, i => Assert.False(list.transform.GetChild(i).gameObject.activeSelf));
    }

    [Fact]
    public void J19_WinRaisesLevelOnlyForTheCurrentMission()
    {
        Engine.Reset();
        dataGlobal.endMission = Obj("endMission");
        dataGlobal.endMission.SetActive(false);
        PlayerPrefs.SetInt("lvl", 5);
        // win raises lvl only when loadedLvl equals lvl. With lvl 5 and loadedLvl 3 it stays at 5;
        // with both at 5 it becomes 6. The end-mission panel is already shown after the first
        // call.
        PlayerPrefs.SetInt("loadedLvl", 3);
        dataGlobal.win();
        Assert.Equal(5, PlayerPrefs.GetInt("lvl"));
        Assert.True(dataGlobal.endMission.activeSelf);
        PlayerPrefs.SetInt("loadedLvl", 5);
        dataGlobal.win();
        Assert.Equal(6, PlayerPrefs.GetInt("lvl"));
    }

    [Fact]
    public void J31_SatisfactionBarDrainsOver30Seconds()
    {
        Engine.Reset();
        var p = Add<poziomZadowolenia>("zadowolenie");
        p.rt = new GameObject("bar", typeof(RectTransform)).GetComponent<RectTransform>();
        Engine.Step();
        // After 15 s the level is about one half, and the bar's x scale equals it. After 31 s in
        // total it has gone below zero rather than stopping there.
        Engine.Run(15f);
        Assert.InRange(dataGlobal.poziomZadowolenia, 0.48f, 0.52f);
        Assert.Equal(dataGlobal.poziomZadowolenia, p.rt.localScale.x);
        Engine.Run(16f);
        Assert.True(dataGlobal.poziomZadowolenia < 0);
    }

    [Fact]
    public void J5_LoadSceneByName()
    {
        Engine.Reset();
        Engine.RegisterScene(0, "menu", () => Obj("menuRoot"));
        Engine.RegisterScene(1, "city", () => Obj("cityRoot"));
        var pg = Add<playGame>("play");
        Engine.Step();
        // loadScene switches to the named scene within one frame, and the playGame object goes
        // away with the old scene.
        pg.loadScene("city");
        Engine.Step();
        Assert.Equal("city", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("cityRoot"));
        Assert.True(pg == null);
    }

    [Fact]
    public void J6_LinksOpenStorePagesAndRateIsRemembered()
    {
        Engine.Reset();
        Add<www>("www").open();
        Assert.Contains(Engine.Log, l => l.StartsWith("Application.OpenURL: https://play.google.com/store/apps/developer"));
        // The menu scene creates a googleSocial holding its rate button. Once rateUs has opened
        // the market page and stored googleRated, reloading the scene leaves no rate button.
        Engine.RegisterScene(0, "menu", () => Add<googleSocial>("social").rateUsBtn = Obj("rateUs"));
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Engine.Run(0.05f);
        Assert.NotNull(GameObject.Find("rateUs"));
        GameObject.Find("social").GetComponent<googleSocial>().rateUs();
        Assert.Contains(Engine.Log, l => l.StartsWith("Application.OpenURL: market://details?id="));
        Assert.True(PlayerPrefs.HasKey("googleRated"));
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Engine.Run(0.05f);
        Assert.Null(GameObject.Find("rateUs"));
    }

    [Fact]
    public void J7_ShopTogglesAndBillingAnswersUnpaid()
    {
        Engine.Reset();
        var shop = Add<zakupy>("shop");
        shop.joystick = Obj("joystick");
        shop.GooglePlay = true;
        Engine.Step();
        // uruchomSklep toggles the shop and the joystick in opposite directions. The first call
        // hides the shop and shows the joystick, and the second call reverses that.
        shop.uruchomSklep();
        Assert.False(shop.gameObject.activeSelf);
        Assert.True(shop.joystick.activeSelf);
        shop.uruchomSklep();
        Assert.True(shop.gameObject.activeSelf);
        Assert.False(shop.joystick.activeSelf);

        PlayerPrefs.SetInt("iloscRakiet", 3);
        // The billing stub refuses the rockets purchase as unpaid, so iloscRakiet stays at 3. An
        // unknown product such as sword adds no log line.
        shop.buy("rockets");
        Assert.StartsWith("Billing: purchase of ", Engine.Log.Last());
        Assert.EndsWith(".100rockets refused (unpaid)", Engine.Log.Last());
        Assert.Equal(3, PlayerPrefs.GetInt("iloscRakiet"));
        int logged = Engine.Log.Count;
        shop.buy("sword");
        Assert.Equal(logged, Engine.Log.Count);
    }
}
