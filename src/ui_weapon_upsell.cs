/*
 * Drives the panel that shows one selected shop item, lets the player buy or upgrade it with
 * either currency, and previews it as a 3D model. On enable it listens to User's id-change event
 * for the category that ui_weapons has selected, and fills the title, texts, price buttons and
 * preview from that item. Each handler rebuilds everything, so every selection change starts from
 * a clean state. Presses arrive as names through OnPress, and Buy writes balances, counts and
 * upgrade levels to User, then flags ui so its own handlers keep this panel showing. The preview
 * instance in mWeapon is owned here and destroyed before every replacement and on disable.
 */
using UnityEngine;
using System.Collections.Generic;

public class ui_weapon_upsell : MonoBehaviour {
	public ui_weapons ui;
	public GameObject coinButton;
	public GameObject cashButton;
	public TextMesh title;
	public TextMesh description;
	public TextMesh upgradeDescription;
	public TextMesh cash;
	public TextMesh coins;
	public TextMesh coinPrice;
	public TextMesh cashPrice;
	public Transform weaponLocator;
	/// <summary>
	/// Preview prefabs indexed directly by weapon id; OnWeaponId instantiates weapon[inId], so
	/// array order must follow ids.
	/// </summary>
	public GameObject[] weapon;
	/// <summary>
	/// Prop prefabs for each category, indexed by id; the handlers check for the None id -1 before
	/// any indexing.
	/// </summary>
	public GameObject[] headProps;
	public GameObject[] torsoProps;
	public GameObject[] legProps;
	public TextMesh weaponLevel;
	/// <summary>
	/// The preview instance currently shown, shared by every category; it is null when nothing is
	/// shown.
	/// </summary>
	private GameObject mWeapon;
	private ui_weapons uiWeapons;
	/// <summary>
	/// Item for the latest selection, read later by Buy and the alert handler; it stays null after
	/// a lookup miss.
	/// </summary>
	public Item mItem;
	/// <summary>
	/// Line width passed to TextSize.ResolveTextSize for every wrapped text on the panel.
	/// </summary>
	public int maxCharPerLine = 50;
	
	/// <summary>
	/// Subscribes only to the event for the category currently selected in ui_weapons, then calls
	/// that handler once with the equipped id, so the panel is filled before any change event
	/// arrives.
	/// </summary>
	void OnEnable() {

		uiWeapons = ui.GetComponent<ui_weapons>();
		switch(uiWeapons.selectedCategory) {
		case Item.Category.kWeapon:
			User.onWeaponId 	+= OnWeaponId;
			OnWeaponId(User.sInstance.GetWeaponId());
			break;
		case Item.Category.kHead:
			User.onHeadId 	+= OnHeadId;
			OnHeadId(User.sInstance.GetHeadId());
			break;
		case Item.Category.kLegs:
			User.onLegsId 	+= OnLegId;
			OnLegId(User.sInstance.GetLegsId());
			break;
		case Item.Category.kTorso:
			User.onTorsoId 	+= OnTorsoId;
			OnTorsoId(User.sInstance.GetTorsoId());
			break;
		}
	}
	
	/// <summary>
	/// Removes all four handlers because which one was added is not stored; removing a delegate
	/// that was never added to a C# event has no effect. Clearing then destroys the preview, so the
	/// next enable starts empty.
	/// </summary>
	void OnDisable() {
		User.onWeaponId 	-= OnWeaponId;
		User.onHeadId 	-= OnHeadId;
		User.onLegsId 	-= OnLegId;
		User.onTorsoId 	-= OnTorsoId;

		ClearItemInfo();
	}

	/// <summary>
	/// Shows Max Level once the stored upgrade count reaches the number of coin upgrade costs. For
	/// example, with four costs, upgrade 4 gives Max Level. Upgrade 2 gives a level label plus the
	/// wrapped upgrade hint, and that lower branch empties description.
	/// </summary>
	void UpdateWeaponInfo()
	{
		if (User.sInstance.GetItemUpgrade(mItem.name) >= mItem.upgradeCosts.Count) {
						weaponLevel.text = "Max Level";
			upgradeDescription.text = string.Empty;
		} else {
						weaponLevel.text = "Level " + User.sInstance.GetItemUpgrade ("Weapon" + User.sInstance.GetWeaponId ());
						description.text = string.Empty;
						upgradeDescription.text = "Upgrade firing rate, weapon weight, and range";
			upgradeDescription.text = TextSize.ResolveTextSize (upgradeDescription.text, maxCharPerLine);
				}
	}

