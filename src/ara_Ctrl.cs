/*
 * Drives a clickable parrot between two perches. A click while it is not landed sends it flying to
 * the player's character, where it reparents and lands. A click while landed there sends it back
 * to the world's ara_target. The animator booleans canFly, flyAway and canLand carry this state
 * between frames, and movement runs only while the animator is in its fly state.
 */
using UnityEngine;

public class ara_Ctrl : MonoBehaviour {

	GameObject mainCharacter;
	GameObject world;
	Animator myAnim;
	bool stopPrepare;
	GameObject randomWorld;
	Vector3 myPos;
	GameObject gameCtrl;
	builderHUD bHUD;
	GameObject particleS;

	void Awake(){
		// Relies on a fixed child nesting under the Player-tagged object to find the perch
		// transform.
		mainCharacter = GameObject.FindGameObjectWithTag ("Player").transform.GetChild (0).GetChild (2).GetChild (0).GetChild (0).gameObject;
		world = GameObject.FindGameObjectWithTag ("world");
		gameCtrl = GameObject.FindGameObjectWithTag ("gameCtrl");
		bHUD = gameCtrl.GetComponent<builderHUD>();
		particleS = transform.GetChild (2).gameObject;
		myAnim = GetComponent<Animator> ();
	}

	// Update is called once per frame
	void Update () {
		if (myAnim.GetBool ("canFly") && !myAnim.GetBool ("flyAway")) {
			if (myAnim.GetCurrentAnimatorStateInfo (0).IsName ("fly")) {
				if (!stopPrepare) {
					stopPrepare = true;
				}
				myPos = transform.position;
				// Within 30 units it snaps onto the character at local offset (-2, 1, 0) and
				// switches to landing; otherwise it eases closer each frame.
				if (Vector3.Distance (myPos, mainCharacter.transform.position) <= 30) {
					transform.parent = mainCharacter.transform;
					myAnim.SetBool ("canFly", false);
					transform.localRotation = new Quaternion ();
					transform.localPosition = new Vector3 (-2, 1, 0);
					myAnim.SetBool ("canLand", true);
				} else {
					if (Vector3.Distance (myPos, mainCharacter.transform.position) >= 29) {
						transform.LookAt (mainCharacter.transform);
					}
					// A Lerp factor of 0.8*deltaTime covers a fraction of the remaining gap each
					// frame, about 1.3% at 60 fps, so the approach slows as it nears.
					transform.position = Vector3.Lerp (transform.position, mainCharacter.transform.position, 0.8f * Time.deltaTime);
				}
			}
		}

		if (myAnim.GetBool ("flyAway")) {
			myPos = transform.position;
			myAnim.SetBool ("canFly", true);
			if (myAnim.GetCurrentAnimatorStateInfo (0).IsName ("fly")) {
				transform.position = Vector3.Lerp (transform.position, world.transform.position, 0.9f * Time.deltaTime/2);
				transform.LookAt (world.transform.Find ("ara_target").transform);
				// On arrival it zeroes its local pose under ara_target and sets canLand;
				// flipCanLand clears canLand a second later, so the next click takes the fly-out
				// branch.
				if (Vector3.Distance (world.transform.position, myPos) <= 10) {
					myAnim.SetBool ("flyAway", false);
					transform.localRotation = new Quaternion ();
					transform.localPosition = new Vector3 ();
					myAnim.SetBool ("canFly", false);
					myAnim.SetBool ("canLand", true);
					Invoke ("flipCanLand", 1);
				}
			}
		}
	}

	void OnMouseUp(){
		if (myAnim.GetBool ("canLand")) {
			myAnim.SetBool ("canLand", false);
			Invoke ("enableParticle", 0.3f);
			Invoke ("disableParticle",2);
			transform.parent = world.transform.Find ("ara_target").transform;
			myAnim.SetBool ("flyAway", true);
			StartCoroutine (bHUD.audioManager ("parrot", 0.4f));
		} else {
			myAnim.Play ("prepareToFly");
			particleS.SetActive (true);
			Invoke ("disableParticle",2);
			myAnim.SetBool ("canFly", true);
			StartCoroutine (bHUD.audioManager ("parrot", 0));
		}
	}

	void flipCanLand(){
		myAnim.SetBool ("canLand", false);
	}

	void disableParticle(){
		particleS.SetActive (false);
	}

	void enableParticle(){
		particleS.SetActive (true);
	}
}
