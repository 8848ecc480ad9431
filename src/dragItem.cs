/*
 * Makes an inventory icon that can be dragged between UI slots and keeps a per-tag count in
 * PlayerPrefs. OnBeginDrag records the position and parent, turns off CanvasGroup raycast blocking
 * so drop targets underneath receive the drop, and lifts the icon to the root so it draws on top.
 * OnEndDrag settles it in whichever parent a drop handler assigned, or returns it. activateCount
 * and subtractValue change the stored count and the number badge under child 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class dragItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	public static GameObject itemBeingDragged;
	Vector3 startPosition;
	Transform startParent;
    [HideInInspector]
    public bool craftMode;
    public int countOfItem;

    void Start()
    {
        if (!craftMode)
        {
            if (PlayerPrefs.HasKey(transform.tag))
            {
                countOfItem = PlayerPrefs.GetInt(transform.tag);
                // The badge (child 0) appears only for counts above 1, with its text child showing
                // the number.
                if (countOfItem > 1)
                {
                    transform.GetChild(0).gameObject.SetActive(true);
                    transform.GetChild(0).GetChild(0).GetComponent<Text>().text = countOfItem.ToString();
                }
            }
        }
    }

    #region IBeginDragHandler implementation
    public void OnBeginDrag (PointerEventData eventData)
	{
		itemBeingDragged = gameObject;
		startPosition = transform.position;
		startParent = transform.parent;
		GetComponent<CanvasGroup>().blocksRaycasts = false;
        transform.SetParent(transform.root);
        // Being last among its siblings makes the icon render above them.
        transform.SetAsLastSibling();
    }
	#endregion

	#region IDragHandler implementation
	public void OnDrag (PointerEventData eventData)
	{
		transform.position = Input.mousePosition;
	}
	#endregion

    #region IEndDragHandler implementation
    public void OnEndDrag(PointerEventData eventData)
    {
        itemBeingDragged = null;
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        // If a drop handler gave the icon a new parent, it is centred there. A parent named
        // "Canvas" sends the icon back to startParent.
        if (transform.parent != startParent)
        {
            if (transform.parent.name == "Canvas")
            {
                transform.SetParent(startParent);
            }
            transform.localPosition = Vector3.zero;
        }
        else
        {
            transform.position = startPosition;
            if (transform.parent.name == "Canvas")
            {
                transform.SetParent(startParent);
            }
        }
        countOfItem = PlayerPrefs.GetInt(transform.tag);
        // The badge is hidden again when the count is below 2, for example 1.
        if (countOfItem < 2)
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Starts from the stored count when there is one, otherwise from the field, then adds one and
    /// saves. A stored 2 becomes 3 and the badge shows 3.
    /// </summary>
    public void activateCount()
    {
        if (PlayerPrefs.HasKey(transform.tag))
        {
            countOfItem = PlayerPrefs.GetInt(transform.tag);
        }
        countOfItem++;
        PlayerPrefs.SetInt(transform.tag, countOfItem);
        transform.GetChild(0).GetChild(0).GetComponent<Text>().text = countOfItem.ToString();
        transform.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// A stored 0 deletes the key and hides the badge; otherwise the count drops by one. For
    /// example, 1 becomes 0 and stays stored until the next call.
    /// </summary>
    public void subtractValue()
    {
        countOfItem = PlayerPrefs.GetInt(transform.tag);
        if (countOfItem == 0)
        {
            PlayerPrefs.DeleteKey(this.transform.tag);
            transform.GetChild(0).gameObject.SetActive(false);
        }else{
            countOfItem--;
            PlayerPrefs.SetInt(transform.tag, countOfItem);
            transform.GetChild(0).GetChild(0).GetComponent<Text>().text = countOfItem.ToString();
        }
    }
}
