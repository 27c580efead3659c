/*
 * Builds and drives the store screen. After the first frame, it shows one background chosen by
 * screen aspect ratio. It lays out item slots and coin-product slots as vertical lists, placing
 * dividers between categories. It switches between the items, products and help tabs, and shows
 * coin and cash totals with an animation. The layout methods walk a running y coordinate downward
 * from 0, place each divider or slot at that y, and finally set the scroller's top to the total
 * height. OnItemSlotExpand later shifts slots relative to that layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIStoreDisplay : MonoBehaviour 
{
	public TextMesh		coins;
	public Animation    coinAnim;
	
	public TextMesh		cash;
	public Animation 	cashAnim;

	public GameObject 		scroll;
	public GameObject 		singleUseDivider;
	public GameObject 		upgradesDivider;
	public GameObject 		charactersDivider;
	public GameObject 		weaponsDivider;
	public GameObject 		slot;
	
	public GameObject 		coinDivider;
	public GameObject		accessoriesDivider;
	public GameObject 		coinSlot;
	public GameObject 		coinScroll;
	
	/// <summary>
	/// Vertical step after each item slot. SetupProducts uses 0.6 of it per row.
	/// </summary>
	public float			gap;
	/// <summary>
	/// Vertical step taken after placing a category divider.
	/// </summary>
	public float			gapDiv			= 1.0f;
	/// <summary>
	/// Distance by which rows below an expanded slot move down, and back up on collapse.
	/// </summary>
	public float			gapExpand		= 64.0f;
	
	public GameObject		bg_640X960;
	public GameObject		bg_768X1024;
	public GameObject		bg_691X1229;
	
	public TPMeshTextureEx	helpButton;
	public TPMeshTextureEx	itemsButton;
	public TPMeshTextureEx	productsButton;
	
	/// <summary>
	/// Index 0 is the texture for an unselected tab and index 1 for the selected tab, as used by
	/// the Show methods.
	/// </summary>
	public string[]			itemsButtonTextures;
	public string[]			helpButtonTextures;
	
	public string[]			productsButtonTextures;
	
	public GameObject		help;
	
	public void Start()
	{
		bg_640X960.SetActive(false);
		bg_768X1024.SetActive(false);
		bg_691X1229.SetActive(false);
		StartCoroutine(BG());
	}
	
	/// <summary>
	/// Waits until the end of the first frame before reading IosCameraSelector.sAspectRatio.
	/// Mathf.Approximately only matches values that are nearly equal. 640/960 activates bg_640X960,
	/// 640/1136 (about 0.563) activates bg_691X1229, and every other ratio, matched or not,
	/// activates bg_768X1024.
	/// </summary>
	IEnumerator BG()
	{
		yield return new WaitForEndOfFrame();
		
		if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 640.0f/960.0f))
		{
			bg_640X960.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 768.0f/1024.0f))
		{
			bg_768X1024.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 640.0f/1136.0f))
		{
			bg_691X1229.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 9.0f/16.0f) || 
		         Mathf.Approximately(IosCameraSelector.sAspectRatio, 480.0f/854.0f))
		{
			bg_768X1024.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 10.0f/16.0f))
		{
			bg_768X1024.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 750.0f/1280.0f))
		{
			bg_768X1024.SetActive(true);
		}
		else if (Mathf.Approximately(IosCameraSelector.sAspectRatio, 15.0f/25.0f))
		{
			bg_768X1024.SetActive(true);
		}
		else
		{
			bg_768X1024.SetActive(true);
		}
	}
	
	/// <summary>
	/// Sorts the item list, then walks it once. Each time the category changes, the matching
	/// divider (single use, upgrade, weapon or head) moves to the current y and the cursor drops by
	/// gapDiv. Other categories get no divider. A divider is placed even if every item in its
	/// category is hidden. Example with gapDiv 1 and gap 2: divider at 0, slots at -1 and -3, final
	/// lastY -5, so top is 5.
	/// </summary>
	public void SetupItems()
	{
		Vector3 pos;
		GameObject temp;
		List<Item> items = ItemManager.sInstance.items;
		
		// List.Sort reorders the manager's shared list in place, so anything else reading it sees
		// the sorted order too.
		items.Sort();
		
		Item.Category cat = Item.Category.kNone;
		
		float lastY = 0.0f;
		bool enabled = false;
		Item item;
		
		for (int i = 0; i < items.Count; i++)
		{
			item = items[i];
			
			if (item.category != cat)
			{
				cat = item.category;
				
				if (cat == Item.Category.kSingleUse)
				{
					pos = singleUseDivider.transform.position;
					pos.y = lastY;
					singleUseDivider.transform.position = pos;
					lastY -= gapDiv;
				}
				else if (cat == Item.Category.kUpgrade)
				{
					pos = upgradesDivider.transform.position;
					pos.y = lastY;
					upgradesDivider.transform.position = pos;
					lastY -= gapDiv;
				}
				else if (cat == Item.Category.kWeapon)
				{
					pos = weaponsDivider.transform.position;
					pos.y = lastY;
					weaponsDivider.transform.position = pos;
					lastY -= gapDiv;
				}
				else if (cat == Item.Category.kHead)
				{
					pos = accessoriesDivider.transform.position;
					pos.y = lastY;
					accessoriesDivider.transform.position = pos;
					lastY -= gapDiv;
				}
			}
			
			enabled = item.isShowInShop;
			
			// A slot is created only when the item is both shown in shop and enabled. Skipped
			// items take no vertical space.
			if (enabled && item.isEnabled)
			{
				temp = Instantiate(slot) as GameObject;
				temp.transform.parent = scroll.transform;
				// Only y is set; x and z keep the prefab's values. Because position is world
				// space, lastY is a world-space height.
				temp.transform.position = new Vector3(temp.transform.position.x, lastY, temp.transform.position.z);
				temp.GetComponent<UiStoreSlot>().Set(item);
				
				lastY -= gap;
			}
		}
		
		UiTouchScroll touchScroll = scroll.GetComponent<UiTouchScroll>();
		
		// lastY is zero or negative, so top becomes the positive height of the whole list.
		touchScroll.top = -lastY;
	}
	
	/// <summary>
	/// Moves every direct child of scroll that lies strictly below the given slot's y. The slot
	/// itself and anything above it stay put. Expand and collapse calls must come in pairs, or rows
	/// drift by gapExpand each time.
	/// </summary>
	public void OnItemSlotExpand(bool isExpand, UiStoreSlot storeSlot)
	{
		Transform swansong = scroll.transform;
		Vector3 pos;
		
		foreach(Transform trans in swansong) 
		{
			pos = trans.position;
			float y = pos.y;
			
			Vector3 pos2 = storeSlot.transform.position;
			
			if (y < pos2.y)
			{
				if (isExpand) 
				{
					trans.position -= Vector3.up * gapExpand;
				} 
				else 
				{
					trans.position += Vector3.up * gapExpand;
				}
			}
		}
	}
	
	/// <summary>
	/// Places the coin divider at y 0, then one row per qualifying product every 0.6 × gap. Example
	/// with gap 100: slots sit at -60, -120, …, and with n slots top ends as 60 × (n + 1).
	/// </summary>
	public void SetupProducts()
	{
		Vector3 pos;
		GameObject temp;
		List<GemProduct> products = GemProductManager.sInstance.products;
		
		products.Sort();
		
		GemProduct product;
		
		float lastY = 0.0f;
		
		// Divider
		pos = coinDivider.transform.position;
		pos.y = lastY;
		coinDivider.transform.position = pos;
		lastY -= gap * 0.6f;
		
		for (int i = 0; i < products.Count; i++)
		{
			product = products[i];
			
			// All three flags must be true. Other products are skipped and take no space.
			if (product.isAvailable && product.isShowInStore && product.isGoogleEnable)
			{
				temp = Instantiate(coinSlot) as GameObject;
				temp.transform.parent = coinScroll.transform;
				temp.transform.position = new Vector3(temp.transform.position.x, lastY, temp.transform.position.z);
				temp.GetComponent<UiCoinStoreSlot>().Set(product);
				
				lastY -= gap * 0.6f;
			}
		}
		
		UiTouchScroll touchScroll = coinScroll.GetComponent<UiTouchScroll>();
		
		touchScroll.top = -lastY;
	}
	
	/// <summary>
	/// Collapses any open slot before hiding the items list. The selected tab gets texture 1 and a
	/// disabled collider so it can't be pressed again, while the other two tabs get texture 0 and
	/// become pressable.
	/// </summary>
	public void ShowProducts()
	{
		UiStoreSlot.Collapse();
		
		help.SetActive(false);
		coinScroll.SetActive(true);
		scroll.SetActive(false);
		
		UiStoreSlot.UpdateAllSlots();
		
		itemsButton.texture = itemsButtonTextures[0];
		itemsButton.UpdateView();
		itemsButton.collider.enabled = true;
		
		productsButton.texture = productsButtonTextures[1];
		productsButton.UpdateView();
		productsButton.collider.enabled = false;

		helpButton.texture = helpButtonTextures[0];
		helpButton.UpdateView();
		helpButton.collider.enabled = true;
	}
	
	public void ShowItems()
	{
		UiStoreSlot.Collapse();
		UiStoreSlot.UpdateAllSlots();
		
		help.SetActive(false);
		coinScroll.SetActive(false);
		scroll.SetActive(true);
		
		itemsButton.texture = itemsButtonTextures[1];
		itemsButton.UpdateView();
		itemsButton.collider.enabled = false;
		
		UiStoreSlot.UpdateAllSlots();
		
		productsButton.texture = productsButtonTextures[0];
		productsButton.UpdateView();

		helpButton.texture = helpButtonTextures[0];
		helpButton.UpdateView();
		
		productsButton.collider.enabled = true;
		helpButton.collider.enabled = true;
	}
	
	/// <summary>
	/// Unlike the other two tabs, this neither collapses nor refreshes slots; the item list is only
	/// hidden.
	/// </summary>
	public void ShowHelp()
	{
		coinScroll.SetActive(false);
		scroll.SetActive(false);
		help.SetActive(true);
		
		itemsButton.texture = itemsButtonTextures[0];
		itemsButton.UpdateView();
		itemsButton.collider.enabled = true;

		productsButton.texture = productsButtonTextures[0];
		productsButton.UpdateView();

		helpButton.texture = helpButtonTextures[1];
		helpButton.UpdateView();
		
		productsButton.collider.enabled = true;
		helpButton.collider.enabled = false;
	}
	
	/// <summary>
	/// The animation replays on every update, even when the value is unchanged.
	/// </summary>
	public void SetCoins(int coins)
	{
		this.coins.text = coins.ToString();

		coinAnim.Play();
	}
	
	public void SetCash(int cash)
	{
		this.cash.text = cash.ToString();
		
		cashAnim.Play();
	}
}
