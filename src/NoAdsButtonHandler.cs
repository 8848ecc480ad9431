/*
 * Hides the GameObject it sits on once the saved "noAds" preference equals 1, checking on enable
 * and again whenever the IAB agent reports a completed purchase or an owned item.
 */
using UnityEngine;

public class NoAdsButtonHandler : MonoBehaviour 
{
	void OnEnable()
	{
		UpdateButtonState();
		
		GoogleIABAgent.OnPurchaseCompleted += UpdateButtonState;
		GoogleIABAgent.OnItemAlreadyOwned += UpdateButtonState;
		GoogleIABAgent.OnOwnedItemReported += UpdateButtonState;
	}
	
	void OnDisable()
	{
		GoogleIABAgent.OnPurchaseCompleted -= UpdateButtonState;
		GoogleIABAgent.OnItemAlreadyOwned -= UpdateButtonState;
		GoogleIABAgent.OnOwnedItemReported -= UpdateButtonState;
	}
	
	void UpdateButtonState(string sku)
	{
		UpdateButtonState();
	}
	
	void UpdateButtonState(GoogleIABReceipt receipt)
	{
		UpdateButtonState();
	}	
	
	/// <summary>
	/// This only ever hides the object, and deactivating it runs OnDisable, which drops the three
	/// subscriptions.
	/// </summary>
	void UpdateButtonState()
	{
		int i = PlayerPrefs.GetInt("noAds", 0);
		
		if (i == 1)
		{		
			this.gameObject.SetActive(false);
		}
	}
}
