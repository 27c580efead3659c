/*
 * Builds the horizontally scrolling lists of item slots for weapons and the three prop categories,
 * and decides which panel shows when the equipped id changes. Start clones the slot template once
 * per enabled item into each category's scroll, then marks a None slot in each prop list. Each
 * User id event is acted on only while that category's scroll is active. For weapons it also reads
 * bRecentlyUpgraded, which the upsell panel sets after a purchase so it stays visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class ui_weapons : MonoBehaviour
{
		public GameObject shotgunItem;
		public GameObject upsell;
		public float itemGap = 2;
		public UiTouchScroll itemScroll;
		public UiTouchScroll headItemScroll;
		public UiTouchScroll torsoItemScroll;
		public UiTouchScroll legsItemScroll;
		public GameObject upgrade;
		/// <summary>
		/// Set by ui_weapon_upsell.Buy, and cleared by that panel's selection handlers and by
		/// OnEnable here.
		/// </summary>
		public bool bRecentlyUpgraded;
		/// <summary>
		/// Read by ui_weapon_upsell.OnEnable to pick which event it listens to; reset to weapons on
		/// every enable.
		/// </summary>
		public Item.Category selectedCategory;
	
		void OnEnable ()
		{
				User.onWeaponId += OnWeaponId;
				User.onHeadId += OnHeadId;
				User.onLegsId += OnLegId;
				User.onTorsoId += OnTorsoId;

				bRecentlyUpgraded = false;
				// Gives the default shotgun a preset upgrade of 4 while it is not owned; the list
				// shows it only through the template slot.
				if (User.sInstance.GetItemCount("Weapon0") == 0) {
						User.sInstance.SetItemUpgrade ("Weapon0", 4); //bullet shotgun upgraded
				}
				selectedCategory = Item.Category.kWeapon;
				headItemScroll.gameObject.SetActive (false);
				torsoItemScroll.gameObject.SetActive (false);
				legsItemScroll.gameObject.SetActive (false);
				itemScroll.gameObject.SetActive (true);
		}
	
		void OnDisable ()
		{
				User.onWeaponId -= OnWeaponId;
				User.onHeadId -= OnHeadId;
				User.onLegsId -= OnLegId;
				User.onTorsoId -= OnTorsoId;
		}
	
		// Use this for initialization
		void Start ()
		{
				InitializePropItems (Item.Category.kWeapon);
				InitializePropItems (Item.Category.kHead);
				InitializePropItems (Item.Category.kTorso);
				InitializePropItems (Item.Category.kLegs);
				SetNoneItem (Item.Category.kHead);
				SetNoneItem (Item.Category.kTorso);
				SetNoneItem (Item.Category.kLegs);
		}
	
		public void InitializePropItems (Item.Category category)
		{
		
				GameObject part;
		
				List<Item> items = ItemManager.sInstance.GetCategoryItems (category);
		
				// Sorting uses Item's own comparison, so slot order follows it.
				items.Sort ();
				int x = 0;
				foreach (Item item in items) {
						if (item.isEnabled) {
								if (item.name == "Weapon0") {
										continue; //shotgun with bullets starts upgraded, no need to show one with just shells
								}
								// x starts at 1 for the first placed item, leaving offset 0 to the
								// template. For example, with itemGap 2 the third item sits 6
								// units right of the template.
								x++;
								part = Instantiate (shotgunItem) as GameObject;
								part.SendMessage ("Set", item);
								part.transform.position = shotgunItem.transform.position + (Vector3.right * itemGap * x);

								if (category == Item.Category.kWeapon) {
										part.transform.parent = itemScroll.transform;
										// bottom ends at the negative x of the last item placed,
										// which bounds how far the scroll travels.
										itemScroll.bottom = -part.transform.position.x;
								} else if (category == Item.Category.kHead) {
										part.transform.parent = headItemScroll.transform;
										headItemScroll.bottom = -part.transform.position.x;
								} else if (category == Item.Category.kLegs) {
										part.transform.parent = legsItemScroll.transform;
										legsItemScroll.bottom = -part.transform.position.x;
								} else if (category == Item.Category.kTorso) {
										part.transform.parent = torsoItemScroll.transform;
										torsoItemScroll.bottom = -part.transform.position.x;
								}

						}
				}

				// The template itself becomes the Weapon0 slot. The panel is then chosen for the
				// equipped weapon, and the template's icon is refreshed after 0.1 seconds.
				if (category == Item.Category.kWeapon) {
						Item weap = new Item ();
						weap.name = "Weapon0";
						weap.description = "Old School";
						weap.amount = 1;
						weap.category = Item.Category.kWeapon;
						weap.texture = null;
						weap.textureName = "ui-btn-shotgun.png";
						shotgunItem.SendMessage ("Set", weap);
						OnWeaponId (User.sInstance.GetWeaponId ());
						Invoke ("HackRefreshNoneItem", 0.1f);
				}
		}

		void HackRefreshNoneItem()
		{
				shotgunItem.GetComponent<ui_weapon_slot>().iconOffline.UpdateView ();
		}
	
		/// <summary>
		/// Turns the first child named exactly ui_weapons_item in a prop scroll into a None slot
		/// with id -1, which the upsell and selection handlers treat as nothing to buy.
		/// </summary>
		private void SetNoneItem (Item.Category category)
		{
				if (category == Item.Category.kHead) {
						foreach (Transform child in headItemScroll.transform) {
								if (child.name == "ui_weapons_item") {
										ui_weapon_slot weapon = child.GetComponent<ui_weapon_slot> ();
										weapon.mId = -1;
										Item item = new Item ();
										item.category = Item.Category.kHead;
										item.description = "None";
										item.name = "None";
										item.textureName = "ui-btn-weapons-bg.png";
										weapon.mItem = item;
										break;
								}
						}
				} else if (category == Item.Category.kLegs) {
						foreach (Transform child in legsItemScroll.transform) {
								if (child.name == "ui_weapons_item") {
										ui_weapon_slot weapon = child.GetComponent<ui_weapon_slot> ();
										weapon.mId = -1;
										Item item = new Item ();
										item.category = Item.Category.kLegs;
										item.description = "None";
										item.name = "None";
										item.textureName = "ui-btn-weapons-bg.png";
										weapon.mItem = item;
										break;
								}
						}
				} else if (category == Item.Category.kTorso) {
						foreach (Transform child in torsoItemScroll.transform) {
								if (child.name == "ui_weapons_item") {
										ui_weapon_slot weapon = child.GetComponent<ui_weapon_slot> ();
										weapon.mId = -1;
										Item item = new Item ();
										item.category = Item.Category.kTorso;
										item.description = "None";
										item.name = "None";
										item.textureName = "ui-btn-weapons-bg.png";
										weapon.mItem = item;
										break;
								}
						}
				}
		}

		/// <summary>
		/// Acts only while the weapon list is visible. An owned weapon shows the upgrade panel
		/// unless a purchase just happened; otherwise the upsell panel shows.
		/// </summary>
		void OnWeaponId (int inId)
		{
				if (itemScroll.gameObject.activeInHierarchy) {
						if (User.sInstance.GetItemCount ("Weapon" + inId) > 0 && !bRecentlyUpgraded) {
								upsell.SetActive (false);
								upgrade.SetActive (true);
						} else {
								upsell.SetActive (true);
								upgrade.SetActive (false);
						}
				}
		}

		void OnHeadId (int inId)
		{
				if (headItemScroll.gameObject.activeInHierarchy) {
						// Owned or None hides the upsell; props have no upgrade panel.
						if (User.sInstance.GetItemCount ("Head" + inId) > 0 || inId == -1) {
								upsell.SetActive (false);
						} else {
								upsell.SetActive (true);
						}
				}
		}

		void OnLegId (int inId)
		{
				if (legsItemScroll.gameObject.activeInHierarchy) {
						if (User.sInstance.GetItemCount ("Legs" + inId) > 0 || inId == -1) {
								upsell.SetActive (false);
						} else {
								upsell.SetActive (true);
						}
				}
		}

		void OnTorsoId (int inId)
		{
				if (torsoItemScroll.gameObject.activeInHierarchy) {
						if (User.sInstance.GetItemCount ("Torso" + inId) > 0 || inId == -1) {
								upsell.SetActive (false);
						} else {
								upsell.SetActive (true);
						}
				}
		}
}
