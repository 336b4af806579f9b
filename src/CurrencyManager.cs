/*
 * Keeps the coin balance in CurrencySettings, which are loaded from and saved to prefs, and moves
 * a legacy PlayerPrefs "TotalCoins" value into that storage. Coins are awarded from scores and
 * purchases and charged for powerups. After short runs, the cost of unused powerups is refunded
 * through a delayed popup. Every balance change passes through UpdateCurrentAmount, which raises
 * CoinBalanceChanged, syncs the Scoreoid player and saves the settings.
 */
using UnityEngine;
using System.Collections.Generic;

public class CurrencyManager : FoxBase {

	private static CurrencyManager _Current;

	private static string Key = "TotalCoins";

	public CurrencySettings Settings;

	public AudioClip CoinRefundClip;

	public static int CurrentAmount {
		get { return Current.Settings.CurrentAmount; }
		set {
			Current.Settings.CurrentAmount = value;
		}
	}

	public static List<PowerupPurchaseItem> LastBoughtItems { get; private set; }
	public static int LastEarnings { get; set; }

	public delegate void CoinBalanceChangedHandler(int oldBalance, int newBalance);
	public event CoinBalanceChangedHandler CoinBalanceChanged;

	/// <summary>
	/// The instance is found with GetObject on first access and then reused by all the static
	/// members.
	/// </summary>
	public static CurrencyManager Current {
		get {
			if (_Current == null)
				_Current = GetObject<CurrencyManager>();

			return _Current;
		}
	}

	public static bool HasPendingRefund {
		get {
			return PendingRefunds > 0;
		}
	}

	public static bool DidRefundLastGame { get; private set; }
	public static bool HelpPopupShownLastRun { get; private set; }

	PopupBase OutOfCoinsPopup { get; set; }
	PopupBase CoinRefundPopup { get; set; }
	PopupBase HelpPopup { get; set; }

	static int PendingRefunds { get; set; }

	void Start(){
		Settings = Settings.Load<CurrencySettings>(Settings);
		Settings.LoadFromPrefs(SettingsLoadedAsync);

		OutOfCoinsPopup = MenuManager.GetMenuByType<PopupBase>(MenuType.PopupNotEnoughCoins);
		CoinRefundPopup = MenuManager.GetMenuByType<PopupBase>(MenuType.PopupCoinRefund);
		HelpPopup = MenuManager.GetMenuByType<PopupBase>(MenuType.PopupHelp);
	}

	/// <summary>
	/// Without saved prefs, the legacy key or StartAmount seeds the balance. With saved prefs, the
	/// loaded settings are adopted, and a legacy value still present replaces their balance. Either
	/// way, the zero-change update notifies listeners and saves.
	/// </summary>
	void SettingsLoadedAsync(SettingsBase options, bool prefsExisted){
		if (!prefsExisted){
			if (PlayerPrefs.HasKey(Key))
				ConvertStoredCoins();
			else
				CurrentAmount = Settings.StartAmount;
		}
		else{
			Settings = (CurrencySettings)options;
			ConvertStoredCoins();
		}

		UpdateCurrentAmount();
	}

	void ConvertStoredCoins(){
		if (PlayerPrefs.HasKey(Key)){
			int coins = PlayerPrefs.GetInt(Key);

			GameManager.Log(string.Format("Converting local balance of {0} to new coin storage", coins));

			// A stored balance of 10,000,000 is reset to StartAmount (15000 by default), while
			// 9,400,000 is kept.
			if (coins > 9400000){
				GameManager.Log("Resetting user currency to 15 000 from " + coins.ToString());
				coins = Settings.StartAmount;
			}

			CurrentAmount = coins;
			// Deleting the key means the migration runs only once.
			PlayerPrefs.DeleteKey(Key);
		}
	}

	/// <summary>
	/// The last entry whose MinimumScore the score strictly exceeds wins, in list order. With
	/// entries (100,10) and (500,50), a score of 600 earns 50 and a score of 100 earns 0.
	/// </summary>
	public static void AddEarningsFromScore(int score){
		int bestEarnings = 0;

		foreach (CurrencySettings.ScoreToCoinComponent scoreComp in Current.Settings.ScoreMap){
			if (score > scoreComp.MinimumScore)
				bestEarnings = scoreComp.EarnedCoins;
		}

		LastEarnings = bestEarnings;
		UpdateCurrentAmount(bestEarnings);
	}

	public static void AddCoinsFromPurchase(int coins){
		UpdateCurrentAmount(coins);
	}

