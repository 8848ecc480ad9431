/*
 * Drives an enemy that stays dormant until the player, or a two-wheeled vehicle the player is
 * riding, enters its trigger. On entry it turns on its collider, animator and first child, then
 * starts a wander coroutine and an attack coroutine. While the target is within 50 units,
 * startAttack stops the wandering, turns toward the target and raycasts straight ahead. If the ray
 * hits the player, the player's robot or the bike, it aims the muzzle and fires one timed burst
 * through strzelaj. It also adds itself to the shared attacker list and sets the shared attack
 * flag, which the companion robot reads; OnTriggerExit and zniszcz clear that state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class mechCtrl : MonoBehaviour {

    public AudioSource aSource;
    public AudioClip[] aClips;

    /// <summary>
    /// Overwritten one second after Start by updateHP, so the inspector value holds only for that
    /// first second.
    /// </summary>
    public int mojeZdrowie = 100;

    public Animator anim;
    public int zmienAnim;
    public GameObject wrakRobota;
    public bool attack;
    GameObject mainChar;
    Vector3 posGracza;
    Vector3[] punkty;
    Animator animGracza;
    mainCharacterCtrl mCh;
    bool playerInBox;
    bool szukajGracza;

    NavMeshAgent nmaRobota;

    float stopien;

    public GameObject[] naboje;
    public Transform pktWystrzalu;
    public ParticleSystem ps, ps2;
    public BoxCollider bc;

    private void Start()
    {
        Invoke("updateHP", 1f);
        globalData.dataGlobal.auta.Add(transform.gameObject);
    }
    void updateHP()
    {
        // Health scales with the saved level: at lvl 5 it is 100 + 5*3 = 115, and with no saved
        // key GetInt returns 0, giving 100.
        mojeZdrowie = 100 + PlayerPrefs.GetInt("lvl") * 3;
    }

    float czasObrotu;

    bool inArea;

    private void OnTriggerEnter(Collider coll)
    {
        // && binds tighter than ||, so this means the Player tag, or a bike tag while naMaszynie
        // is set and the bike has exactly five children; child index 4 is used as the aim point
        // later.
        if (coll.tag == "Player" || coll.tag == "vehicle_two_wheels" && globalData.dataGlobal.naMaszynie && coll.transform.childCount == 5)
        {
            bc.enabled = true;
            anim.enabled = true;
            transform.GetChild(0).gameObject.SetActive(true);
            inArea = true;
            StartCoroutine("logikaAI");
            // collA must be set before startAttack starts, because the coroutine reads it
            // immediately, before its first yield.
            collA = coll;
            StartCoroutine("startAttack");
           
        }
        
    }

    Collider collA;

    IEnumerator startAttack()
    {
        if (collA.tag == "Player" || collA.tag == "vehicle_two_wheels" && globalData.dataGlobal.naMaszynie && collA.transform.childCount == 5)
        {
            // Runs once per frame for as long as the target stays within 50 units.
            while (Vector3.Distance(transform.position, collA.transform.position) < 50f)
            {
                if (Vector3.Distance(transform.position, collA.transform.position) < 50f)
                {
                    // Stops wandering so its RotateAround does not fight the slerp toward the
                    // target.
                    StopCoroutine("logikaAI");
                    anim.SetBool("biegnie", false);

                    globalData.dataGlobal.atakowanie = true;


                    // The Exists check keeps this enemy from being added again each frame to the
                    // shared list that mojRobot picks targets from.
                    if (!globalData.dataGlobal.atakujaceMniePostacie.Exists(x => gameObject == x))
                    { globalData.dataGlobal.atakujaceMniePostacie.Add(gameObject); }

                    // inArea is true only on the first pass after entering, so the alert clip
                    // plays once per entry.
                    if (inArea)
                    {

                        aSource.PlayOneShot(aClips[0], 1f);
                        inArea = false;
                    }

                    Quaternion lookRotation = Quaternion.LookRotation(collA.transform.position - transform.position);
                    // A slerp factor of 2*deltaTime turns a share of the remaining angle each
                    // frame, about 3% at 60 fps, so the enemy swings round gradually instead of
                    // snapping.
                    transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, 2 * Time.deltaTime);
                    RaycastHit hit;
                    // The ray starts one unit above the pivot and follows the current facing, not
                    // the target direction, so firing begins only once the turn has lined the
                    // target up.
                    Physics.Raycast(transform.position + Vector3.up, transform.TransformDirection(Vector3.forward), out hit, Mathf.Infinity);
                    Debug.DrawRay(transform.position + Vector3.up, transform.TransformDirection(Vector3.forward) * 100f, Color.red, 0.1f);
                    if (hit.collider != null)
                    {
                        if (hit.collider.tag == "Player" || hit.collider.tag == "robotGracza" || hit.collider.tag == "vehicle_two_wheels")
                        {

                            if (hit.collider.tag == "vehicle_two_wheels")
                            {

                                if (hit.collider != null && hit.collider.transform.childCount == 5)
                                {
                                    // On the bike, child 4 is the aim point; the childCount == 5
                                    // check guarantees that child exists.
                                    pktWystrzalu.LookAt(hit.collider.transform.GetChild(4));

                                }



                            }
                            else
                            {

                                // For the player or the robot, it aims at the third child of the
                                // first child, so every such target needs that hierarchy.
                                pktWystrzalu.LookAt(hit.collider.transform.GetChild(0).GetChild(2));

                            }
                            // strzela lets only one strzelaj run at a time; strzelaj clears it
                            // when its burst ends.
                            if (!strzela) { StartCoroutine("strzelaj"); strzela = true; }
                        }
                    }

                }
                else
                {
                    if (!inArea)
                    {
                        StartCoroutine("logikaAI");
                        inArea = true;
                    }
                }

                yield return null;
            }


        }
        yield return null;
        // Once the target is beyond 50 units, or no longer passes the check, the coroutine waits a
        // frame and restarts itself, so it keeps polling until OnTriggerExit stops all coroutines.
        StartCoroutine("startAttack");

    }


    private void OnTriggerExit(Collider coll)
    {
        if (coll.tag == "Player" || coll.tag == "vehicle_two_wheels" && globalData.dataGlobal.naMaszynie && coll.transform.childCount == 5)
        {
            bc.enabled = false;
            globalData.dataGlobal.atakowanie = false;
            anim.enabled = false;
            transform.GetChild(0).gameObject.SetActive(false);
            // This also cuts off a burst in progress before strzelaj can clear strzela, which is
            // why the flag is reset here by hand.
            StopAllCoroutines();
            strzela = false;
            collA = null;
            zmienUstawieniaAudio();
        }
    }
    IEnumerator strzelaj()
    {
       
        // Each burst waits 0.4–1 s, then loops the firing clip and both particle systems for 0.8–2
        // s before resetting the audio and the strzela gate.
        yield return new WaitForSeconds(Random.Range(0.4f, 1f));
        aSource.clip = aClips[1];
        aSource.loop = true;
        aSource.Play();
        ps.Play();
        ps2.Play();
   
        yield return new WaitForSeconds(Random.Range(0.8f, 2f));
        ps.Stop();
        ps2.Stop();
        zmienUstawieniaAudio();
        strzela = false;

    }

    private void Update()
    {
    }

    IEnumerator logikaAI()
    {
        // Random.Range with int arguments excludes the maximum, so the pause is 1 or 2 whole
        // seconds.
        yield return new WaitForSeconds(Random.Range(1, 3));
        anim.SetBool("biegnie", true);

        // The bound is drawn again every frame, so the 45°/s turn lasts at least 1 s and ends on
        // the first frame a fresh 1–5 s draw does not exceed the elapsed time.
        while (czasObrotu < Random.Range(1f, 5f))
        {
            transform.RotateAround(transform.position, Vector3.up, 45 * Time.deltaTime);
            czasObrotu += Time.deltaTime;
            yield return null;
        }
        czasObrotu = 0f;
        anim.SetBool("biegnie", false);
        // Restarts itself, so pausing and turning alternate until startAttack or OnTriggerExit
        // stops it.
        StartCoroutine("logikaAI");
    }

    public SkinnedMeshRenderer smr;

    bool strzela;
    void zmienUstawieniaAudio()
    {
        aSource.clip = aClips[0];
        aSource.loop = true;
        aSource.Stop();
    }

    public void zniszcz()
    {
        // Picks an index in [0, naboje.Length). Indices 1–4 fall back to 0 unless their
        // PlayerPrefs key exists; for example, r = 3 without a "bazooka" key drops naboje[0].
        int r = Random.Range(0, naboje.Length);
        if (r==1)
        {
            if (!PlayerPrefs.HasKey("uzi")) { r = 0; }
        }
        else if (r == 2)
        {
            if (!PlayerPrefs.HasKey("mk4")) { r = 0; }
        }
        else if (r==3)
        {
            if (!PlayerPrefs.HasKey("bazooka")) { r = 0; }
        }
        else if (r == 4)
        {
            if (!PlayerPrefs.HasKey("grenade")) { r = 0; }
        }



        Instantiate(naboje[r], new Vector3(transform.position.x, transform.position.y + 4f, transform.position.z), Quaternion.identity);
        

        // Destroy takes effect at the end of the frame, so this object is not yet null here; it is
        // removed by a later sweep such as mojRobot's checkForNull.
        globalData.dataGlobal.atakujaceMniePostacie.RemoveAll(pustePostacie => pustePostacie == null);
        globalData.dataGlobal.atakowanie = false;
        Destroy(gameObject); 
    }

}
