/*
 * Walks a civilian forward at a random speed, turns it around at obstacles, and despawns it once
 * it is far from the player and off screen.
 */
using UnityEngine;
using UnityEngine.AI;

public class cywil_ctrl : MonoBehaviour {
    public Transform[] target;
    NavMeshAgent agent;
    Transform psc;
    public SkinnedMeshRenderer smr;
    private float r;
	// Use this for initialization
	void Start () {
        r = Random.Range(2f, 5f);
        // Both bounds are 1, so the check runs every second after a 1 s delay.
        InvokeRepeating("odlegloscDoGracza", 1f, Random.Range(1f, 1f));
	}
	
	// Update is called once per frame
	void Update () {
        float speed = r * Time.deltaTime;
        transform.Translate(Vector3.forward * speed);
    }

    void odlegloscDoGracza() {
        RaycastHit hit;
        // Any collider within 10 units ahead turns the civilian 180 degrees.
        Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, 10f);
        if(hit.collider != null){
            transform.RotateAround(transform.position, Vector3.up, 180f);
        }
        if (Vector3.Distance(globalData.dataGlobal.graczGlowny.transform.position, transform.position) > 150f && !this.smr.isVisible)
        {
            Destroy(this.gameObject);
            // Keeps the global civilian count in step with despawns.
            globalData.dataGlobal.liczbaCywili--;
            return;
        }
    }
    
}
