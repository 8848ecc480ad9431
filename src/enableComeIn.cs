/*
 * Lets the player take over this vehicle by walking into its trigger. Entering hands the vehicle
 * to the player's vehicleController, enables that controller and shows the enter button with this
 * vehicle's icon. Leaving undoes all of that unless the hook is running. Collisions play a hit
 * sound, which is held back for two seconds after each collision.
 */
using UnityEngine;
using UnityEngine.UI;

public class enableComeIn : MonoBehaviour {
    public GameObject come_in;
    vehicleController vc;
    public builderHUD bHUD;
    bool canPlaySound = false;
    public Sprite icon;
    // Use this for initialization
    void Start() {
        // A centre of mass one unit below the origin keeps the vehicle from tipping, and it starts
        // kinematic, so physics does not move it.
        transform.GetComponent<Rigidbody>().centerOfMass = new Vector3(0, -1, 0);
        transform.GetComponent<Rigidbody>().isKinematic = true;
    }

    private void OnTriggerEnter(Collider coll) {
        if (coll.tag == "Player") {
            vc = coll.GetComponent<vehicleController>();

            vc.vehicleToDrive = this.gameObject;
            vc.enabled = true;
            come_in.SetActive(true);
            come_in.GetComponent<Image>().sprite = icon;
        }
    }

    private void OnTriggerExit(Collider coll) {
        if (coll.tag == "Player") {
            // While the hook is running, the player can leave the trigger without losing the
            // vehicle; vc is the controller stored on entry.
            if (!globalData.dataGlobal.uruchomHak) {
                vc.vehicleToDrive = null;
                vc.enabled = false;
                come_in.SetActive(false);
            }
        }
    }

    void OnCollisionEnter(Collision coll) {
        if (!canPlaySound) {
            if (coll.collider.tag == "wood_coll") {
                StartCoroutine(bHUD.audioManager("bicycleWoodHit"));
            } else if (coll.collider.tag != "Player") {
                StartCoroutine(bHUD.audioManager("bicycleHit"));
            }
        }
        // Every collision schedules a reset two seconds later, so true means muted, and sounds
        // resume two seconds after the latest hit.
        Invoke("flipCanPlaySound", 2f);
        canPlaySound = true;
    }

    void flipCanPlaySound() {
        canPlaySound = false;
    }
}
