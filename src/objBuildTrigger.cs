/*
 * On player entry, finds gameCtrl once, caches its builderHUD, and makes this object the build
 * target.
 */
using UnityEngine;

public class objBuildTrigger : MonoBehaviour {
    GameObject gameCtrl;
    builderHUD bHUD;

    void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "Player")
        {
            if (gameCtrl == null) {
                gameCtrl = GameObject.Find("gameCtrl");
                bHUD = gameCtrl.GetComponent<builderHUD>();
            }
            bHUD.buildTarget = this.gameObject.transform;
        }
    }
}