	/// <summary>
	/// While the user's level is below the item's unlockLevel, the upgrade line names the badge
	/// needed. For example, unlockLevel 8 gives Unlock at Badge Level: Officer. Otherwise the line
	/// is cleared.
	/// </summary>
	void UpdatePropInfo()
	{
		if (User.sInstance.GetLevel() < mItem.unlockLevel) {
			upgradeDescription.text = "Unlock at Badge Level: " + UserLevelBadgeName(mItem.unlockLevel);
						
				} else {
						upgradeDescription.text = string.Empty;
				}
	}

	/// <summary>
	/// Maps the unlock levels that items use to badge names. Any other level, such as 5, yields an
	/// empty string, so the unlock text ends right after the colon.
	/// </summary>
	string UserLevelBadgeName(int unlockLevel)
	{
		switch (unlockLevel) {
		case 3: 	return "Trainee";
		case 4: 	return "Cadet";
		case 6: 	return "Private II";
		case 8: 	return "Officer";
		case 10: 	return "Senior Officer";
		case 12: 	return "Specialist";
		case 16: 	return "ZKS Master";
		default: 	return string.Empty;
		} 
	}

	/// <summary>
	/// Empties the description and level text and destroys the preview; the title, prices and
	/// balances keep their last values.
	/// </summary>
	void ClearItemInfo()
	{
		description.text = string.Empty;
		weaponLevel.text = string.Empty;
		if(mWeapon) {
			Destroy(mWeapon);
			mWeapon = null;
		}
	}
	
	/// <summary>
	/// Rebuilds the panel for weapon inId. Text takes one of three paths: a locked or
	/// non-purchasable weapon gets an unlock hint naming prerequisite weapons and a badge, a weapon
	/// at upgrade 0 gets only its paragraph, and an upgraded one goes on to UpdateWeaponInfo. Price
	/// buttons show only for a positive cost at the current upgrade index on an unlocked weapon.
	/// </summary>
	void OnWeaponId(int inId) {
		mItem = ItemManager.sInstance.GetItem(Item.Category.kWeapon , "Weapon" + inId);
		// Clears the flag that Buy sets, so a fresh selection lets ui_weapons choose the upgrade
		// panel again.
		ui.bRecentlyUpgraded = false;
		if(mItem != null) {
			title.text = mItem.description;
			int upgrade = User.sInstance.GetItemUpgrade ("Weapon" + inId);
			upgradeDescription.text = string.Empty;
			weaponLevel.text = string.Empty;
			// A purchasable value below 1 counts as blocked even when the weapon is unlocked.
			if (!ItemManager.sInstance.IsWeaponUnlocked(mItem) || User.sInstance.GetItemPurchasable (mItem.name) < 1) {
				// Prerequisite names are read from the item table at run time. Any weapon name not
				// listed below keeps this bare prefix.
				var indString = "Unlock for purchase by fully upgrading ";
				if (mItem.name == "Weapon4") {
					indString += ItemManager.sInstance.GetItem (Item.Category.kWeapon, "Weapon1").description;
					indString += " and ";
					indString += ItemManager.sInstance.GetItem (Item.Category.kWeapon, "Weapon2").description;
					indString += " and reaching ";
					indString += UserLevelBadgeName (10);
					indString += " rank";
				} else if (mItem.name == "Weapon5") {
					indString += ItemManager.sInstance.GetItem (Item.Category.kWeapon, "Weapon3").description;
					indString += " and reaching ";
					indString += UserLevelBadgeName (10);
					indString += " rank";
				} else if (mItem.name == "Weapon6") {
					// Replaces the prefix because Weapon6 is granted inside Buy once its
					// conditions hold, rather than bought.
					indString = "Unlock by fully upgrading ";
					indString += ItemManager.sInstance.GetItem (Item.Category.kWeapon, "Weapon4").description;
					indString += " and ";
					indString += ItemManager.sInstance.GetItem (Item.Category.kWeapon, "Weapon5").description;
					indString += " and reaching ";
					indString += UserLevelBadgeName (16);
					indString += " rank";
				} else if (mItem.name == "Weapon1" || mItem.name == "Weapon2" || mItem.name == "Weapon3") {
					indString = "Unlock for purchase by reaching ";
					indString += UserLevelBadgeName (3);
					indString += " rank";
				}
				description.text = TextSize.ResolveTextSize (indString, maxCharPerLine);
			} else if (upgrade == 0) {
				upgradeDescription.text = string.Empty;
				weaponLevel.text = string.Empty;
				description.text = TextSize.ResolveTextSize (mItem.paragraph, maxCharPerLine);
			} else {
				description.text = TextSize.ResolveTextSize (mItem.paragraph, maxCharPerLine);
				UpdateWeaponInfo();
			}
			// The upgrade index points at the next upgrade's price. For example, with costs [100,
			// 250, 0], upgrade 1 shows 250 and upgrade 2 hits the zero and hides the button.
			// Upgrade 3 is past the end and also hides it.
			if (mItem.upgradeCosts.Count > 0 && upgrade < mItem.upgradeCosts.Count && mItem.upgradeCosts[upgrade] > 0 && ItemManager.sInstance.IsWeaponUnlocked(mItem)) {
				coinPrice.text = mItem.upgradeCosts[upgrade].ToString();
				coinButton.SetActive(true);
			}
			else {
				coinButton.SetActive(false);
			}
			
			if(mItem.upgradeCostsCash.Count > 0 && upgrade < mItem.upgradeCostsCash.Count && mItem.upgradeCostsCash[upgrade] > 0 && ItemManager.sInstance.IsWeaponUnlocked(mItem)) {
				cashPrice.text = mItem.upgradeCostsCash[upgrade].ToString();
				cashButton.SetActive(true);
			}
			else {
				cashButton.SetActive(false);
			}
			// Runs after the price checks, so it overrides them and hides both buttons for a
			// weapon that cannot be bought.
			if (User.sInstance.GetItemPurchasable (mItem.name) < 1) {
				coinButton.SetActive(false);
				cashButton.SetActive(false);
			}
			if(mWeapon) {
				Destroy(mWeapon);
				mWeapon = null;
			}
			// Only the root gets the 3DUIHome layer here, while the prop previews also relayer
			// their direct children.
			if(weapon != null && weapon.Length > 0) {
				mWeapon = Instantiate(weapon[inId], Vector3.zero, Quaternion.identity) as GameObject;
				mWeapon.transform.position = weaponLocator.position;
				mWeapon.transform.eulerAngles = weaponLocator.eulerAngles;
				mWeapon.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
				// Parenting after placement keeps the world pose copied from the locator.
				mWeapon.transform.parent = weaponLocator;
				mWeapon.layer = LayerMask.NameToLayer("3DUIHome");
			}
		}
		
		// Balances refresh whether or not the item was found; the coins label shows User's gems.
		cash.text = User.sInstance.GetCash().ToString ();
		coins.text = User.sInstance.GetGems().ToString ();
	}
	
