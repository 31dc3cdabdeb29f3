using UnityEngine;

/// <summary>
/// The store's coin packs and the no-ads purchase. Each Buy asks the store for its product; only a
/// paid answer grants it: the pack's coins are added and shown, or NoAds is stored as "Closed".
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
		Store.Buy("NoAds", delegate { PlayerPrefs.SetString("NoAds", "Closed"); });
	}

	public void Buy250Coins()
	{
		Store.Buy("250Coins", delegate { addCoins(250); });
	}

	public void Buy1000Coins()
	{
		Store.Buy("1000Coins", delegate { addCoins(1000); });
	}

	public void Buy2500Coins()
	{
		Store.Buy("2500Coins", delegate { addCoins(2500); });
	}

	public void Buy10000Coins()
	{
		Store.Buy("10000Coins", delegate { addCoins(10000); });
	}

	public void Buy50000Coins()
	{
		Store.Buy("50000Coins", delegate { addCoins(50000); });
	}

	void addCoins(int coinCount)
	{
		PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") + coinCount);
		MenuController.Instance.coinText.text = PlayerPrefs.GetInt("Coin").ToString();
	}
}
