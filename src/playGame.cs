/*
 * Starts play from the menu. playGameOn goes straight to playGameTrue unless amazon is set; in
 * that case it needs a saved access key or the unlock ID in entitlements. playGameTrue hides the
 * ad panel, plays the menu animations, turns on gameplay objects and controls, calls tm's
 * rozpocznijTworzenieMechow when tm is set, and destroys camA. pause and unPause set the time
 * scale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class playGame : MonoBehaviour {
    public Animator title;
    public mainCharacterCtrl mCh;
    public GameObject gameCtrl, mainCam, camA, iBoton, Joystick, strzelaj, celownik;

    List<string> entitlements;

    public RectTransform ad, ad2;

    public bool amazon;
    public tworcaMechow tm;

    


    public void loadScene(string str)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(str);
    }

    public void playGameOn()
    {
        if (!amazon)
        {
            
            playGameTrue();
            return;
        }
        
        if (PlayerPrefs.HasKey("access") || (entitlements != null && entitlements.Contains("solratec.destroyit.fullversionunlocker")))
        {
            
            playGameTrue();
            return;
        }
       
    }

    public void playGameTrue()
    {
        IAS_Manager.RefreshBanners(0, 1, false, null);
        globalData.dataGlobal.inTutorial = true;
        ad.gameObject.SetActive(false);
        GetComponent<Animator>().Play("play_anim");
        title.Play("menu_anim");
        gameCtrl.SetActive(true);
        iBoton.SetActive(true);
        strzelaj.SetActive(true);
        celownik.SetActive(true);
        mainCam.SetActive(true);
        Joystick.SetActive(true);
        mCh.enabled = true;
        if (tm != null) { tm.rozpocznijTworzenieMechow(); }
        Destroy(camA);

    }

    public void pause()
    {
        Time.timeScale = 0f;
    }

    public void unPause()
    {
        // Also clears the inTutorial flag that playGameTrue set.
        globalData.dataGlobal.inTutorial = false;
        Time.timeScale = 1f;
    }
}
