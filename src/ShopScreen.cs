/*
 * Runs a shop screen made of four panels (main, icons, specials, coins), showing one at a time and
 * tracking it in currentScene. Each item is a UI object whose child objects named price, equip and
 * equipped describe its state: not owned, owned, or equipped. A click either offers a purchase or
 * equips an owned item. Purchases go through one confirmation popup: getInfoPopup or
 * getWarningPopUp set popUpOpen and the pending-purchase fields, and onYesButtonClicked acts on
 * them. The coin balance, equipped ids and purchased index lists persist in PlayerPrefs (the lists
 * through PlayerPrefsX), and the equipped choices are also copied into VariableKeeper.Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopScreen : MonoBehaviour
{
    public GameObject mainScene;
    public GameObject iconsScene;
    public GameObject specialsScene;
    public GameObject coinScene;
    public GameObject infoPopUp;
	public GameObject iconList;

    public Text titleText;
    public Text infoText;
    public Text coinText;

    /// <summary>
    /// The icon list is moved back to this local position each time the icons panel opens, so the
    /// list always reappears from the same place. The x of 2000 is in the list's parent-local
    /// units.
    /// </summary>
    Vector3 iconsInitialPos = new Vector3(2000, 0, 0);
    /// <summary>
    /// Each get*Scene method deactivates this panel before it shows the next one. Start sets it to
    /// mainScene, so it is never null once the shop has started.
    /// </summary>
    GameObject currentScene;
    /// <summary>
    /// popUpOpen makes the item, remove-ads and back handlers do nothing while the popup is
    /// visible. openingCoinsScene marks the popup as the not-enough-coins warning, so Yes opens the
    /// coin panel instead of buying.
    /// </summary>
    bool popUpOpen = false,openingCoinsScene=false;

    /// <summary>
    /// These fields hold the purchase that is waiting for confirmation. getInfoPopup writes them
    /// and onYesButtonClicked reads them. The type is "Icon", "Special" or "Coin", and the price is
    /// 0 for coin packs.
    /// </summary>
    string buyingItemType;
    int buyingItemPrice, buyingItemIndex;

	/// <summary>
	/// Restores the owned and equipped markers from PlayerPrefs once, so the price/equip/equipped
	/// children are correct before any click handler reads them.
	/// </summary>
	void Start ()
    {
        currentScene = mainScene;
        activateSelectedItems();
    }
    void OnEnable()
    {
        // Refreshes the balance every time the shop is enabled, because coins can change while it
        // is hidden. GetInt returns 0 when no "Coin" key has been saved yet.
        coinText.text = PlayerPrefs.GetInt("Coin").ToString();
    }
    void Update()
    {
	    
	}

    /// <summary>
    /// The back button also comes here when a sub-panel is open.
    /// </summary>
    public void getMainScene()
    {
        currentScene.SetActive(false);
        mainScene.SetActive(true);
        currentScene = mainScene;
        titleText.text = "Shop";
        
    }
    public void getIconsScene()
    {
        // The list is reset before the panel is shown, so it never appears at a leftover position.
        iconList.transform.localPosition = iconsInitialPos;
        currentScene.SetActive(false);
        iconsScene.SetActive(true);
        currentScene = iconsScene;
        titleText.text = "Icons";

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("IconsSceneOpened");
    }
    public void getSpecialsScene()
    {
        currentScene.SetActive(false);
        specialsScene.SetActive(true);
        currentScene = specialsScene;
        titleText.text = "Special Effects";

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ParticlesSceneOpened");
    }
    public void getCoinScene()
    {
        currentScene.SetActive(false);
        coinScene.SetActive(true);
        currentScene = coinScene;
        titleText.text = "Buy Coins";
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("CoinGetSceneOpened");
    }

    /// <summary>
    /// The item's sibling index inside iconList is the icon id used by CurrentIconId and
    /// PurchasedIconList. A visible price child means the icon is not bought, and a visible equip
    /// child means it is owned but not worn. If neither is visible the icon is already equipped and
    /// the click does nothing.
    /// </summary>
    public void onIconClicked(Transform item)
    {
        if (!popUpOpen)
        {
			if(item.FindChild("price").gameObject.activeSelf){
				// Dots are removed before parsing, so a label "1.000" becomes 1000. Any other
				// non-digit character in the label makes int.Parse throw.
				string itemPriceText= item.FindChild("price").FindChild("Text").GetComponent<Text>().text.Replace(".", string.Empty);
				// An equal balance is enough: a price of 500 with exactly 500 coins opens the
				// confirmation popup instead of the warning.
				if(int.Parse(itemPriceText)<=PlayerPrefs.GetInt("Coin")){
					getInfoPopup(int.Parse(itemPriceText),item.GetSiblingIndex(),"Icon");
				}else{
					getWarningPopUp();
				}
			}
            else if (item.FindChild("equip").gameObject.activeSelf)
            {
				item.FindChild("equip").gameObject.SetActive(false);
				item.FindChild("equipped").gameObject.SetActive(true);

                // The default of -1 means no icon is equipped yet. Otherwise the previous icon's
                // markers are swapped back to "equip".
                if (PlayerPrefs.GetInt("CurrentIconId", -1) != -1)
                {
					iconList.transform.GetChild(PlayerPrefs.GetInt("CurrentIconId")).FindChild("equip").gameObject.SetActive(true);
					iconList.transform.GetChild(PlayerPrefs.GetInt("CurrentIconId")).FindChild("equipped").gameObject.SetActive(false);
                }
                PlayerPrefs.SetInt("CurrentIconId", item.GetSiblingIndex());
                // Other code reads the equipped icon from VariableKeeper, so this copy must be set
                // together with the PlayerPrefs value.
                VariableKeeper.Instance.currentIconId = item.GetSiblingIndex();
            }
        }
	
    }
    /// <summary>
    /// Works like onIconClicked, but items are direct children of specialsScene. The equipped
    /// effect is published as the text of the item's "Text" child instead of as an index.
    /// </summary>
    public void onSpecialClicked(Transform item)
    {
        if (!popUpOpen)
        {
            if (item.FindChild("price").gameObject.activeSelf)
            {
                string itemPriceText = item.FindChild("price").FindChild("Text").GetComponent<Text>().text.Replace(".", string.Empty);
                if (int.Parse(itemPriceText) <= PlayerPrefs.GetInt("Coin"))
                {
                    getInfoPopup(int.Parse(itemPriceText), item.GetSiblingIndex(),"Special");
                }
                else
                {
                    getWarningPopUp();
                }
            }
            else if (item.FindChild("equip").gameObject.activeSelf)
            {
                item.FindChild("equip").gameObject.SetActive(false);
                item.FindChild("equipped").gameObject.SetActive(true);

                if (PlayerPrefs.GetInt("CurrentSpecialId", -1) != -1)
                {
                    specialsScene.transform.GetChild(PlayerPrefs.GetInt("CurrentSpecialId")).FindChild("equip").gameObject.SetActive(true);
                    specialsScene.transform.GetChild(PlayerPrefs.GetInt("CurrentSpecialId")).FindChild("equipped").gameObject.SetActive(false);
                }
                PlayerPrefs.SetInt("CurrentSpecialId", item.GetSiblingIndex());
                VariableKeeper.Instance.currentSpecialName = item.FindChild("Text").GetComponent<Text>().text;
            }
        }
    }
    /// <summary>
    /// Sibling indices 0 to 4 select a coin pack. For example, the item at index 2 stores pack 2,
    /// which buyItem sends to Buy2500Coins. The price passed is 0 because the pack is paid through
    /// the store, and any other index is ignored.
    /// </summary>
    public void onCoinClicked(Transform item)
    {
        if (!popUpOpen)
        {
            if (item.GetSiblingIndex() == 0)
            {
                getInfoPopup(0,0,"Coin");
            }
            else if (item.GetSiblingIndex() == 1)
            {
                getInfoPopup(0, 1, "Coin");
            }
            else if (item.GetSiblingIndex() == 2)
            {
                getInfoPopup(0, 2, "Coin");
            }
            else if (item.GetSiblingIndex() == 3)
            {
                getInfoPopup(0, 3, "Coin");
            }
            else if (item.GetSiblingIndex() == 4)
            {
                getInfoPopup(0, 4, "Coin");
            }
        }
    }
    /// <summary>
    /// Goes straight to InAppPurchaseManager without the confirmation popup.
    /// </summary>
    public void onRemoveAdClicked()
    {
        if (!popUpOpen)
        {
            InAppPurchaseManager.Instance.BuyNoAds();
        }
    }
    /// <summary>
    /// From the main panel this closes the whole shop through MenuController and hands back-button
    /// control back to it. From any sub-panel it only returns to the main panel.
    /// </summary>
    public void onBackButtonClicked()
    {
        if (!popUpOpen)
        {
            if (mainScene.activeSelf)
            {
                MenuController.Instance.uiCamera.SetActive(false);
                MenuController.Instance.shopScene.SetActive(false);
                MenuController.Instance.isBackButtonEnabling = true;
                MenuController.Instance.uiOpened = false;
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("MainMenuSceneOpened");
            }
            else
            {
                getMainScene();
            }
        }
    }
	/// <summary>
	/// Every stored purchased index gets its equip marker shown and its price hidden. The current
	/// id is then switched to "equipped". The current-id step and the VariableKeeper update only
	/// run when the matching purchased list is non-empty.
	/// </summary>
	void activateSelectedItems(){
		//Activate Icons
		if(PlayerPrefsX.GetIntArray("PurchasedIconList").Length!=0){
			for (int i = 0; i < PlayerPrefsX.GetIntArray("PurchasedIconList").Length; i++) {
				iconList.transform.GetChild(PlayerPrefsX.GetIntArray("PurchasedIconList")[i]).FindChild("equip").gameObject.SetActive(true);
				iconList.transform.GetChild(PlayerPrefsX.GetIntArray("PurchasedIconList")[i]).FindChild("price").gameObject.SetActive(false);
			}

			if(PlayerPrefs.GetInt("CurrentIconId", -1) != -1)
			{
				iconList.transform.GetChild(PlayerPrefs.GetInt("CurrentIconId")).FindChild("equipped").gameObject.SetActive(true);
                iconList.transform.GetChild(PlayerPrefs.GetInt("CurrentIconId")).FindChild("equip").gameObject.SetActive(false);
                iconList.transform.GetChild(PlayerPrefs.GetInt("CurrentIconId")).FindChild("price").gameObject.SetActive(false);
			}

            // Stays -1 when nothing is equipped.
            VariableKeeper.Instance.currentIconId = PlayerPrefs.GetInt("CurrentIconId", -1);
		}
		//Activate Specials
		if(PlayerPrefsX.GetIntArray("PurchasedSpecialsList").Length!=0){
			for (int i = 0; i < PlayerPrefsX.GetIntArray("PurchasedSpecialsList").Length; i++) {
                specialsScene.transform.GetChild(PlayerPrefsX.GetIntArray("PurchasedSpecialsList")[i]).FindChild("equip").gameObject.SetActive(true);
                specialsScene.transform.GetChild(PlayerPrefsX.GetIntArray("PurchasedSpecialsList")[i]).FindChild("price").gameObject.SetActive(false);
            }

            if (PlayerPrefs.GetInt("CurrentSpecialId", -1) != -1)
            {
                specialsScene.transform.GetChild(PlayerPrefs.GetInt("CurrentSpecialId")).FindChild("equipped").gameObject.SetActive(true);
                specialsScene.transform.GetChild(PlayerPrefs.GetInt("CurrentSpecialId")).FindChild("equip").gameObject.SetActive(false);
                specialsScene.transform.GetChild(PlayerPrefs.GetInt("CurrentSpecialId")).FindChild("price").gameObject.SetActive(false);
                VariableKeeper.Instance.currentSpecialName = specialsScene.transform.GetChild(PlayerPrefs.GetInt("CurrentSpecialId")).FindChild("Text").GetComponent<Text>().text;
            }
            else
            {
                // The empty name means no special effect is equipped.
                VariableKeeper.Instance.currentSpecialName = string.Empty;
            }
		}
    }
    /// <summary>
    /// For "Icon" and "Special", the bought item is equipped at once, the previously equipped one
    /// is switched back to "equip", coins are deducted, and the index is appended to the persisted
    /// list. For "Coin", the pack index is handed to InAppPurchaseManager and nothing is deducted,
    /// because the price is 0. Both labels are refreshed at the end.
    /// </summary>
    void buyItem(int itemIndex,string type,int coinCount)
    {
        if (type == "Icon")
        {
			iconList.transform.GetChild(itemIndex).FindChild("price").gameObject.SetActive(false);
			iconList.transform.GetChild(itemIndex).FindChild("equipped").gameObject.SetActive(true);
			
			if(PlayerPrefs.GetInt("CurrentIconId", -1) != -1){
				iconList.transform.GetChild(PlayerPrefs.GetInt("CurrentIconId")).FindChild("equip").gameObject.SetActive(true);
                iconList.transform.GetChild(PlayerPrefs.GetInt("CurrentIconId")).FindChild("equipped").gameObject.SetActive(false);
			}
			PlayerPrefs.SetInt("CurrentIconId", itemIndex);
            VariableKeeper.Instance.currentIconId = itemIndex;
            // The balance was checked only when the item was clicked. For example, 1200 coins
            // minus a 500 price leaves 700.
            PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") - coinCount);

			//Add Bought Item to Bought List
			if(PlayerPrefsX.GetIntArray("PurchasedIconList").Length==0){
				int[] purchased = {itemIndex};
				PlayerPrefsX.SetIntArray("PurchasedIconList",purchased);
			}else{
				int[] purchased =PlayerPrefsX.GetIntArray("PurchasedIconList");
				int[] newpurchased=new int[purchased.Length+1];
				for (int i = 0; i < purchased.Length; i++) {
					newpurchased[i]=purchased[i];
				}
				newpurchased[newpurchased.Length-1]=itemIndex;
				PlayerPrefsX.SetIntArray("PurchasedIconList",newpurchased);
			}

            // Records the spend as a coin sink tagged with the icon index.
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Coins", coinCount, "PuckIcon", itemIndex.ToString());
        }
        else if (type == "Special")
        {
            specialsScene.transform.GetChild(itemIndex).FindChild("price").gameObject.SetActive(false);
            specialsScene.transform.GetChild(itemIndex).FindChild("equipped").gameObject.SetActive(true);

            if (PlayerPrefs.GetInt("CurrentSpecialId", -1) != -1)
            {
                specialsScene.transform.GetChild(PlayerPrefs.GetInt("CurrentSpecialId")).FindChild("equip").gameObject.SetActive(true);
                specialsScene.transform.GetChild(PlayerPrefs.GetInt("CurrentSpecialId")).FindChild("equipped").gameObject.SetActive(false);
            }
			PlayerPrefs.SetInt("CurrentSpecialId", itemIndex);
			VariableKeeper.Instance.currentSpecialName = specialsScene.transform.GetChild(itemIndex).FindChild("Text").GetComponent<Text>().text;

            PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") - coinCount);

			//Add Bought Item to Bought List
			if(PlayerPrefsX.GetIntArray("PurchasedSpecialsList").Length==0){
				int[] purchased = {itemIndex};
				PlayerPrefsX.SetIntArray("PurchasedSpecialsList",purchased);
			}else{
				int[] purchased =PlayerPrefsX.GetIntArray("PurchasedSpecialsList");
				int[] newpurchased=new int[purchased.Length+1];
				for (int i = 0; i < purchased.Length; i++) {
					newpurchased[i]=purchased[i];
				}
				newpurchased[newpurchased.Length-1]=itemIndex;
				PlayerPrefsX.SetIntArray("PurchasedSpecialsList",newpurchased);
			}

            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Coins", coinCount, "PuckParticle", itemIndex.ToString());
        }
        else if (type == "Coin")
        {
            Debug.Log("Here , "+itemIndex);
            // Indices 0 to 4 map to fixed coin packs, and any other value makes no purchase call.
            if (itemIndex == 0)
            {
                InAppPurchaseManager.Instance.Buy250Coins();
            }
            else if (itemIndex == 1)
            {
                InAppPurchaseManager.Instance.Buy1000Coins();
            }
            else if (itemIndex == 2)
            {
                InAppPurchaseManager.Instance.Buy2500Coins();
            }
            else if (itemIndex == 3)
            {
                InAppPurchaseManager.Instance.Buy10000Coins();
            }
            else if (itemIndex == 4)
            {
                InAppPurchaseManager.Instance.Buy50000Coins();
            }
        }

        // Reads the stored balance, so any deduction above is shown. The main menu's label is kept
        // in step.
        coinText.text = PlayerPrefs.GetInt("Coin").ToString();
        MenuController.Instance.coinText.text = coinText.text;
    }

    /// <summary>
    /// The price only appears in the message for coin-priced items. The pending fields saved here
    /// are what onYesButtonClicked later buys.
    /// </summary>
    void getInfoPopup(int coinCount, int itemId,string type)
    {
        if (type != "Coin")
        {
			infoText.text = "Are You Sure to Buy This Item For\n "+coinCount+"Coins ?";
        }
        else
        {
                infoText.text = "Are You Sure to Buy This Item ?";
        }
        infoPopUp.SetActive(true);
        popUpOpen = true;

        buyingItemIndex = itemId;
        buyingItemType = type;
        buyingItemPrice = coinCount;
    }
    /// <summary>
    /// The pending-purchase fields are left as they were. openingCoinsScene alone sends Yes to the
    /// coin panel.
    /// </summary>
    void getWarningPopUp()
    {
        infoText.text = "You Don't Have Enough Coin!!!\nBuy Some???";
        infoPopUp.SetActive(true);
        popUpOpen = true;
        openingCoinsScene = true;
    }
    /// <summary>
    /// Clears both flags, so the click handlers work again and the next Yes is not mistaken for the
    /// warning.
    /// </summary>
    public void removePopUp()
    {
        infoPopUp.SetActive(false);
        popUpOpen = false;
        openingCoinsScene = false;
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("BuyItemCanceled");
    }
    /// <summary>
    /// The purchase or panel switch runs first, while openingCoinsScene still says which popup was
    /// shown. removePopUp then resets the flags.
    /// </summary>
    public void onYesButtonClicked()
    {
        if (!openingCoinsScene)
        {
            buyItem(buyingItemIndex, buyingItemType, buyingItemPrice);
        }
        else
        {
            getCoinScene();
        }
        removePopUp();
    }
}
