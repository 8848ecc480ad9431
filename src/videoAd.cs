/*
 * Registers its object in globalData on Awake; wlaczVideoAd hides it and schedules koniecReklamy,
 * which sets the item kind "rakieta" and reports 10 units.
 */
using UnityEngine;

public class videoAd : MonoBehaviour {

	public mainCharacterCtrl mCh;
	
	void Awake()
	{
		globalData.dataGlobal.videoAd = transform.gameObject;
	}

	public void wlaczVideoAd()
	{
		Invoke("koniecReklamy",1);
		transform.gameObject.SetActive(false);
	}

	void koniecReklamy()
	{
		globalData.dataGlobal.rodzajItemu = "rakieta";
		globalData.dataGlobal.ustawRodzajItemu();
		mCh.infoItemow(10,false);
	}
}
