/*
 * Brake button: holding it sets vc.stop, and after about 1 s of accumulated frame time Update
 * turns on vc.goBackward. Releasing clears both flags and resets the timer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class stopVehicle : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public Transform mainCharacter;
	float time;
	public vehicleController vc;

	void Update () {
		if (vc.stop) {
			// time grows until it passes 1, after which goBackward is set again each frame.
			if (time <= 1) {
				time += Time.deltaTime;
			} else {
				vc.goBackward = true;
			}
		}
	}

	public void OnPointerDown (PointerEventData eventData) {
		vc.stop = true;
		time += Time.deltaTime;
	}

	public void OnPointerUp (PointerEventData eventData) {
		vc.stop = false;
		vc.goBackward = false;
		time = 0;
	}
}
