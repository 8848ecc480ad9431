/*
 * Drives one enemy: it gets a random animation speed, turns to face the player once hit, drops its
 * block after a short delay, and dies in stages.
 */
using UnityEngine;

public class enemy : MonoBehaviour {
    public Transform mainCharacter;
    public bool hitten = false;
    Animator anim;
    float health;

    // Use this for initialization
    void Start() {
        health = 100;
        anim = transform.GetComponent<Animator>();
        // Speeds between 0.9 and 1.3 keep enemies out of step with each other.
        anim.speed = Random.Range(0.9f, 1.3f);
    }

    // Update is called once per frame
    void Update() {
        if (hitten) {
            transform.LookAt(mainCharacter);
        }
    }

    void playAnim() {
        anim.Play("prepareToHit_black_enemy");
    }

    public void timeForHit() {
        Invoke("contrAttack", 0.5f);
    }

    void contrAttack() {
        anim.SetBool("block", false);
    }

    public void healthSubtract() {
        // Health is checked before it drops. From 100, five calls bring it to 0 and the sixth
        // starts the death, which removes the collider so no more hits land.
        if (health <= 0) {
            hitten = false;
            DestroyObject(transform.GetComponent<BoxCollider>());
            anim.Play("die_black_enemy");
            Invoke("enableParticleDie", 1f);
        } else {
            health -= 20;
        }
    }

    void enableParticleDie() {
        transform.Find("die").GetComponent<ParticleSystem>().Play();
        transform.Find("body").gameObject.SetActive(false);
        Invoke("destorySelf", 3f);
    }

    void destorySelf() {
        Destroy(transform.gameObject);
    }
}
