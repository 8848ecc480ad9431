/*
 * Gives the body one push of 2500 at start, along the world axis picked by the first set flag in
 * direction (forward, back, left, right, in that order); with no flag set it gets no push.
 */
using UnityEngine;

public class forceRB : MonoBehaviour {
    Rigidbody rb;
    public bool[] direction = new bool[4];
    // Use this for initialization
    void Start () {
        rb = transform.GetComponent<Rigidbody>();
        if (direction[0]) {
            rb.AddForce(Vector3.forward * 2500);
        } else if (direction[1]) {
            rb.AddForce(Vector3.back * 2500);
        } else if (direction[2]) {
            rb.AddForce(Vector3.left * 2500);
        } else if (direction[3]) {
            rb.AddForce(Vector3.right * 2500);
        }
    }
}
