/*
 * Loads and saves a tile-building world and its inventory through PlayerPrefs. On the first start,
 * when there is no "world" key, Start scatters palms randomly over the children of grid_system. On
 * later starts it rebuilds each saved tile from the key equal to its grid's name, and each
 * inventory slot under left_side/minerals from the key equal to the slot's name. saveAllGridData
 * writes those same keys from the first child's tag of each grid and slot, so the tags must match
 * the names the load switch expects.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class loadGridData : MonoBehaviour
{
    GameObject gridSystem;
    GameObject gameCtrl;
    /// <summary>
    /// allGrids and allInventory are rebuilt on every save. loadedItem holds the object most
    /// recently spawned during loading.
    /// </summary>
    public List<Transform> allGrids; GameObject loadedItem; Quaternion rotFace;
    public GameObject build_house_ui;

    public Transform inventory;
    List<Transform> allInventory;


    // Use this for initialization
    void Start()
    {
        //Adaptacja do formatu poziomego
        if (Screen.width == 2560 && Screen.height == 1600)
        {
            Screen.SetResolution(1024, 600, true);
        }

        gameCtrl = GameObject.FindGameObjectWithTag("gameCtrl");
        builderHUD bHUD = gameCtrl.GetComponent<builderHUD>();

        gridSystem = this.transform.Find("grid_system").gameObject;

        // The "world" key marks that a layout exists and is what sends later starts into the
        // loading branch.
        if (!PlayerPrefs.HasKey("world"))
        {
            //zapisz ze istnieje juz ten swiat i wstaw dla niego systemy pod stawowe elementy
            PlayerPrefs.SetString("world", "world");

            for (int i = 0; i < gridSystem.transform.childCount; i++)
            {
                GameObject targetGrid = gridSystem.transform.GetChild(i).gameObject;
                // Random.Range with ints excludes the maximum, so chooseType is 1 to 5 and each
                // grid gets a palm with a one-in-five chance.
                int chooseType = Random.Range(1, 6);

                if (chooseType == 1)
                {
                    int kierunek = Random.Range(1, 5);
                    if(kierunek == 1)
                    {
                        rotFace = Quaternion.identity;
                    }else if(kierunek == 2)
                    {
                        rotFace = Quaternion.Euler(0, 90, 0);
                    }else if(kierunek == 3)
                    {
                        rotFace = Quaternion.Euler(0, 180, 0);
                    }else if(kierunek == 4)
                    {
                        rotFace = Quaternion.Euler(0, 270, 0);
                    }

                    GameObject palmInstance = Instantiate(Resources.Load("environment/build_palm", typeof(GameObject)), targetGrid.transform.position, Quaternion.identity) as GameObject;
                    Debug.Log("Loading resource: 'environment/build_palm'");
                    palmInstance.transform.SetParent(targetGrid.transform);
                    // After parenting, the palm sits one unit along the grid's local forward axis,
                    // the same offset the loader uses.
                    palmInstance.transform.localPosition = Vector3.forward;
                    palmInstance.transform.rotation = rotFace;
                    CapsuleCollider cc = palmInstance.GetComponent<CapsuleCollider>();
                    cc.enabled = true;
                    // The grid_off tag marks the tile as occupied.
                    targetGrid.tag = "grid_off";
                }
            }
        }
        else
        {
            //wstaw wszystkie dane heh
            for (int i = 0; i < gridSystem.transform.childCount; i++)
            {
                // Only grids with a saved key get an object. The other grids stay empty and
                // visible.
                Transform targetGrid = gridSystem.transform.GetChild(i);
                if (PlayerPrefs.HasKey(targetGrid.name))
                {

                    int kierunek = Random.Range(1, 5);
                    if (kierunek == 1)
                    {
                        rotFace = Quaternion.identity;
                    }
                    else if (kierunek == 2)
                    {
                        rotFace = Quaternion.Euler(0, 90, 0);
                    }
                    else if (kierunek == 3)
                    {
                        rotFace = Quaternion.Euler(0, 180, 0);
                    }
                    else if (kierunek == 4)
                    {
                        rotFace = Quaternion.Euler(0, 270, 0);
                    }

                    switch (PlayerPrefs.GetString(targetGrid.name))
                    {
                        case "palm":
                            loadedItem = Instantiate(Resources.Load("environment/build_palm"), targetGrid.transform.localPosition, Quaternion.identity) as GameObject;
                            Debug.Log("Loading resource: 'environment/build_palm'");
                            loadedItem.transform.rotation = rotFace;
                            break;
                        case "house":
                            loadedItem = Instantiate(Resources.Load("environment/build_house"), targetGrid.transform.localPosition, Quaternion.identity) as GameObject;
                            Debug.Log("Loading resource: 'environment/build_house'");
                            // A loaded house removes build_house_ui.
                            Destroy(build_house_ui);
                            break;
                    }

                    // Saved objects keep a collider switched off, so loading turns on whichever
                    // capsule or box collider the object has.
                    if (loadedItem.GetComponent<CapsuleCollider>() != null)
                    {
                        loadedItem.GetComponent<CapsuleCollider>().enabled = true;
                    }
                    else if (loadedItem.GetComponent<BoxCollider>() != null)
                    {
                        loadedItem.GetComponent<BoxCollider>().enabled = true;
                    }
                    // Parenting before setting localPosition places the object relative to its
                    // tile, whatever position it was spawned at.
                    loadedItem.transform.parent = targetGrid;
                    loadedItem.transform.localPosition = Vector3.forward;
                    // The tile's own mesh and collider are switched off so only the placed object
                    // shows and takes hits.
                    MeshRenderer meshRenderer = targetGrid.GetComponent<MeshRenderer>();
                    meshRenderer.enabled = false;

                    BoxCollider boxCollider = targetGrid.GetComponent<BoxCollider>();
                    boxCollider.enabled = false;

                    targetGrid.transform.tag = "grid_off";
                }

            }

            // Each slot is restored from the tag saved for its first child, and the item is
            // centred in the slot.
            Transform lsMinerals = inventory.Find("left_side").Find("minerals");
            for (int j = 0; j < lsMinerals.transform.childCount; j++)
            {
                Transform slot = lsMinerals.transform.GetChild(j);

                if (PlayerPrefs.HasKey(slot.name))
                {
                    switch (PlayerPrefs.GetString(slot.name))
                    {
                        case "seed":
                            loadedItem = Instantiate(Resources.Load("inventory/seed"), slot.transform.localPosition, Quaternion.identity) as GameObject;
                            Debug.Log("Loading resource: 'inventory/seed'");
                            break;
                        case "leaves":
                            loadedItem = Instantiate(Resources.Load("inventory/leaves"), slot.transform.localPosition, Quaternion.identity) as GameObject;
                            Debug.Log("Loading resource: 'inventory/leaves'");
                            break;
                        case "wood":
                            loadedItem = Instantiate(Resources.Load("inventory/wood"), slot.transform.localPosition, Quaternion.identity) as GameObject;
                            Debug.Log("Loading resource: 'inventory/wood'");
                            break;
                    }
                    loadedItem.transform.SetParent(slot);
                    loadedItem.transform.localPosition = Vector3.zero;
                }


            }
        }
    }

    /// <summary>
    /// Rewrites the saved state from the scene. Each grid's and slot's key is deleted first, so
    /// grids emptied since the last save lose their entries; other keys stay. "world" is set again
    /// so the next start loads instead of regenerating.
    /// </summary>
    public void saveAllGridData()
    {
        //Wyczysc klucze kostek i slotow i wstaw swoje dane
        PlayerPrefs.SetString("world", "world");

        allGrids = new List<Transform>();

        for (int i = 0; i < gridSystem.transform.childCount; i++)
        {
            Transform targetGrid = gridSystem.transform.GetChild(i);
            PlayerPrefs.DeleteKey(targetGrid.name);
            // Only the first child of a grid counts, and its tag is the stored value the load
            // switch matches.
            if (targetGrid.transform.childCount != 0)
            {
                PlayerPrefs.SetString(targetGrid.name, targetGrid.transform.GetChild(0).tag);//Zapisanie typu kostki
            }
            allGrids.Add(targetGrid);
        }

        allInventory = new List<Transform>();

        Transform lsMinerals = inventory.Find("left_side").Find("minerals");

        for (int i = 0; i < lsMinerals.transform.childCount; i++)
        {
            Transform slot = lsMinerals.transform.GetChild(i);
            PlayerPrefs.DeleteKey(slot.name);

            if (slot.transform.childCount != 0)
            {
                PlayerPrefs.SetString(slot.name, slot.transform.GetChild(0).tag);//Zapisanie typu kostki
                // The item count is stored under the item's tag, so two slots holding the same
                // item type share one count key and the last slot wins.
                int countOfItem = slot.transform.GetChild(0).GetComponent<dragItem>().countOfItem;
                PlayerPrefs.SetInt(slot.transform.GetChild(0).transform.tag, countOfItem);
            }
            allInventory.Add(slot);
        }

        PlayerPrefs.Save();
    }
}
