/*
 * Drives jetpack flight from a held on-screen button. OnPointerDown starts thrust and OnPointerUp
 * ends it through koniecLotu. Update lifts the CharacterController while thrusting, otherwise
 * pulls it down and eases the camera field of view back. Fuel in the fill image drains every frame
 * while globalData.dataGlobal.jetpackFuel is set. When it is empty, one stored jetpack use is
 * spent and ibotonCtrl.jetpack() switches the jetpack off.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class jetpackCtrl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public CharacterController chC;
    public Transform postac;
    /// <summary>
    /// True only between a press with fuel and the release or the empty tank.
    /// </summary>
    bool goUp;
    public ParticleSystem lt,rt;
    public AudioSource audio;

    public Image fill;
    public ibotonCtrl boton;
    public Text iloscJet;

    public Camera cam;
    // Update is called once per frame
    void Update()
    {
        if (goUp == true)
        {
            // Thrust lifts the player at 10 units per second and stops adding height at y 100.
            if (postac.transform.position.y < 100f)
            {
                chC.Move(postac.transform.up * 10 * Time.deltaTime);
                if (cam.fieldOfView != 90)
                {
                    StopCoroutine("zwolnijJetpack");
                    cam.fieldOfView = 90;
                }
            }
        }
        else
        {

            // With the jetpack on but not thrusting, the player sinks at 20 units per second.
            // Without it, the fall is 50 units per second, skipped while the hook is active.
            if (globalData.dataGlobal.jetpackFuel == true)
            {
                chC.Move(Vector3.down * 20f * Time.deltaTime);
            }
            else
            {
                if (globalData.dataGlobal.uruchomHak == false)
                {

                    if (chC.enabled == true)
                    {
                        chC.Move(Vector3.down * 50 * Time.deltaTime);
                    }
                }

            }

            if (cam.fieldOfView != 60 && globalData.dataGlobal.uruchomHak == false)
            {

                StopCoroutine("zwolnijJetpack");
                StartCoroutine("zwolnijJetpack");

            }
        }

        // Thrusting burns 0.05 of the gauge per second, so a full tank lasts 20 seconds. Idling
        // burns 0.005 per second, so it lasts 200 seconds.
        if (globalData.dataGlobal.jetpackFuel == true)
        {
            if (globalData.dataGlobal.jetpack == true)
            {
                fill.fillAmount -= 0.05f * Time.deltaTime;
            }
            else
            {
                fill.fillAmount -= 0.005f * Time.deltaTime;
            }



            // Image clamps fillAmount to 0..1, so the draining value settles at exactly 0 and this
            // check fires.
            if (fill.fillAmount == 0)
            {
                int nowaIlosc = PlayerPrefs.GetInt("iloscJetpack") - 1;
                PlayerPrefs.SetInt("iloscJetpack", nowaIlosc);
                iloscJet.text = "x" + nowaIlosc;
                PlayerPrefs.Save();
                goUp = false;
                koniecLotu();
                boton.jetpack();
            }
        }

    }
    IEnumerator zwolnijJetpack()
    {
        // Lowers the field of view by 5 degrees per second, so going from 90 to 60 takes about 6
        // seconds.
        while (cam.fieldOfView > 60)
        {
            cam.fieldOfView = Mathf.Max(60, cam.fieldOfView - 5 * Time.deltaTime);
            yield return null;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A volume of 0.2 is set only by koniecLotu, so this skips a second shutdown when no
        // flight is running.
        if (audio.volume != 0.2f)
        {
            koniecLotu();
        }

    }

    public void OnPointerDown(PointerEventData eventData) //To wykonuje się gdy naciskamy na przycisk
    {
        // A press with an empty gauge does nothing.
        if (fill.fillAmount > 0)
        {
            globalData.dataGlobal.jetpack = true;
            lt.Play();
            rt.Play();
            audio.volume = 0.7f;
            goUp = true;
        }
    }
    void koniecLotu()
    {
        goUp = false;
        globalData.dataGlobal.jetpack = false;
        lt.Stop();
        rt.Stop();
        audio.volume = 0.2f;
    }
}
