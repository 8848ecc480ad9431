/*
 * Removes the rate button at start once a googleRated key is saved, and records a plus click under
 * plusBtnGoogle.
 */
using UnityEngine;
using UnityEngine.UI;

public class googleSocial : MonoBehaviour {
    public Text nick;
    public GameObject rateUsBtn;

    public void Awake() {
        if (PlayerPrefs.HasKey("googleRated")) {
            Destroy(rateUsBtn);
        }
    }

    void OnPlayerConnected() {

    }

    void OnPlusClicked() {
        PlayerPrefs.SetInt("plusBtnGoogle", 1);
    }

    public void rateUs() {
        string appPackageName = "market://details?id=com.solratec.destroyit";
        Application.OpenURL(appPackageName);
        PlayerPrefs.SetInt("googleRated", 1);
    }
}
