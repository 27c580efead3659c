// Stands in for the Google Play billing plugin (GoogleIAB, GoogleIABManager's events,
// GooglePurchase, GoogleSkuInfo). Nothing is ever paid here: billing is supported, the inventory
// holds no purchases and no SKU details, and a purchase fails as unpaid. Only a test's own call,
// GoogleIAB.TestPayNext(true), makes the next purchase go through (a new boot clears it). Answers arrive on the next frame through GoogleIABManager's events.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public GooglePurchase(string productId)
	{
		this.productId = productId;
	}

	public string productId { get; private set; }
}

public class GoogleSkuInfo
{
	public GoogleSkuInfo(string productId, string price)
	{
		this.productId = productId;
		this.price = price;
	}

	public string productId { get; private set; }
	public string price { get; private set; }
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void BillingSupported()
	{
		if (billingSupportedEvent != null) billingSupportedEvent();
	}

	internal static void InventoryLoaded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
	}

	internal static void PurchaseDone(string purchaseData, string signature)
	{
		if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(purchaseData, signature);
	}

	internal static void PurchaseFailed(string error)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent(error);
	}
}

public static class GoogleIAB
{
	static bool sPayNext;

	/// <summary>
	/// For tests only: the next purchaseProduct is paid (true) or not (false).
	/// </summary>
	public static void TestPayNext(bool pay)
	{
		sPayNext = pay;
	}

	public static void init(string publicKey)
	{
		Debug.Log("GoogleIAB.init");
		PluginHost.Later(GoogleIABManager.BillingSupported);
	}

	public static void queryInventory(string[] skus)
	{
		Debug.Log("GoogleIAB.queryInventory " + string.Join(",", skus));
		PluginHost.Later(delegate { GoogleIABManager.InventoryLoaded(new List<GooglePurchase>(), new List<GoogleSkuInfo>()); });
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		bool paid = sPayNext;
		sPayNext = false;
		Debug.Log("GoogleIAB.purchaseProduct " + sku + (paid ? ": paid (test)" : ": not paid"));
		if (paid)
		{
			string data = "{\"orderId\":\"test-order\",\"productId\":\"" + sku + "\",\"purchaseState\":0,\"developerPayload\":\"" +
				developerPayload + "\",\"purchaseToken\":\"test-token\"}";
			PluginHost.Later(delegate { GoogleIABManager.PurchaseDone(data, string.Empty); });
		}
		else
		{
			PluginHost.Later(delegate { GoogleIABManager.PurchaseFailed("Unable to buy item (response: 6:Error): no payment made"); });
		}
	}

	public static void consumeProduct(string sku)
	{
		Debug.Log("GoogleIAB.consumeProduct " + sku);
	}
}
