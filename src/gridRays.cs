/*
 * Tells whether an object can be placed. Every frame it casts a ray from each marker child and
 * sets canBuild only when every ray's last hit was tagged grid_on. hittenObj keeps the transform
 * each ray last hit, at the same index as the ray.
 */
using System.Collections.Generic;
using UnityEngine;

public class gridRays : MonoBehaviour {
    public List<bool> anyRayIsFalse;
    List<Transform> rays;
    public List<Transform> hittenObj;
    public bool canBuild = false;

    void Start() {
        rays = new List<Transform>();
        // Objects tagged palm use a single grid_ray child; others use every child of their first
        // child as rays, and both lists are sized to match.
        if (transform.tag == "palm") {
            anyRayIsFalse = new List<bool>(new bool[1]);
            hittenObj = new List<Transform>(new Transform[1]);
            rays.Add(transform.Find("grid_ray"));
        } else {
            anyRayIsFalse = new List<bool>(new bool[transform.GetChild(0).childCount]);
            hittenObj = new List<Transform>(new Transform[transform.GetChild(0).childCount]);
            for (int i = 0; i < transform.GetChild(0).childCount; i++) {
                rays.Add(transform.GetChild(0).GetChild(i));
            }
        }
    }
    void Update() {

        if (rays.Count > 0) {
            foreach (Transform ray in rays) {
                RaycastHit hit;
                Physics.Raycast(ray.transform.position, ray.transform.TransformDirection(0, 0, 100), out hit, 100);
                // A ray that hits nothing keeps its previous value, and slots start false, so
                // canBuild stays false until every ray has hit something at least once.
                if (hit.collider != null) {
                    int tmpIndex = rays.IndexOf(ray);
                    if (hit.collider.tag != "grid_on") {
                        anyRayIsFalse[tmpIndex] = false;
                    } else {
                        anyRayIsFalse[tmpIndex] = true;
                    }
                    hittenObj[tmpIndex] = hit.collider.transform;
                }
                Debug.DrawRay(ray.transform.position, ray.TransformDirection(0f, 0f, 100f), Color.red);
            }
            // With four rays where three hit grid_on and one hits anything else, canBuild is
            // false.
            if (anyRayIsFalse.Contains(false)) {
                canBuild = false;
            } else {
                canBuild = true;
            }
        }
    }
}
