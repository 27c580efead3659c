/*
 * Shows one store item in a slot and carries out its purchases. Set fills the texts, the upgrade
 * pips and two price rows: coin prices are checked against the user's gems and bone prices against
 * cash. It names each buy button by whether that price fits. UiStoreSlotBuyPress later hands that
 * name back to OnPress, which buys, raises an out-of-funds alert, or expands or collapses the
 * slot. The static sSlot holds the single expanded slot, so expanding another slot collapses it
 * first. After a purchase, UpdateAllSlots re-runs Set on every slot so prices and counts follow
 * the new balance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UiStoreSlot : MonoBehaviour
{
	/// <summary>
	/// The slot that is currently expanded, or null when none is; OnPress and Collapse read and
	/// replace it.
	/// </summary>
	public static UiStoreSlot sSlot;

	public GameObject image;
	public TPMeshTextureEx buyCashButton;
	public TPMeshTextureEx buyCoinsButton;
	public Animation inventoryAnim;
	public TPMeshTextureEx[] upgradeLevels;
	public TextMesh priceCoins;
	public TextMesh priceCash;
	public TextMesh inventoryCount;
	public TextMesh description;
	public TextMesh descLine0;
	public TextMesh descLine1;

	public string upgradeOnTexture;
	public string upgradeOffTexture;

	public string buyCoinTexture;
	public string buyCashTexture;

	public string maxUpgradeTexture;

	public GameObject coinIcon;
	public GameObject cashIcon;
	public GameObject collapse;
	public GameObject expand;
	public TextMesh lockedTxt;

	/// <summary>
	/// The item last passed to Set; Set(null) and UpdateAllSlots redraw from it, and OnPress, Buy
	/// and the alert handler read it.
	/// </summary>
	private Item mItem;

	void Start()
	{
		expand.SetActive(false);
		collapse.SetActive(true);
		// Each slot's Start clears the shared expanded slot, so the store begins with no slot
		// expanded.
		sSlot = null;
	}

	/// <summary>
	/// Passing null keeps the stored item, so the first call must pass a non-null item before any
	/// refresh.
	/// </summary>
	public void Set(Item item = null)
	{
		if (item != null)
		{
			mItem = item;
		}

		description.text = mItem.description;
		descLine0.text = mItem.descLine0;
		descLine1.text = mItem.descLine1;

		// Check for upgrades
		int itemCount;
		// Stays 0 for every category except upgrades, so for those items the price lists below are
		// read at index 0.
		int upgradeCount = 0;
		int upgradeIndex;
		// 1 while at least one more level is priced in either list, and 0 once the upgrade count
		// reaches both list lengths; other categories keep 1.
		int isMax = 1;
		// Set for weapons and worn items the user already owns, which switches the price rows to
		// the Unlocked state.
		bool isUnlock = false;
		
		upgradeIndex = 0;
		// Hidden on every call; the lock checks at the end show it again when needed.
		lockedTxt.gameObject.SetActive(false);
		
		if (mItem.category == Item.Category.kWeapon) {
			foreach (TPMeshTextureEx i in upgradeLevels) {
				i.gameObject.SetActive(false);
			}
			
			isUnlock = (User.sInstance.GetItemCount(mItem.name) > 0);
			inventoryCount.gameObject.SetActive(false);
		}
        else if (mItem.category == Item.Category.kSingleUse) {
            foreach(TPMeshTextureEx i in upgradeLevels) {
                i.gameObject.SetActive(false);
			}

            itemCount = User.sInstance.GetItemCount(mItem.name);
            inventoryCount.gameObject.SetActive(true);
            inventoryCount.text = itemCount.ToString();
        }
        else if (mItem.category == Item.Category.kUpgrade) {
            upgradeCount = User.sInstance.GetItemUpgrade(mItem.name);
            // Example: with upgradeCosts [100, 200, 300], an empty cash list and 3 levels bought,
            // both tests fail and isMax is 0; with 2 levels bought it is 1.
            isMax = (upgradeCount < mItem.upgradeCosts.Count || upgradeCount < mItem.upgradeCostsCash.Count) ? 1 : 0;
            inventoryCount.gameObject.SetActive(false);
			
            upgradeIndex = 0;
            // Pips below the bought level get the on texture and the rest get the off texture, so
            // 2 levels bought lights the first two.
            foreach(TPMeshTextureEx i in upgradeLevels) {
                i.texture = (upgradeIndex < upgradeCount) ? upgradeOnTexture : upgradeOffTexture;
                i.UpdateView();
                ++upgradeIndex;
            }
        }
        else if (mItem.category == Item.Category.kAccessory || mItem.category == Item.Category.kHead ||
                 mItem.category == Item.Category.kTorso || mItem.category == Item.Category.kLegs)
        {
			foreach (TPMeshTextureEx i in upgradeLevels) {
				i.gameObject.SetActive(false);
			}
			
			isUnlock = (User.sInstance.GetItemCount(mItem.name) > 0);
			inventoryCount.gameObject.SetActive(false);
        }

		// Coin purchase
		itemCount = 0;
        // Price of the next level: for upgradeCosts [100, 200, 300] and upgradeCount 1 this is
        // 200. A missing or non-positive entry leaves 0, which hides the whole coin row.
        if (upgradeCount < mItem.upgradeCosts.Count && mItem.upgradeCosts[upgradeCount] > 0) {
            itemCount = mItem.upgradeCosts[upgradeCount];
        }

        if (itemCount <= 0) {
            priceCoins.gameObject.SetActive(false);
            coinIcon.SetActive(false);
            buyCoinsButton.gameObject.SetActive(false);
        } else {
            // Coin prices are compared with the user's gems, the same balance Buy(false) later
            // reduces.
            bool canBuy = (itemCount <= User.sInstance.GetGems());
	
            if (canBuy && isMax > 0 && !isUnlock) {
                priceCoins.gameObject.SetActive(true);
                priceCoins.text = itemCount.ToString();
                buyCoinsButton.collider.enabled = true;
                buyCoinsButton.texture = buyCoinTexture;
                buyCoinsButton.UpdateView();

                UiStoreSlotBuyPress p = buyCoinsButton.GetComponent<UiStoreSlotBuyPress>();
                // UiStoreSlotBuyPress passes this name back to OnPress, which routes the press to
                // Buy(false).
                p.uiButtonName = "buy_coins";
                coinIcon.SetActive(true);
            } else if (isUnlock){
				priceCoins.gameObject.SetActive(true);
				priceCoins.text = "Unlocked";
				coinIcon.SetActive(false);
                buyCoinsButton.gameObject.SetActive(false);
			}  else if (isMax <= 0) {
                priceCoins.gameObject.SetActive(false);
                coinIcon.SetActive(false);

                buyCoinsButton.texture = maxUpgradeTexture;
                buyCoinsButton.UpdateView();
                buyCoinsButton.collider.enabled = false;
            } else {
                priceCoins.gameObject.SetActive(true);
                priceCoins.text = itemCount.ToString();
                
                buyCoinsButton.texture = buyCoinTexture;
                buyCoinsButton.UpdateView();
                buyCoinsButton.collider.enabled = true;

                UiStoreSlotBuyPress p = buyCoinsButton.GetComponent<UiStoreSlotBuyPress>();
                // The price does not fit the balance, so the button stays clickable but OnPress
                // shows the out-of-coins alert instead of buying.
                p.uiButtonName = "out_coins";
            }
        }

        // Cash purchase
        itemCount = 0;
        // Same lookup as the coin row, using the cash price list at the same upgrade index.
        if (upgradeCount < mItem.upgradeCostsCash.Count && mItem.upgradeCostsCash[upgradeCount] > 0) {
            itemCount = mItem.upgradeCostsCash[upgradeCount];
        }

        if (itemCount <= 0) {
            priceCash.gameObject.SetActive(false);
            cashIcon.SetActive(false);
            buyCashButton.gameObject.SetActive(false);
        } else {
            // Cash prices are compared with GetCash, the balance that Buy(true) reduces.
            bool canBuy = (itemCount <= User.sInstance.GetCash());

            if (canBuy && isMax > 0 && !isUnlock) {
                priceCash.gameObject.SetActive(true);
                priceCash.text = itemCount.ToString();
                buyCashButton.collider.enabled = true;
                
                buyCashButton.texture = buyCashTexture;
                buyCashButton.UpdateView();
                
                UiStoreSlotBuyPress p = buyCashButton.GetComponent<UiStoreSlotBuyPress>();
                p.uiButtonName = "buy_cash";
                cashIcon.SetActive(true);
            } else if (isUnlock) {
				priceCash.gameObject.SetActive(false);
                cashIcon.SetActive(false);
                buyCashButton.gameObject.SetActive(false);
			} else if (isMax <= 0) {
                priceCash.gameObject.SetActive(true);
                priceCash.text = "Full";
                cashIcon.SetActive(false);
                
                buyCashButton.texture = maxUpgradeTexture;
                buyCashButton.UpdateView();
                buyCashButton.collider.enabled = false;
            } else {
                priceCash.gameObject.SetActive(true);
                priceCash.text = itemCount.ToString();
                
                buyCashButton.texture = buyCashTexture;
                buyCashButton.UpdateView();
                buyCashButton.collider.enabled = true;
                
                UiStoreSlotBuyPress p = buyCashButton.GetComponent<UiStoreSlotBuyPress>();
                // Pressing this button routes to the out-of-bones alert rather than to Buy.
                p.uiButtonName = "out_cash";
            }
        }

        // Runs after both price rows so the lock overrides them: it hides the parent objects of
        // both buttons and shows the locked text.
        if (mItem.category == Item.Category.kWeapon) {
			if (!ItemManager.sInstance.IsWeaponUnlocked(mItem)) {
				lockedTxt.gameObject.SetActive(true);
				buyCashButton.transform.parent.gameObject.SetActive(false);
				buyCoinsButton.transform.parent.gameObject.SetActive(false);
			}
        }
        else if (mItem.category == Item.Category.kHead ||
                 mItem.category == Item.Category.kTorso || mItem.category == Item.Category.kLegs)
        {
            // Head, torso and legs are locked by player level; accessories have no such check.
            if (User.sInstance.GetLevel() < mItem.unlockLevel) {
                lockedTxt.gameObject.SetActive(true);
                buyCashButton.transform.parent.gameObject.SetActive(false);
                buyCoinsButton.transform.parent.gameObject.SetActive(false);
            }
        }
        
        image.renderer.material.mainTexture = mItem.texture;
	}

	/// <summary>
	/// Closes whichever slot is expanded, telling the store display first, and clears sSlot; when
	/// no slot is expanded it only leaves sSlot null.
	/// </summary>
	public static void Collapse() 
	{
		if (sSlot != null) 
		{
			UIStoreDisplay disp = UnityEngine.Object.FindObjectOfType(typeof(UIStoreDisplay)) as UIStoreDisplay;
			disp.OnItemSlotExpand(false, sSlot);

			sSlot.expand.SetActive(false);
			sSlot.collapse.SetActive(true);
		}

		sSlot = null;
	}
	
	public static void UpdateAllSlots()
	{
		// Finds every UiStoreSlot in the scene and redraws each from its stored item, so each must
		// already have been Set with an item.
		UnityEngine.Object[] slots = UnityEngine.Object.FindObjectsOfType(typeof(UiStoreSlot));
		foreach (UiStoreSlot i in slots) {
			i.Set(null);
		}
	}

	void OnAlertClicked(string inButton)
	{
		// Unsubscribes first, so the handler added in OnPress runs once per alert and does not
		// pile up across alerts.
		AndroidBridge.onAlertButtonClicked -= new AndroidBridge.OnAlertButtonClicked(OnAlertClicked);

		// The cases match the button labels passed to ShowAlert in OnPress. Yes and Buy Bones open
		// the product list; the other choices are only logged.
		switch (inButton) {
            case "Yes":
                FlurryAnalyticsManager.sInstance.TrackEvent("Out Of Bones Click Yes: " + mItem.name);
                UIStoreDisplay disp = UnityEngine.Object.FindObjectOfType(typeof(UIStoreDisplay)) as UIStoreDisplay;
                disp.ShowProducts();
                break;
            case "No":
                FlurryAnalyticsManager.sInstance.TrackEvent("Out Of Bones Click No: " + mItem.name);
                break;
            case "Cancel":
                FlurryAnalyticsManager.sInstance.TrackEvent("Out Of Coins Click Cancel: " + mItem.name);
                break;
            case "Buy Bones":
                FlurryAnalyticsManager.sInstance.TrackEvent("Out Of Coins Click Buy Bones: " + mItem.name);
            	disp = UnityEngine.Object.FindObjectOfType(typeof(UIStoreDisplay)) as UIStoreDisplay;
                disp.ShowProducts();
                break;
		}
	}

	public void OnPress(string inName)
	{
		switch (inName) {
			case "out_coins":
                FlurryAnalyticsManager.sInstance.TrackEvent("Out Of Coins: " + mItem.name);
				// Subscribed just before the alert is shown; OnAlertClicked removes itself once a
				// button is chosen.
				AndroidBridge.onAlertButtonClicked += new AndroidBridge.OnAlertButtonClicked(OnAlertClicked);
				AndroidBridge.ShowAlert("Not enough Coins", "Play to get more Coins or buy with Bones?", "Buy Bones", "Cancel", string.Empty);
				break;

			case "out_cash":
                FlurryAnalyticsManager.sInstance.TrackEvent("Out Of Cash: " + mItem.name);
				AndroidBridge.onAlertButtonClicked += new AndroidBridge.OnAlertButtonClicked(OnAlertClicked);
				AndroidBridge.ShowAlert("Not enough Bones", "Would you like to buy more?", "Yes", "No", string.Empty);
				break;

			case "buy_coins":
				Buy(false);
				break;

			case "buy_cash":
				Buy(true);
				break;

			// The display is told about this slot first, then any earlier expanded slot is
			// collapsed, leaving this slot as sSlot.
			case "expand":
				UIStoreDisplay disp = UnityEngine.Object.FindObjectOfType(typeof(UIStoreDisplay)) as UIStoreDisplay;
				disp.OnItemSlotExpand(true, this);

				expand.SetActive(true);
				collapse.SetActive(false);

				if (sSlot != null) 
				{
					disp = UnityEngine.Object.FindObjectOfType(typeof(UIStoreDisplay)) as UIStoreDisplay;
					disp.OnItemSlotExpand(false, sSlot);

					sSlot.expand.SetActive(false);
					sSlot.collapse.SetActive(true);
				}

				sSlot = this;
				break;

			// Collapses this slot and clears sSlot.
			case "collapse":
				disp = UnityEngine.Object.FindObjectOfType(typeof(UIStoreDisplay)) as UIStoreDisplay;
				disp.OnItemSlotExpand(false, this);

				expand.SetActive(false);
				collapse.SetActive(true);
				sSlot = null;
				break;
		}
	}

	/// <summary>
	/// The balance is not checked here; Buy is reached only through the buy_ names, which Set
	/// assigns only when the price fits.
	/// </summary>
	private void Buy(bool inIsCash)
	{
		Dictionary<string, string> flurryParams = new Dictionary<string, string>();
		flurryParams["name"] = mItem.name + "_" + mItem.amount;
		// The category name is looked up by the enum's integer value, so kItemCategoryNames must
		// follow the enum order.
		flurryParams["category"] = Item.kItemCategoryNames[(int) mItem.category];

		// Stays 0 for counted items, so they always pay the first listed price, matching what Set
		// shows.
		int upgradeIndex = 0;

		if (mItem.category == Item.Category.kSingleUse ||
		    mItem.category == Item.Category.kAccessory ||
		    mItem.category == Item.Category.kWeapon ||
		    mItem.category == Item.Category.kHead ||
		    mItem.category == Item.Category.kTorso ||
		    mItem.category == Item.Category.kLegs
		    ) {
            int count = User.sInstance.GetItemCount(mItem.name);
            // Counted items grow by the item's amount on each purchase: 3 owned plus an amount of
            // 5 gives 8.
            count += mItem.amount;
            
            User.sInstance.SetItemCount(mItem.name, count);
        } else {
            // Read before the increment, so the cost below is the price of the level just bought:
            // at level 2 this charges upgradeCosts[2] and stores 3.
            upgradeIndex = User.sInstance.GetItemUpgrade(mItem.name);
            User.sInstance.SetItemUpgrade(mItem.name, upgradeIndex + 1);
        }

        if (inIsCash) {
            int cost = mItem.upgradeCostsCash[upgradeIndex];

            flurryParams["cash"] = cost.ToString();
            User.sInstance.SetCash(User.sInstance.GetCash() - cost);
        } else {
            int cost = mItem.upgradeCosts[upgradeIndex];

            flurryParams["coin"] = cost.ToString();
            User.sInstance.SetGems(User.sInstance.GetGems() - cost);
        }

        // Saves the changed counts and balances, then redraws all slots so every price and buy
        // button reflects the new balance.
        User.sInstance.ParseSync();
        UpdateAllSlots();
        FlurryAnalyticsManager.sInstance.TrackEvent("BuyItemClick", false, flurryParams);
        inventoryAnim.Play();
	}
}
