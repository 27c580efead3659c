/*
 * Builds and switches the three panels of the achievements screen: single-run achievements,
 * lifetime achievements and badge progress. Each Setup method instantiates slot prefabs under one
 * scroll object, stacking them downward from a running y, and stores the stacked height in that
 * scroll's UiTouchScroll.top. The Show methods pick which scroll is active, swap the tab button
 * textures between index 0 (idle) and 1 (selected) and set the header text. Start picks one
 * background object by the camera aspect ratio once the first frame ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIAchievementDisplay : MonoBehaviour {
	public GameObject scroll;
	public GameObject badgeScroll;
	public GameObject lifetimeAchievementScroll;
	public TextMesh Header;
	
	public GameObject singleUseDivider;
	public GameObject upgradesDivider;
	public GameObject slot;
	public GameObject badgeSlot;
	
	// Badge sets
	public TPMeshTextureEx currentBadge;
	public TextMesh currentRankName;
	public TPMeshTextureEx nextBadge;
	public TextMesh nextRankName;
	
	public float achievementGap;
	public float achievementGapDiv = 1.0f;
	public float badgeGap;
	public float gapExpand = 64.0f;
	
	public GameObject bg_640X960;
	public GameObject bg_768X1024;
	public GameObject bg_691X1229;
	
	// Mesh Texture Switching
	public TPMeshTextureEx LifetimeButton;
	public TPMeshTextureEx badgeButton;
	public TPMeshTextureEx SRAchievementButton;
	public string[] badgeButtonTextures;
	public string[] SRButtonTextures;
	public string[] LAButtonTextures;
	public string[] badgeTextureNames;
		
	#region Mono
	public void Start() {
		bg_640X960.SetActive(false);
		bg_768X1024.SetActive(false);
		bg_691X1229.SetActive(false);
		
		StartCoroutine(BG());
	}
	#endregion
	
	private IEnumerator BG () {
		// Waits until the end of the first frame before reading IosCameraSelector.sAspectRatio.
		yield return new WaitForEndOfFrame();
		
		// Only a ratio close to 0.6666667 picks the 640X960 background, and only one close to
		// 0.5633803 picks the 691X1229 one; every other ratio, listed or not, ends on the 768X1024
		// background.
		if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 0.6666667f)) {
			bg_640X960.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 0.75f)) {
			bg_768X1024.SetActive(true);
		} 
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 0.5633803f)) {
			bg_691X1229.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 0.5625f) || Mathf.Approximately(IosCameraSelector.sAspectRatio, 0.5620609f) ) {
			bg_768X1024.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 0.625f) ) {
			bg_768X1024.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 0.5859375f) ) {
			bg_768X1024.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 0.6f) ) {
			bg_768X1024.SetActive(true);
		}
		else {
			bg_768X1024.SetActive(true);
		}
	}

	
	/// <summary>
	/// Flattens every level's infos in order into one list, then lays them out. Does nothing when
	/// Achievement.sInstance is null.
	/// </summary>
	public void SetupSRAchievements() {
		if (Achievement.sInstance == null) {
			return;
		}
		
		GameObject inst;
		
		List<AchievementInfo> tempInfos = new List<AchievementInfo>();
		
		foreach (AchievementLevel level in Achievement.sInstance.singleRunAchievements) {
			foreach (AchievementInfo info in level.achievementInfos) {
				tempInfos.Add(info);
			}
		}
		
		AchievementInfo achievementInfo;
		// Starting at kTotal makes the first info open a divider unless its own type is kTotal.
		Achievement.Type oldType = Achievement.Type.kTotal;
		Achievement.Type newType = Achievement.Type.kTotal;
		GameObject divider;
		float y;
		y = 0.0f;
		for (int i = 0; i < tempInfos.Count; i++) {
			achievementInfo = tempInfos[i];
			// A divider is added at each change of type between neighbours, so a type that comes
			// back after another gets a second divider. Trace with achievementGap 1 and
			// achievementGapDiv 0.5 and types A, A, B: divider at 0, slots at -0.5 and -1.5,
			// divider at -2.5, slot at -3, final y -4, so top is 4.
			if (achievementInfo.type != oldType) {
				newType = achievementInfo.type;
				if (newType != oldType) {
					divider = Instantiate(singleUseDivider) as GameObject;
					divider.transform.parent = scroll.transform;
					// The divider keeps the prefab's x and z; only y comes from the running
					// layout.
					divider.transform.position = new Vector3(singleUseDivider.transform.position.x, y, singleUseDivider.transform.position.z);
					divider.GetComponentInChildren<TextMesh>().text = GetAchievementTypeName(newType);
					
					oldType = newType;
				}
				
				y -= achievementGapDiv;
			}
			
			inst = Instantiate(slot) as GameObject;
			inst.transform.parent = scroll.transform;
			inst.transform.position = new Vector3(inst.transform.position.x, y, inst.transform.position.z);
			inst.GetComponent<ui_achievement_slot>().Set(achievementInfo);
			y -= achievementGap;
		}
		UiTouchScroll touchScroll = scroll.GetComponent<UiTouchScroll>();
		// top is the total laid-out height; with no infos it stays 0.
		touchScroll.top = -y;
	}
	
	/// <summary>
	/// Shifts every direct child of the single-run scroll that sits below the given slot down by
	/// gapExpand on expand, and up by the same amount on collapse, so calls must pair up to restore
	/// the layout. Only scroll is moved, not the lifetime or badge scrolls.
	/// </summary>
	public void OnItemSlotExpand(bool isExpand, UiStoreSlot storeSlot) {
		Transform children = scroll.transform;
		
		foreach (Transform child in children) {
			if (child.position.y < storeSlot.transform.position.y) {
				if (isExpand) {
					child.position -= Vector3.up * gapExpand;
				}
				else {
					child.position += Vector3.up * gapExpand;
				}
			}
		}
	}
	
	/// <summary>
	/// Same layout as SetupSRAchievements, but over lifetimeAchievements and under
	/// lifetimeAchievementScroll, still using the singleUseDivider prefab.
	/// </summary>
	public void SetupLifetimeAchievements() {
		if (Achievement.sInstance == null) {
			return;
		}
		
		GameObject inst;
		
		List<AchievementInfo> tempInfos = new List<AchievementInfo>();
		
		foreach (AchievementLevel level in Achievement.sInstance.lifetimeAchievements) {
			foreach (AchievementInfo info in level.achievementInfos) {
				tempInfos.Add(info);
			}
		}

		AchievementInfo achievementInfo;
		Achievement.Type oldType = Achievement.Type.kTotal;
		Achievement.Type newType = Achievement.Type.kTotal;
		GameObject divider;
		float y;
		y = 0.0f;
		for (int i = 0; i < tempInfos.Count; i++) {
			achievementInfo = tempInfos[i];
			if (achievementInfo.type != oldType) {
				newType = achievementInfo.type;
				if (newType != oldType) {
					divider = Instantiate(singleUseDivider) as GameObject;
					divider.transform.parent = lifetimeAchievementScroll.transform;
					divider.transform.position = new Vector3(singleUseDivider.transform.position.x, y, singleUseDivider.transform.position.z);
					divider.GetComponentInChildren<TextMesh>().text = GetAchievementTypeName(newType);
					
					oldType = newType;
				}
				
				y -= achievementGapDiv;
			}

			inst = Instantiate(slot) as GameObject;
			inst.transform.parent = lifetimeAchievementScroll.transform;
			inst.transform.position = new Vector3(inst.transform.position.x, y, inst.transform.position.z);
			inst.GetComponent<ui_achievement_slot>().Set(achievementInfo);
			y -= achievementGap;
		}
		UiTouchScroll touchScroll = lifetimeAchievementScroll.GetComponent<UiTouchScroll>();
		touchScroll.top = -y;
	}
	
	// Badge progress header and scroll
	public void SetupBadgeProgress() {
		if (Achievement.sInstance == null) {
			return;
		}
		
		// Current and next level
		AchievementLevel currentLevel = Achievement.sInstance.GetCurrentBadgeRequirements(User.sInstance.GetLevel() - 1);
		AchievementLevel nextLevel = Achievement.sInstance.GetCurrentBadgeRequirements(User.sInstance.GetLevel());
		
		
		GameObject inst;
		
		List<AchievementInfo> tempInfos = new List<AchievementInfo>();
		List<string> tempStrings = new List<string>();

		if (currentLevel != null) {
			foreach (AchievementInfo info in currentLevel.achievementInfos) {
				// Infos with amount 0 are dropped; the other requirements are gathered as names
				// for SetItem.
				if (info.amount != 0) {
					tempInfos.Add(info);
				}
			}
			for (int i = 0; i < currentLevel.ItemsNeededForLevel.Length; ++i) {
				tempStrings.Add(currentLevel.ItemsNeededForLevel[i]);
			}
			for (int i = 0; i < currentLevel.UpgradeableNeededForLevel.Length; ++i) {
				tempStrings.Add(currentLevel.UpgradeableNeededForLevel[i]);
			}
			if (currentLevel.WeaponKillsNeeded != string.Empty) {
				tempStrings.Add(currentLevel.WeaponKillsNeeded);
			}
			// Nonzero totals add fixed key strings rather than their numbers.
			if (currentLevel.TotalWeaponsUnlocked != 0) {
				tempStrings.Add("TotalWeaponsUnlocked");
			}
			if (currentLevel.TotalWeaponsUpgraded != 0) {
				tempStrings.Add("TotalWeaponsUpgraded");
			}
			
			currentRankName.text = currentLevel.description;
			SetupBadgeImages(User.sInstance.GetLevel() - 1);
		}

		if (nextLevel != null) {
			nextRankName.text = nextLevel.description;
		}

		// Scroll progress
		AchievementInfo achievementInfo;
		float y;

		// Unlike the other scrolls, y starts 0.49 below the badge scroll's own world y, so top
		// also includes that offset. Info slots come first, then name slots, each badgeGap lower;
		// with no current level no slots are made.
		y = badgeScroll.transform.position.y - 0.49f;
		
		for (int i = 0; i < tempInfos.Count; i++) {
			achievementInfo = tempInfos[i];
			inst = Instantiate(badgeSlot) as GameObject;
			inst.transform.parent = badgeScroll.transform;
			inst.transform.position = new Vector3(inst.transform.position.x - 0.02f, y, inst.transform.position.z);
			inst.GetComponent<ui_achievement_slot_badge>().Set(i, achievementInfo);
			y -= badgeGap;
		}
		
		for (int i = 0; i < tempStrings.Count; i++) {
			inst = Instantiate(badgeSlot) as GameObject;
			inst.transform.parent = badgeScroll.transform;
			inst.transform.position = new Vector3(inst.transform.position.x - 0.02f, y, inst.transform.position.z);
			inst.GetComponent<ui_achievement_slot_badge>().SetItem(tempStrings[i]);
			y -= badgeGap;
		}
		
		UiTouchScroll touchScroll = badgeScroll.GetComponent<UiTouchScroll>();
		touchScroll.top = -y;
	}
	
	/// <summary>
	/// Collapses and refreshes slots before showing the lifetime scroll. The selected tab's
	/// collider is turned off so it can't be pressed again, and the badge collider is turned back
	/// on.
	/// </summary>
	public void ShowLifetimeAchievements() {
		ui_achievement_slot.Collapse();
		ui_achievement_slot.UpdateAllSlots();
		
		scroll.SetActive(false);
		badgeScroll.SetActive(false);
		lifetimeAchievementScroll.SetActive(true);
				

		LifetimeButton.texture = LAButtonTextures[1];
		LifetimeButton.UpdateView();
		LifetimeButton.collider.enabled = false;
		
		SRAchievementButton.texture = SRButtonTextures[0];
		SRAchievementButton.UpdateView();
		
		badgeButton.texture = badgeButtonTextures[0];
		badgeButton.UpdateView();
		badgeButton.collider.enabled = true;
		
		SRAchievementButton.enabled = true;
		
		Header.text = "Multi Run";
	}
	/// <summary>
	/// Shows the single-run scroll and marks its button selected; the lifetime and badge buttons
	/// get idle textures and enabled colliders.
	/// </summary>
	public void ShowSRAchievements() {
		ui_achievement_slot.Collapse();
		ui_achievement_slot.UpdateAllSlots();
		
		badgeScroll.SetActive(false);
		lifetimeAchievementScroll.SetActive(false);
		scroll.SetActive(true);
		
		SRAchievementButton.texture = SRButtonTextures[1];
		SRAchievementButton.UpdateView();
		
		ui_achievement_slot.UpdateAllSlots();
		
		LifetimeButton.texture = LAButtonTextures[0];
		LifetimeButton.UpdateView();
		
		badgeButton.texture = badgeButtonTextures[0];
		badgeButton.UpdateView();
		badgeButton.collider.enabled = true;
		
		LifetimeButton.collider.enabled = true;
		
		Header.text = "Single Run";
	}
	
	/// <summary>
	/// Shows the badge scroll and disables its own tab collider; unlike the other two Show methods,
	/// it does not collapse or refresh achievement slots.
	/// </summary>
	public void ShowBadge() {
		scroll.SetActive(false);
		lifetimeAchievementScroll.SetActive(false);
		badgeScroll.SetActive(true);
		
		badgeButton.texture = badgeButtonTextures[1];
		badgeButton.UpdateView();
		badgeButton.collider.enabled = false;
		
		LifetimeButton.texture = LAButtonTextures[0];
		LifetimeButton.UpdateView();
		
		SRAchievementButton.texture = SRButtonTextures[0];
		SRAchievementButton.UpdateView();
		
		LifetimeButton.collider.enabled = true;
		SRAchievementButton.enabled = true;
		
		Header.text = "Badge";
	}
	
	/// <summary>
	/// Maps a type to its divider label; any type not listed falls back to "Single Run".
	/// </summary>
	string GetAchievementTypeName(Achievement.Type type) {
		string name = string.Empty;
		
		switch(type) {
			case Achievement.Type.kAmmoPickup:
				name = "Hoarder";
			break;
			
			case Achievement.Type.kAmmoUsed:
				name = "Gunslinger";
			break;
			
			case Achievement.Type.kBoosts:
				name = "Powerup";
			break;
			
			case Achievement.Type.kBumpAndGun:
				name = "Bump n Gun";
			break;
			
			case Achievement.Type.kBumpAndRun:
				name = "Run Away";
			break;
			
			case Achievement.Type.kCrystals:
				name = "Money Bag";
			break;
			
			case Achievement.Type.kDistance:
				name = "Marathon";
			break;
			
			case Achievement.Type.kInsects:
				name = "Marksman";
			break;
			
			case Achievement.Type.kJumps:
				name = "Air Time";
			break;
			
			case Achievement.Type.kNoKillDistance:
				name = "Chicken Run";
			break;
			
			case Achievement.Type.kRides:
				name = "Joyriding";
			break;
			
			case Achievement.Type.kRolls:
				name = "Tumbler";
			break;
			
			case Achievement.Type.kScore:
				name = "Run n Gun";
			break;
			
			case Achievement.Type.kZombieHeads:
				name = "Hopscotch";
			break;
			
			case Achievement.Type.kZombieMultiKills:
				name = "No Zombie Standing";
			break;
			
			default:
				name = "Single Run";
			break;
		}
		
		return name;
	}
	
	/// <summary>
	/// level must be a valid index into badgeTextureNames. The next badge uses level + 1 unless
	/// that reaches badgeSystemAchievements.Length, in which case the last texture name is used:
	/// with 5 badge achievements, level 4 gives index 5, so the last name is shown.
	/// </summary>
	void SetupBadgeImages(int level) {
		if (Achievement.sInstance == null) {
			return;
		}
		
		// Current level's badge
		int nextImageIndex = level + 1;
		currentBadge.texture = badgeTextureNames[level];
		currentBadge.UpdateView();
	
		// Next level's badge
		if (nextImageIndex >= Achievement.sInstance.badgeSystemAchievements.Length) {
			nextBadge.texture = badgeTextureNames[badgeTextureNames.Length - 1];
			nextBadge.UpdateView();
		}
		
		else {
			nextBadge.texture = badgeTextureNames[nextImageIndex];
			nextBadge.UpdateView();
		}
	}

}
