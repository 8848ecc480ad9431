/*
 * Toggles a weapon list with a staggered animation. Opening activates the container and switches
 * its children on one every 0.04 s. Closing switches them off one every 0.05 s and then hides the
 * container. Both steps share the cyfraBroni counter.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class bronie : MonoBehaviour {

	public Transform wszystkieBronie;
	private int liczbaBroni;
	private int cyfraBroni;

	public void listaBroni(){
		if(!wszystkieBronie.gameObject.activeInHierarchy){
			liczbaBroni = wszystkieBronie.childCount;
			wszystkieBronie.gameObject.SetActive(true);
			InvokeRepeating("rozwinBronie",0.04f,0.04f);
		}else{
			// Stops an unfinished reveal before the close sequence starts again from child 0.
			CancelInvoke ();
			cyfraBroni = 0;
			InvokeRepeating("zwinBronie",0.05f,0.05f);
		}
	}


	private void rozwinBronie(){
		if (cyfraBroni < liczbaBroni) {
			wszystkieBronie.GetChild(cyfraBroni).gameObject.SetActive(true);
			cyfraBroni++;
		} else {
			cyfraBroni = 0;
			CancelInvoke ();
		}
		Debug.Log (cyfraBroni);
	}

	private void zwinBronie(){
		if (cyfraBroni < liczbaBroni) {
			wszystkieBronie.GetChild(cyfraBroni).gameObject.SetActive(false);
			cyfraBroni++;
		} else {
			cyfraBroni = 0;
			CancelInvoke ();
			wszystkieBronie.gameObject.SetActive(false);
		}
	}
}
