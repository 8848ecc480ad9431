/*
 * Fills random child spawn points with mech instances until the shared mech count reaches 17.
 */
using UnityEngine;

public class tworcaMechow : MonoBehaviour {

	public GameObject mech;

	public void rozpocznijTworzenieMechow () {
		// GetComponent for this class's own type stores this component in the shared data.
		globalData.dataGlobal.tmechow = GetComponent<tworcaMechow> ();
		dodajMechaDoPlanszy ();
	}

	public void dodajMechaDoPlanszy () {
		// The loop ends only on the count, retrying random points; occupied points are skipped, so
		// it finishes once enough empty points have been filled.
		for (int i = 0; globalData.dataGlobal.liczbaMechow < 17;i++) {
			Transform miejsce = transform.GetChild(Random.Range(0,transform.childCount)).transform;
			if (miejsce.childCount <= 0) {
				GameObject nowyMech = Instantiate (mech, miejsce.position, mech.transform.localRotation);
				nowyMech.transform.SetParent (miejsce);
				globalData.dataGlobal.liczbaMechow++;
			}
		}
	}
}
