/*
 * Runs the ability menu: aktywujBoton opens or closes the komendy panel, and each ability method
 * first checks the stored player level in PlayerPrefs "lvl" (vehicle 10, jetpack 5, hook 15, robot
 * 20) and shows levelUpToUnlock when it is too low. Use counts live in PlayerPrefs, are spent one
 * per use and shown as "x" plus the count. The shared globalData.dataGlobal flags naMaszynie and
 * jetpackFuel decide which buttons sprawdzKomendy leaves interactable. The vehicle drives to the
 * player on a NavMeshAgent polled by sprawdzCzyDojechal, and robots spawn after a one-second delay
 * through stworzRobota.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Runtime;

public class ibotonCtrl : MonoBehaviour
{

    /// <summary>
    /// The active state of this panel is the menu's open or closed state, which aktywujBoton
    /// toggles and deaktywujMenuBoton clears.
    /// </summary>
    public Transform komendy;
    public Transform iBoton;
    public Transform gracz;

    /// <summary>
    /// These three are looked up from iBoton on the first vehicle call and reused after that.
    /// </summary>
    UnityEngine.AI.NavMeshAgent nma;
    Transform ibotonLeci;
    Transform mesh;

    public GameObject jetPackGO;
    public GameObject jump;
    public AudioSource aSource;
    public Image im;
    public GameObject childOfJetpack;

    public Text iloscPrzyjazduCount;
    public Text iloscRobotCount;

    public Image paliwoJetpacka;
    public GameObject hakPanel;
    public GameObject touchAnim;
    public GameObject spawnEffect;

    public GameObject noInfo;
    public AudioSource noInfoSound;
    //Robot
    public GameObject[] robotGracza = new GameObject[3];
    /// <summary>
    /// Written by robot() and read one second later by stworzRobota, so it carries the spawn point
    /// across the Invoke delay.
    /// </summary>
    public Vector3 posStworzeniaRobota;

    public bool multi;
    public GameObject policeCar;

    //Level Up to Unlock
    public GameObject levelUpToUnlock;

    /// <summary>
    /// sprawdzKomendy indexes elements 0 to 2, so this array needs at least three buttons.
    /// </summary>
    public Button[] btnKomendy;


    /// <summary>
    /// Button interactivity is refreshed only when the menu opens, so it reflects the current
    /// vehicle and jetpack state.
    /// </summary>
    public void aktywujBoton()
    {
        if (!komendy.gameObject.activeInHierarchy)
        {
            komendy.gameObject.SetActive(true);
            sprawdzKomendy();
        }
        else
        {
            deaktywujMenuBoton();
        }
    }
    /// <summary>
    /// Sends the vehicle to the player and spends one stored use. With a zero count nothing
    /// happens, but the menu still closes.
    /// </summary>
    public void przyjedzDoGracza()
    {
        if (PlayerPrefs.GetInt("lvl") >= 10)
        {
            int ilosc = PlayerPrefs.GetInt("iloscPrzyjazdu");

            if (ilosc != 0)
            {

                // wlaczenie ze jedzie bike po gracza
                if (nma == null)
                {
                    nma = iBoton.GetComponent<UnityEngine.AI.NavMeshAgent>();
                }
                if (mesh == null)
                {
                    mesh = iBoton.Find("meshes");
                    ibotonLeci = iBoton.Find("bike_leci");
                }

                // Swaps to the riding model while the agent travels. sprawdzCzyDojechal swaps back
                // on arrival.
                mesh.gameObject.SetActive(false);
                ibotonLeci.gameObject.SetActive(true);

                nma.destination = gracz.transform.position;
                // The two-second delay lets the agent start moving. A velocity check on the first
                // frame would read zero and end the trip at once.
                InvokeRepeating("sprawdzCzyDojechal", 2f, 1f);

                int nowaIlosc = ilosc - 1;
                PlayerPrefs.SetInt("iloscPrzyjazdu", nowaIlosc);
                PlayerPrefs.Save();
                iloscPrzyjazduCount.text = "x" + nowaIlosc;

            }
        }
        else
        {
            levelUpToUnlock.SetActive(true);
        }

        deaktywujMenuBoton();

    }
    /// <summary>
    /// Works as a toggle. It turns the jetpack on only if it is off, a use is stored and the player
    /// is not on a vehicle. Otherwise it always turns it off.
    /// </summary>
    public void jetpack()
    {
        if (PlayerPrefs.GetInt("lvl") >= 5)
        {
            if (jetPackGO.activeInHierarchy == false && PlayerPrefs.GetInt("iloscJetpack") != 0 &&
                globalData.dataGlobal.naMaszynie == false)
            {
                jetPackGO.SetActive(true);
                im.enabled = true;
                jump.SetActive(false);
                // Refills only an empty gauge, so leftover fuel carries over when the jetpack is
                // switched on again.
                if (paliwoJetpacka.fillAmount == 0)
                {
                    paliwoJetpacka.fillAmount = 1f;
                }
                childOfJetpack.SetActive(true);
                globalData.dataGlobal.jetpackFuel = true;
            }
            else
            {
                // jetpackCtrl calls jetpack() when the fuel reaches zero. The jetpack is still
                // active then, so that call lands here and switches it off.
                jetPackGO.SetActive(false);
                jump.SetActive(true);
                im.enabled = false;
                childOfJetpack.SetActive(false);
                globalData.dataGlobal.jetpackFuel = false;
            }
            deaktywujMenuBoton();
            // Recomputes the buttons after jetpackFuel changes, so a press while flying leaves
            // only btnKomendy[1] usable.
            sprawdzKomendy();
        }
        else
        {
            levelUpToUnlock.SetActive(true);
        }


    }
    /// <summary>
    /// Only opens the hook panel. No hook use is deducted here.
    /// </summary>
    public void hak()
    {
        if (PlayerPrefs.GetInt("lvl") >= 15)
        {
            int iloscHak = PlayerPrefs.GetInt("iloscHak");
            if (iloscHak != 0 && globalData.dataGlobal.naMaszynie == false)
            {
                touchAnim.SetActive(true);
                hakPanel.SetActive(true);
                deaktywujMenuBoton();
            }
            else
            {
                deaktywujMenuBoton();
            }
        }
        else
        {
            levelUpToUnlock.SetActive(true);
        }


    }
    /// <summary>
    /// Spawns a helper robot ahead of the player when the path is clear and fewer than three robots
    /// exist. Otherwise it shows "MAXIMUM" or "NO SPACE".
    /// </summary>
    public void robot()
    {
        if (PlayerPrefs.GetInt("lvl") >= 20)
        {
            int iloscRobot = PlayerPrefs.GetInt("iloscRobot");
            if (iloscRobot != 0)
            {
                RaycastHit hit;
                // A hit within 20 units straight ahead counts as blocked space.
                Physics.Raycast(globalData.dataGlobal.graczGlowny.transform.position, globalData.dataGlobal.graczGlowny.transform.TransformDirection(Vector3.forward), out hit, 20f);
                if (hit.collider == null && globalData.dataGlobal.iloscRobotow < 3)
                {
                    // The spawn point is 6 units above the player and 15 units forward. For a
                    // player at (0,0,0) facing +z it is (0,6,15), where the effect plays.
                    posStworzeniaRobota = new Vector3(globalData.dataGlobal.graczGlowny.transform.position.x, globalData.dataGlobal.graczGlowny.transform.position.y + 6,
                        globalData.dataGlobal.graczGlowny.transform.position.z) + globalData.dataGlobal.graczGlowny.transform.forward * 15f;
                    Instantiate(spawnEffect, posStworzeniaRobota, Quaternion.identity);
                    // The use is deducted and iloscRobotow raised now, though stworzRobota runs one
                    // second later, so requests within that second count toward the cap.
                    Invoke("stworzRobota", 1);
                    globalData.dataGlobal.iloscRobotow++;

                    int nowaIlosc = iloscRobot - 1;
                    PlayerPrefs.SetInt("iloscRobot", nowaIlosc);
                    iloscRobotCount.text = "x" + nowaIlosc;
                }
                else
                {
                    // The reached cap takes priority in the message. Any other failure here means
                    // the raycast hit something.
                    if (globalData.dataGlobal.iloscRobotow == 3)
                    {
                        noInfo.GetComponent<Text>().text = "MAXIMUM";
                        noInfoSound.Play();
                        noInfo.GetComponent<Animator>().Play("anim_noAmmo");
                    }
                    else
                    {
                        noInfo.GetComponent<Text>().text = "NO SPACE";
                        noInfoSound.Play();
                        noInfo.GetComponent<Animator>().Play("anim_noAmmo");
                    }
                }
            }
            deaktywujMenuBoton();
        }
        else
        {
            levelUpToUnlock.SetActive(true);
        }

    }
    /// <summary>
    /// Drops the police car and the robot back down 6 units from the effect point (to (0,0,15) in
    /// the robot() example). The robot is then registered in the shared list.
    /// </summary>
    void stworzRobota()
    {
        Instantiate(policeCar, posStworzeniaRobota - Vector3.up * 6, Quaternion.identity);
        GameObject nowyRobot = Instantiate(robotGracza[UnityEngine.Random.Range(0, robotGracza.Length)], posStworzeniaRobota - Vector3.up * 6, Quaternion.identity);
        globalData.dataGlobal.robotJestWScenie = true;
        globalData.dataGlobal.robotyGracza.Add(nowyRobot);
    }
    void deaktywujMenuBoton()
    {
        komendy.gameObject.SetActive(false);
    }
    /// <summary>
    /// Called every second while the vehicle travels. It keeps retargeting the player's current
    /// position until the agent stops, then restores the normal mesh and ends the polling.
    /// </summary>
    void sprawdzCzyDojechal()
    {
        if (nma.velocity.sqrMagnitude == 0)
        {
            ibotonLeci.gameObject.SetActive(false);
            mesh.gameObject.SetActive(true);
            CancelInvoke("sprawdzCzyDojechal");
        }
        else
        {
            nma.destination = gracz.transform.position;
        }
    }


    /// <summary>
    /// On a vehicle all three buttons are locked. While the jetpack is on, only btnKomendy[1] stays
    /// usable. Otherwise everything is re-enabled.
    /// </summary>
    public void sprawdzKomendy()
    {
        //zablokuj jetpack jesli gracz jest na motorze
        if (globalData.dataGlobal.naMaszynie == true)
        {
            btnKomendy[0].interactable = false;
            btnKomendy[1].interactable = false;
            btnKomendy[2].interactable = false;
        }
        else if (globalData.dataGlobal.jetpackFuel == true)
        {
            btnKomendy[0].interactable = false;
            btnKomendy[2].interactable = false;
        }
        else
        {
            // btnKomendy[0] acts as the flag for whether a lock is in place, since both lock
            // branches disable it.
            if (btnKomendy[0].interactable == false)
            {
                btnKomendy[0].interactable = true;
                btnKomendy[1].interactable = true;
                btnKomendy[2].interactable = true;
            }
        }
    }
}
