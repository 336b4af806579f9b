/*
 * Loads store items from saved settings, connects to Google in-app billing and keeps each
 * StoreItem's purchase state in step with billing events. Start loads settings, and SettingsLoaded
 * builds the ID dictionary, links bundles and the pro pack, binds purchasable content, replays
 * saved purchases, subscribes to billing events and starts billing when there is internet. Billing
 * support triggers an inventory query; its result updates prices, confirms the items and replays
 * owned purchases. Consumables are consumed after purchase so they can be bought again, and
 * settings are saved after each change of state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable

public class PhonyData
{
	public string price;
}

public class StoreManager : FoxBase
{
	private static StoreManager _Current;

	public static StoreManager Current
	{
		get
		{
			if (_Current == null)
			{
				_Current = GetObject<StoreManager>();
			}

			return _Current;
		}
	}

	/// <summary>
	/// Null until SettingsLoaded runs, so lookups before then throw.
	/// </summary>
	public static Dictionary<string, StoreItem> Items { get; private set; }
	public static bool BillingSupported { get; private set; }
	public static bool IsProVersion { get; private set; }

	public static bool StoreItemsConfirmed { get; private set; }

	public string PublicKey;

	public StoreSettings Settings;

	/// <summary>
	/// Lets PurchaseItem fall back to TestBuy without billing, and lets the editor confirm items
	/// without a store.
	/// </summary>
	public bool AllowFakePurchases;

	public event EventHandler ItemsLoaded;
	public event EventHandler ItemsConfirmed;
	public event EventHandler ProVersionConfirmed;

	public string ProPackItemID = "thejump.gopro";

	private void Start()
	{
		Settings.LoadFromPrefs(SettingsLoaded);

		if (ScoreoidManager.Current != null)
		{
			ScoreoidManager.Current.InternetConnectionReturned += InternetConnectionReturned;
		}
	}

	/// <summary>
	/// Called only from SettingsLoaded, so billing events are handled only after the items exist;
	/// OnDisable removes the same handlers.
	/// </summary>
	private void HookUpToEvents()
	{
		GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += PurchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent;
	}

	private void OnDisable()
	{
		if (!Application.isEditor)
		{
			SaveSettings();
		}

		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= BillingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= BillingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= PurchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= ConsumePurchaseFailedEvent;
	}

	#region Settings & Debug

	void SettingsLoaded(SettingsBase settings, bool succeded)
	{
		// If the load failed, the assigned settings stay in use.
		if (succeded)
		{
			Settings = (StoreSettings) settings;
		}

		Items = new Dictionary<string, StoreItem>();
		
		foreach (var item in Settings.Items)
		{
			// Add throws on a duplicate key, so item IDs must be unique.
			Items.Add(item.ID, item);
		}

		foreach (var item in Settings.Items)
		{
			// An item whose BundleID is not in the dictionary is left unlinked.
			if (item.IsPartOfBundle && Items.ContainsKey(item.BundleID))
			{
				item.SetupBundleConnection(Items[item.BundleID]);
			}
		}

		if (Items.ContainsKey(ProPackItemID))
		{
			Items[ProPackItemID].PurchaseConfirmed += GoProPurchaseConfirmed;
		}
		else
		{
			GameManager.LogError("Pro item missing in store");
		}

		if (ItemsLoaded != null)
		{
			ItemsLoaded(this, null);
		}

		// Binding runs after ItemsLoaded, over every component FindObjectsOfType returns, so
		// content can look items up by ID.
		foreach (var icc in FindObjectsOfType(typeof(Component)))
		{
			if (icc is IPurchasableContent)
			{
				(icc as IPurchasableContent).BindToItem();
			}
		}

		// Saved purchases are replayed as unverified, so no coins are given again, but the
		// listeners still hear of them; consumables are reset at once.
		foreach (var item in Settings.Items)
		{
			if (item.IsPurchased)
			{
				item.ConfirmPurchase(false);

				if (item.Type == StoreItemType.Consumable)
				{
					item.ConfirmConsumption();
				}
			}
		}

		HookUpToEvents();

		// Without internet, InternetConnectionReturned starts the load later through CheckForInit.
		if (ScoreoidManager.HasInternet)
		{
			InitItemLoad();
		}
	}

	void InitItemLoad()
	{

		// In the editor with fake purchases, the items count as confirmed right away; billing init
		// still runs afterwards.
		if (Application.isEditor && AllowFakePurchases)
		{
			ConfirmItems();
		}

		GoogleIAB.init(PublicKey);
	}

	void ConfirmItems()
	{
		StoreItemsConfirmed = true;

		if (ItemsConfirmed != null)
		{
			ItemsConfirmed(this, null);
		}
	}

	void InternetConnectionReturned(object sender, EventArgs e)
	{
		CheckForInit();
	}

	/// <summary>
	/// Tries billing init again until an inventory result or the editor path has confirmed the
	/// items.
	/// </summary>
	public static void CheckForInit()
	{
		if (!StoreItemsConfirmed)
		{
			Current.InitItemLoad();
		}
	}

	public static void SaveSettings()
	{
		Current.Settings.SaveToPrefs();
	}

	#endregion

	#region API

	/// <summary>
	/// Throws for an unknown ID. Free items are confirmed as verified after a 1.6 s delay. Others
	/// go to billing, or to TestBuy when billing is off and fakes are allowed, and otherwise
	/// nothing happens.
	/// </summary>
	public static void PurchaseItem(string storeItemID)
	{
		StoreItem item = Items[storeItemID];

		if(item.Type == StoreItemType.FreeItem)
		{
			Current.StartCoroutine(Current.ConfirmPurchaseDelayed(item));
			return;
		}

		if (BillingSupported)
		{
			GoogleIAB.purchaseProduct(storeItemID);
		}
		else if (Current.AllowFakePurchases)
		{
			TestBuy(storeItemID);
		}
	}
	
	IEnumerator ConfirmPurchaseDelayed(StoreItem item)
	{
		yield return new WaitForSeconds(1.6f);

		item.ConfirmPurchase(true);
		SaveSettings();
	}

	void ConsumeItem(string storeItemID)
	{
		if (BillingSupported)
		{
			GoogleIAB.consumeProduct(storeItemID);
		}
	}

	/// <summary>
	/// A consumable is confirmed and then consumed at once, so it gives its coins and can be bought
	/// again; both branches save.
	/// </summary>
	static void TestBuy(string productId)
	{
		var item = Items[productId];

		item.ConfirmPurchase(true);

		if (item.Type == StoreItemType.Consumable)
		{
			item.ConfirmConsumption();
			SaveSettings();
		}
		else
		{
			SaveSettings();
		}
	}

	/// <summary>
	/// Free items are left out of the inventory query, because they never go through billing.
	/// </summary>
	void GetProducts()
	{
		var keys = new List<string>();

		foreach (var item in Settings.Items)
		{
			if (item.Type != StoreItemType.FreeItem)
			{
				keys.Add(item.ID);
			}
		}

		GoogleIAB.queryInventory(keys.ToArray());
	}

	public static void RestoreTransactions()
	{
	}

	public static void AskForReview()
	{
		Current.StartCoroutine(Current.AskForReviewDelayed());
	}

	/// <summary>
	/// Waits 1.3 s, then passes the launch and hour thresholds and the text from settings to the
	/// review prompt.
	/// </summary>
	IEnumerator AskForReviewDelayed()
	{
		yield return new WaitForSeconds(1.3f);

		EtceteraAndroid.askForReview(Current.Settings.LaunchesUntilPrompt, Current.Settings.HoursUntilFirstPrompt, Current.Settings.HoursBetweenPrompts, Current.Settings.ReviewTitle, Current.Settings.ReviewMessage, false);
	}

	#endregion

	/// <summary>
	/// Any confirmation of the pro item, verified or not, turns on the pro version.
	/// </summary>
	void GoProPurchaseConfirmed(StoreItem item, bool isVerified)
	{
		IsProVersion = true;

		if (ProVersionConfirmed != null)
		{
			ProVersionConfirmed(this, null);
		}
	}

	private void BillingSupportedEvent()
	{
		// Products are fetched only on the change from unsupported to supported, so repeated
		// support events do not query again.
		if (!BillingSupported)
		{
			GetProducts();
		}

		BillingSupported = true;
	}

	private void BillingNotSupportedEvent(string error)
	{
		GameManager.LogError("Billing not supported: " + error);

		BillingSupported = false;

		if (AllowFakePurchases && Application.isEditor)
		{
			ConfirmItems();
		}
	}

	private void QueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		// StoreItems
		foreach (var sku in skus)
		{
			// SKUs that are not in settings are skipped.
			if (!Items.ContainsKey(sku.productId))
			{
				continue;
			}

			Items[sku.productId].UpdateData(sku);
		}

		// Items confirmed
		ConfirmItems();

		// Purchases
		foreach (var purchase in purchases)
		{
			if (!Items.ContainsKey(purchase.productId))
			{
				continue;
			}

			var currItem = Items[purchase.productId];
			// Owned purchases are confirmed as unverified, so they give no coins. Consumables are
			// sent for consuming, and a consume success then resets them.
			currItem.ConfirmPurchase(false);

			if (currItem.Type == StoreItemType.Consumable)
			{
				ConsumeItem(currItem.ID);
			}
		}

		SaveSettings();
	}

	private void QueryInventoryFailedEvent(string error)
	{
		GameManager.LogError("Fetching products failed: " + error);
	}
	
	private void PurchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
	}

	private void PurchaseSucceededEvent(GooglePurchase purchase)
	{
		// Throws if the product is not in Items. A verified confirmation gives the item's coins
		// once.
		var boughtItem = Items[purchase.productId];
		boughtItem.ConfirmPurchase(true);

		if (boughtItem.Type == StoreItemType.Consumable)
		{
			ConsumeItem(boughtItem.ID);
		}

		SaveSettings();
	}

	private void PurchaseFailedEvent(string error)
	{
		GameManager.LogError("Purchase failed: " + error);
	}

	private void ConsumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		// Resets IsPurchased and HasDispensedCoins so the item can be bought again, then saves.
		var consumedItem = Items[purchase.productId];
		consumedItem.ConfirmConsumption();

		SaveSettings();
	}

	private void ConsumePurchaseFailedEvent(string error)
	{
		GameManager.LogError("Consume purchase failed: " + error);
	}

	private void OnApplicationQuit()
	{
		GoogleIAB.unbindService();
	}
}
