/*
 * Works as a hold-to-drive button: pressing sets the vehicleController's drive flag and releasing
 * clears it, so the vehicle drives only while the touch lasts.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class gasVehicle : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public Transform mainCharacter;
    public vehicleController vc;

    public void OnPointerDown(PointerEventData eventData) {
        vc.drive = true;
    }

    public void OnPointerUp(PointerEventData eventData) {
        vc.drive = false;
    }
}
