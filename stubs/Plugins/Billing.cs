// Stand-in for the Google Play billing plugin (GoogleIABAgent, GoogleIABReceipt). It answers
// unpaid: every purchase is refused and logged, and no purchase event is ever raised.
using UnityEngine;

public class GoogleIABReceipt
{
    public string productId;
}

public static class GoogleIABAgent
{
    public delegate void OnPurchaseCompleted_Delegate(GoogleIABReceipt receipt);
    public delegate void OnItemAlreadyOwned_Delegate(string sku);
    public delegate void OnOwnedItemReported_Delegate(string sku);

    public static event OnPurchaseCompleted_Delegate OnPurchaseCompleted;
    public static event OnItemAlreadyOwned_Delegate OnItemAlreadyOwned;
    public static event OnOwnedItemReported_Delegate OnOwnedItemReported;

    public static void PurchaseProduct(string sku) => Debug.Log("Billing: purchase of " + sku + " refused (unpaid)");
}
