/*
 * Lets a UI icon be dragged into the 3D scene to place a building piece. OnBeginDrag loads a
 * prefab from Resources by the icon's tag. OnDrag creates one proxy of that prefab, with gridRays
 * enabled, once the pointer is low enough on screen, and moves the proxy to the camera-ray hit,
 * snapping it onto "grid_on" cells. OnEndDrag destroys the proxy when gridRays reports it cannot
 * build. Otherwise it commits the proxy to the last hit cell and retires the cells it covers. The
 * proxy reference and the created/creating flags carry state across the three callbacks and are
 * reset when the drag ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragHandeler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
	
	/// <summary>
	/// Set to this icon in OnBeginDrag and cleared in OnEndDrag.
	/// </summary>
	public static GameObject itemBeingDragged;


    GameObject itemToBuild_obj;
	public Camera cameraS;
	/// <summary>
	/// Preview instance that follows the ray during a drag; set to null after a successful
	/// placement.
	/// </summary>
	GameObject proxy;
	Vector3 startPosition;
	/// <summary>
	/// created: a proxy already exists for this drag. creating: the icon has already been snapped
	/// back to startPosition.
	/// </summary>
	bool created;
	bool creating;
	GameObject gameCtrl;
	/// <summary>
	/// Last transform hit by the ray; the placed proxy becomes its child.
	/// </summary>
	Transform objectHit;
	RaycastHit hit;

	public static bool placeHere;
	builderHUD bHUD; 
    bool tagFliped;
    /// <summary>
    /// Instance ID of the last cell the proxy snapped to, so the move sound plays only when the
    /// cell changes.
    /// </summary>
    int proxyNewID;
    string itemToBuild;
    gridRays gR;
    GameObject buildercamctrl;

    void OnEnable()
    {
        // Caches builderHUD, whose audioManager coroutine plays every sound in this class.
        gameCtrl = GameObject.FindGameObjectWithTag("gameCtrl");
        bHUD = gameCtrl.GetComponent<builderHUD>();
    }

    #region IBeginDragHandler implementation
    public void OnBeginDrag (PointerEventData eventData)
	{
		buildercamctrl = GameObject.FindGameObjectWithTag ("builder_cam_ctrl");

        itemBeingDragged = gameObject;
		startPosition = transform.position;
        itemToBuild = this.tag;
        // Path comes from the icon's tag; for example, tag "tree" loads "environment/tree".
        itemToBuild_obj = Resources.Load("environment/" + itemToBuild) as GameObject;
        Debug.Log("Loading resource: 'environment/" + itemToBuild + "'");
    }
	#endregion

    #region IDragHandler implementation
    public void OnDrag (PointerEventData eventData)
	{
		Ray raycast = cameraS.ScreenPointToRay (Input.mousePosition);
		// The proxy appears only while the pointer is in the lower 68% of the screen; on a
		// 1080-pixel-high screen that means y ≤ 734.4.
		if (Input.mousePosition.y/Screen.height <= 0.68f)
        {
            // The guard keeps it to one proxy per drag.
            if (!created) {
                        proxy = Instantiate(itemToBuild_obj, Input.mousePosition, new Quaternion(0, 0, 0, 0));
                        gR = proxy.GetComponent<gridRays>();
                        gR.enabled = true;
						created = true;
						StartCoroutine (bHUD.audioManager ("spring", 0f)); //obsluga dzwiekow

			}
		}
        // The ray only moves the proxy while gridRays.canBuild is true.
        if (Physics.Raycast (raycast, out hit) && created == true && proxy.GetComponent<gridRays>().canBuild == true) {
			objectHit = hit.transform;
            // On a "grid_on" cell the proxy takes the cell's position; on anything else it takes
            // the exact hit point.
            if (hit.collider.tag == "grid_on" && proxy.GetComponent<gridRays>().canBuild == true)
            {
                proxy.transform.position = objectHit.position;

                int idObject = objectHit.GetInstanceID();
                if (idObject != proxyNewID)
                {
                    StartCoroutine(bHUD.audioManager("changeItemPos", 0f));
                    proxyNewID = idObject;
                }
            }
            else if (hit.collider.tag != "grid_on")
            {
                proxy.transform.position = hit.point;
            }

        } else {
            // Reached when the cast misses, no proxy exists yet, or canBuild is false; an existing
            // proxy is moved to hit.point.
            if (proxy != null)
            {
                proxy.transform.position = hit.point;
            }
        }

        // Until a proxy exists the icon itself follows the cursor. After that it jumps back to its
        // start once, so only the 3D proxy is seen moving.
        if (!created)
        {
            transform.position = Input.mousePosition;
        }
        else if (!creating)
        {
            transform.position = startPosition;
            creating = true;
        }
    }
	#endregion

    #region IEndDragHandler implementation
    public void OnEndDrag(PointerEventData eventData)
    {
        itemBeingDragged = null;
        transform.position = startPosition;
        created = false;
        creating = false;

        // A drag that never reached the lower screen area created nothing to place or remove.
        if (proxy == null)
            return;

        if (gR.canBuild == false)
        {
            Destroy(proxy);

        }
        else
        {
            // Covered cells become "grid_off", so later drags no longer snap to them. Their
            // colliders and renderers are disabled, so they are hidden and rays stop hitting them.
            for(int i = 0; i < gR.hittenObj.Count; i++)
                gR.hittenObj[i].transform.tag = "grid_off";
            foreach (Transform _object in gR.hittenObj)
            {
                BoxCollider objCollider = _object.GetComponent<BoxCollider>();
                MeshRenderer objRenderer = _object.GetComponent<MeshRenderer>();
                objCollider.enabled = false;
                objRenderer.enabled = false;

            }
            StartCoroutine(bHUD.audioManager("builded", 0f));
            // A capsule collider is enabled in preference to a box collider.
            if (proxy.GetComponent<CapsuleCollider>() != null)
                proxy.GetComponent<CapsuleCollider>().enabled = true;
            else if(proxy.GetComponent<BoxCollider>() != null)
                proxy.GetComponent<BoxCollider>().enabled = true;
            proxy.transform.parent = objectHit;
            // Removing gridRays ends its placement checks. Clearing proxy makes the next drag
            // build a new one.
            DestroyObject(proxy.GetComponent<gridRays>());
            proxy = null;
        }
    }
    #endregion
}
