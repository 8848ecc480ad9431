/*
 * A collectible that spins, removes itself after a random 15–50 s, and on player contact is added
 * to the inventory. On pickup it is hidden and its collider removed, a sound plays through
 * builderHUD, and its tag is recorded in PlayerPrefs. The inventory's minerals slots are then
 * scanned: a matching item gets its count raised, otherwise the first empty slot gets a new icon
 * loaded from Resources. Finally the matching info panel on the player is shown and the object is
 * destroyed 1.5 s later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class rotateObj : MonoBehaviour {

	string tagOfmineral;
	Transform minerals_info;
	Transform proxyChild;
	GameObject gameCtrl;
	builderHUD bHUD;
	int countOfItem;

	void OnEnable () {
		gameCtrl = GameObject.FindGameObjectWithTag ("gameCtrl");
		// The delay is drawn once per enable; the float overload of Random.Range can return either
		// end.
		Invoke ("destroy",UnityEngine.Random.Range(15f,50f));
	}

	// Update is called once per frame
	void Update () {
		transform.Rotate (Vector3.up*150*Time.deltaTime);
	}

	void OnTriggerEnter (Collider coll) {
		if (coll.tag == "Player") {
			bHUD = gameCtrl.GetComponent<builderHUD> ();
			StartCoroutine(bHUD.audioManager("collectItem",0));
			// Hiding the renderer and removing the collider keeps the object alive for the deactiv
			// callback while stopping a second trigger.
			transform.GetComponent<MeshRenderer> ().enabled = false;
			Destroy (transform.GetComponent<BoxCollider> ());
			tagOfmineral = transform.tag;
			// The player's third child holds the info panels, which openMineralInfo picks by child
			// order: wood, leaves, seed.
			minerals_info = coll.transform.GetChild(2).transform;
			// The key is set to 1 only the first time this tag is collected; later pickups leave
			// it unchanged.
			if (!PlayerPrefs.HasKey (transform.tag)) {
				PlayerPrefs.SetInt (transform.tag,1);
			}
            Transform minerals = bHUD.inventory.Find("left_side").Find("minerals");
            // Builds parallel lists holding, for each slot, the slot itself if empty or else its
            // item, with the matching tag, so a tag can be found whichever slot holds it.
            for (int i = 0; i < minerals.transform.childCount; i++)
            {
                Transform mineralSlot = minerals.transform.GetChild(i);
                if (mineralSlot.childCount == 0)
                {
                    allMineralsSlot.Add(mineralSlot);
                    allMineralTags.Add(mineralSlot.tag);
                }
                else
                {
                    allMineralsSlot.Add(mineralSlot.GetChild(0));
                    allMineralTags.Add(mineralSlot.GetChild(0).tag);
                }
            }
            for (int i = 0; i < minerals.transform.childCount; i++) {
				thisMineralSlot = minerals.transform.GetChild (i);

				// Slots are walked in order; a filled slot whose item matches this tag has its
				// count raised and the search ends.
				if (thisMineralSlot.transform.childCount == 1) {
					if (thisMineralSlot.transform.GetChild (0).tag == transform.tag) {
						thisMineralSlot.transform.GetChild (0).GetComponent<dragItem> ().activateCount ();
						break;
					}
				} else if (thisMineralSlot.transform.childCount == 0) {
					// At the first empty slot, a matching item anywhere in the lists takes the
					// count instead. E.g. with slots [wood, empty, leaves], collecting leaves
					// reaches slot 1 and raises the count on slot 2's item; only with no match is
					// a new item placed here.
					if (allMineralTags.Contains(transform.tag))
                    {
						Transform mineral = allMineralsSlot.Find(obiekt => obiekt.tag == transform.tag);
						mineral.transform.GetComponent<dragItem>().activateCount();
						break;
					}
					// The resource path is "inventory/" plus the tag, so each collectible tag
					// needs a prefab of that name.
					proxy = Instantiate (Resources.Load ("inventory/" + transform.tag)) as GameObject;
                    Debug.Log("Loading resource: 'inventory/" + transform.tag + "'");
					proxy.transform.SetParent (thisMineralSlot);
					proxy.transform.localPosition = Vector3.zero;
					break;
				}
			}
			openMineralInfo ();
		}
	}

    void destroy()
    {
        // When this is its parent's only child, the whole parent is destroyed instead.
        if (transform.parent.childCount == 1)
        {
            Destroy(transform.parent.gameObject);
        }
        else
        {
            Destroy(transform.gameObject);
        }
    }

	GameObject proxy;
	Transform thisMineralSlot;
	public List<Transform> allMineralsSlot = new List<Transform>();
	public List<string> allMineralTags = new List<string>();

	void openMineralInfo () {
		// Every panel is hidden before one is shown; a tag outside the three cases shows none.
		foreach (Transform t in minerals_info.transform) {
			t.transform.gameObject.SetActive (false);
		}
		switch (tagOfmineral) {
		case "wood":
			proxyChild = minerals_info.transform.GetChild(0).transform;
			proxyChild.transform.gameObject.SetActive (true);
			break;
		case "leaves":
			proxyChild = minerals_info.transform.GetChild(1).transform;
			proxyChild.transform.gameObject.SetActive (true);
			break;
		case "seed":
			proxyChild = minerals_info.transform.GetChild(2).transform;
			proxyChild.transform.gameObject.SetActive (true);
			break;
		}
		Invoke ("deactiv",1.5f);
	}

	/// <summary>
	/// Runs 1.5 s after pickup: hides the shown panel and removes the collectible.
	/// </summary>
	void deactiv () {
		proxyChild.transform.gameObject.SetActive (false);
		Destroy (transform.gameObject);
	}

}
