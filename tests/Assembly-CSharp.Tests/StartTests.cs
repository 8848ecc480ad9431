/*
 * Runs the start-up and in-game flows on the city scene from City.Build, loaded through LoadCity
 * as build index 0. Tests call playGame and the other components directly, then step frames. They
 * check active objects, animator states, PlayerPrefs, dataGlobal flags and the Engine.Log lines
 * from stubbed ad services. Playing treats the game as started when the character component is
 * enabled and the game control object is active.
 */
using globalData;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Build;

/// <summary>The start's jobs, on the example's city scene (build index 0) as the start loads it.</summary>
public class StartTests
{
    /// <summary>
    /// Registers and loads the scene, and steps one frame before looking up playButton.
    /// </summary>
    internal static playGame LoadCity()
    {
        Engine.RegisterScene(0, "city", City.Build);
        SceneManager.LoadScene(0);
        Engine.Step();
        return GameObject.Find("playButton").GetComponent<playGame>();
    }

    static bool Playing(playGame pg) => pg.mCh.enabled && pg.gameCtrl.activeSelf;

    [Fact]
    public void J1_PlayStartsTheGameOnlyPastTheLicenceCheck()
    {
        Engine.Reset();
        var pg = LoadCity();
        var menu = GameObject.Find("menu");
        var start = Add<rozpocznijGre>("start");
        (start.menuPanel, start.tm, start.pg) = (menu, pg.tm, pg);
        // With amazon set, sprawdzCzyKupiono does not start the game: the menu and camA remain and
        // no mech-tagged objects exist.
        pg.amazon = true;
        pg.playGameOn();
        start.sprawdzCzyKupiono();
        Engine.Step();
        Assert.False(Playing(pg));
        Assert.True(menu.activeSelf && pg.camA != null);
        Assert.Empty(GameObject.FindGameObjectsWithTag("mech"));

        pg.amazon = false;
        // rozpocznij starts the game directly. It refreshes the banners, hides the ad and starts
        // both animations. It also shows the in-game objects, enables the character, hides the
        // menu and creates 17 mech-tagged objects. camA is gone one frame later.
        start.rozpocznij();
        Assert.Contains("IAS: banners refreshed (0, 1, False)", Engine.Log);
        Assert.False(pg.ad.gameObject.activeSelf);
        Assert.True(pg.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("play_anim"));
        Assert.True(pg.title.GetCurrentAnimatorStateInfo(0).IsName("menu_anim"));
        Assert.All(new[] { pg.gameCtrl, pg.iBoton, pg.strzelaj, pg.celownik, pg.mainCam, pg.Joystick }, g => Assert.True(g.activeSelf));
        Assert.True(pg.mCh.enabled);
        Assert.False(menu.activeSelf);
        Assert.Equal(17, GameObject.FindGameObjectsWithTag("mech").Length);
        Engine.Step();
        Assert.True(pg.camA == null);
        Assert.Equal("Level 1", GameObject.Find("level").GetComponent<Text>().text);

        SceneManager.LoadScene(0);
        Engine.Step();
        pg = GameObject.Find("playButton").GetComponent<playGame>();
        start = Add<rozpocznijGre>("start");
        (start.menuPanel, start.tm, start.pg) = (GameObject.Find("menu"), pg.tm, pg);
        // After a reload, a stored southCity flag makes sprawdzCzyKupiono start the game at once.
        PlayerPrefs.SetInt("southCity", 1);
        start.sprawdzCzyKupiono();
        Assert.True(Playing(pg));
        Assert.False(start.menuPanel.activeSelf);
    }

