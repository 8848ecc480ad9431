/*
 * When a rocket enters the trigger, the intact factory model is swapped for its pieces, and the
 * piece list is published to the shared fabryki list.
 */
using System.Collections.Generic;
using UnityEngine;

public class factory_ctrl : MonoBehaviour {
    public GameObject pieces, whole;
    public List<GameObject> allPieces;
    bool startDestroy = false;
    void OnTriggerEnter(Collider coll) {
        if (coll.tag == "rakieta") {
            whole.SetActive(false);
            pieces.SetActive(true);
            globalData.dataGlobal.fabryki = allPieces;
        }
    }
}