	/// <summary>
	/// Same flow for head props, except that a prop has a single price at index 0 and both buttons
	/// also require the user's level to reach unlockLevel. Id -1 is the None slot and, like a
	/// failed lookup, takes the clearing branch.
	/// </summary>
	void OnHeadId(int inId) {
		
		mItem = ItemManager.sInstance.GetItem(Item.Category.kHead , "Head" + inId);
		ui.bRecentlyUpgraded = false;
		if(mItem != null && inId != -1) {
			title.text = mItem.description;
			upgradeDescription.text = string.Empty;
			weaponLevel.text = string.Empty;
			description.text = TextSize.ResolveTextSize (mItem.paragraph, maxCharPerLine);	
			
			if(mItem.upgradeCosts.Count > 0 && mItem.upgradeCosts[0] > 0 && User.sInstance.GetLevel() >= mItem.unlockLevel) {
				coinPrice.text = mItem.upgradeCosts[0].ToString();
				coinButton.SetActive(true);
			}
			else {
				coinButton.SetActive(false);
			}
			
			if(mItem.upgradeCostsCash.Count > 0 && mItem.upgradeCostsCash[0] > 0 && User.sInstance.GetLevel() >= mItem.unlockLevel) {
				cashPrice.text = mItem.upgradeCostsCash[0].ToString();
				cashButton.SetActive(true);
			}
			else {
				cashButton.SetActive(false);
			}

			UpdatePropInfo();

			if(mWeapon) {
				Destroy(mWeapon);
				mWeapon = null;
			}
			// Direct children are relayered too, so multi-part props render on the UI layer;
			// grandchildren keep their own layer.
			if(headProps != null && headProps.Length > 0) {
				mWeapon = Instantiate(headProps[inId], Vector3.zero, Quaternion.identity) as GameObject;
				mWeapon.transform.position = weaponLocator.position;
				mWeapon.transform.eulerAngles = weaponLocator.eulerAngles;
				mWeapon.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
				mWeapon.transform.parent = weaponLocator;
				mWeapon.layer = LayerMask.NameToLayer("3DUIHome");
				foreach (Transform child in mWeapon.transform) {
					child.gameObject.layer = LayerMask.NameToLayer ("3DUIHome");
				}
			}
		}
		else {
			// Nothing to buy or show: the old prop's buttons and preview go.
			coinButton.SetActive(false);
			cashButton.SetActive(false);
			ClearItemInfo();
		}
		
		cash.text = User.sInstance.GetCash().ToString ();
		coins.text = User.sInstance.GetGems().ToString ();
	}
	