    [Fact]
    public void J18_HitsLowerHealthUntilGameOverReloadsTheScene()
    {
        Engine.Reset();
        var pg = LoadCity();
        pg.playGameOn();
        Engine.Step();
        var hpText = GameObject.FindGameObjectWithTag("hpText").GetComponent<Text>();
        // Twenty hpGracza(1) calls are checked against a range of 85 to 95 rather than an exact
        // value. The text and the fill amount both follow the stored number.
        for (int i = 0; i < 20; i++) dataGlobal.hpGracza(1);
        int hp = PlayerPrefs.GetInt("hpGracza");
        Assert.InRange(hp, 85, 95);
        Assert.Equal("HP " + hp + "/100", hpText.text);
        Assert.Equal(hp / 100f, GameObject.FindGameObjectWithTag("hpImg").GetComponent<Image>().fillAmount, 3);

        var items = GameObject.Find("itemSpawner").GetComponent<tworzenieItemow>().items;
        // The spawner's sixth item, placed on the player, restores hpGracza to 100 within 0.1 s.
        Object.Instantiate(items[5], pg.mCh.transform.position, Quaternion.identity);
        Engine.Run(0.1f);
        Assert.Equal(100, PlayerPrefs.GetInt("hpGracza"));
        Assert.Equal("HP 100/100", hpText.text);

        var hud = GameObject.FindGameObjectWithTag("wstepnyUI");
        while (!dataGlobal.koniecGry) dataGlobal.hpGracza(100);
        Assert.Equal("HP 0/100", hpText.text);
        Assert.Equal(100, PlayerPrefs.GetInt("hpGracza"));
        Assert.Contains("AdMob: interstitial loaded and shown", Engine.Log);
        Assert.False(hud.activeSelf);
        Assert.True(GameObject.FindGameObjectWithTag("gameOver").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("anim_gameOver"));
        Assert.True(pg.mCh.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("bazooka_koniecgry"));
        Assert.True(pg.ad.gameObject.activeSelf);
        Engine.Run(9.9f);
        Assert.True(hud != null);
        Engine.Run(0.2f);
        Assert.True(hud == null && GameObject.FindGameObjectWithTag("wstepnyUI") != null);

        PlayerPrefs.SetInt("noAds", 1);
        Engine.Log.Clear();
        GameObject.Find("playButton").GetComponent<playGame>().playGameOn();
        Engine.Step();
        while (!dataGlobal.koniecGry) dataGlobal.hpGracza(100);
        Assert.DoesNotContain("AdMob: interstitial loaded and shown", Engine.Log);
    }

    [Fact]
    public void J30_BorderCrossingHidesTheHudAndLoadsTheNextScene()
    {
        Engine.Reset();
        var pg = LoadCity();
        Engine.RegisterScene(1, "next", () => Obj("nextCity"));
        pg.playGameOn();
        Engine.Step();
        // On foot: the crossing camera is Camera.main once the main camera is off; the city reloads.
        pg.mCh.transform.position = Vector3.back * 300;
        Engine.Run(7.1f);
        // Standing 300 units back for 7.1 s must log no error and must reload the city, destroying
        // the old playButton.
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
        Assert.True(pg == null);
        pg = GameObject.Find("playButton").GetComponent<playGame>();
        pg.playGameOn();
        Engine.Step();
        PlayerPrefs.SetInt("lvl", 5);
        var abilities = pg.iBoton.GetComponent<ibotonCtrl>();
        abilities.jetpack();
        Assert.True(dataGlobal.jetpackFuel);
        var crossing = GameObject.Find("borderCrossing").GetComponent<przejscieGraniczne>();
        // Stepping onto the crossing turns off the jetpack and the character and hides both
        // interface parts. It starts the animations and audio and disables the main camera. Scene
        // 1 then loads between 6.9 s and 7.1 s later.
        crossing.zaladujScene = 1;
        pg.mCh.transform.position = crossing.transform.position;
        Engine.Step();
        Assert.False(dataGlobal.jetpackFuel || abilities.jetPackGO.activeSelf || pg.mCh.gameObject.activeSelf);
        Assert.False(crossing.ui.activeSelf || crossing.uiCelownik.activeSelf);
        Assert.True(crossing.zmnniejszObraz.GetCurrentAnimatorStateInfo(0).IsName("przejscieGraniczne"));
        Assert.True(crossing.cameraAnim.GetCurrentAnimatorStateInfo(0).IsName("anim_camera_przejscieGraniczne"));
        Assert.True(crossing.GetComponent<AudioSource>().isPlaying);
        Assert.False(pg.mainCam.GetComponent<Camera>().enabled);
        Engine.Run(6.9f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Engine.Run(0.2f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("nextCity"));
    }
}
