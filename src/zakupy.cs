/*
 * Runs the shop panel. uruchomSklep toggles the panel, and the joystick always ends in the
 * opposite state.
 */
using System.Collections.Generic;
using UnityEngine;



using UnityEngine.UI;

public class zakupy : MonoBehaviour {
	public Text[] waluta;
	public Text[] items;

	public GameObject joystick;

	[Header("choose only for one build")]
	public bool GooglePlay;
	public bool Amazon;
	public bool iOS;
	public bool WindowsPhone;
	private List<string> entitlements;

	bool _isInited = false;

	string itemToBuy;

	void Awake()
	{
	

	}//en awake

	public void uruchomSklep()
	{
		if (transform.gameObject.activeInHierarchy)
		{
			transform.gameObject.SetActive(false);
			joystick.SetActive(true);
		}
		else {
			transform.gameObject.SetActive(true);
			joystick.SetActive(false);
		}

	}



	/// <summary>
	/// Maps "rockets", "jetpacks", "bikes" or "bigpack" to a product id for each store. The flags
	/// are checked in the order GooglePlay, iOS, Amazon, WindowsPhone, and the first one set wins.
	/// An unknown item leaves itemToBuy null, and the GooglePlay branch passes the id to
	/// GoogleIABAgent.PurchaseProduct only when it is not null.
	/// </summary>
	public void buy(string item)
	{
		itemToBuy = null;
		if(GooglePlay)
		{
			if(item == "rockets")
			{
				itemToBuy = "solratec.destroyit.100rockets";
			}
			else if(item == "jetpacks")
			{
				itemToBuy = "solratec.destroyit.X50Jetpacks";
			}
			else if(item == "bikes")
			{
				itemToBuy = "solratec.destroyit.100bikes";
			}
			else if(item == "bigpack")
			{
				itemToBuy = "solratec.destroyit.x1000bigpack";
			}
			if(itemToBuy != null)
				GoogleIABAgent.PurchaseProduct(itemToBuy);

		}//en googleplay
		else if(iOS)
		{

		if(item == "rockets")
			{
				itemToBuy = "solratec.destroyit.X100Rockets";
			}
			else if(item == "jetpacks")
			{
				itemToBuy = "solratec.destroyit.X50Jetpacks";
			}
			else if(item == "bikes")
			{
				itemToBuy = "solratec.destroyit.X30Bikes";
			}
			else if(item == "bigpack")
			{
				itemToBuy = "solratec.destroyit.X1000Bigpack";
			}

		}//en ios
		else if(Amazon)
		{

		if(item == "rockets")
			{
				itemToBuy = "solratec.destroyit.x100rockets";
			}
			else if(item == "jetpacks")
			{
				itemToBuy = "solratec.destroyit.x50jetpacks";
			}
			else if(item == "bikes")
			{
				itemToBuy = "solratec.destroyit.x30bikes";
			}
			else if(item == "bigpack")
			{
				itemToBuy = "solratec.destroyit.x1000bigpack";
			}


		}//en amazon
		else if (WindowsPhone)
		{
		if(item == "rockets")
			{
				itemToBuy = "solratec.destroyit.x100Rockets";
			}
			else if(item == "jetpacks")
			{
				itemToBuy = "solratec.destroyit.x50Jetpacks";
			}
			else if(item == "bikes")
			{
				itemToBuy = "solratec.destroyit.x30Bikes";
			}
			else if(item == "bigpack")
			{
				itemToBuy = "solratec.destroyit.x1000Bigpack";
			}

		}//winphone
	}//en func



	

}//endclass
