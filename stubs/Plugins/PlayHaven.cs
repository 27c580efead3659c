// Stands in for the PlayHaven SDK (PlayHavenManager, PlayHaven.Purchase, the purchase trigger
// delegate and PurchaseResolution). No content is ever presented here; each call prints.
using UnityEngine;

namespace PlayHaven
{
	public class Purchase
	{
		public string productIdentifier;
	}

	public enum PurchaseResolution { Success, Canceled, Error }

	public delegate void PurchasePresentedTriggerHandler(int requestId, Purchase purchase);
}

public class PlayHavenManager
{
	static PlayHavenManager sInstance;

	public static PlayHavenManager Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new PlayHavenManager();
			}
			return sInstance;
		}
	}

	public event PlayHaven.PurchasePresentedTriggerHandler OnPurchasePresented;

	public void ProductPurchaseTrackingRequest(PlayHaven.Purchase purchase, PlayHaven.PurchaseResolution resolution)
	{
		Debug.Log("PlayHaven purchase tracking " + purchase.productIdentifier + " " + resolution);
	}

	public void ProductPurchaseTrackingRequest(PlayHaven.Purchase purchase, PlayHaven.PurchaseResolution resolution, byte[] receiptData)
	{
		Debug.Log("PlayHaven purchase tracking " + purchase.productIdentifier + " " + resolution + " with a receipt of " + receiptData.Length + " bytes");
	}
}
