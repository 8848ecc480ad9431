/*
 * Moves a thrown projectile toward globalData.dataGlobal.cel and applies its hits. Start turns the
 * object toward the target and pushes its Rigidbody. Any object not tagged "rakieta" gets tik
 * three seconds later, which adds a large trigger sphere for half a second and spawns wrakGameObj.
 * A "rakieta" deals damage in OnCollisionEnter; a "grenade" deals damage in OnTriggerEnter while
 * that sphere exists. Both take 50 from a mechCtrl's mojeZdrowie. At zero or below they finish the
 * mech and update the mech counters, the PlayerPrefs score "aktualnyWynik" and the score text.
 * Invoke-scheduled calls to zniszcz remove the projectile afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class doCelu : MonoBehaviour {

	Vector3 pos;
	builderHUD bHUD;
	GameObject punkty;
	Text wynik;
	/// <summary>
	/// Child of a hit "auto" that is detached and shown as its wreck.
	/// </summary>
	Transform wrak;
	public GameObject punktyImg;
	public bool isRobot;

	public GameObject wrakGameObj;

    /// <summary>
    /// Number of mechs this grenade has damaged; it is capped at 3.
    /// </summary>
    int countOfMech;

    void Start()
    {
		// Turning first makes TransformDirection convert the local forward force into a world push
		// toward the target.
		transform.LookAt (globalData.dataGlobal.cel);

        if (this.transform.tag == "rakieta")
        {
            // A "rakieta" gets local force (0, 15, 12000), twice the forward push of the 6000 used
            // for other projectiles.
            this.transform.GetComponent<Rigidbody>().AddForce(transform.TransformDirection(new Vector3(0, 15, 12000)));
        }
        else
        {
            this.transform.GetComponent<Rigidbody>().AddForce(transform.TransformDirection(new Vector3(0, 15, 6000)));
            // Only non-"rakieta" projectiles detonate by timer.
            Invoke("tik", 3.0f);
        }
    }

    void tik()
    {
        // The radius-55 trigger marks the blast area. destroySC removes it 0.5 s later, so only
        // colliders entering within that window reach OnTriggerEnter.
        SphereCollider sphereCol = gameObject.AddComponent<SphereCollider>();
        sphereCol.isTrigger = true;
        sphereCol.center = Vector3.zero;
        sphereCol.radius = 55;
        Instantiate(wrakGameObj, transform.position, transform.rotation);
        Invoke("destroySC", .5f);
    }

    void destroySC()
    {
        Destroy(transform.GetComponent<SphereCollider>());
    }
    
    void OnCollisionEnter(Collision coll)
    {
        // Only a "rakieta" reacts to solid collisions.
        if (transform.tag == "rakieta")
        {
            if(coll.collider.tag == "mech") //sprawdz czy chwycony mech to mech lub robot
            {
                mechCtrl Mech = coll.transform.GetComponent<mechCtrl>();
                Mech.anim.Play("bazooka_dostal");
			    Instantiate (Mech.wrakRobota, coll.contacts [0].point, coll.transform.rotation);
                // Each hit costs 50, so a mech with 100 left falls on the second hit.
                Mech.mojeZdrowie -= 50;

                if (Mech.mojeZdrowie <= 0) {
                    Mech.anim.Play("bazooka_koniecgry");
                    Mech.StopAllCoroutines ();
                    Mech.transform.GetComponent<SphereCollider> ().enabled = false;
                    Mech.transform.GetComponent<BoxCollider>().enabled = false;
                    // Drops the mech 1 unit and lets its own zniszcz remove it 2 s later.
                    Mech.transform.position = new Vector3(Mech.transform.position.x, Mech.transform.position.y - 1f, Mech.transform.position.z);
                    Mech.aSource.Stop ();
                    Mech.Invoke("zniszcz",2);
                    Mech.aSource.PlayOneShot(Mech.aClips[2], 1f);
                    globalData.dataGlobal.liczbaMechow--;
                    globalData.dataGlobal.dodajMecha();
                    // Reads the stored score, adds one and writes it back; a stored 4 becomes 5
                    // and the label shows "5".
                    int wynik = PlayerPrefs.GetInt ("aktualnyWynik") + 1;
                    PlayerPrefs.SetInt ("aktualnyWynik", wynik);
                    globalData.dataGlobal.score.text = wynik.ToString();
                    globalData.dataGlobal.dodajExp ();
                    // Destroyed Unity objects compare equal to null, so this prunes dead entries
                    // from atakujaceMniePostacie.
                    globalData.dataGlobal.atakujaceMniePostacie.RemoveAll (pustePostacie => pustePostacie == null);
                }
                // The rocket itself disappears 1 s after hitting a mech.
                Invoke("zniszcz",1);
            }

			else if(coll.collider.tag == "auto")
			{
                // Child index 1 is used as the wreck. It is detached so that it survives Destroy
                // of the car, then activated.
                if (coll.transform.childCount != 0)
                {
                    wrak = coll.transform.GetChild(1);
                }
                // Retagging stops further contacts with this car from matching "auto" again.
                coll.collider.tag = "Untagged";
                wrak.SetParent(null);
                wrak.gameObject.SetActive(true);
                // The car leaves the auta list and liczbaAut drops by one.
                globalData.dataGlobal.auta.Remove(coll.transform.gameObject);
                Destroy (coll.gameObject);
				globalData.dataGlobal.liczbaAut--;
			}
            else
            {
                // Any other surface: atakowanie is cleared when no attackers remain, the mesh is
                // hidden, and removal follows 1 s later.
                if (globalData.dataGlobal.atakujaceMniePostacie.Count == 0) {
                    globalData.dataGlobal.atakowanie = false;
                }
                DestroyObject(transform.GetComponent<MeshRenderer>());
                Invoke("zniszcz", 1.0f);
            }
        }
    }

	void OnTriggerEnter(Collider coll){
		
		if(transform.tag == "grenade")
		{
            // Acts only while the tik sphere exists.
            if (transform.GetComponent<SphereCollider>() != null)
            {
                // At most 3 mechs are damaged. A fourth mech, or any non-mech collider, takes the
                // else branch.
                if (coll.tag == "mech" && countOfMech < 3) //sprawdz czy chwycony mech to mech lub robot
                {
                    countOfMech += 1;
                    mechCtrl Mech = coll.transform.GetComponent<mechCtrl>();
                    
                    Mech.anim.Play("bazooka_dostal");
                    // The wreck spawns at the mech's position because trigger events carry no
                    // contact points.
                    Instantiate(Mech.wrakRobota, coll.transform.position, coll.transform.rotation);
                    Mech.mojeZdrowie -= 50;

                    if (Mech.mojeZdrowie <= 0)
                    {
                        Mech.anim.Play("bazooka_koniecgry");
                        Mech.StopAllCoroutines();
                        Mech.transform.GetComponent<SphereCollider>().enabled = false;
                        Mech.transform.GetComponent<BoxCollider>().enabled = false;
                        Mech.transform.position = new Vector3(Mech.transform.position.x, Mech.transform.position.y - 1f, Mech.transform.position.z);
                        Mech.aSource.Stop();
                        Mech.Invoke("zniszcz", 2);
                        Mech.aSource.PlayOneShot(Mech.aClips[2], 1f);
                        globalData.dataGlobal.liczbaMechow--;
                        globalData.dataGlobal.dodajMecha();
                        int wynik = PlayerPrefs.GetInt("aktualnyWynik") + 1;
                        PlayerPrefs.SetInt("aktualnyWynik", wynik);
                        globalData.dataGlobal.score.text = wynik.ToString();
                        globalData.dataGlobal.dodajExp();
                        globalData.dataGlobal.atakujaceMniePostacie.RemoveAll (pustePostacie => pustePostacie == null);
                    }
                    Invoke("zniszcz", 5.0f);
                } 
                else
                {
                    if (globalData.dataGlobal.atakujaceMniePostacie.Count == 0)
                    {
                        globalData.dataGlobal.atakowanie = false;
                    }
                    DestroyObject(transform.GetComponent<MeshRenderer>());
                    Invoke("zniszcz", 5.0f);
                }
            }
            
		}
	}

    void zniszcz()
    {
        Destroy(transform.gameObject);
    }

    /// <summary>
    /// Restores the yellow colour 0.3 s after dodajWynik flashes the label red.
    /// </summary>
    void zmienKolorTekstu()
    {
		wynik.color = Color.yellow;
    }

	/// <summary>
	/// Shows a score image on the canvas, tilted randomly within ±45° and scaled 1–2×. It picks
	/// sprite index i from bHUD.punktacjaImgs and adds 100×(i+1) points, so index 0 adds 100 and
	/// index 8 adds 900; indices above 8 add nothing.
	/// </summary>
	void dodajWynik(Collision coll)
	{
		StartCoroutine(bHUD.audioManager ("peopleScream", 0f)); //obsluga dzwiekow
		
			punkty = Instantiate (punktyImg, Vector3.zero, Quaternion.identity);
			GameObject wyniki = GameObject.FindGameObjectWithTag ("canvas");
			punkty.transform.SetParent (wyniki.transform);

			//losowanie rotacji dla wynikow "combo"
			punkty.transform.eulerAngles = new Vector3 (0, 0, Random.Range (-45f, 45f));

			//losowanie ruzmiaru
			float rozmiar = Random.Range (1f, 2f);
			punkty.transform.localScale = new Vector3 (rozmiar, rozmiar);
			Image obraz = punkty.transform.GetComponent<Image> ();
			int losujSprite = Random.Range (0, bHUD.punktacjaImgs.Length);
			obraz.sprite = bHUD.punktacjaImgs [losujSprite];
			// The image appears at the target's screen position.
			punkty.transform.position = Camera.main.WorldToScreenPoint (globalData.dataGlobal.cel);
			wynik = GameObject.FindGameObjectWithTag ("wynik").GetComponent<Text> ();

			switch (losujSprite) {
			case 0: 
				globalData.dataGlobal.wynik += 100;
				break;
			case 1: 
				globalData.dataGlobal.wynik += 200;
				break;
			case 2: 
				globalData.dataGlobal.wynik += 300;
				break;
			case 3: 
				globalData.dataGlobal.wynik += 400;
				break;
			case 4: 
				globalData.dataGlobal.wynik += 500;
				break;
			case 5: 
				globalData.dataGlobal.wynik += 600;
				break;
			case 6: 
				globalData.dataGlobal.wynik += 700;
				break;
			case 7: 
				globalData.dataGlobal.wynik += 800;
				break;
			case 8: 
				globalData.dataGlobal.wynik += 900;
				break;
			default: break;

			}

			GameObject gracz = GameObject.FindGameObjectWithTag("Player");
			mainCharacterCtrl mCharCtrl = gracz.GetComponent<mainCharacterCtrl>();
			mCharCtrl.aktualnijExp();

			// Satisfaction rises by 0.2 and is capped at 1; 0.9 becomes 1.1, then 1.
			globalData.dataGlobal.poziomZadowolenia += 0.2f;
			if (globalData.dataGlobal.poziomZadowolenia >= 1) {
				globalData.dataGlobal.poziomZadowolenia = 1;
			}
			
			wynik.color = Color.red;
			wynik.text = globalData.dataGlobal.wynik.ToString ();
			Invoke ("zmienKolorTekstu", 0.3f);
			Invoke("zniszcz",1f);
            // Removing the Rigidbody and renderer stops and hides the projectile while it waits 1
            // s for zniszcz.
            DestroyObject(transform.GetComponent<Rigidbody>());
            DestroyObject(transform.GetComponent<MeshRenderer>());

		if (coll.collider.tag == "auto") {
            Destroy(coll.transform.gameObject);
		}
    }

}
