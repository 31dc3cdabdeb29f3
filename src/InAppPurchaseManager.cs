using UnityEngine;

/// <summary>
/// The store's coin packs and the no-ads purchase. Only what the shop calls so far; the purchases
/// come with the shop job.
/// </summary>
public class InAppPurchaseManager : MonoBehaviour
{
	private static InAppPurchaseManager myInstance = null;

	public static InAppPurchaseManager Instance
	{
		get
		{
			if (myInstance == null)
			{
				myInstance = FindObjectOfType(typeof(InAppPurchaseManager)) as InAppPurchaseManager;
			}
			if (myInstance == null)
			{
				GameObject obj = new GameObject("InAppPurchaseManager");
				myInstance = obj.AddComponent(typeof(InAppPurchaseManager)) as InAppPurchaseManager;
			}
			return myInstance;
		}
	}

	public void BuyNoAds()
	{
	}

	public void Buy250Coins()
	{
	}

	public void Buy1000Coins()
	{
	}

	public void Buy2500Coins()
	{
	}

	public void Buy10000Coins()
	{
	}

	public void Buy50000Coins()
	{
	}
}
