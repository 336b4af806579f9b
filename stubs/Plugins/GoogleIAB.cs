// Stand-in for the Google in-app billing plug-in: billing that answers unpaid (no purchase goes through).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-app billing calls. Billing is supported and every asked product is listed, but nothing is owned,
/// purchases fail and consumptions fail: only a test's own call to GoogleIABManager reports a purchase.
/// </summary>
public class GoogleIAB
{
	/// <summary>The price text listed for every product (there is no store catalogue here).</summary>
	public const string ListedPrice = "$0.99";

	public static void init(string publicKey)
	{
		Debug.Log("Google billing: init");
		PluginCallbacks.Later(GoogleIABManager.billingSupported);
	}

	public static void queryInventory(string[] skus)
	{
		Debug.Log("Google billing: query inventory " + string.Join(", ", skus));
		var details = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			details.Add(new GoogleSkuInfo { productId = sku, price = ListedPrice });
		}
		PluginCallbacks.Later(() => GoogleIABManager.queryInventorySucceeded(new List<GooglePurchase>(), details));
	}

	public static void purchaseProduct(string sku)
	{
		Debug.Log("Google billing: purchase " + sku);
		PluginCallbacks.Later(() => GoogleIABManager.purchaseFailed("purchase not paid: " + sku));
	}

	public static void consumeProduct(string sku)
	{
		Debug.Log("Google billing: consume " + sku);
		PluginCallbacks.Later(() => GoogleIABManager.consumePurchaseFailed("purchase not paid: " + sku));
	}

	public static void unbindService()
	{
		Debug.Log("Google billing: unbind service");
	}
}

/// <summary>
/// The billing events the game listens to, and the entry points the native side calls to raise them
/// (a test calls purchaseSucceeded / consumePurchaseSucceeded to report a confirmed purchase).
/// </summary>
public class GoogleIABManager : MonoBehaviour
{
	public static event Action<string> billingNotSupportedEvent;
	public static event Action billingSupportedEvent;
	public static event Action<string> consumePurchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;

	public static void billingSupported()
	{
		if (billingSupportedEvent != null)
		{
			billingSupportedEvent();
		}
	}

	public static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null)
		{
			queryInventorySucceededEvent(purchases, skus);
		}
	}

	public static void purchaseFailed(string error)
	{
		if (purchaseFailedEvent != null)
		{
			purchaseFailedEvent(error);
		}
	}

	public static void purchaseSucceeded(GooglePurchase purchase)
	{
		if (purchaseSucceededEvent != null)
		{
			purchaseSucceededEvent(purchase);
		}
	}

	public static void consumePurchaseFailed(string error)
	{
		if (consumePurchaseFailedEvent != null)
		{
			consumePurchaseFailedEvent(error);
		}
	}

	public static void consumePurchaseSucceeded(GooglePurchase purchase)
	{
		if (consumePurchaseSucceededEvent != null)
		{
			consumePurchaseSucceededEvent(purchase);
		}
	}
}

/// <summary>A purchase record.</summary>
public class GooglePurchase
{
	public string productId;
}

/// <summary>A product's store details.</summary>
public class GoogleSkuInfo
{
	public string productId;
	public string price;
}
