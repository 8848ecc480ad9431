/*
 * Plays its audio source whenever this object collides with anything.
 */
using UnityEngine;

public class mojRobotCtrl : MonoBehaviour {

    public AudioSource audioS;


    private void OnCollisionEnter(Collision coll)
    {
        audioS.Play();
    }
}
