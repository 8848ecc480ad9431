/*
 * A traffic car that a NavMeshAgent drives between random street points. Start picks a destination
 * and after 1 s repeats odlegloscDoGracza at a random 0.1–0.2 s interval. That check brakes for
 * the player or player vehicles ahead, despawns the car past 250 units from the player's
 * auto_target, and otherwise gives a new point to a car with no path or no speed. Trigger enter
 * and exit offer the car for boarding and slow it or restore its speed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class samochod_ctrl : MonoBehaviour {
	public Transform gracz;
	public NavMeshAgent agent;
	Transform body;
	Transform psc;
	int nextPos;
	public Sprite icon;

	void Start () {
		gracz = globalData.dataGlobal.graczGlowny.transform.Find("auto_target").transform;
		// Integer Random.Range excludes the max, so this indexes 0 to Count-1; an empty list would
		// throw.
		GameObject nextOne = globalData.dataGlobal.p_ulica[Random.Range(0, globalData.dataGlobal.p_ulica.Count)];
		// Off the NavMesh the destination is not set, and the car waits for the periodic check to
		// retry.
		if(agent.isOnNavMesh)
        {
			agent.destination = nextOne.transform.position;
		}
		InvokeRepeating ("odlegloscDoGracza",1,Random.Range(0.1f,0.2f));
	}
	/// <summary>
	/// Reruns the whole Start setup, including a new repeating schedule.
	/// </summary>
	public void uruchom () {
		Start ();
	}
	void OnTriggerEnter (Collider coll) {
		if (coll.tag == "Player") {
			// The car crawls while the player is alongside; the player's icon is set to this car's
			// sprite and it is made the vehicleToDrive.
			agent.speed = 0.1f;
			coll.GetComponent<mainCharacterCtrl> ().comeInFunc ();
			coll.GetComponent<vehicleController> ().vehicleToDrive = gameObject;
            coll.GetComponent<mainCharacterCtrl>().comeIn.GetComponent<UnityEngine.UI.Image>().sprite = icon;
        }
	}
	void OnTriggerExit (Collider coll) {
		if (coll.tag == "Player") {
			agent.speed = 20;
			coll.GetComponent<mainCharacterCtrl> ().comeInFunc ();
		}
	}

	void odlegloscDoGracza () {
		RaycastHit hit;
		// The ray starts 1.2 units below the car's pivot and reaches 25 units ahead; the yellow
		// debug line draws the same ray for 0.1 s.
		Physics.Raycast(new Vector3(transform.position.x, transform.position.y - 1.2f, transform.position.z),transform.TransformDirection(Vector3.forward), out hit, 25);
		Debug.DrawRay(new Vector3(transform.position.x, transform.position.y - 1.2f, transform.position.z), transform.TransformDirection(Vector3.forward) * 25, Color.yellow,0.1f);
		// Because && binds tighter than ||, each tag test carries its own null check.
		if (hit.collider != null && hit.collider.tag == "Player" || hit.collider != null && hit.collider.tag == "robotGracza" || hit.collider != null && hit.collider.tag == "vehicle_two_wheels") {
			agent.speed = 0;
		} else {
			agent.speed = 20;
			if (Vector3.Distance (gracz.transform.position, transform.position) > 250) {
				// Despawn removes the car from the shared list and lowers the car count, keeping
				// both in step.
				globalData.dataGlobal.auta.Remove(transform.gameObject);
				Destroy (transform.gameObject);
				globalData.dataGlobal.liczbaAut--;
			} else {
				// Zero velocity also covers an arrived or blocked agent, which then gets a fresh
				// random target.
				if (!agent.hasPath||agent.velocity.sqrMagnitude == 0f) {
                    GameObject nextOne = globalData.dataGlobal.p_ulica[Random.Range(0, globalData.dataGlobal.p_ulica.Count)];
                    if (agent.isOnNavMesh)
                    {
                        agent.destination = nextOne.transform.position;
                    }
                }
			}
		}
	}
}