	/// <summary>
	/// Mirrors OnHeadId for leg props, using legProps and the Legs name prefix.
	/// </summary>
	void OnLegId(int inId) {
		
		mItem = ItemManager.sInstance.GetItem(Item.Category.kLegs , "Legs" + inId);
		ui.bRecentlyUpgraded = false;
		if(mItem != null && inId != -1) {
			title.text = mItem.description;
			upgradeDescription.text = string.Empty;
			weaponLevel.text = string.Empty;
			description.text = TextSize.ResolveTextSize (mItem.paragraph, maxCharPerLine);	
			
			if(mItem.upgradeCosts.Count > 0 && mItem.upgradeCosts[0] > 0  && User.sInstance.GetLevel() >= mItem.unlockLevel) {
				coinPrice.text = mItem.upgradeCosts[0].ToString();
				coinButton.SetActive(true);
			}
			else {
				coinButton.SetActive(false);
			}
			
			if(mItem.upgradeCostsCash.Count > 0 && mItem.upgradeCostsCash[0] > 0  && User.sInstance.GetLevel() >= mItem.unlockLevel) {
				cashPrice.text = mItem.upgradeCostsCash[0].ToString();
				cashButton.SetActive(true);
			}
			else {
				cashButton.SetActive(false);
			}
			
			UpdatePropInfo();

			if(mWeapon) {
				Destroy(mWeapon);
				mWeapon = null;
			}
			if(legProps != null && legProps.Length > 0) {
				mWeapon = Instantiate(legProps[inId], Vector3.zero, Quaternion.identity) as GameObject;
				mWeapon.transform.position = weaponLocator.position;
				mWeapon.transform.eulerAngles = weaponLocator.eulerAngles;
				mWeapon.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
				mWeapon.transform.parent = weaponLocator;
				mWeapon.layer = LayerMask.NameToLayer("3DUIHome");
				foreach (Transform child in mWeapon.transform) {
					child.gameObject.layer = LayerMask.NameToLayer ("3DUIHome");
				}
			}
		}
		else {
			// Nothing to buy or show: the old prop's buttons and preview go.
			coinButton.SetActive(false);
			cashButton.SetActive(false);
			ClearItemInfo();
		}
		
		cash.text = User.sInstance.GetCash().ToString ();
		coins.text = User.sInstance.GetGems().ToString ();
	}
	
