/*
 * Drives the locker screen where the player picks a weapon and head, torso and leg gear. Start
 * loads the screen's prefab, seeds the static selection cache on ui_weapon_slot from User and
 * gives owned weapons a first upgrade level. Button presses arrive through OnPress by name. Tab
 * presses swap which item scroll is visible and raise onLockerTab, while play and back commit
 * cached selections to User and reset each to -1, meaning nothing is pending. bIsLaunchingGame
 * stays true from the play press until LoadLevel runs, so further presses do nothing beyond the
 * play analytics event.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiWeapons : UiScreen {
	private GameObject mUI;
	private ui_weapons mUiScript;
	public bool bIsLaunchingGame;
	public bool bIsIconEnabled;
	static Dictionary<string, int> bn;
	
	/// <summary>
	/// Raised with the tab's button name ("weapon_item", "head_item", "torso_item" or "leg_item")
	/// after a tab switch; it is null when nothing has subscribed, hence the checks before each
	/// call.
	/// </summary>
	public delegate void LockerTabHandler(string tabName);
	public static event LockerTabHandler onLockerTab;
			
	// Use this for initialization
	void Start() {
		
		FlurryAnalyticsManager.sInstance.TrackEvent(this.name + ":Start", false, null);
		
		// Seeds the pending weapon choice from the stored one, so a commit before any new pick
		// writes back the same id.
		ui_weapon_slot.sSelectedWeaponId = User.sInstance.GetWeaponId();
		ErWorldBender fire = FindObjectOfType(typeof(ErWorldBender)) as ErWorldBender;
		if (fire) {
			fire.enabled = false;
		}
		// The prefab instance is owned by this screen; OnDestroy destroys it.
		mUI = Instantiate(Resources.Load("UI/GuiWeapons")) as GameObject;
		mUiScript = mUI.GetComponent<ui_weapons>();
		
		for (int i = 0; i < ItemManager.sInstance.items.Count; i++) {
			if (ItemManager.sInstance.items[i].category == Item.Category.kWeapon) {
				string name = ItemManager.sInstance.items[i].name;
				// A weapon the user owns (count above zero) but at upgrade 0 is raised to upgrade
				// 1, so owned weapons do not read as level 0 here.
				if (User.sInstance.GetItemCount(name) > 0 && User.sInstance.GetItemUpgrade(name) == 0) {
					User.sInstance.SetItemUpgrade(name, 1);
				}
				
				if(name == "Weapon4" || name == "Weapon5" || name == "Weapon6"|| name == "Weapon7") {
					if (User.sInstance.GetItemCount(name) > 0 && User.sInstance.GetItemUpgrade(name) <= 1) {
					}
				}
			}
		}
		
		ui_weapon_slot.sSelectedHeadId = User.sInstance.GetHeadId();
		ui_weapon_slot.sSelectedLegId = User.sInstance.GetLegsId();
		ui_weapon_slot.sSelectedTorsoId = User.sInstance.GetTorsoId();
		
		// Unity runs OnEnable before the first Start, so the Invoke queued there still sets this
		// back to true 1.1 seconds after the screen appears.
		bIsIconEnabled = false;
	}
	
	void OnEnable() {
		Invoke("EnableButtonCollision", 1.1f);
	}
	
	/// <summary>
	/// Only the weapon choice is committed on quit; pending head, leg and torso choices are not
	/// written.
	/// </summary>
	void OnApplicationQuit() {
		// Weapon Cache
		if (ui_weapon_slot.sSelectedWeaponId != -1) {
			User.sInstance.SetWeaponId(ui_weapon_slot.sSelectedWeaponId);
			ui_weapon_slot.sSelectedWeaponId = -1;
		}
	}
	
	// OnPress
	public void OnPress(string inName) {
		switch (inName) {
		case "play":
			
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			
			parameters["characterId"] = User.sInstance.GetCharacterId().ToString();
			
			FlurryAnalyticsManager.sInstance.TrackEvent(this.name + ":Click-Play", false, parameters);
			
			// The flag is set only at the end of this block, so a second play press in the 1.33
			// seconds before LoadLevel commits and loads nothing again.
			if (false == bIsLaunchingGame) {
				// Weapon Cache
				if (ui_weapon_slot.sSelectedWeaponId != -1) {
					User.sInstance.SetWeaponId(ui_weapon_slot.sSelectedWeaponId);
					ui_weapon_slot.sSelectedWeaponId = -1;
				}
				// Head, Legs and Torso Cache, as back commits them
				if (ui_weapon_slot.sSelectedHeadId != -1) {
					User.sInstance.SetHeadId(ui_weapon_slot.sSelectedHeadId);
					ui_weapon_slot.sSelectedHeadId = -1;
				}
				if (ui_weapon_slot.sSelectedLegId != -1) {
					User.sInstance.SetLegsId(ui_weapon_slot.sSelectedLegId);
					ui_weapon_slot.sSelectedLegId = -1;
				}
				if (ui_weapon_slot.sSelectedTorsoId != -1) {
					User.sInstance.SetTorsoId(ui_weapon_slot.sSelectedTorsoId);
					ui_weapon_slot.sSelectedTorsoId = -1;
				}
				
				UiManager.ShowLoading("Loading...");
			
				Object[] characters = FindObjectsOfType(typeof(UiHomeCharacter));
				foreach (UiHomeCharacter character in characters) {
					character.OnPlay();
				}
						
				// LoadLevel clears the flag and switches to the InGame scene after 1.33 seconds.
				Invoke("LoadLevel", 1.33f);
				bIsLaunchingGame = true;
			}
			break;
			
		case "back":
			if (false == bIsLaunchingGame) {
				CheckOnBackButton();
			}
			break;
			
		case "upgrade":
			if (false == bIsLaunchingGame) {
				// After this, a back press while the upsell is visible takes the else path of
				// CheckOnBackButton and keeps this screen open.
				mUiScript.upgrade.SetActive(false);
				mUiScript.upsell.SetActive(true);
			}
			break;
			
		case "weapon_item":
			if (false == bIsLaunchingGame) {
				// Unlike the other tabs, the weapon tab leaves the upgrade panel as it is and only
				// hides the upsell.
				mUiScript.upsell.SetActive(false);
				mUiScript.selectedCategory = Item.Category.kWeapon;
				(mUiScript.headItemScroll as Component).gameObject.SetActive(false);
				(mUiScript.legsItemScroll as Component).gameObject.SetActive(false);
				(mUiScript.torsoItemScroll as Component).gameObject.SetActive(false);
				(mUiScript.itemScroll as Component).gameObject.SetActive(true);
				
				// Passing false always sends CheckOnBackButton to its else path, which writes the
				// four cached ids to User without leaving the screen.
				CheckOnBackButton(false);
				
				User.sInstance.SetWeaponId(User.sInstance.GetWeaponId());
				
				if (onLockerTab != null) {
					onLockerTab(inName);
				}
			}
			break;
			
		case "head_item":
			if (false == bIsLaunchingGame) {
				mUiScript.upgrade.SetActive(false);
				mUiScript.upsell.SetActive(false);
				mUiScript.selectedCategory = Item.Category.kHead;
				(mUiScript.itemScroll as Component).gameObject.SetActive(false);
				(mUiScript.legsItemScroll as Component).gameObject.SetActive(false);
				(mUiScript.torsoItemScroll as Component).gameObject.SetActive(false);
				(mUiScript.headItemScroll as Component).gameObject.SetActive(true);
				
				CheckOnBackButton(false);
				
				User.sInstance.SetHeadId(User.sInstance.GetHeadId());
				
				if (onLockerTab != null) {
					onLockerTab(inName);
				}
			}
			break;
			
		case "torso_item":
			if (false == bIsLaunchingGame) {
				mUiScript.upgrade.SetActive(false);
				mUiScript.upsell.SetActive(false);
				mUiScript.selectedCategory = Item.Category.kTorso;
				(mUiScript.itemScroll as Component).gameObject.SetActive(false);
				(mUiScript.headItemScroll as Component).gameObject.SetActive(false);
				(mUiScript.legsItemScroll as Component).gameObject.SetActive(false);
				(mUiScript.torsoItemScroll as Component).gameObject.SetActive(true);
				
				CheckOnBackButton(false);
				
				User.sInstance.SetTorsoId(User.sInstance.GetTorsoId());
				
				if (onLockerTab != null) {
					onLockerTab(inName);
				}
			}
			break;
			
		case "leg_item":
			if (false == bIsLaunchingGame) {
				mUiScript.upgrade.SetActive(false);
				mUiScript.upsell.SetActive(false);
				mUiScript.selectedCategory = Item.Category.kLegs;
				(mUiScript.headItemScroll as Component).gameObject.SetActive(false);
				(mUiScript.torsoItemScroll as Component).gameObject.SetActive(false);
				(mUiScript.itemScroll as Component).gameObject.SetActive(false);
				(mUiScript.legsItemScroll as Component).gameObject.SetActive(true);
				
				CheckOnBackButton(false);
				
				User.sInstance.SetLegsId(User.sInstance.GetLegsId());
				
				if (onLockerTab != null) {
					onLockerTab(inName);
				}
			}
			break;
		}
	}
	/// <summary>
	/// With the default true and no upsell showing, it commits each pending choice that is not -1,
	/// resets it to -1 and swaps this screen for GuiHome. Otherwise it logs an upsell-back event
	/// and writes all four cached ids to User as they stand, without resetting them.
	/// </summary>
	void CheckOnBackButton(bool bIsNoneSelected = true) {
		if (false == mUiScript.upsell.activeSelf && bIsNoneSelected) {
			FlurryAnalyticsManager.sInstance.TrackEvent(this.name + ":Click-Back", false, null);
			if (false == bIsLaunchingGame) {
				// Weapon Cache
				if (ui_weapon_slot.sSelectedWeaponId != -1) {
					User.sInstance.SetWeaponId(ui_weapon_slot.sSelectedWeaponId);
					ui_weapon_slot.sSelectedWeaponId = -1;
				}
				
				// Head Cache
				if (ui_weapon_slot.sSelectedHeadId != -1) {
					User.sInstance.SetHeadId(ui_weapon_slot.sSelectedHeadId);
					ui_weapon_slot.sSelectedHeadId = -1;
				}
				
				// Legs Cache
				if (ui_weapon_slot.sSelectedLegId != -1) {
					User.sInstance.SetLegsId(ui_weapon_slot.sSelectedLegId);
					ui_weapon_slot.sSelectedLegId = -1;
				}
				
				// Torso Cache
				if (ui_weapon_slot.sSelectedTorsoId != -1) {
					User.sInstance.SetTorsoId(ui_weapon_slot.sSelectedTorsoId);
					ui_weapon_slot.sSelectedTorsoId = -1;
				}
				
				if ( true == bIsNoneSelected )
				{
					UiManager.RemoveScreen(this.name, true);
					UiManager.AddScreen("GuiHome", string.Empty, true, false);
				}
			}
		}
		else {
			FlurryAnalyticsManager.sInstance.TrackEvent(this.name + ":Click-UpsellBack", false, null);
			
			// Weapon Cache
			User.sInstance.SetWeaponId(ui_weapon_slot.sSelectedWeaponId);
			
			// Head Cache
			User.sInstance.SetHeadId(ui_weapon_slot.sSelectedHeadId);
			
			// Legs Cache
			User.sInstance.SetLegsId(ui_weapon_slot.sSelectedLegId);
			
			// Torso Cache
			User.sInstance.SetTorsoId(ui_weapon_slot.sSelectedTorsoId);
		}
	}
	/// <summary>
	/// Tears down the prefab instance made in Start and the selected home character, then clears
	/// the static reference so later code sees no selected character.
	/// </summary>
	void OnDestroy() {
		Destroy(mUI);
		mUI = null;
		if (UiHomeCharacter.sSelectedCharacter) {
			Destroy(UiHomeCharacter.sSelectedCharacter.gameObject);
		}
		
		UiHomeCharacter.sSelectedCharacter = null;
	}
	
	void LoadLevel() {
		bIsLaunchingGame = false;
		
		Application.LoadLevel("InGame");
	}
	
	void EnableButtonCollision() {
		bIsIconEnabled = true;
	}
}
