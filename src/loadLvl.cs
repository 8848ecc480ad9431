/*
 * Loads the scene named lvlToload asynchronously when enabled, after a banner refresh call, and
 * shows the load percentage each frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class loadLvl : MonoBehaviour {

	public Text txtOfProgress;
	public Image loadingBar;
	int l;
	public string lvlToload;
	AsyncOperation async;

	void OnEnable(){
		StartCoroutine ("loading");
	}

	void Update(){
		// A progress value of 0.45 is shown as "LOADING..45%".
		txtOfProgress.text = string.Format("LOADING..{0}%", Mathf.Round(async.progress * 100));
	}

	IEnumerator loading(){
		IAS_Manager.RefreshBanners (0, 1, false, null);
		async = SceneManager.LoadSceneAsync (lvlToload);
		yield return async;
	}
}
