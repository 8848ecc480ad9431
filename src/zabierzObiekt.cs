/*
 * Handles a pickup lying in the world. While the main player is within 100 units, its first child
 * faces the camera and its second child spins; otherwise time spent far away adds up, and after 10
 * seconds of it the pickup removes itself. When the player, a bike or an "Untagged" collider
 * enters its trigger, it finds a mainCharacterCtrl and grants ammo or health according to its own
 * tag. It then reports the item by its name, hides itself, plays its sound and is destroyed a
 * second later, lowering the shared item count.
 */
using UnityEngine;
using UnityEngine.UI;

public class zabierzObiekt : MonoBehaviour {

	private Transform otoczka,obiekt;

	public AudioSource aSource;
	private mainCharacterCtrl mCh;

	public BoxCollider bc;
	public int ileDodacJednostek;
	public float timeToDestroy;

	void Start()
	{
		otoczka = transform.GetChild(0);
		obiekt = transform.GetChild(1);

	}//en start

	void Update()
	{
		if(Vector3.Distance(globalData.dataGlobal.graczGlowny.transform.position,transform.position) < 100)
		{
			if(Camera.main != null)
			{
				otoczka.LookAt(Camera.main.transform.position);
			}
			obiekt.RotateAround(obiekt.transform.position,Vector3.up,5);
		}
		else
		{
			// The timer is never reset, so time away adds up across visits: 6 seconds away, a
			// return, then 4 more seconds away destroys it.
			timeToDestroy += Time.deltaTime;
			if(timeToDestroy >= 10)
			{
				zniszcz();
			}
		}
			
		
	}//endupdate

	void OnTriggerEnter(Collider coll)
	{
		if (coll.tag == "Player" || coll.tag == "vehicle_two_wheels" || coll.tag== "Untagged")
		{
			if (coll.tag == "vehicle_two_wheels" )
			{
				// Looks for mainCharacterCtrl at child 4 of a bike and child 2 of an "Untagged"
				// object; if none is found, mCh keeps whatever it held before.
				if(coll.transform.childCount > 4)
				{				
					mCh = coll.transform.GetChild(4).GetComponent<mainCharacterCtrl>();
				}
			}
		else if (coll.tag == "Untagged")
		{
				if (coll.transform.childCount > 2)
				{
				if(coll.transform.GetChild(2).GetComponent<mainCharacterCtrl>() != null)
						{
						mCh = coll.transform.GetChild(2).GetComponent<mainCharacterCtrl>();
						}
				}
			}
			else
			{
				if (coll.GetComponent<mainCharacterCtrl>() != null)
				{
					mCh = coll.GetComponent<mainCharacterCtrl>();
				}
			}

			if (transform.tag != "hp")
			{
				int zapas = 0;
				// The pickup's tag picks a weapon slot from 0 to 4. If that weapon is equipped
				// (szk.bron), the bonus goes to ammo2; otherwise it goes to the saved PlayerPrefs
				// "ammo_b_<slot>". Either way it is clamped: a pistol pickup with 20 saved gives
				// 20+27 = 47, clamped to 36.
				switch (transform.tag)
				{
					case "pistolet":
						
						if (mCh)
						{
						if (mCh.szk.bron == 0)
						{
							mCh.szk.ammo2 += 27;
							mCh.szk.ammo2 = Mathf.Clamp(mCh.szk.ammo2,0,36);
						}
						else
						{
							zapas = PlayerPrefs.GetInt("ammo_b_"+0) + 27;
							zapas =Mathf.Clamp(zapas,0,36);
							PlayerPrefs.SetInt("ammo_b_"+0,zapas);
						}
						updateAmmo();
						}
					break;
					case "uzi":
						if (mCh)
						{	
							if (mCh.szk.bron == 1)
							{
								mCh.szk.ammo2 += 32;
								mCh.szk.ammo2 = Mathf.Clamp(mCh.szk.ammo2,0,96);
							}
							else
							{
								zapas = PlayerPrefs.GetInt("ammo_b_"+1) + 32;
								zapas =Mathf.Clamp(zapas,0,96);
								PlayerPrefs.SetInt("ammo_b_"+1,zapas);
							}
							updateAmmo();
						}
					break;
					case "mk4":
						if (mCh)
						{
							if (mCh.szk.bron == 2)
							{
								mCh.szk.ammo2 += 30;
								mCh.szk.ammo2 = Mathf.Clamp(mCh.szk.ammo2, 0,90);
							}
							else
							{
								zapas = PlayerPrefs.GetInt("ammo_b_" + 2) + 30;
								zapas = Mathf.Clamp(zapas, 0, 90);
								PlayerPrefs.SetInt("ammo_b_" + 2, zapas);
							}
							updateAmmo();
						}
					break;
					case "rakieta":
						if (mCh)
						{
							if (mCh != null && mCh.szk.bron == 3)
							{
								mCh.szk.ammo2 += 5;
								mCh.szk.ammo2 = Mathf.Clamp(mCh.szk.ammo2, 0, 50);
							}
							else
							{
								zapas = PlayerPrefs.GetInt("ammo_b_" + 3) + 5;
								zapas = Mathf.Clamp(zapas, 0, 50);
								PlayerPrefs.SetInt("ammo_b_" + 3, zapas);
							}
							updateAmmo();
						}
					break;
					case "grenade":
						if (mCh)
						{
							if (mCh.szk.bron == 4)
							{
							mCh.szk.ammo2 += 5;
							mCh.szk.ammo2 = Mathf.Clamp(mCh.szk.ammo2,0,10);
							}
							else
							{
							zapas = PlayerPrefs.GetInt("ammo_b_"+4) + 5;
							zapas =Mathf.Clamp(zapas,0,10);
							PlayerPrefs.SetInt("ammo_b_"+4,zapas);
							}
							updateAmmo();
						}
					break;
				}//en switch
			}
			else
			{
				// An "hp" pickup restores health to 100 in the saved prefs and on the HUD.
				if (mCh)
				{
					PlayerPrefs.SetInt("hpGracza", 100);
					globalData.dataGlobal.hpImg.fillAmount = 100f;
					globalData.dataGlobal.hpText.text = "HP 100/100";
				}


			}

			globalData.dataGlobal.rodzajItemu = transform.name;
			globalData.dataGlobal.ustawRodzajItemu();
			if (mCh)
			{
				mCh.infoItemow(ileDodacJednostek, false);
			}
			if (otoczka)
			{
				otoczka.gameObject.SetActive(false);
			}

			if (obiekt)
			{
				obiekt.gameObject.SetActive(false);
			}

			aSource.Play();
			// The collider is disabled at once, so the pickup cannot be collected twice during the
			// 1-second delay before destruction.
			bc.enabled = false;
			Invoke("zniszcz", 1);
		}//en if


	}//en func

	/// <summary>
	/// An empty magazine triggers a reload; otherwise only the ammo text is refreshed.
	/// </summary>
	void updateAmmo()
	{
		if (mCh)
		{
			if (mCh.szk.ammo == 0)
			{
				mCh.szk.reloadFunc();
			}
			else
			{
				mCh.szk.updateAmmoTxt();
			}
		}	
	}//en func

	void zniszcz()
	{
		Destroy(transform.gameObject);
		globalData.dataGlobal.liczbaItemow -= 1;
	}//end func

}
