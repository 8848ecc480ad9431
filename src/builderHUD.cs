/*
 * Drives the builder HUD, the weapon toggle, the inventory panel and named one-shot sounds.
 * enableBuilder switches between the main camera and the builder camera and shows or hides the
 * editor icons and grid. While builder mode is on, Update shows the grid cells near the builder
 * camera. It also hides the cell under the player. Other code plays sounds by starting the
 * audioManager coroutine with a name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class builderHUD : MonoBehaviour {

	private GameObject mainCharacter;
	private GameObject mainCamera;
	public bool enable;
	public bool weaponsOn;
	public Transform buildTarget;
	private Transform cameraTarget;
	private Animator mainCharacterAnim;
	private GameObject weapon;
	public AudioClip[] soundClips;
	private AudioSource audioS;
	public bool walkAudio;
	private GameObject hitBtn;
	private GameObject canvasParent;
	private GameObject builderUI;
	public GameObject allBuilderUI;
	public Transform builderCamera;
	private  GameObject world;
	private  GameObject gridSystem;
	public bool builderBuilding;
	private bool disableGrid;
	public bool updateMeshBool;
	public Transform inventory;
	private bool inventoryOpen;
	public Sprite[] punktacjaImgs;

	/// <summary>
	/// The lookups run only on the first enable, so the Player, Canvas, world and MainCamera
	/// objects must exist by then.
	/// </summary>
	void OnEnable(){
		if (mainCharacter == null) {
			mainCharacter = GameObject.FindGameObjectWithTag ("Player");
			mainCharacterAnim = mainCharacter.GetComponent<Animator> ();
			canvasParent = GameObject.Find ("Canvas");
			world = GameObject.FindGameObjectWithTag ("world");
			audioS = GetComponent<AudioSource> ();
			mainCamera = GameObject.FindGameObjectWithTag ("MainCamera");
		}
	}

	/// <summary>
	/// Turning builder mode on swaps to the builder camera, raises the fog end distance from 800 to
	/// 1200 and enables the tagged editor icons. Turning it off reverses that, hides grid_on cells,
	/// deactivates every child of allBuilderUI and clears the building flags.
	/// </summary>
	public void enableBuilder(){
		if (!enable) {
			// gridSystem is the world's first child and is resolved only here, so disableAllGrid
			// and updateMesh depend on enableBuilder having run once.
			if (gridSystem == null) {
				gridSystem = world.transform.GetChild (0).gameObject;
				builderUI = canvasParent.transform.Find ("builder_ui").gameObject;
				mainCamera = GameObject.FindGameObjectWithTag ("MainCamera");
			}
			builderCamera.gameObject.SetActive (true);
			mainCamera.GetComponent<Camera> ().enabled = false;
			RenderSettings.fogEndDistance = 1200f;
			GameObject[] allIconsToShow = GameObject.FindGameObjectsWithTag ("allIconsToShowHide");
			if (allIconsToShow.Length > 0) {
				foreach (var item in allIconsToShow) {
					item.GetComponent<onTouchOpenEditor> ().enabled = true;
					item.GetComponent<SpriteRenderer> ().enabled = true;
					item.GetComponent<BoxCollider> ().enabled = true;
				}
			}

			builderUI.SetActive (true);
			enable = true;
		} else {

			builderCamera.gameObject.SetActive (false);
			mainCamera.GetComponent<Camera> ().enabled = true;
			RenderSettings.fogEndDistance = 800f;

			for (int i = 0; i < gridSystem.transform.childCount; i++) {
				GameObject child = gridSystem.transform.GetChild (i).gameObject;

				if (child.tag == "grid_on") {
					MeshRenderer mr = child.GetComponent<MeshRenderer> ();
					mr.enabled = false;
					BoxCollider bc = child.GetComponent<BoxCollider> ();
					bc.enabled = false;
				}
			}

			builderUI.SetActive (false);
			for (int i = 0; i < allBuilderUI.transform.childCount; i++) {
				Transform child = allBuilderUI.transform.GetChild (i);
					child.gameObject.SetActive (false);
			}
			builderBuilding = false;
			updateMeshBool = false;
			enable = false;
				GameObject[] allIconsToShow = GameObject.FindGameObjectsWithTag ("allIconsToShowHide");
				// Tagged objects are hidden only when at least one tagged icon exists.
				if (allIconsToShow.Length > 0) {
					GameObject[] allObjToHide = GameObject.FindGameObjectsWithTag ("allObjToShowHide");
					foreach (var item in allObjToHide) {
						item.transform.gameObject.SetActive (false);
					}

					foreach (var item in allIconsToShow) {
						item.GetComponent<onTouchOpenEditor> ().enabled = false;
						item.GetComponent<SpriteRenderer> ().enabled = false;
						item.GetComponent<BoxCollider> ().enabled = false;
					}
				}
		}
	}

	/// <summary>
	/// Flips the animator flag and then mirrors it in the global weapon object, so after each call
	/// weaponsOn matches _playIdlePull.
	/// </summary>
	public void enableWeapon(){
		StartCoroutine (audioManager ("pull", 0.0f));
		mainCharacterAnim.SetBool ("_playIdlePull", !mainCharacterAnim.GetBool ("_playIdlePull"));
		if (mainCharacterAnim.GetBool ("_playIdlePull")) {
			globalData.dataGlobal.bronDoWlaczenia.SetActive (true);
			weaponsOn = true;
		} else {
			globalData.dataGlobal.bronDoWlaczenia.SetActive (false);
			weaponsOn = false;
		}
	}

	public void disableAllGrid(){
		for (int i = 0; i < gridSystem.transform.childCount; i++) {
			GameObject child = gridSystem.transform.GetChild (i).gameObject;

			if (child.tag == "grid_on") {
				MeshRenderer mr = child.GetComponent<MeshRenderer> ();
				mr.enabled = false;
				BoxCollider bc = child.GetComponent<BoxCollider> ();
				bc.enabled = false;
			}
		}
	}

	void Update(){
		updateMesh ();
	}

	/// <summary>
	/// Runs every frame while builder mode is on and nothing is being built. Every child of
	/// gridSystem is expected to have a MeshRenderer and a BoxCollider.
	/// </summary>
	void updateMesh(){
		if (!builderBuilding && enable) {
			for (int i = 0; i < gridSystem.transform.childCount; i++) {
				GameObject child = gridSystem.transform.GetChild (i).gameObject;
				MeshRenderer mr = child.GetComponent<MeshRenderer> ();
				BoxCollider bc = child.GetComponent<BoxCollider> ();
				
				// Only grid_on cells within 700 units of the builder camera are shown. Every other
				// child is hidden.
				if (child.tag == "grid_on" && Vector3.Distance (builderCamera.transform.position, child.transform.position) <= 700f) {
					mr.enabled = true;
					bc.enabled = true;
				} else {
					mr.enabled = false;
					bc.enabled = false;
				}
				if (i == gridSystem.transform.childCount) {
					i = 0;
				}
				updateMeshBool = false;
			}
			RaycastHit hit;
			// Subtracting (0,-2) puts the ray's origin 2 units above the character. The ray is
			// cast up to 100 units along the character's local down axis.
			Physics.Raycast (mainCharacter.transform.position - new Vector3 (0f, -2f), mainCharacter.transform.TransformDirection (Vector3.down*100f), out hit, 100f);

			// Hides the grid cell the character is standing on, so it is not shown under the
			// player.
			if (hit.collider && hit.collider.tag=="grid_on") {
				MeshRenderer mrChild = hit.collider.GetComponent<MeshRenderer> ();
				mrChild.enabled = false;
				BoxCollider bcChild = hit.collider.GetComponent<BoxCollider> ();
				bcChild.enabled = false;
			}
		}
	}

	/// <summary>
	/// Waits delay seconds, then plays the clip that the name selects, at its set volume. A name
	/// with no match plays nothing. soundClips needs at least 19 entries for every name to resolve.
	/// </summary>
	public IEnumerator audioManager(string name, float delay = 0f){
		yield return new WaitForSeconds (delay);
		switch (name) {
		case "tree_fall_down":
			audioS.PlayOneShot (soundClips [0], 1f);
			yield break;
		case "hit_wood":
			audioS.PlayOneShot (soundClips [1], 1f);
			yield break;
		case "walk":
			audioS.PlayOneShot (soundClips [2], 0.3f);
			yield break;
		case "disapear":
			audioS.PlayOneShot (soundClips [3], 0.25f);
			// This is the only clip that sets walkAudio.
			walkAudio = true;
			yield break;
		case "attempt":
			audioS.PlayOneShot (soundClips [4], 1f);
			yield break;
		case "pull":
			audioS.PlayOneShot (soundClips [5], 0.5f);
			yield break;
		case "spring":
			audioS.PlayOneShot (soundClips [6], 0.5f);
			yield break;
		case "builded":
			audioS.PlayOneShot (soundClips [7], 1f);
			yield break;
		case "changeItemPos":
			audioS.PlayOneShot (soundClips [8], 1f);
			yield break;
		case "collectItem":
			audioS.PlayOneShot (soundClips [9], 1f);
			yield break;
		case "parrot":
			audioS.PlayOneShot (soundClips [10], 0.1f);
			yield break;
		case "enemyPunch":
			audioS.PlayOneShot (soundClips [11], 1f);
			yield break;
		case "enemyHammerMiss":
			audioS.PlayOneShot (soundClips [12], 1f);
			yield break;
		case "enemyHitPlayer":
			audioS.PlayOneShot (soundClips [13], 1f);
			yield break;
		case "timeWrap":
			audioS.PlayOneShot (soundClips [14], 1f);
			yield break;
		case "bicycleBreak":
			audioS.PlayOneShot (soundClips [15], 0.4f);
			yield break;
		case "bicycleHit":
			audioS.PlayOneShot (soundClips [16], 0.7f);
			yield break;
		case "bicycleWoodHit":
			audioS.PlayOneShot (soundClips [17], 1f);
			yield break;
		case "peopleScream":
			audioS.PlayOneShot (soundClips [18], 0.3f);
			yield break;
		}
	}

	public void walkAudioFunc(){
		StartCoroutine (audioManager("walk",0.0f));
	}

	/// <summary>
	/// inventoryOpen is flipped after the panel changes, so the first call opens the inventory.
	/// </summary>
	public void activateInventory(){
		if (!inventoryOpen) {
			inventory.gameObject.SetActive (true);
		} else {
			inventory.gameObject.SetActive (false);
		}
		inventoryOpen = !inventoryOpen;
	}
}
