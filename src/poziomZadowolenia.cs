/*
 * Drains a shared value from 1 to empty in about 30 seconds and scales a bar's x to match; the
 * value can end slightly below zero.
 */
using UnityEngine;

public class poziomZadowolenia : MonoBehaviour {

    public RectTransform rt;

    void Start () {
        globalData.dataGlobal.poziomZadowolenia = 1f;
    }
	
	
	void Update () {
	    if (globalData.dataGlobal.poziomZadowolenia >= 0)
        {
            globalData.dataGlobal.poziomZadowolenia -= Time.deltaTime / 30;
            rt.localScale = new Vector3(globalData.dataGlobal.poziomZadowolenia, 1f, 1f);
        }
	}
}