	/// <summary>
	/// Mirrors OnHeadId for torso props. Here the old preview is destroyed before UpdatePropInfo,
	/// which never touches the preview, so the order does not change the result.
	/// </summary>
	void OnTorsoId(int inId) {
		
		mItem = ItemManager.sInstance.GetItem(Item.Category.kTorso , "Torso" + inId);
		ui.bRecentlyUpgraded = false;
		if(mItem != null && inId != -1) {
			title.text = mItem.description;
			upgradeDescription.text = string.Empty;
			weaponLevel.text = string.Empty;
			description.text = TextSize.ResolveTextSize (mItem.paragraph, maxCharPerLine);	
			
			if(mItem.upgradeCosts.Count > 0 && mItem.upgradeCosts[0] > 0  && User.sInstance.GetLevel() >= mItem.unlockLevel) {
				coinPrice.text = mItem.upgradeCosts[0].ToString();
				coinButton.SetActive(true);
			}
			else {
				coinButton.SetActive(false);
			}
			
			if(mItem.upgradeCostsCash.Count > 0 && mItem.upgradeCostsCash[0] > 0  && User.sInstance.GetLevel() >= mItem.unlockLevel) {
				cashPrice.text = mItem.upgradeCostsCash[0].ToString();
				cashButton.SetActive(true);
			}
			else {
				cashButton.SetActive(false);
			}
						
			if(mWeapon) {
				Destroy(mWeapon);
				mWeapon = null;
			}
			UpdatePropInfo();

			if(torsoProps != null && torsoProps.Length > 0) {
				mWeapon = Instantiate(torsoProps[inId], Vector3.zero, Quaternion.identity) as GameObject;
				mWeapon.transform.position = weaponLocator.position;
				mWeapon.transform.eulerAngles = weaponLocator.eulerAngles;
				mWeapon.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
				mWeapon.transform.parent = weaponLocator;
				mWeapon.layer = LayerMask.NameToLayer("3DUIHome");
				foreach (Transform child in mWeapon.transform) {
					child.gameObject.layer = LayerMask.NameToLayer ("3DUIHome");
				}
			}
		}
		else {
			// Nothing to buy or show: the old prop's buttons and preview go.
			coinButton.SetActive(false);
			cashButton.SetActive(false);
			ClearItemInfo();
		}
		
		cash.text = User.sInstance.GetCash().ToString ();
		coins.text = User.sInstance.GetGems().ToString ();
	}
	
	/// <summary>
	/// Receives button names from ui_weapon_upsell_press. Back deactivates this object, which runs
	/// OnDisable and removes the preview; unknown names do nothing.
	/// </summary>
	public void OnPress(string inName) {
		switch(inName) {
		case "back":
			gameObject.SetActive(false);
			break;
		case "buy_coins":
			Buy(false);
			break;
		case "buy_cash":
			Buy(true);
			break;
		}
	}
	
