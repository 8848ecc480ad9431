/*
 * Acts as a UI slot that receives dragged dragItem icons. OnDrop rebuilds lists of the inventory's
 * mineral slots and their tags, using a slot's icon where one exists and the slot itself
 * otherwise. It then branches on whether this slot is empty and whether it is a craft slot. A
 * matching mineral is merged into its existing stack's count, a plain slot adopts the icon, and a
 * craft slot gets a fresh copy loaded from "inventory/" plus the tag while the original's count
 * drops. item returns the slot's first child, or null when the slot is empty.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class dropItem : MonoBehaviour, IDropHandler {

	public GameObject item
	{
		get{	
			if (transform.childCount > 0) {
				return transform.GetChild (0).gameObject;
			}
			return null;
		}
	}

    public List<Transform> allMineralsSlot = new List<Transform>();
    public List<string> allMineralTags = new List<string>();

    public bool craft;

    GameObject proxy;

	public  void OnDrop(PointerEventData eventData){
		// The lists are recreated on every drop so results from earlier drops do not accumulate.
		allMineralTags = new List<string>();
		allMineralsSlot = new List<Transform>();
        if (item == null)
        {
			Debug.Log(item);
            if (craft == false)
            {
				Transform eq = GameObject.FindGameObjectWithTag("inventory").transform;
                Transform minerals = eq.transform.Find("left_side").Find("minerals");
				// Scans the slots under inventory/left_side/minerals.
				for (int i = 0; i < minerals.transform.childCount;i++)
                {
					Transform mineral = minerals.transform.GetChild(i);
					if( mineral.childCount == 0){
						allMineralsSlot.Add(mineral);
						allMineralTags.Add(mineral.tag);
					}
					else{
						allMineralsSlot.Add(mineral.GetChild(0));
						allMineralTags.Add(mineral.GetChild(0).tag);
					}
                }
                // When a stack with this tag exists, the first match gains one count and the
                // dragged icon is destroyed.
                if (allMineralTags.Contains(dragItem.itemBeingDragged.transform.tag))
                {
                    Transform mineral = allMineralsSlot.Find(obiekt => obiekt.tag == dragItem.itemBeingDragged.transform.tag);
                    mineral.transform.GetComponent<dragItem>().activateCount();
                    Destroy(dragItem.itemBeingDragged);

                }
                else
                {
                    //kiedy wyjmiemy producta ze slotu craftu to default ustawia mu a count na 1
                    if (dragItem.itemBeingDragged.GetComponent<dragItem>().craftMode == true)
                    {
                        PlayerPrefs.SetInt(dragItem.itemBeingDragged.transform.tag, 1);
                        dragItem.itemBeingDragged.GetComponent<dragItem>().craftMode = false;
                    }
                    // After this reparenting, dragItem.OnEndDrag sees the changed parent and
                    // centres the icon in this slot.
                    dragItem.itemBeingDragged.transform.SetParent(transform);
                }
            }else if(!dragItem.itemBeingDragged.GetComponent<dragItem>().craftMode && PlayerPrefs.GetInt(dragItem.itemBeingDragged.transform.tag) >= 0)
            {
                // The copy is marked craftMode so its Start skips reading the stored count.
                proxy = Instantiate(Resources.Load("inventory/" + dragItem.itemBeingDragged.tag)) as GameObject;
                Debug.Log("Loading resource: 'inventory/" + dragItem.itemBeingDragged.tag + "'");
                proxy.GetComponent<dragItem>().craftMode = true;
                proxy.transform.SetParent(transform);
				proxy.transform.localPosition = Vector3.zero;
                // When the count reaches 0 the key is removed and the original icon destroyed. A
                // stored 1 goes to 0 here, and then the icon disappears.
                dragItem.itemBeingDragged.transform.GetComponent<dragItem>().subtractValue();
                //down value of mineral
                if (PlayerPrefs.GetInt(dragItem.itemBeingDragged.transform.tag) == 0)
                {
                    PlayerPrefs.DeleteKey(dragItem.itemBeingDragged.transform.tag);
                    Destroy(dragItem.itemBeingDragged.gameObject);
                }
            }
        }
        else if (transform.childCount >0)
        {
            // Only an icon with the same tag as this slot's occupant is handled: it is merged into
            // the mineral stack and, for non-craft slots, reparented here. Destroy takes effect at
            // end of frame, so the SetParent still runs on it.
            if (transform.GetChild(0).tag == dragItem.itemBeingDragged.tag)
            {
                Transform eq = GameObject.FindGameObjectWithTag("inventory").transform;
                Transform minerals = eq.transform.Find("left_side").Find("minerals");
                for (int i = 0; i < minerals.transform.childCount; i++)
                {
                    Transform mineral = minerals.transform.GetChild(i);
                    if (mineral.childCount == 0)
                    {
                        allMineralsSlot.Add(mineral);
                        allMineralTags.Add(mineral.tag);
                    }
                    else
                    {
                        allMineralsSlot.Add(mineral.GetChild(0));
                        allMineralTags.Add(mineral.GetChild(0).tag);
                    }
                }
                if (allMineralTags.Contains(dragItem.itemBeingDragged.transform.tag))
                {
                    Transform mineral = allMineralsSlot.Find(obiekt => obiekt.tag == dragItem.itemBeingDragged.transform.tag);
                    mineral.transform.GetComponent<dragItem>().activateCount();
                    Destroy(dragItem.itemBeingDragged);
                }
                if (craft == false)
                {
                    dragItem.itemBeingDragged.transform.SetParent(transform);
                }
            }

             
        }
        else
        {
            //kiedy wyjmiemy producta ze slotu craftu to default ustawia mu a count na 1
            if (dragItem.itemBeingDragged.GetComponent<dragItem>().craftMode == true)
            {
                PlayerPrefs.SetInt(dragItem.itemBeingDragged.transform.tag, 1);
                dragItem.itemBeingDragged.GetComponent<dragItem>().craftMode = false;
            }
            dragItem.itemBeingDragged.transform.SetParent(transform);
        }
    }
}
