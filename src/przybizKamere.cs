/*
 * Every 0.1 s after a 0.3 s start, casts two rays and pulls the SmoothFollow2 camera in to
 * distance 3 when either ray hits something, otherwise lets it out to 8.
 */
using UnityEngine;

public class przybizKamere : MonoBehaviour {

	public Transform camTarget;
	SmoothFollow2 sm2;

	// Use this for initialization
	void Start () {
		sm2 = transform.GetComponent<SmoothFollow2> ();
		InvokeRepeating ("rayV",0.3f,0.1f);
	}
	
	void rayV () {
		RaycastHit hit;
		// First ray runs 10 units back from camTarget along its own back axis; the second runs 8
		// units up from this object.
		Physics.Raycast (camTarget.position, camTarget.TransformDirection (Vector3.back), out hit, 10);
		RaycastHit hit2;
		Physics.Raycast (transform.position, transform.up, out hit2, 8);
		if (hit.collider != null || hit2.collider != null) {
			sm2.distance = 3;
		} else {
			sm2.distance = 8;
		}
	}
}
