/*
 * Opens the store in the constructor and drives it through button clicks and through direct calls
 * to GoogleIABManager that play billing's answers. Confirm reports a purchase and steps one frame.
 * Saves are encrypted on worker threads, so checks of saved state go through SavedShows, which
 * alternates LetSavesFinish with a load from prefs until the condition holds.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// E7: the store with the billing stand-in, which answers unpaid. A confirmed purchase is reported only
/// by the test's own call, as billing's native side would report it.
/// </summary>
public class StoreTests : SceneTest
{
	const string Coins = "thejump.coins_small";

	public StoreTests()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click StoreButton", "wait 1");
	}

	static GameObject Button(string name)
	{
		return Commands.FindActive(name);
	}

	static string Label(string name)
	{
		return Button(name).GetComponentInChildren<UILabel>().text;
	}

	static void Confirm(string id)
	{
		GoogleIABManager.purchaseSucceeded(new GooglePurchase { productId = id });
		EngineHost.Step();
	}

	/// <summary>Runs frames while the worker threads encrypt, so that the queued saves are written.</summary>
	internal static void LetSavesFinish()
	{
		// Gives at least 200 ms of sleep spread over twenty frames.
		for (int i = 0; i < 20; i++)
		{
			Thread.Sleep(10);
			EngineHost.Step();
		}
	}

	/// <summary>
	/// Whether the settings of that type, read back from their encrypted pref as the game reads them,
	/// come to show the condition within a few seconds (the saves are encrypted on worker threads).
	/// </summary>
	internal static bool SavedShows<T>(Func<T, bool> condition) where T : SettingsBase, new()
	{
		// Up to 50 tries, each with at least 200 ms from LetSavesFinish, so a false result comes
		// only after at least 10 s.
		for (int tries = 0; tries < 50; tries++)
		{
			LetSavesFinish();
			SettingsBase loaded = null;
			bool called = false;
			new T().LoadFromPrefs((settings, existed) => { loaded = settings; called = true; });
			StepUntil(() => called);
			// A load reports null while the pref is missing or unreadable; that counts as not yet,
			// and the loop tries again.
			if (loaded != null && condition((T)loaded))
			{
				return true;
			}
		}
		return false;
	}

	static bool SavedItemShows(string id, Func<StoreItem, bool> condition)
	{
		return SavedShows<StoreSettings>(s => condition(s.Items.Find(i => i.ID == id)));
	}

	[Fact]
	public void PurchaseFromStoreButtonIsAnsweredUnpaid()
	{
		Assert.Equal("$0.99", Label("BuyCoins"));
		Assert.True(SavedItemShows(Coins, i => i.Price == "$0.99"));
		LetSavesFinish();
		// The saved store pref is copied once the saves are done, so the failed purchase below can
		// be shown to leave it unchanged.
		string saved = PlayerPrefs.GetString("StoreSettings");

		Play("click BuyCoins", "wait 1");
		Assert.True(Logged("Purchase failed"));
		Assert.Equal("$0.99", Label("BuyCoins"));
		Assert.True(Button("BuyCoins").collider.enabled);
		Assert.Equal("15000", Label("StoreBalance"));
		LetSavesFinish();
		Assert.Equal(saved, PlayerPrefs.GetString("StoreSettings"));

		// The pro pack is answered unpaid as well: ads stay on and the button keeps its GO PRO
		// label.
		Play("click StoreBack", "click GoProButton", "click BuyPro", "wait 1");
		Assert.False(StoreManager.IsProVersion);
		Assert.True(AdsManager.ShouldDisplayAds);
		Play("click GoProBack", "wait 1");
		Assert.Equal("GO PRO", Label("GoProButton"));
	}

	[Fact]
	public void ConfirmedCoinPackIsPaidOnceUntilConsumed()
	{
		// Two confirmations credit the pack once, taking 15000 to 25000 rather than 35000, and the
		// item stays purchased because consuming it failed.
		Confirm(Coins);
		Confirm(Coins);
		Assert.Equal(25000, CurrencyManager.CurrentAmount);
		Assert.True(Logged("Consume purchase failed"));
		Assert.True(SavedItemShows(Coins, i => i.IsPurchased));

		// Once consumed, the item shows its price again, and a third confirmation credits another
		// 10000.
		GoogleIABManager.consumePurchaseSucceeded(new GooglePurchase { productId = Coins });
		Assert.Equal("$0.99", Label("BuyCoins"));
		Assert.True(SavedItemShows(Coins, i => !i.IsPurchased));

		Confirm(Coins);
		Assert.Equal(35000, CurrencyManager.CurrentAmount);
	}

	[Fact]
	public void ConfirmedGoProComesWithItsBundleAndEndsTheAds()
	{
		// The pro pack also marks both doublers sold and turns them on, yet leaves the balance at
		// 15000.
		Confirm(StoreManager.Current.ProPackItemID);
		Assert.True(StoreManager.IsProVersion);
		Assert.False(AdsManager.ShouldDisplayAds);
		Assert.Equal("SOLD", Label("BuyPowerCellDoubler"));
		Assert.Equal("SOLD", Label("BuyNearMissDoubler"));
		Assert.True(ScoreManager.Current.Settings.HasPowerCellDoubler);
		Assert.True(ScoreManager.Current.Settings.HasNearMissDoubler);
		Assert.True(SavedItemShows(StoreManager.Current.ProPackItemID, i => i.IsPurchased));
		Assert.Equal(15000, CurrencyManager.CurrentAmount);

		Play("click StoreBack", "wait 1");
		Assert.Equal("BONUS", Label("GoProButton"));
	}

	[Fact]
	public void RestoredItemsUnlockWithoutCoinsOrMegaPowerupButABoughtMegaPowerupIsPermanent()
	{
		var owned = new List<GooglePurchase>
		{
			new GooglePurchase { productId = StoreManager.Current.ProPackItemID },
			new GooglePurchase { productId = Scenes.MegaMagnetItemID },
			new GooglePurchase { productId = Coins },
		};
		// Restoring owned items unlocks pro but credits no coins, consumes the coin pack and
		// leaves the mega magnet short of permanent; only a confirmed purchase makes the magnet
		// permanent.
		GoogleIABManager.queryInventorySucceeded(owned, new List<GoogleSkuInfo>());
		MagnetPowerup magnet = PowerupManager.GetPowerupByType<MagnetPowerup>(PowerupType.Magnet);
		Assert.True(StoreManager.IsProVersion);
		Assert.Equal(15000, CurrencyManager.CurrentAmount);
		Assert.NotEqual(PowerupBase.PowerupAvailability.Permanent, magnet.Availability);
		Assert.True(Logged("consume " + Coins));

		Confirm(Scenes.MegaMagnetItemID);
		Assert.Equal(PowerupBase.PowerupAvailability.Permanent, magnet.Availability);
	}

	[Fact]
	public void FreeItemIsGivenWithoutBillingAfterItsDelay()
	{
		Assert.Equal("FREE", Label("GetWelcomeGift"));
		Play("click GetWelcomeGift", "wait 1");
		// One wait after the click the gift has not been given, but by the next wait 15000 has
		// become 16000, with no billing purchase logged.
		Assert.Equal(15000, CurrencyManager.CurrentAmount);
		Play("wait 1");
		Assert.Equal(16000, CurrencyManager.CurrentAmount);
		Assert.Equal("SOLD", Label("GetWelcomeGift"));
		Assert.False(Logged("purchase thejump.welcome_gift"));
		Assert.True(SavedItemShows("thejump.welcome_gift", i => i.IsPurchased));
	}
}