	/// <summary>
	/// No refund is given once the run entered more than 2 sections, used a resurrection, or the
	/// player has 10 or more games; those cases only check for help. Tutorial and quit runs get
	/// neither a refund nor help.
	/// </summary>
	public static void RegulateRefunds(){
		if (TrackBuilder.Current.EnteredSections.Count > 2){
			CheckForHelpDialog();
			return;
		}

		if (PowerupManager.UsedResurrectionLastRun){
			CheckForHelpDialog();
			return;
		}

		if (ScoreoidManager.HasPlayer && ScoreoidManager.Player.TotalGames >= 10){
			CheckForHelpDialog();
			return;
		}

		if (GameManager.LastGameStatus == GameEndStatus.Tutorial
		    || GameManager.LastGameStatus == GameEndStatus.Quit)
			return;

		int refund = 0;

		foreach(PowerupPurchaseItem item in LastBoughtItems){
			PowerupBase pu = PowerupManager.GetPowerupByType<PowerupBase>(item.Type);

			// OnStart powerups are always refunded after a qualifying run, and other powerups only
			// when they went unused.
			if (pu.Activation == PowerupBase.PowerupActivationMode.OnStart)
				refund += item.Cost;
			else{
				// Was this powerup used in the game?
				if (!PowerupManager.GetPowerupUsageState(item.Type))
					refund += item.Cost;
			}
		}

		PendingRefunds = refund;
		DidRefundLastGame = PendingRefunds > 0;
		HelpPopupShownLastRun = false;

		if (refund > 0){
			// Invoke calls the method by name after 0.5 seconds, so renaming ShowRefundDialog
			// would silently stop the popup.
			Current.Invoke("ShowRefundDialog", 0.5f);
		}
		else
			CheckForHelpDialog();
	}

	static void CheckForHelpDialog(){
		if (GameManager.NeedHelpPopup
		    && GameManager.LastGameStatus != GameEndStatus.Quit && !TutorialManager.IsActive)
			Current.Invoke("ShowHelpDialog", 0.5f);
	}

	void ShowRefundDialog(){
		CoinRefundPopup.Show(CoinRefundDialogClosed, null);
	}

	void ShowHelpDialog(){
		HelpPopupShownLastRun = true;
		HelpPopup.Show(HelpDialogClosed, HelpDialogClosed);
	}

	/// <summary>
	/// The refund is credited only here, when the popup closes, and PendingRefunds is then cleared
	/// so it cannot be paid twice.
	/// </summary>
	void CoinRefundDialogClosed(){
		UIAudioSource.PlayClip(CoinRefundClip, GUIAudioSourceType.Other);
		UpdateCurrentAmount(PendingRefunds);
		PendingRefunds = 0;

		if (GameManager.NeedHelpPopup)
			Current.Invoke("ShowHelpDialog", 0.5f);
	}

	void HelpDialogClosed(){
		GameManager.Settings.HelpPopupShown = true;
		GameManager.SaveSettings();
	}

	/// <summary>
	/// Only checks the balance and deducts nothing. With a balance of 100, a cost of 150 fails and
	/// a cost of 100 passes.
	/// </summary>
	public static bool TryReserveCosts(int costs, bool showPopup){
		if (CurrentAmount - costs < 0){

			if (showPopup)
				Current.OutOfCoinsPopup.Show();

			return false;
		}

		return true;
	}

	/// <summary>
	/// Stores the bought items so RegulateRefunds can price refunds for this run, then deducts the
	/// cost as a negative change.
	/// </summary>
	public static void ConfirmPurchase(List<PowerupPurchaseItem> items, int costs){
		LastBoughtItems = items;
		UpdateCurrentAmount(-costs);
	}

	public static void ConfirmPurchase(int costs){
		UpdateCurrentAmount(-costs);
	}

	/// <summary>
	/// Listeners receive the old balance and the new one before it is applied. A change of 0 still
	/// notifies, syncs and saves.
	/// </summary>
	public static void UpdateCurrentAmount(int change = 0){
		if (Current.CoinBalanceChanged != null)
			Current.CoinBalanceChanged(CurrentAmount, CurrentAmount + change);

		CurrentAmount += change;

		if (ScoreoidManager.HasPlayer)
			ScoreoidManager.Player.RefreshCoins(CurrentAmount);

		Current.Settings.SaveToPrefs();
	}
}


public class PowerupPurchaseItem {
	public PowerupType Type;
	public int Cost;
}

[System.Serializable]
public class CurrencySettings : SettingsBase {
	public List<ScoreToCoinComponent> ScoreMap;
	public int StartAmount = 15000;

	/// <summary>
	/// Field initializers run before this body, so the balance starts at 15000 unless StartAmount
	/// is changed afterward.
	/// </summary>
	public CurrencySettings(){
		CurrentAmount = StartAmount;
	}

	public int CurrentAmount { get; set; }
	
	[System.Serializable]
	public class ScoreToCoinComponent {
		public int MinimumScore;
		public int EarnedCoins;
	}
}
