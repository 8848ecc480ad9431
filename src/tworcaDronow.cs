/*
 * On start, adds every child object to the shared car list.
 */
using UnityEngine;

public class tworcaDronow : MonoBehaviour {

    void Start () {
		for (int i = 0; i < transform.childCount; i++) {
			globalData.dataGlobal.auta.Add(transform.GetChild(i).gameObject);
		}
	}
}
