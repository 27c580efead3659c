/*
 * Fills one coin-store row from a GemProduct: price, title and texture. When a related character
 * item is already owned, it swaps the buy button for an unlocked label. It re-runs that check on
 * every inventory change while enabled. A buy press records an analytics event, blocks further
 * shop input and starts the purchase.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiCoinStoreSlot : MonoBehaviour 
{
    public GameObject button;
    public GameObject image;

    public GameObject buyButton;

    public TextMesh price;
    public TextMesh description;

    private GemProduct mProduct;
	public TextMesh unlocked;

	static Dictionary<string, int> bo;

	void OnEnable()
	{
		User.onItemCount += OnItemCount;
	}
	
	void OnDisable()
	{
		User.onItemCount -= OnItemCount;
	}

	private void OnItemCount(string name, int value)
	{
		Set();
	}

    /// <summary>
    /// Passing null keeps the current product, which is how the inventory-change refresh works. The
    /// first call must therefore supply a product.
    /// </summary>
    public void Set(GemProduct product = null)
    {
		if (product!=null)
		{
			mProduct = product;
		}
        
        // Adds a space after every dot, so a price of "0.99" displays as "0. 99".
        price.text = mProduct.price.Replace(".", ". ");

        description.text = mProduct.Title;

        // Texture
        image.renderer.material.mainTexture = mProduct.texture;
		
		// Only the label is reset here. Once the buy button is hidden, later refreshes never show
		// it again.
		unlocked.gameObject.SetActive(false);
		
		if (mProduct.ID.Contains("Character"))
	    {
			// An ID such as "Unlock_Character2" is checked against the owned count of item
			// "Character2".
			if (User.sInstance.GetItemCount(mProduct.ID.Replace("Unlock_Character", "Character")) > 0)
			{
				button.SetActive(false);
				unlocked.gameObject.SetActive(true);
			}
	    }
		
		// For bundle products, owning any one listed character is enough to mark the whole row
		// unlocked.
		if (mProduct.IDList.Count != 0)
		{
			foreach(string id in mProduct.IDList)
			{
				if (User.sInstance.GetItemCount(id.Replace("Unlock_Character", "Character")) > 0)
				{
					button.SetActive(false);
					unlocked.gameObject.SetActive(true);
					break;
				}
			}
		}
    }

    public void OnPress(string inName)
    {
		if (!GuiShop.sIsInput) return;
		
        if (inName == "buy")
        {
            // Shop input stays blocked from here on; this slot never sets the flag back.
            GuiShop.sIsInput = false;
			
			Dictionary<string, string> paramDict = new Dictionary<string, string>();
			paramDict["name"] = mProduct.ID;
			
			FlurryAnalyticsManager.sInstance.TrackEvent("Buy IAP Click", false, paramDict);
			
			GemProductManager.sInstance.Purchase(mProduct);
        }
    }
}
