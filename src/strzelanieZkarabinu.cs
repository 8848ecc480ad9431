/*
 * Handles firing, ammo and reloading for the selected weapon, and applies damage when its
 * particles collide. setWeapon swaps the active weapon object, rebinds both particle systems and
 * the character's firing point, and loads that weapon's loaded and reserve counts from
 * PlayerPrefs. strzelaj dispatches: weapon 0 runs a self-restarting coroutine, while the others
 * start subtractAmmo, which either spends rounds as particles change or spawns a projectile.
 * reloadFunc tops the magazine up to a per-weapon capacity from the reserve through the reload
 * coroutine. The reloading and strzela flags keep firing from overlapping with reloads or with a
 * running burst.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;

public class strzelanieZkarabinu : MonoBehaviour
{
    public AudioSource source;
    public ParticleSystem ps;
    public ParticleSystem ps2;
    public Transform mainChar;
    public GameObject[] weapons;
    public Text ammoCountTxt;
    public GameObject reloadingObj;

    public int ammo = 9;
    public int ammo2 = 36;
    public int bron = 0;
    public AudioClip[] gunSounds;
    public GameObject rakieta;
    public GameObject grenade;
    /// <summary>
    /// Set while the reload coroutine runs; strzelaj and subtractAmmo check it before firing or
    /// starting another reload.
    /// </summary>
    bool reloading = false;
    /// <summary>
    /// True while a firing coroutine is active, so repeated strzelaj calls do not start a second
    /// subtractAmmo.
    /// </summary>
    bool strzela = false;
    /// <summary>
    /// bron == 0 - Pistolet
    /// bron == 1 - pistolet maszynowy 
    /// bron == 2 - Karabin
    /// bron == 3 - Bazooka
    /// bron == 4 - Grenade
    /// bron == 5 - rocket
    /// </summary>
    public void setWeapon(int i)
    {
        // Deactivate the old weapon before bron changes, since bron indexes weapons; i must be a
        // valid index into weapons.
        weapons[bron].SetActive(false);
        bron = i;
        weapons[bron].SetActive(true);
        // Each weapon object needs the muzzle particle system as child 0 and the secondary effect
        // as child 1; child 0 also becomes the character's firing point.
        ps = weapons[bron].transform.GetChild(0).GetComponent<ParticleSystem>();
        ps2 = weapons[bron].transform.GetChild(1).GetComponent<ParticleSystem>();
        mainChar.GetComponent<mainCharacterCtrl>().pktWystrzalu = weapons[bron].transform.GetChild(0);
        // ammo_a_ holds loaded rounds and ammo_b_ the reserve for weapon i; a missing key reads as
        // 0.
        ammo = PlayerPrefs.GetInt("ammo_a_" + i.ToString());
        ammo2 = PlayerPrefs.GetInt("ammo_b_" + i.ToString());
        updateAmmoTxt();
    }

    public void strzelaj()
    {
        // Every weapon except 0 goes through subtractAmmo; weapon 0 uses its own repeating
        // coroutine.
        if (bron != 0)
        {
            if (ammo > 0 && !reloading)
            {
                // Emitters start only when no sound is playing; subtractAmmo then charges rounds
                // while they play.
                if (bron == 0 || bron == 1 || bron == 2)
                {
                    if (!source.isPlaying)
                    {
                        ps.Play();
                        ps2.Play();
                    }
                }
                if (strzela == false)
                    StartCoroutine("subtractAmmo");

            }
            else if (ammo2 > 0 && !reloading)
            {
                // With an empty magazine but reserve left, the call reloads instead of firing.
                reloadFunc();
            }
        }
        else
        {
            if (!reloading)
                StartCoroutine("strzlajZPistoletu");
        }
    }

    IEnumerator strzlajZPistoletu()
    {
        strzela = true;
        // Each pass fires one round, waits 0.2 s and restarts itself, so firing continues until
        // przestanStrzelac stops it by name or the magazine empties.
        if (ammo > 0)
        {
            source.PlayOneShot(gunSounds[bron]);
            ps.Emit(1);
            ps2.Play();
            ammo--;
            updateAmmoTxt();
        }
        else
        {
            reloadFunc();
            yield break;
        }
        yield return new WaitForSeconds(0.2f);
        // Restarting by string name keeps each new instance stoppable through StopCoroutine with
        // the same name.
        StartCoroutine("strzlajZPistoletu");
    }
    IEnumerator subtractAmmo()
    {
        strzela = true;
        // pCount holds the last seen live particle count; whenever the current count differs, one
        // round is spent and the shot sound plays.
        int pCount = 0;
        if (bron == 1 || bron == 2)
        {
            while (ps.isPlaying)
            {
                ParticleSystem.MainModule main = ps.main;
                // Aligns particle start rotation with the character's yaw, negated and converted
                // to radians, each frame while firing.
                main.startRotationY = -mainChar.rotation.eulerAngles.y * Mathf.Deg2Rad; 
                if (ammo > 0)
                {
                    if (ps.particleCount != pCount)
                    {
                        source.PlayOneShot(gunSounds[bron]);
                        ps2.Play();
                        pCount = ps.particleCount;
                        ammo--;
                        updateAmmoTxt();
                    }
                }
                else
                {
                    // Out of rounds: stop the emitters, then reload if reserve remains and no
                    // reload is running.
                    przestanStrzelac();
                    if (ammo2 > 0 && !reloading)
                    {
                        reloadFunc();
                    }
                }
                // Wait one frame so the loop follows the particle system until it stops.
                yield return null;
            }
        }
        else if (bron == 3)
        {
            if (ammo > 0)
            {
                // Spawns one projectile at the muzzle aimed at the character's current hit point,
                // then reloads at once because capacity is 1.
                Transform pokWyst = weapons[3].transform.GetChild(0);
                GameObject pocisk = Instantiate(rakieta, pokWyst.position, Quaternion.identity);
                pocisk.transform.LookAt(mainChar.GetComponent<mainCharacterCtrl>().hitColl.point);
                ammo -= 1;
                reloadFunc();
                updateAmmoTxt();
            }
        }
        else if (bron == 4)
        {
            if (ammo > 0)
            {
                Transform pokWyst = weapons[4].transform.GetChild(0);
                GameObject pocisk = Instantiate(grenade, pokWyst.position, Quaternion.identity);
                pocisk.transform.LookAt(mainChar.GetComponent<mainCharacterCtrl>().hitColl.point);
                ammo = ammo - 1;
                updateAmmoTxt();
                // Grenades reload only once all four in the magazine are thrown.
                if (ammo == 0)
                {
                    reloadFunc();
                    updateAmmoTxt();
                }
            }
        }
        else if (bron == 5)
        {
            if (ammo > 0)
            {
                Transform pokWyst = weapons[5].transform.GetChild(0);
                GameObject pocisk = Instantiate(rakieta, pokWyst.position, Quaternion.identity);
                pocisk.transform.LookAt(mainChar.GetComponent<mainCharacterCtrl>().hitColl.point);
                ammo -= 1;
                reloadFunc();
                updateAmmoTxt();
            }
        }
        // Saves both counts under this weapon's keys so setWeapon restores them later.
        PlayerPrefs.SetInt("ammo_a_" + bron.ToString(), ammo);
        PlayerPrefs.SetInt("ammo_b_" + bron.ToString(), ammo2);
        strzela = false;
    }

    public void reloadFunc()
    {
        // Capacity per weapon index; an index outside 0–5 leaves 0, so no reload starts.
        int ammoCount = 0;
        switch (bron)
        {
            case 0:
                ammoCount = 9;
                break;
            case 1:
                ammoCount = 32;
                break;
            case 2:
                ammoCount = 30;
                break;
            case 3:
                ammoCount = 1;
                break;
            case 4:
                ammoCount = 4;
                break;
            case 5:
                ammoCount = 1;
                break;
        }
        // Reloads only below capacity, for example the rifle at 12 of 30.
        if (ammo < ammoCount)
        {
            StartCoroutine("reload", ammoCount);
        }
    }

    IEnumerator reload(int countToReload)
    {
        // Every weapon but 5 shows the reloading animation and blocks firing for 1.4 s; weapon 5
        // only waits 0.2 s and never sets reloading.
        if (bron != 5)
        {
            reloading = true;
            reloadingObj.SetActive(true);
            reloadingObj.GetComponent<Animator>().Play("reloading_anim", -1, 0.0f);
            yield return new WaitForSeconds(1.4f);
            reloadingObj.SetActive(false);
        }
        if (bron == 5)
        {
            yield return new WaitForSeconds(0.2f);
        }
        if (bron != 0)
        {
            if (ammo2 > 0)
            {
                // Example: ammo 12, capacity 30, ammo2 50 needs 18, giving ammo 30 and ammo2 32;
                // with ammo2 10, ammo becomes 22 and ammo2 0.
                if (ammo2 >= countToReload - ammo)
                {
                    ammo2 = ammo2 - (countToReload - ammo);
                    ammo = ammo + (countToReload - ammo);
                }
                else
                {
                    ammo = ammo + ammo2;
                    ammo2 = 0;
                }
            }
        }
        else
            ammo = 9;

        PlayerPrefs.SetInt("ammo_a_" + bron.ToString(), ammo);
        PlayerPrefs.SetInt("ammo_b_" + bron.ToString(), ammo2);
        updateAmmoTxt();
        reloading = false;
    }

    public void updateAmmoTxt()
    {
        if (bron != 0)
        {
            ammoCountTxt.text = string.Format("{0} / {1}", ammo.ToString(), ammo2.ToString());
        }
        else
        {
            // The pistol's reserve shows as infinity because it never uses ammo2.
            ammoCountTxt.text = string.Format("{0} /  ∞", ammo.ToString());
        }
    }

    public void przestanStrzelac()
    {
        // Clearing strzela lets the next strzelaj start a fresh burst; stopping ps also ends the
        // subtractAmmo loop.
        StopCoroutine("strzlajZPistoletu");
        strzela = false;
        ps2.Stop();
        if (!ps.isStopped)
        {
            ps.Stop();
        }
    }

    /// <summary>
    /// Unity calls this for each particle collision with other; the tag decides which target takes
    /// damage.
    /// </summary>
    void OnParticleCollision(GameObject other)
    {
        source.PlayOneShot(source.clip, 1f);
        if (other.tag == "mech")
        {
            mechCtrl mech = other.GetComponent<mechCtrl>();
            if (mech.mojeZdrowie > 0)
            {
                mech.anim.Play("bazooka_dostal");
                // Damage is a random 1–7 times weapon index plus one; for example, the rifle
                // rolling 4 deals 12.
                mech.mojeZdrowie -= UnityEngine.Random.Range(1, 8) * (bron + 1);
            }
            if (mech.mojeZdrowie <= 0)
            {
                // Kill path: the mech is untagged so it is not hit again, removed from the
                // attackers, sunk 1 unit and destroyed after 2 s; the mech count, score and
                // experience are then updated.
                other.tag = "Untagged";
                globalData.dataGlobal.atakowanie = false;
                globalData.dataGlobal.atakujaceMniePostacie.Remove(globalData.dataGlobal.atakujaceMniePostacie.Find(x => x == other));
                mech.anim.Play("bazooka_koniecgry");
                mech.StopAllCoroutines();
                mech.GetComponent<SphereCollider>().enabled = false;
                mech.transform.position = new Vector3(mech.transform.position.x, mech.transform.position.y - 1f, mech.transform.position.z);
                mech.aSource.Stop();
                mech.Invoke("zniszcz", 2.0f);
                mech.aSource.PlayOneShot(mech.aClips[2], 1f);
                globalData.dataGlobal.liczbaMechow -= 1;
                globalData.dataGlobal.dodajMecha();
                int wynik = PlayerPrefs.GetInt("aktualnyWynik") + 1;
                PlayerPrefs.SetInt("aktualnyWynik", wynik);
                globalData.dataGlobal.score.text = wynik.ToString();
                globalData.dataGlobal.dodajExp();
                // Clears destroyed entries from the attackers list.
                globalData.dataGlobal.atakujaceMniePostacie.RemoveAll(pustePostacie => pustePostacie == null);
            }
            mech.ps.Stop();
        }
        else if (other.tag == "robotGracza")
        {
            other.GetComponent<mojRobot>().StartCoroutine("odejmnijZdrowie");
        }
        else if ((other.tag == "Player") || (other.tag == "vehicle_two_wheels" && globalData.dataGlobal.naMaszynie == true && other.transform.childCount == 5))
        {

            // Hits on the player, or on a two-wheeled vehicle with five children while naMaszynie
            // is set, call hpGracza with 1.
            globalData.dataGlobal.hpGracza(1);

        }
    }
}
