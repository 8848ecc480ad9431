/*
 * Turns the drone gradually toward a point one unit above the main player. After a 1 s delay,
 * every 0.2 s it casts a 100-unit ray forward and spawns dym on any non-player surface hit,
 * aligned to that surface's normal.
 */
using UnityEngine;

public class dronCtrl : MonoBehaviour {

	Vector3 posGraczaPoprzednia;
    public GameObject dym;
	// Use this for initialization
	void Start () {
		InvokeRepeating ("look", 1, 0.2f);
	}

	void look(){
        RaycastHit hit;
        Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, 100);
        if (hit.collider == null || hit.collider.tag == "Player")
            return;

        Instantiate(dym, hit.point, Quaternion.FromToRotation(transform.up, hit.normal));


    }

	// Update is called once per frame
	void Update () {
		Quaternion targetRot = Quaternion.LookRotation(globalData.dataGlobal.graczGlowny.transform.position + Vector3.up - transform.position);
        // A deltaTime factor makes each frame cover a small fraction of the remaining angle, so
        // the turn eases in.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, 1f * Time.deltaTime);
    }
}
