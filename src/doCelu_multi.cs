/*
 * Handles a projectile that flies toward globalData.dataGlobal.cel and scores when it hits a
 * "mech" or "auto". Start caches builderHUD, turns the object to the target and pushes it with
 * forward force 12000. A scoring hit runs dodajWynik; anything else hides the mesh and removes the
 * object 1 s later. dodajWynik shows a randomized score image, adds points, refreshes
 * mainChar_multi experience and poziomZadowolenia, and flashes the score label.
 */
using UnityEngine;
using UnityEngine.UI;

public class doCelu_multi : MonoBehaviour {
    Vector3 pos;
    builderHUD bHUD;
    GameObject punkty;
    Text wynik;
    Transform wrak;
    public GameObject punktyImg;
    public bool isRobot;
    void Start()
    {
        // dodajWynik needs bHUD for both its sound and the punktacjaImgs sprites.
        bHUD = GameObject.FindGameObjectWithTag("gameCtrl").GetComponent<builderHUD>();
        transform.LookAt(globalData.dataGlobal.cel);
        transform.GetComponent<Rigidbody>().AddForce(transform.TransformDirection(new Vector3(0, 15, 12000)));
    }

    void OnCollisionEnter(Collision coll)
    {
        if (coll.collider.tag == "mech" || coll.collider.tag == "auto")
        {
            dodajWynik(coll);
        }
        else
        {
            DestroyObject(transform.GetComponent<MeshRenderer>());
            Invoke("zniszcz", 1.0f);
        }
    }

	void zniszcz()
    {
        Destroy(transform.gameObject);
	}

	void zmienKolorTekstu()
    {
        print("cc");
		wynik.color = Color.yellow;
	}

	/// <summary>
	/// Sprite index i adds 100×(i+1) points; index 3 adds 400, and any index above 8 adds nothing.
	/// </summary>
	void dodajWynik(Collision coll)
	{
        StartCoroutine(bHUD.audioManager("peopleScream", 0f)); //obsluga dzwiekow
        punkty = Instantiate(punktyImg, Vector3.zero, Quaternion.identity);
		GameObject wyniki = GameObject.FindGameObjectWithTag("canvas");
		punkty.transform.SetParent(wyniki.transform);

        //losowanie rotacji dla wynikow "combo"
        punkty.transform.eulerAngles = new Vector3(0, 0, Random.Range(-45f, 45f));

        //losowanie ruzmiaru
        float rozmiar = Random.Range(1, 2f);
        punkty.transform.localScale = new Vector3(rozmiar, rozmiar);

        Image obraz = punkty.transform.GetComponent<Image>();
        // The integer Random.Range excludes its upper bound, so the index always falls within
        // punktacjaImgs.
        int losujSprite = Random.Range(0, bHUD.punktacjaImgs.Length);
        obraz.sprite = bHUD.punktacjaImgs[losujSprite];

        punkty.transform.position = Camera.main.WorldToScreenPoint(globalData.dataGlobal.cel);
        wynik = GameObject.FindGameObjectWithTag("wynik").GetComponent<Text>();
		switch (losujSprite)
		{
			case 0: {
				globalData.dataGlobal.wynik += 100;
				break;
			}
			case 1: {
				globalData.dataGlobal.wynik += 200;
				break;
			}
			case 2: {
				globalData.dataGlobal.wynik += 300;
				break;
			}
			case 3: {
				globalData.dataGlobal.wynik += 400;
				break;
			}
			case 4: {
				globalData.dataGlobal.wynik += 500;
				break;
			}
			case 5: {
				globalData.dataGlobal.wynik += 600;
				break;
			}
			case 6: {
				globalData.dataGlobal.wynik += 700;
				break;
			}
			case 7: {
				globalData.dataGlobal.wynik += 800;
				break;
			}
			case 8: {
				globalData.dataGlobal.wynik += 900;
				break;
			}
			default: break;
               
		}

		GameObject gracz = GameObject.FindGameObjectWithTag("Player");
		mainChar_multi mCharCtrl = gracz.GetComponent<mainChar_multi>();
		mCharCtrl.aktualnijExp();

        // Satisfaction is capped at 1; 0.9 + 0.2 gives 1.1, which is clamped to 1.
        globalData.dataGlobal.poziomZadowolenia += 0.2f;
                if (globalData.dataGlobal.poziomZadowolenia >= 1)
                {
                    globalData.dataGlobal.poziomZadowolenia = 1;
                }

                wynik.color = Color.red;
                wynik.text = globalData.dataGlobal.wynik.ToString ();
                Invoke ("zmienKolorTekstu", 0.3f);
        // The object is removed after 1 s, but its Rigidbody and renderer go at once so it stops
        // and vanishes.
        Invoke("zniszcz", 1.0f);

        DestroyObject(transform.GetComponent<Rigidbody>());
        DestroyObject(transform.GetComponent<MeshRenderer>());

        // A car that was hit is destroyed outright.
        if (coll.collider.tag == "auto")
        {
            Destroy(coll.transform.gameObject);
        }
    }
}
