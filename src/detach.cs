using UnityEngine;

public class detach : MonoBehaviour {

	// Use this for initialization
	void OnEnable () {
        gameObject.transform.parent = null;
        gameObject.tag = "factory";
    }
}
