/*
 * Moves a screen-space crosshair onto the nearest visible target and publishes that target's
 * position as globalData.dataGlobal.cel. Start fills the shared antenna and factory lists, then
 * starts a coroutine that restarts itself about every 0.01 s. Each pass picks antennas or cars and
 * factories by the player's height and finds the nearest candidate. The pass then places the
 * crosshair, or falls back to the main character.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class celownik : MonoBehaviour {

	public Transform mainChar;
	private MeshRenderer mr;
	public Transform wszystkieAnteny;
	public List<GameObject> auta = new List<GameObject>();
	public List<GameObject> anteny = new List<GameObject>();
	public List<GameObject> fabryki = new List<GameObject>();
	public Transform auto_target;
	GameObject pos;

	/// <summary>
	/// Starts the targeting loop first, then publishes the antenna nodes and every piece of each
	/// factory to globalData. Each antenna node is the first child of a child of wszystkieAnteny.
	/// </summary>
	void Start(){
		StartCoroutine("ustawCelownik");
		if (wszystkieAnteny != null) {
			for (int i = 0; i < wszystkieAnteny.childCount; i++) {
				GameObject node = wszystkieAnteny.transform.GetChild(i).GetChild(0).gameObject;
				anteny.Add(node);
				globalData.dataGlobal.anteny = anteny;
			}
		}
		if(fabryki.Count>0){
			for (int i = 0; i < fabryki.Count; i++) {
				if (fabryki [i].GetComponent<factory_ctrl> () != null) {
					factory_ctrl fc = fabryki [i].GetComponent<factory_ctrl> ();
					foreach (var item in fc.allPieces) {
						globalData.dataGlobal.fabryki.Add (item);
					}
				}
			}
		}
	}

	/// <summary>
	/// Above height 40 only antennas are candidates; otherwise the candidates are cars plus factory
	/// pieces.
	/// </summary>
	IEnumerator ustawCelownik(){
		if (mainChar.transform.position.y > 40) {
			anteny = globalData.dataGlobal.anteny;
			pos = znajdzNajblizszegoPrzeciwnika (anteny);
		} else {
			auta = globalData.dataGlobal.auta.Concat (globalData.dataGlobal.fabryki).ToList ();
			pos = znajdzNajblizszegoPrzeciwnika (auta);
		}
		// The visibility check uses the target's first child's MeshRenderer, or a factory's own
		// renderer. Mechs use a SkinnedMeshRenderer at child path 0/0/2 instead.
		if(pos!=null && pos.tag != "mech" && pos.tag != "factory"){
			GameObject toChild = pos.transform.GetChild (0).gameObject;
			mr = toChild.GetComponent<MeshRenderer> ();
		}
		if(pos!=null && pos.tag == "factory"){
			mr = pos.GetComponent<MeshRenderer> ();
		}
		if (pos != null) {
			// This branch handles every non-mech target. If mr is not visible, the crosshair and
			// cel keep their last values.
			if (pos.tag != "mech" || pos.tag == "factory") {
				if(mr && mr.isVisible){
					transform.position = Camera.main.WorldToScreenPoint (pos.transform.position);
					globalData.dataGlobal.cel = pos.transform.position;
				}
			} else if (pos.tag == "mech") {
				SkinnedMeshRenderer mechRendAnt = pos.transform.GetChild (0).GetChild (0).GetChild (2).GetComponent<SkinnedMeshRenderer>();
				if (mechRendAnt.isVisible) {
					// Mechs are targeted only within 100 units of the player. The crosshair sits 5
					// units above the mech, and cel sits 4 units above it.
					if (Vector3.Distance (globalData.dataGlobal.graczGlowny.transform.position, pos.transform.position) < 100f) {
						transform.position = Camera.main.WorldToScreenPoint (new Vector3 (pos.transform.position.x, pos.transform.position.y + 5f, pos.transform.position.z));
						globalData.dataGlobal.cel = new Vector3 (pos.transform.position.x, pos.transform.position.y + 4f, pos.transform.position.z);
					} else {
						resetujCelownik ();
					}
				} else {
					resetujCelownik ();
				}
			}
		} else {
			resetujCelownik ();
		}
		yield return new WaitForSeconds (0.01f);
		// Restarts itself after a short wait instead of looping, so the update repeats for as long
		// as the component runs.
		StartCoroutine ("ustawCelownik");
	}

	/// <summary>
	/// Returns the candidate nearest auto_target, or null if none qualifies, because the starting
	/// distance is infinite. Null and childless objects are skipped, and cars and factories must be
	/// visible. For example, a visible car at 30 beats a hidden one at 20.
	/// </summary>
	GameObject znajdzNajblizszegoPrzeciwnika(List<GameObject> lista){
		GameObject najblizszy = null;
		float najmniejsza = Mathf.Infinity;
		Vector3 pozycja = auto_target.position;
		foreach (GameObject obiekt in lista) {
			if (obiekt == null) {
				continue;
			}
			float odleglosc = Vector3.Distance(obiekt.transform.position, pozycja);
			if (obiekt.transform.childCount > 0) {
				if (obiekt.tag == "auto") {
					Transform n = obiekt.transform.GetChild (0);
					MeshRenderer autoRend = n.GetComponent<MeshRenderer> ();
					if (odleglosc < najmniejsza && autoRend.isVisible ) {
						najblizszy = obiekt;
						najmniejsza = odleglosc;
					}
				} else if (obiekt.tag == "factory") {
					MeshRenderer fabrykaRend = obiekt.GetComponent<MeshRenderer> ();
					if (odleglosc < najmniejsza && fabrykaRend.isVisible) {
						najblizszy = obiekt;
						najmniejsza = odleglosc;
					}
				} else {
					// Other tags, such as antennas, count whether or not they are visible, and
					// each one also resets the crosshair.
					resetujCelownik ();
					if(odleglosc < najmniejsza){
						najblizszy = obiekt;
						najmniejsza = odleglosc;
					}
				}
			}
		}
		return najblizszy;
	}

	/// <summary>
	/// Parks the crosshair on the main character and makes the character's position the target.
	/// </summary>
	void resetujCelownik(){
		transform.position = Camera.main.WorldToScreenPoint (mainChar.transform.position);
		globalData.dataGlobal.cel =  mainChar.transform.position; 
	}
}
