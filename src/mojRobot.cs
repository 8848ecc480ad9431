/*
 * Steers the player's companion robot from the shared attack flag and attacker list that enemies
 * fill. When nobody is attacking, it walks next to the player with a 10-unit stopping distance.
 * When under attack, it picks one attacker index, paths to it with a 30-unit stopping distance,
 * and starts a repeating fire loop once it has stopped. Its run animation follows the agent's
 * speed, and a sweep every two seconds trims the shared list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class mojRobot : MonoBehaviour {

    public NavMeshAgent nma;
    public Animator mojAnim;
    public int mojeZdrowie = 100;
    public Transform pktWystrzalu;
    public GameObject rakieta, wrak;
    /// <summary>
    /// przeciwnik is the chosen attacker index. przeciwnikWybrany marks that an index was picked
    /// for the current attack and is cleared when attacking ends, so a new one is drawn next time.
    /// </summary>
    int przeciwnik;
    bool przeciwnikWybrany;

    public List<GameObject> przeciwnicy;

    ParticleSystem ps;
    public ParticleSystem ps2;

    bool atakuje;
    public bool czyAtakuje;

    void Start () {
        ps = pktWystrzalu.GetComponent<ParticleSystem>();
        InvokeRepeating("checkForNull", 2f, 2f);
    }

    private void Update()
    {
        przeciwnicy = globalData.dataGlobal.atakujaceMniePostacie;
        czyAtakuje = globalData.dataGlobal.atakowanie;
        if (globalData.dataGlobal.atakowanie )
        {
            nma.stoppingDistance = 30f;
        }
        else
        {
            nma.stoppingDistance = 10f;
            ps.Stop();
            // Ends the fire loop by name; resetting atakuje lets the next attack start it again.
            StopCoroutine("zacznijAtakowacPrzeciwnika");
            atakuje = false;
        }
            // A speed above 1 drives the run animation, and the bool is written only when it
            // changes.
            if (Vector3.Magnitude(nma.velocity) > 1f)
            {
                if (!mojAnim.GetBool("biegnie")){ mojAnim.SetBool("biegnie", true); }
            }
            else
            {
                if (mojAnim.GetBool("biegnie")) { mojAnim.SetBool("biegnie", false); }
            }
        
        if (!globalData.dataGlobal.atakowanie) {
            // Int Random.Range gives 1–4 on x and z, so the destination is chosen again each frame
            // inside a small box beside the player.
            nma.SetDestination(new Vector3(globalData.dataGlobal.graczGlowny.transform.position.x + Random.Range(1, 5), globalData.dataGlobal.graczGlowny.transform.position.y, globalData.dataGlobal.graczGlowny.transform.position.z + Random.Range(1, 5)));
            if (przeciwnikWybrany)
            {
                przeciwnikWybrany = false;
            }
        }
        else
        {
            if (!przeciwnikWybrany)
            {
                // With an empty list Range(0, 0) returns 0; the Count checks below guard the
                // indexing.
                przeciwnik = Random.Range(0, globalData.dataGlobal.atakujaceMniePostacie.Count);
                przeciwnikWybrany = !przeciwnikWybrany;
            }
            if (globalData.dataGlobal.atakujaceMniePostacie.Count > 0)
            {
                // If the list has shrunk below the chosen index, it takes the first attacker
                // instead; for example, index 2 with two attackers left becomes index 0.
                if (globalData.dataGlobal.atakujaceMniePostacie.Count > przeciwnik)
                {
                    if (globalData.dataGlobal.atakujaceMniePostacie.Exists(x => x == globalData.dataGlobal.atakujaceMniePostacie[przeciwnik]) && globalData.dataGlobal.atakujaceMniePostacie[przeciwnik])
                    {
                        
                            nma.SetDestination(globalData.dataGlobal.atakujaceMniePostacie[przeciwnik].transform.position);
                        
                    }

                }
                else {
                       przeciwnik = 0;
                       if (globalData.dataGlobal.atakujaceMniePostacie[0]) { nma.SetDestination(globalData.dataGlobal.atakujaceMniePostacie[0].transform.position); }
                    
                      }
            }
            // Fires only once the agent has fully stopped, which the 30-unit stopping distance
            // makes happen at range; atakuje prevents a second loop.
            if (nma.velocity == Vector3.zero && !atakuje && globalData.dataGlobal.atakujaceMniePostacie.Count > przeciwnik)
            {
                
                if (globalData.dataGlobal.atakujaceMniePostacie.Exists(x => x == globalData.dataGlobal.atakujaceMniePostacie[przeciwnik]) && globalData.dataGlobal.atakujaceMniePostacie[przeciwnik]) { StartCoroutine("zacznijAtakowacPrzeciwnika"); }
            }

        }

        


    }

    /// <summary>
    /// Public coroutine that enables the agent half a second after it starts.
    /// </summary>
    public IEnumerator wlaczChodzenieRobota()
    {
        yield return new WaitForSeconds(0.5f);
        nma.enabled = true;
    }

    /// <summary>
    /// Each cycle waits 0.5–2 s, aims the muzzle at the chosen attacker and casts a ray forward
    /// from 2 units up. Particles fire only if the first thing hit is not tagged Player or
    /// robotGracza; then it waits 0.5–1.5 s and restarts. If the chosen attacker is gone after the
    /// first wait, it ends and clears atakuje, so Update starts it again.
    /// </summary>
    IEnumerator zacznijAtakowacPrzeciwnika()
    {
        atakuje = true;
        yield return new WaitForSeconds(Random.Range(0.5f, 2f));
        if (globalData.dataGlobal.atakujaceMniePostacie.Count <= przeciwnik || !globalData.dataGlobal.atakujaceMniePostacie[przeciwnik]) { atakuje = false; yield break; }
        nma.updateRotation = true;
        pktWystrzalu.LookAt(globalData.dataGlobal.atakujaceMniePostacie[przeciwnik].transform);


        RaycastHit hit;
        Physics.Raycast(new Vector3(transform.position.x,transform.position.y+2f,transform.position.z), transform.TransformDirection(Vector3.forward), out hit, Mathf.Infinity);
        if (hit.collider != null)
        {
            if (hit.collider.tag != "Player" && hit.collider.tag != "robotGracza")
            {
                ps2.Play();
                if (!ps.isPlaying)
                {
                    ps.Play();
                }
            }
        }
        

        yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
        StartCoroutine("zacznijAtakowacPrzeciwnika");




    }

    IEnumerator odejmnijZdrowie()
    {
        // Int Range excludes 5, so each call takes 1–4 points.
        mojeZdrowie -= Random.Range(1, 5 );
        mojAnim.Play("bazooka_dostal");

        if (mojeZdrowie <= 0)
        {
            // Clearing the tag means enemy raycasts, which match by tag, no longer treat it as a
            // target during the 5 s death animation before it is destroyed.
            transform.tag = "Untagged";
            ps.Stop();
            mojAnim.Play("bazooka_koniecgry");
            yield return new WaitForSeconds(5f);
            Destroy(gameObject);
        }
    }


    void checkForNull()
    {

        // When no attack is in progress the whole list is emptied, dropping attackers from a
        // finished fight; destroyed entries are removed on every call.
        if (!czyAtakuje) {globalData.dataGlobal.atakujaceMniePostacie.Clear(); }
        globalData.dataGlobal.atakujaceMniePostacie.RemoveAll(pustePostacie => pustePostacie == null);
        
        

    }
}
