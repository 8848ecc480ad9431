/*
 * Turns this object every frame so it faces the main camera.
 */
using UnityEngine;

public class lookAtCamera : MonoBehaviour 
{

	// Update is called once per frame
	void Update ()
	{
        transform.LookAt(Camera.main.transform);
	}
}
