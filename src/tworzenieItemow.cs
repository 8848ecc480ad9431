/*
 * Every 0.1 s after 1 s, while fewer than 50 items exist, picks a random child spawn point and, if
 * it is empty, rolls a random item type. Types tied to a PlayerPrefs unlock spawn only when
 * unlocked; otherwise that tick produces nothing.
 */
using UnityEngine;

public class tworzenieItemow : MonoBehaviour {

	public GameObject[] items;
	Transform t;

	// Use this for initialization
	void Start () {
		InvokeRepeating ("tworzItem",1.0f,0.1f);
	}
	
	void tworzItem () {
		if (globalData.dataGlobal.liczbaItemow < 50) {
			// i first picks the spawn point and is later reused as the item index.
			int i = Random.Range (0, transform.childCount);
			t = transform.GetChild(i);
			if (t.childCount <= 0) {
				// Integer Range excludes 9, so r is 0–8, each with about a 1 in 9 chance.
				int r = Random.Range (0, 9);
				if (r == 0) {
					if (PlayerPrefs.HasKey ("grenade")) {
						i = 0;
					} else {
						return;	
					}
				} else if (r == 1) {
					// Power-up items unlock by powerUps count: index 2 at 1, 7 at 2, 1 at 3, 6 at
					// 4.
					if (PlayerPrefs.GetInt ("powerUps") >= 3) {
						i = 1;
					} else {
						return;	
					}
				} else if (r == 2) {
					if (PlayerPrefs.GetInt ("powerUps") >= 1) {
						i = 2;
					} else {
						return;
					}
				} else if (r == 3) {
					if (PlayerPrefs.HasKey ("mk4")) {
						i = 3;
					} else {
						return;	
					}
				} else if (r == 4) {
					// Roll 4 maps to index 9, so items needs at least 10 entries, and index 4 is
					// never chosen.
					i = 9;
				} else if (r == 5) {
					i = 5;
				} else if (r == 6) {
					if (PlayerPrefs.GetInt ("powerUps") >= 4) {
						i = 6;
					} else {
						return;	
					}
				} else if (r == 7) {
					if (PlayerPrefs.GetInt ("powerUps") >= 2) {
						i = 7;
					} else {
						return;
					}
				} else if (r == 8) {
					if (PlayerPrefs.HasKey ("uzi")) {
						i = 8;
					} else {
						return;	
					}
				}
				GameObject item = Instantiate (items [i], t.position, Quaternion.identity);
				item.transform.parent = t;
				globalData.dataGlobal.liczbaItemow += 1;
			}
		}
	}
}
