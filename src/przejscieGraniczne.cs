/*
 * When the player, a two-wheeled vehicle or an untagged collider enters this trigger, hides the
 * gameplay UI and crosshair, plays the transition animations and sound, and hides the banner. A
 * timed chain of Invoke calls follows: the fade starts after 4 s, and two further delays totalling
 * 3 s end in loading the scene at index zaladujScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class przejscieGraniczne : MonoBehaviour {

	public GameObject ui;
	public Animator zmnniejszObraz;
	public Animator cameraAnim;
	public Animator sciemnijObraz;
	public int zaladujScene;
	public GameObject uiCelownik;
	public ibotonCtrl ibotonC;

	private void OnTriggerEnter (Collider coll) {
		if (coll.tag == "Player" || coll.tag == "vehicle_two_wheels" || coll.tag == "Untagged") {
			// With jetpack fuel set, the jetpack is toggled through ibotonC and the main player
			// object is deactivated before the transition plays.
			if (globalData.dataGlobal.jetpackFuel) {
				ibotonC.jetpack ();
				globalData.dataGlobal.graczGlowny.SetActive (false);
			}
			ui.SetActive (false);
			uiCelownik.SetActive (false);
			zmnniejszObraz.Play ("przejscieGraniczne");
			Camera.main.enabled = false;
			transform.GetComponent<AudioSource> ().Play ();
			cameraAnim.Play ("anim_camera_przejscieGraniczne");
			Invoke ("wlaczSciemnianieObrazu",4f);
			AdMob_Manager.Instance.HideBanner (false);
		}
	}

	void wlaczSciemnianieObrazu () {
		sciemnijObraz.Play ("anim_sciemnianieObrazu");
		// Together with the 1 s delay in zaladujSceneS, the scene loads 3 s after the fade starts,
		// 7 s after entry.
		Invoke ("zaladujSceneS",2f);
	}
	void zaladujSceneS () {
		Invoke ("load",1f);
	}
	void load () {
		IAS_Manager.RefreshBanners (0, 1, false);
		SceneManager.LoadScene(zaladujScene);
	}
}
