/*
 * Toggles a building editor when this object is clicked. Start finds the panel named by
 * uiOfBuilder, the general builder UI, gameCtrl and the sibling grids_data object. Odd clicks open
 * the panel, hide the general UI, set builderBuilding and show the grid; even clicks reverse all
 * of that.
 */
using UnityEngine;

public class onTouchOpenEditor : MonoBehaviour {
    GameObject canvas, builderUIToActivate, UIDeactiv;
    public string uiOfBuilder;
    bool isEnabled;

    GameObject gameCtrl;
    GameObject gridsData;

    void Start () {
        canvas = GameObject.Find("Canvas");
        // Transform.Find searches only direct children, so the panel must sit directly under
        // all_builder_UI, which sits directly under Canvas.
        builderUIToActivate = canvas.transform.Find("all_builder_UI").Find(uiOfBuilder).gameObject;
        UIDeactiv = canvas.transform.Find("builder_ui").gameObject;
        gameCtrl = GameObject.FindGameObjectWithTag("gameCtrl");
        gridsData = transform.parent.Find("grids_data").gameObject;
    }

    private void OnMouseUp()
    {
        if (!isEnabled)
        {
            builderUIToActivate.SetActive(true);
            UIDeactiv.SetActive(false);
            gameCtrl.GetComponent<builderHUD>().builderBuilding = true;
            gameCtrl.GetComponent<builderHUD>().SendMessage("disableAllGrid");
            gridsData.SetActive(true);
        }
        else
        {
            builderUIToActivate.SetActive(false);
            UIDeactiv.SetActive(true);
            gameCtrl.GetComponent<builderHUD>().builderBuilding = false;
            gameCtrl.GetComponent<builderHUD>().updateMeshBool = false;
            gridsData.SetActive(false);
        }
        isEnabled = !isEnabled;
    }

    private void OnDisable()
    {
        // After a disable, an open editor counts as closed, so the next click takes the opening
        // branch; updateMeshBool is cleared either way.
        isEnabled = false;
        gameCtrl.GetComponent<builderHUD>().updateMeshBool = false;
    }


}
