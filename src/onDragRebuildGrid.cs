/*
 * Handles UI drag events; only OnDrag acts, logging a message on each drag frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class onDragRebuildGrid : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    public void OnBeginDrag(PointerEventData eventdata)
    {
    }

    public void OnDrag(PointerEventData eventdata)
    {
        Debug.Log("works");
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }
}
