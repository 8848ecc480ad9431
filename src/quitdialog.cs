/*
 * Handles the quit dialog, pause panel and menu buttons. Start waits for the banner manager,
 * enables three banner handlers and hides the dialog once all three images have sprites. Escape
 * opens the dialog, silences audio and freezes time, and the counter i blocks repeat opens until
 * wroc resets it. pause toggles on Time.timeScale, so it also sees the frozen state that Escape
 * sets.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class quitdialog : MonoBehaviour {

	public GameObject g;
	public Transform p;
	public GameObject im;
	public Image pauseBg;
	public RectTransform ad;
	public Image ias1;
	public Image ias2;
	public Image ias3;
	/// <summary>
	/// 0 while the quit dialog is closed, 1 while open; Update opens it only from 0.
	/// </summary>
	int i;

	IEnumerator Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// WaitUntil re-evaluates the lambda every frame and continues once IAS_Manager.Instance
		// converts to true.
		yield return new WaitUntil(() => IAS_Manager.Instance);
		ias1.GetComponent<IAS_HandlerCanvas>().enabled = true;
		ias2.GetComponent<IAS_HandlerCanvas>().enabled = true;
		ias3.GetComponent<IAS_HandlerCanvas>().enabled = true;
		// Sprite fields use Unity's object-to-bool conversion, so this passes only once all three
		// images have a sprite assigned.
		yield return new WaitUntil(() => ias1.sprite && ias2.sprite && ias3.sprite);
		// The first child is the dialog panel that Escape shows and wroc hides; it stays visible
		// until the three banner images are ready.
		transform.GetChild(0).gameObject.SetActive(false);
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
        {
			if(i == 0)
            {
				AdMob_Manager.Instance.HideBanner(false);
				i++;
				transform.GetChild(0).gameObject.SetActive(true);
				IAS_Manager.RefreshBanners(0, 1, true);
				AudioListener.volume = 0f;
				Time.timeScale = 0f;
				// wroc parks g off-screen at x 10000, so moving it to (0,0) brings it into view.
				g.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
			}
        }
	}

	public void wylacz () {
		AudioListener.volume = 1f;
		Time.timeScale = 1f;
		Application.Quit();
		PlayerPrefs.DeleteKey("firstRun");
	}

	public void wroc () {
		// Time and audio resume only outside the tutorial and the pause panel, so closing this
		// dialog does not unfreeze a game paused by those.
		if (!globalData.dataGlobal.inTutorial && !globalData.dataGlobal.inPause)
        {
			AudioListener.volume = 1f;
			Time.timeScale = 1f;
		}

		g.GetComponent<RectTransform>().anchoredPosition = new Vector2(10000, 80);
		transform.GetChild(0).gameObject.SetActive(false);
		i = 0;
		// The banner comes back unless the noAds key exists.
		if(!PlayerPrefs.HasKey("noAds"))
        {
			AdMob_Manager.Instance.ShowBanner(false);
		}
    }

	public void menu () {
		IAS_Manager.RefreshBanners(0, 1, false);
		// Reloads the active scene by its build index.
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	public void respawn()
    {
		// While naMaszynie is set, driveVehicle runs on the player before it is moved to the fixed
		// spawn point.
		if (globalData.dataGlobal.naMaszynie)
        {
			globalData.dataGlobal.graczGlowny.GetComponent<vehicleController>().driveVehicle();
        }
		globalData.dataGlobal.graczGlowny.transform.position = new Vector3(-205.57f, 0.3000002f, -366.35f);
	}

	public void rate()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.cityapp");
	}

	public void pause () {
		// This class only ever sets timeScale to 0 or 1, so 1 means running; any other value takes
		// the resume branch.
		if (Time.timeScale == 1f) {
			globalData.dataGlobal.inPause = true;
			p.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (156.16f, 0);
			pauseBg.enabled = true;
			p.GetComponent<RectTransform> ().sizeDelta = new Vector2 (500, 500);
			im.SetActive (true);
			// Stretches the ad rect across its parent with a 400 px left and 100 px right inset,
			// zeroes its local y, and forces the rect to recompute at once.
			ad.anchoredPosition = new Vector3(400, 0, 0);
			ad.anchorMin = Vector2.zero;
			ad.anchorMax = Vector2.one;
			ad.offsetMin = new Vector2(400, 0);
			ad.offsetMax = new Vector2(-100, 0);
			ad.localPosition = new Vector3(ad.localPosition.x, 0, 0);
			ad.ForceUpdateRectTransforms();
			AudioListener.volume = 0f;
			Time.timeScale = 0f;
		} else {
			IAS_Manager.RefreshBanners(0, 1, false);
			globalData.dataGlobal.inPause = false;
			p.GetComponent<RectTransform>().anchoredPosition = new Vector3(41.72f, 0, 0);
			pauseBg.enabled = false;
			p.GetComponent<RectTransform> ().sizeDelta = new Vector2 (200, 200);
			im.SetActive (false);
			AudioListener.volume = 1f;
			Time.timeScale = 1f;
		}
	}

	public void addExp () {
        globalData.dataGlobal.dodajExp ();
	}
}
