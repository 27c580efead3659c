/*
 * Connects PlayHaven purchase prompts to the gem store. When a prompt arrives, the purchase is
 * remembered and passed to GemProductManager if its product id matches a gem product. CompleteVGP
 * then reports the outcome to PlayHaven and forgets the purchase.
 */
using Parse;
using UnityEngine;

public class PlayHavenIAPPurchaseHandler : MonoBehaviour 
{
	PlayHavenManager playHaven;
	PlayHaven.Purchase purchase;
	
	private void Awake ()
	{
		playHaven = PlayHavenManager.Instance;
		playHaven.OnPurchasePresented += HandlePlayHavenOnPurchasePresented;
	}
	
	private void HandlePlayHavenOnPurchasePresented (int requestId, PlayHaven.Purchase purchase)
	{
		this.purchase = purchase;
		// check gem pack manager...if found, then purchase gem
		UiManager.ShowLoading ("Checking inventory...");
		GemProduct product = GemProductManager.sInstance.GetProductByID (purchase.productIdentifier);
		if (product != null)
		{
			GemProductManager.sInstance.Purchase (product);
		}
		else
		{
			// No gem product to buy: the check ends here and the purchase is resolved as an error.
			UiManager.HideLoading ();
			CompleteVGP (purchase.productIdentifier, "error", null);
		}
    }
	
	public void CompleteVGP (string productID, string appleResolution, byte[] transactionReceipt)
	{
		// With no stored purchase, a new one is built from productID so the report can still be
		// sent.
		PlayHaven.Purchase circuitbreaker = purchase;
		if (circuitbreaker == null)
		{
			circuitbreaker = new PlayHaven.Purchase ();
			circuitbreaker.productIdentifier = productID;
		}
		
		PlayHaven.PurchaseResolution resolution;
		// Any resolution other than "success" or "cancel" is reported as an error.
		switch (appleResolution)
		{
			case "success":
				resolution = PlayHaven.PurchaseResolution.Success;
				break;
			case "cancel":
				resolution = PlayHaven.PurchaseResolution.Canceled;
				break;
			case "error":
				resolution = PlayHaven.PurchaseResolution.Error;
				break;
			default:
				resolution = PlayHaven.PurchaseResolution.Error;
				break;
		}
		if (transactionReceipt != null)
		{
			playHaven.ProductPurchaseTrackingRequest (circuitbreaker, resolution, transactionReceipt);
		}
		else
		{
			playHaven.ProductPurchaseTrackingRequest (circuitbreaker, resolution);
		}
		// Cleared so that a later call cannot report against this purchase again.
		purchase = null;
	}
}
