/*
 * Describes one store entry as serializable data and tracks its purchase state. Coins are given
 * once per purchase, and ConfirmPurchase and ConfirmConsumption raise events for listeners. An
 * item with a BundleID mirrors the purchase of its bundle through SetupBundleConnection.
 */
using System;
using UnityEngine;

[Serializable]
public class StoreItem
{
	public string ID;
	public string Name;
	public string Description;
	public StoreItemType Type;
	public int Coins;
	public string BundleID;

	public event PurchaseConfirmedHandler PurchaseConfirmed;
	public event EventHandler ConsumptionConfirmed;

	public delegate void PurchaseConfirmedHandler(StoreItem item, bool isVerified);

	public bool IsPartOfBundle
	{
		get { return !String.IsNullOrEmpty(BundleID); }
	}

	public string Price
	{
		get;
		set;
	}

	/// <summary>
	/// Clear on restart if consumable
	/// </summary>
	public bool IsPurchased
	{
		get;
		set;
	}

	public bool HasDispensedCoins
	{
		get;
		set;
	}

	public void UpdateData(GoogleSkuInfo info)
	{
		Price = info.price;
	}

	/// <summary>
	/// Coins are added only for a verified purchase, and only once until ConfirmConsumption resets
	/// HasDispensedCoins. An unverified confirmation still marks the item purchased and raises
	/// PurchaseConfirmed.
	/// </summary>
	public void ConfirmPurchase(bool isVerfiedPurchase)
	{
		if (isVerfiedPurchase && !HasDispensedCoins && Coins > 0)
		{
			CurrencyManager.AddCoinsFromPurchase(Coins);
			HasDispensedCoins = true;
		}
		
		IsPurchased = true;

		if (PurchaseConfirmed != null)
		{
			PurchaseConfirmed(this, isVerfiedPurchase);
		}
	}

	/// <summary>
	/// Resets both flags, so a consumable can be bought again and will give its coins again.
	/// </summary>
	public void ConfirmConsumption()
	{
		IsPurchased = false;
		HasDispensedCoins = false;

		if (ConsumptionConfirmed != null)
		{
			ConsumptionConfirmed(this, null);
		}
	}

	public void ResetPurchase()
	{
		IsPurchased = false;
	}

	/// <summary>
	/// Subscribes to the bundle's PurchaseConfirmed, so confirming the bundle also confirms this
	/// item with the same verified flag; each call adds another subscription.
	/// </summary>
	public void SetupBundleConnection(StoreItem bundle)
	{
		bundle.PurchaseConfirmed += BundePurchaseConfirmed;
	}

	private void BundePurchaseConfirmed(StoreItem bundleItem, bool isVerified)
	{
		ConfirmPurchase(isVerified);
	}
}
