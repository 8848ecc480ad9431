/*
 * Launches the grappling hook from a touch. The touched screen point is cast into the world, the
 * hit point is stored as hakPosition, uruchomHak is set, and the button and its touch hint hide
 * themselves. The classes after it are serialisable data holders for ad slots, their adverts, and
 * a slot list with update times and links.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class hakCtrl : MonoBehaviour, IPointerDownHandler {
    public GameObject touchAnim;
    float x, y;
    public void OnPointerDown(PointerEventData eventData) {
        // Only one launch runs while uruchomHak is set; enableComeIn reads the same flag to keep a
        // vehicle on trigger exit.
        if (!globalData.dataGlobal.uruchomHak) {
            // Layer 2 is Unity's Ignore Raycast layer, so the player cannot block the ray; the
            // player goes back to the Default layer right after.
            globalData.dataGlobal.graczGlowny.layer = 2;
            RaycastHit hit;
            x = eventData.pressPosition.x;
            y = eventData.pressPosition.y;
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(x, y, 0));

            if (Physics.Raycast(ray.origin, ray.direction * 10000, out hit)) {
                globalData.dataGlobal.hakPosition = hit.point;
                globalData.dataGlobal.uruchomHak = true;
            }
            globalData.dataGlobal.graczGlowny.layer = 0;
            touchAnim.SetActive(false);
            transform.gameObject.SetActive(false);
        }
    }
}

[System.Serializable]
public class AdJsonFileData {
    public List<AdSlotData> slotInts = new List<AdSlotData>();

    public AdJsonFileData(List<AdSlotData> newSlotIntsData = null) {
        // A null argument becomes an empty list, so slotInts is never null after construction;
        // AdSlotData does the same for advert and starts slotInt at -1.
        slotInts = (newSlotIntsData == null) ? new List<AdSlotData>() : newSlotIntsData;
    }
}

[System.Serializable]
public class AdSlotData {
    public int slotInt;
    public int lastSlotId;
    public List<AdData> advert = new List<AdData>();

    public AdSlotData(int newSlotInt = -1, List<AdData> newAdvert = null) {
        slotInt = newSlotInt;
        advert = (newAdvert == null) ? new List<AdData>() : newAdvert;
    }
}

[System.Serializable]
public class AdData {
    public char slotChar;
    public int adTextureId = -1;
    public string fileName;
    public bool isTextureFileCached;
    public bool isTextureReady;
    public bool isInstalled;
    public bool isSelf;
    public bool isActive;
    public bool isDownloading;
    public long lastUpdated;
    public long newUpdateTime;
    public string imgUrl;
    public string adUrl;
    public string packageName;

    public AdData(char inSlotChar = (char)0) {
        slotChar = inSlotChar;
    }
}

[System.Serializable]
public class JsonFileData {
    public List<JsonSlotData> slots;
    public List<JsonSlotData> containers;

    public JsonFileData() {

    }
}

[System.Serializable]
public class JsonSlotData {
    public string slotid;
    public long updatetime;
    public bool active;
    public string adurl;
    public string imgurl;

    public JsonSlotData() {
    }
}
