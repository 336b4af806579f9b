/*
 * Purchase button bound to one store item by StoreItemID. Once store items load, it finds the
 * item, hooks the item's purchase and consumption events and its bundle's purchase event, and sets
 * the price label. Once the store confirms items, it marks itself verified and shows the real
 * price. Clicks do nothing until then; a purchase greys the button and disables its collider until
 * a consumption re-enables it.
 */
using UnityEngine;
using System;

public class StoreButton : FoxBase {

	#region Properties

	private bool IsVerified { get; set; }

	private StoreItem Item { get; set; }

	private UILabel PriceLabel { get; set; }

	#endregion

    public event EventHandler PurchaseConfirmedOnButton;

	public string StoreItemID;
	public string BuyItemText = "{price}";
	public string SoldItemText = "SOLD";
	public string BuyPendingText = "BUYING";
	public string NotAvailableText = "N/A";

	void Awake()
	{
		// The first UILabel among the children, inactive ones included, is taken as the price
		// label.
		PriceLabel = GetComponentsInChildren<UILabel>(true)[0];

		// Buttons with no item ID or no store manager never subscribe and stay unverified, so
		// their clicks are ignored.
		if (!String.IsNullOrEmpty(this.StoreItemID) && StoreManager.Current != null)
		{
			StoreManager.Current.ItemsConfirmed += new EventHandler(ItemsConfirmed);
            StoreManager.Current.ItemsLoaded += new EventHandler(StoreItemsLoaded);
		}
	}

	void OnDestroy()
	{
		if (StoreManager.Current != null)
		{
			StoreManager.Current.ItemsConfirmed -= ItemsConfirmed;
			StoreManager.Current.ItemsLoaded -= StoreItemsLoaded;
		}

		if (Item != null)
		{
			Item.PurchaseConfirmed -= PurchaseConfirmed;
			Item.ConsumptionConfirmed -= ConsumptionConfirmed;

			// Mirrors the bundle subscription made in StoreItemsLoaded.
			if (Item.IsPartOfBundle && StoreManager.Items.ContainsKey(Item.BundleID))
			{
				StoreManager.Items[Item.BundleID].PurchaseConfirmed -= PurchaseConfirmed;
			}
		}
	}

    void StoreItemsLoaded(object sender, EventArgs e)
    {
        bool itemIDOK = StoreManager.Items.ContainsKey(StoreItemID);

        if (!itemIDOK)
        {
            GameManager.LogError("Invalid store item: " + StoreItemID);
            return;
        }

		Item = StoreManager.Items[StoreItemID];

        Item.PurchaseConfirmed += new StoreItem.PurchaseConfirmedHandler(PurchaseConfirmed);
        Item.ConsumptionConfirmed += new EventHandler(ConsumptionConfirmed);

        // Buying the bundle raises PurchaseConfirmed on this button too.
        if (Item.IsPartOfBundle) {
            if (StoreManager.Items.ContainsKey(Item.BundleID))
            {
                StoreManager.Items[Item.BundleID].PurchaseConfirmed += new StoreItem.PurchaseConfirmedHandler(this.PurchaseConfirmed);
            }
        }

		if(Item.IsPurchased) // Disable if already purchased
		{
			DisableButton();
		}
		else if(Item.Type == StoreItemType.FreeItem)
		{
			PriceLabel.text = BuyItemText;
		}
		else
		{
			// Paid items read NotAvailableText until ItemsConfirmed supplies a price.
			PriceLabel.text = NotAvailableText;
		}
    }

	private void ItemsConfirmed(object sender, EventArgs e)
	{
		if(Item == null) { return; } // Return if the object has not been initialized

		IsVerified = true;

		// An unpurchased item shows its price upper-cased; with no price, FREE TEST appears only
		// when fake purchases are allowed.
		if(!Item.IsPurchased && !String.IsNullOrEmpty(Item.Price))
		{
			PriceLabel.text = Item.Price.ToUpper();
		}
		else if(!Item.IsPurchased && StoreManager.Current.AllowFakePurchases)
		{
			PriceLabel.text = "FREE TEST";
		}
	}

	private void OnClick()
	{
		if(!IsVerified) { return; }

		if(ScoreoidManager.HasInternet)
		{
            // Only an already purchased non-consumable is blocked; consumables and unpurchased
            // items go to the store.
            if (Item.Type != StoreItemType.NonConsumable || !Item.IsPurchased)
            {
                StoreManager.PurchaseItem(StoreItemID);
            }
		}
		else
		{
            MenuManager.ShowNoConnectionPopup();
		}
	}

	private void PurchaseConfirmed(StoreItem item, bool isVerified)
	{
        // Only non-consumable and free items grey out on purchase.
        if (Item.Type == StoreItemType.NonConsumable || Item.Type == StoreItemType.FreeItem)
        {
            DisableButton();
        }

        if (this.PurchaseConfirmedOnButton != null)
        {
            // Listeners receive this button as the sender and null event args.
            PurchaseConfirmedOnButton(this, null);
        }
	}

	private void ConsumptionConfirmed(object sender, EventArgs e)
	{
		EnableButton();
	}

	private void EnableButton()
	{
		foreach(UISprite sprite in GetComponentsInChildren<UISprite>())
		{
			sprite.alpha = 1f;
		}

		if(PriceLabel != null)
		{
			PriceLabel.alpha = 1f;

            if (!String.IsNullOrEmpty(Item.Price))
            {
                PriceLabel.text = Item.Price.ToUpper();
            }
		}

		this.collider.enabled = true;
	}

	private void DisableButton()
	{
		foreach(UISprite sprite in GetComponentsInChildren<UISprite>())
		{
			// An alpha of 100/255 ≈ 0.39 dims the sprites and the label; EnableButton restores 1.
			sprite.alpha = 100f / 255f;
		}

		if(PriceLabel != null)
		{
			PriceLabel.alpha = 100f / 255f;
			
			if(Item.Type == StoreItemType.Consumable)
			{
				PriceLabel.text = BuyPendingText;
			}
			else
			{
				PriceLabel.text = SoldItemText;
			}
		}
		
		// Disabling the collider blocks further clicks until EnableButton runs.
		this.collider.enabled = false;
	}
}
