// Stand-ins for the ad plugins (AdMob_Manager, IAS_Manager, IAS_HandlerCanvas). No ads are shown:
// each call logs what the ad would do, and the banner handler puts a blank placeholder sprite in.
using UnityEngine;
using UnityEngine.UI;

public class AdMob_Manager
{
    static AdMob_Manager instance;
    public static AdMob_Manager Instance => instance ?? (instance = new AdMob_Manager());

    public void LoadInterstitial(bool show) => Debug.Log("AdMob: interstitial loaded" + (show ? " and shown" : ""));
    public void ShowBanner(bool top) => Debug.Log("AdMob: banner shown");
    public void HideBanner(bool top) => Debug.Log("AdMob: banner hidden");
}

public class IAS_Manager : MonoBehaviour
{
    public static IAS_Manager Instance;

    void Awake() => Instance = this;

    public static void RefreshBanners(int bannerId, int adSize, bool forced) =>
        Debug.Log("IAS: banners refreshed (" + bannerId + ", " + adSize + ", " + forced + ")");
    public static void RefreshBanners(int bannerId, int adSize, bool forced, object callback) =>
        RefreshBanners(bannerId, adSize, forced);
}

public class IAS_HandlerCanvas : MonoBehaviour
{
    void OnEnable()
    {
        var image = GetComponent<Image>();
        if (image != null) image.sprite = new Sprite { name = "ias_banner_placeholder" };
    }
}
