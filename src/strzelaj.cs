/*
 * Fires a rocket from the first shot point when the stored rocket count is positive and the shared
 * mozeStrzelac flag is clear, lowering the count in PlayerPrefs and the label. With zero rockets
 * it shows a no-ammo message and effects. It also schedules a video-ad panel after 3 s and, unless
 * fbFriends is stored, an ammo offer after 6 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class strzelaj : MonoBehaviour {

	public bool multiplayer;
	public Transform[] punktyStrzalu;
	public Animator mainCharAnim;
	public Text iloscRakiet;
	public Animator animOdejmnij;
	public Animator animOutOfAmmo;
	public ParticleSystem pe;
	public AudioSource aSource;
	public mainCharacterCtrl mchctrl;
	public mainChar_multi mchctrl_multi;
	public GameObject videoAd;
	public GameObject rakieta;

	public void strzelanie () {
		int ilosc = PlayerPrefs.GetInt ("iloscRakiet");
		// mozeStrzelac is set true after each shot and blocks the next until it is false again.
		if (ilosc > 0 && !globalData.dataGlobal.mozeStrzelac) {
			if (multiplayer) {
				Instantiate (rakieta,punktyStrzalu [0].position,Quaternion.identity);
			} else {
				Instantiate (rakieta,punktyStrzalu [0].position,Quaternion.identity);
			}
			mainCharAnim.SetBool ("strzela", true);
			// Polls every 0.05 s after 0.1 s; koniecAnim clears the flag and cancels itself once
			// layer 0 is not in a transition.
			InvokeRepeating ("koniecAnim", 0.1f, 0.05f);
			animOdejmnij.Play ("anim_odejmnijRakiete");
			int nowaIlosc = ilosc - 1;
			PlayerPrefs.SetInt ("iloscRakiet", nowaIlosc);
			iloscRakiet.text = "x" + nowaIlosc.ToString ();
			globalData.dataGlobal.mozeStrzelac = true;
			// The multiplayer controller is used when no single-player one is assigned.
			if(mchctrl == null) {
				mchctrl_multi.juzMozeStrzelac ();
			} else {
				mchctrl.juzMozeStrzelac ();
			}
		} else if (ilosc == 0) {
			// The active and IsInvoking checks stop repeated taps from stacking scheduled calls.
			if (!videoAd.activeInHierarchy && !IsInvoking ("uruchomVideoAd")) {
				Invoke ("uruchomVideoAd", 3);
			}
			if (!IsInvoking ("uruchomDodatekAmunicji") && !PlayerPrefs.HasKey("fbFriends")) {
				Invoke ("uruchomDodatekAmunicji", 6);
			}
            animOutOfAmmo.gameObject.GetComponent<Text>().text = "NO AMMO";
            animOutOfAmmo.Play ("anim_noAmmo");
			pe.Play ();
			aSource.Play ();
		}
	}

	void koniecAnim () {
		if (!mainCharAnim.IsInTransition (0)) {
			mainCharAnim.SetBool ("strzela", false);
			CancelInvoke ("koniecAnim");
		}
	}

	void uruchomVideoAd () {
		videoAd.SetActive (true);
	}

	void uruchomDodatekAmunicji () {
		// Checked again at run time, since the key may have been stored during the 6 s delay.
		if (!PlayerPrefs.HasKey ("fbFriends")) {
			globalData.dataGlobal.plusAmmo.SetActive (true);
		}
	}
}