	/// <summary>
	/// Spends the chosen currency for either the first purchase (cost index 0) or, for an owned
	/// weapon, the next upgrade (index = current upgrade); a missing entry throws. A prop has no
	/// upgrades, so one already owned (bought in the shop opened from this panel) is not bought again.
	/// </summary>
	void Buy(bool inIsCash) {
		// Analytics payload, sent only after a completed purchase; an early return for low funds
		// or an owned prop leaves it unsent.
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict["name"] = mItem.name + "_" + mItem.amount;
		// Looks up the category name by the enum's integer value, so kItemCategoryNames must
		// follow enum order.
		dict["category"] = Item.kItemCategoryNames[(int)mItem.category];
		int cost;
		// For an owned weapon this is also the index of the next price. For example, owning
		// upgrade 2 charges upgradeCosts[2] and stores 3.
		int upgrade = User.sInstance.GetItemUpgrade(mItem.name);
		bool bIsOwned = false;
		if(User.sInstance.GetItemCount(mItem.name) > 0) {
			bIsOwned = true;
		}
		if(bIsOwned && mItem.category != Item.Category.kWeapon) {
			return;
		}
		if(inIsCash) {
			if (bIsOwned) {
				cost = mItem.upgradeCostsCash [upgrade];
			} else {
				cost = mItem.upgradeCostsCash [0];
			}
			dict["cash"] = cost.ToString();
			// When funds are short, this subscribes OnAlertClicked for this one alert and returns
			// before any state changes.
			if(cost > User.sInstance.GetCash()) {
				AndroidBridge.onAlertButtonClicked += OnAlertClicked;
				AndroidBridge.ShowAlert("Not enough Bones", "Would you like to go buy more?", "Yes", "No", string.Empty);
				return;
			}
			// Cash is taken before the upgrade is written, whereas the coin branch subtracts after
			// writing.
			User.sInstance.SetCash(User.sInstance.GetCash() - cost);
			if(bIsOwned) {
				User.sInstance.SetItemUpgrade(mItem.name, upgrade + 1);
				// After each weapon upgrade, Weapon6 gets a count of 1 once it reports unlocked
				// and its purchasable value is exactly 1.
				if (ItemManager.sInstance.IsWeaponUnlocked(ItemManager.sInstance.GetItem (Item.Category.kWeapon, "Weapon6")) && User.sInstance.GetItemPurchasable ("Weapon6") == 1) { //cheeky way to unlock Weapon6
					User.sInstance.SetItemCount ("Weapon6",1);

				}
				// Refreshes the level text for the new upgrade count.
				UpdateWeaponInfo();
			}
			else {
				// First purchase sets count 1 and raises upgrade by one, so a weapon bought at 0
				// starts at 1 and the next Buy takes the owned path.
				User.sInstance.SetItemCount(mItem.name, 1);
				User.sInstance.SetItemUpgrade(mItem.name, upgrade + 1);
			}
			
		}
		else {
			if (bIsOwned) {
				cost = mItem.upgradeCosts [upgrade];
			} else {
				cost = mItem.upgradeCosts [0];
			}
			dict["coin"] = cost.ToString();
			// Gems back the Coins label, so the coin price is checked against them.
			if(cost > User.sInstance.GetGems()) {
				AndroidBridge.onAlertButtonClicked += OnAlertClicked;
				AndroidBridge.ShowAlert("Not enough Coins", "Play to get more Coins or buy with Bones?", "Buy Bones", "Cancel", string.Empty);
				return;
			}
			if(bIsOwned) {
				User.sInstance.SetItemUpgrade(mItem.name, upgrade + 1);
				if (ItemManager.sInstance.IsWeaponUnlocked(ItemManager.sInstance.GetItem (Item.Category.kWeapon, "Weapon6")) && User.sInstance.GetItemPurchasable ("Weapon6") == 1) {//cheeky way to unlock Weapon6
					User.sInstance.SetItemCount ("Weapon6",1);
					
				}
				UpdateWeaponInfo();
			}
			else {
				User.sInstance.SetItemCount(mItem.name, 1);
				User.sInstance.SetItemUpgrade(mItem.name, upgrade + 1);
			}
			
			User.sInstance.SetGems(User.sInstance.GetGems() - cost);
		}
		
		// Runs once, after whichever branch wrote the balance, count and upgrade.
		User.sInstance.ParseSync();
		
		// Stops ui_weapons from switching to the upgrade panel on its next weapon event, so this
		// panel stays up after a purchase.
		ui.bRecentlyUpgraded = true;
		FlurryAnalyticsManager.sInstance.TrackEvent("BuyItemClick", false, dict);
		
		// Re-applies the equipped id for the item's category through User and copies it into
		// ui_weapon_slot's static selection.
		if(mItem.category == Item.Category.kWeapon) {
			ui_weapon_slot.sSelectedWeaponId = User.sInstance.GetWeaponId();
			User.sInstance.SetWeaponId(ui_weapon_slot.sSelectedWeaponId);
		}
		else if(mItem.category == Item.Category.kHead) {
			ui_weapon_slot.sSelectedHeadId = User.sInstance.GetHeadId();
			User.sInstance.SetHeadId(ui_weapon_slot.sSelectedHeadId);
		}
		else if(mItem.category == Item.Category.kLegs) {
			ui_weapon_slot.sSelectedLegId = User.sInstance.GetLegsId();
			User.sInstance.SetLegsId(ui_weapon_slot.sSelectedLegId);
		}
		else if(mItem.category == Item.Category.kTorso) {
			ui_weapon_slot.sSelectedTorsoId = User.sInstance.GetTorsoId();
			User.sInstance.SetTorsoId(ui_weapon_slot.sSelectedTorsoId);
		}
		
	}
	
	/// <summary>
	/// Handles both low-funds alerts, told apart by button label: Yes and No come from the Bones
	/// alert, and Buy Bones and Cancel come from the Coins alert. Unsubscribing first pairs each
	/// click with the single subscription made when its alert was shown.
	/// </summary>
	private void OnAlertClicked(string inButton) {
		AndroidBridge.onAlertButtonClicked -= OnAlertClicked;
		
		switch (inButton) 
		{ 
		case "Yes":
			FlurryAnalyticsManager.sInstance.TrackEvent("Out Of Bones Click Yes: " + mItem.name, false, null);
			// Both buy-more answers open the shop screen on its coins page.
			UiManager.AddScreen("GuiShop", "coins", true, false);
			break;
		case "No":
			FlurryAnalyticsManager.sInstance.TrackEvent("Out Of Bones Click No: " + mItem.name, false, null);
			break;
		case "Cancel":
			FlurryAnalyticsManager.sInstance.TrackEvent("Out Of Coins Click Cancel: " + mItem.name, false, null);
			break;
		case "Buy Bones":
			FlurryAnalyticsManager.sInstance.TrackEvent("Out Of Coins Click Buy Bones: " + mItem.name, false, null);
			UiManager.AddScreen("GuiShop", "coins", true, false);
			break;
		default: 
			break;
		}
	}
}
