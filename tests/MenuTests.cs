/*
 * Plays the host's scene as a player would, with command strings, then checks the current menu and
 * pop-up, the Screen text, and state held by GameManager, CurrencyManager, PlayerPrefs and other
 * managers. ToPowerups and Run chain the common routes: the consent pop-up is dismissed, help and
 * character choice lead to the power-up shop, and a run ends after 35 s. Each click acts on
 * whatever menu is current at that moment, so the order of commands matters. Reloaded reads the
 * options back through LoadFromPrefs' callback, stepping the engine until it has fired.
 */
using UnityEngine;
using Xunit;

/// <summary>M1-M18: the menus, pop-ups and UI parts of the host's scene, played as a player would.</summary>
public class MenuTests : SceneTest
{
	static MenuType Current
	{
		// CurrentMenu is read with no null check, unlike Popup below.
		get { return MenuManager.CurrentMenu.Type; }
	}

	static MenuType Popup
	{
		get { return MenuManager.CurrentPopup ? MenuManager.CurrentPopup.Type : MenuType.None; }
	}

	[Fact]
	public void StartMenuIsFollowedByTheConsentPopupOnlyWhenNeverAsked()
	{
		Play("wait 7");
		Assert.Equal(MenuType.PopupApproveConditions, Popup);
		Assert.Contains("SHOW YOUR SCORES ON THE ONLINE LEADERBOARDS?", Screen);
		// While the consent question is open, the options' back button is not on screen.
		Assert.DoesNotContain("OptionsBack", Screen);
		Play("click ApproveConditionsCancel");
		Assert.Equal(MenuType.None, Popup);

		// Restarting the host after Cancel has stored an answer: the pop-up does not come back and
		// Main is current.
		Program.Start();
		Play("wait 7");
		Assert.Equal(MenuType.Main, Current);
		Assert.Equal(MenuType.None, Popup);
	}

	[Fact]
	public void BackUnwindsTheMenuStackThenAsksToQuit()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click OptionsButton", "key Escape");
		Assert.Equal(MenuType.Main, Current);
		// While the tutorial is on, PLAY first points to it.
		Play("click PlayButton");
		Assert.Equal(MenuType.PopupHelp, Popup);
		Assert.Equal(MenuType.Main, Current);
		Play("click HelpProceed", "click CharacterNext");
		Assert.Equal(MenuType.Powerups, Current);
		// Each Escape pops one menu: Powerups, then CharacterMusicChoice, then Main.
		Play("key Escape");
		Assert.Equal(MenuType.CharacterMusicChoice, Current);
		Play("key Escape");
		Assert.Equal(MenuType.Main, Current);
		// The intro camera goes from the garage back to the main menu's loop.
		Assert.True(GameObject.FindWithTag("IntroCam").animation["MenuCameraLoop"].enabled);
		// With nothing left to unwind, Escape opens the quit pop-up. A second Escape closes it
		// without quitting.
		Play("key Escape");
		Assert.Equal(MenuType.PopupQuitGame, Popup);
		Play("key Escape");
		Assert.Equal(MenuType.None, Popup);
		Assert.Equal(MenuType.Main, Current);
	}

	[Fact]
	public void QuitPopupQuitsOnYesOnly()
	{
		Play("wait 7", "click ApproveConditionsCancel", "key Escape", "click QuitGameCancel");
		// Cancel leaves QuitRequested unset; only QuitGameProceed sets it.
		Assert.False(EngineHost.QuitRequested);
		Assert.Equal(MenuType.None, Popup);
		Play("key Escape", "click QuitGameProceed");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void MainMenuShowsBonusOnceProAndGoProShowsProPanels()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click GoProButton");
		Assert.Contains("NonProPanelLabel", Screen);
		Assert.True(Commands.FindActive("BuyPro").collider.enabled);
		Play("key Escape");
		Assert.Contains("GoProButton: GO PRO", Screen);
		// A succeeded purchase of the pro product is fed straight into the billing manager's
		// handler. After it, the pro panel shows and the main button reads BONUS.
		GoogleIABManager.purchaseSucceeded(new GooglePurchase { productId = "thejump.gopro" });
		Play("click GoProButton");
		Assert.Contains("ProPanelLabel: YOU ARE A PRO!", Screen);
		Assert.DoesNotContain("NonProPanelLabel", Screen);
		Play("key Escape");
		Assert.Contains("GoProButton: BONUS", Screen);
	}

	[Fact]
	public void MenuButtonsGateOnInternetAndStartTheTutorialWhenEnabled()
	{
		Play("wait 7", "click ApproveConditionsCancel", "offline", "click LeaderboardsButton");
		// Offline, the leaderboards button opens only the no-internet pop-up, and Main stays
		// current. Once back online, the same button opens Stats.
		Assert.Equal(MenuType.PopupNoInternet, Popup);
		Assert.Equal(MenuType.Main, Current);
		Play("click NoInternetProceed", "online", "click LeaderboardsButton");
		Assert.Equal(MenuType.Stats, Current);
		Play("key Escape", "click TutorialButton");
		Assert.True(TutorialManager.IsActive);
		// Paused, the tutorial run offers to restart: it starts again from the beginning.
		Play("wait 6.2", "click FirstRunProceed", "wait 8", "click PauseButton", "click ExitTutorialRestart", "wait 2");
		Assert.Equal(MenuType.None, Popup);
		Assert.True(TutorialManager.IsActive);
		Assert.Equal(GameState.Running, GameManager.State);
		// A z between 1 and 30 after 2 s shows the run started again near the track's beginning,
		// not where it was paused.
		Assert.InRange(PathFinder.Current.transform.position.z, 1, 30);
	}

	[Fact]
	public void OptionsChangeTheMixerLiveAndSaveOnHide()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click OptionsButton", "slide MusicVolume 0.3", "slide EffectsVolume 0.5");
		// Both sliders take effect at once: the music source's volume and the effects multiplier
		// change while the options are still open.
		Assert.Equal(0.3f, GameObject.Find("Music").audio.volume, 3);
		Assert.Equal(0.5f, SoundMixer.SoundFXMultiplier, 3);
		IntroEnabledState intro = GameManager.Settings.IntroState;
		Play("click IntroToggle", "wait 1", "click QualityToggle", "wait 1");
		Assert.NotEqual(intro, GameManager.Settings.IntroState);
		Assert.Equal(DevicePerformance.Low, GameManager.Settings.Performance);
		// Leaving the options with Escape and waiting 1 s saves them, and Reloaded reads back
		// exactly the slider and quality values.
		Play("key Escape", "wait 1");
		GameOptions saved = Reloaded();
		Assert.Equal(0.3f, saved.MusicVolume);
		Assert.Equal(0.5f, saved.SoundFXVolume);
		Assert.Equal(DevicePerformance.Low, saved.Performance);
	}

	/// <summary>The options as a new session would load them from the encrypted pref.</summary>
	static GameOptions Reloaded()
	{
		GameOptions loaded = null;
		// LoadFromPrefs reports through a callback that receives the settings and whether they
		// existed. StepUntil advances the engine until the callback has filled loaded, since the
		// load may finish on a later frame.
		new GameOptions().LoadFromPrefs((settings, existed) => loaded = (GameOptions)settings);
		StepUntil(() => loaded != null);
		return loaded;
	}

	static void ToPowerups()
	{
		// This shared route ends on the power-up shop, with the tutorial's help pop-up dismissed.
		Play("wait 7", "click ApproveConditionsCancel", "click PlayButton", "click HelpProceed", "click CharacterNext");
	}

	[Fact]
	public void AutomaticIntroPlaysOnceThenSkipStartsTheRunThroughTheLoadingMenu()
	{
		ToPowerups();
		Play("click StartButton");
		Assert.Equal(MenuType.Comics, Current);
		Assert.True(GameObject.Find("IntroClip").audio.isPlaying);
		// The automatic intro plays the comic with its audio, then switches itself to Disabled so
		// later starts skip it.
		Assert.Equal(IntroEnabledState.Disabled, GameManager.Settings.IntroState);
		// Back asks to quit; staying goes on with the comic.
		Play("key Escape", "click QuitGameCancel");
		Assert.Equal(MenuType.Comics, Current);
		Play("click SkipIntro");
		// The first start loads the sections: tips show until they are in.
		Assert.Equal(MenuType.MenuLoader, Current);
		Assert.False(GameManager.IsFullyLoaded);
		Assert.Contains("NotFullyLoadedPanelLabel: LOADING", Screen);
		LoadingMenu loading = MenuManager.GetMenuByType<LoadingMenu>(MenuType.MenuLoader);
		Assert.Contains(loading.Messages, m => loading.MessageLabel.text == m.ToUpper() + "...");
		Assert.False(GameObject.Find("IntroClip").audio.isPlaying);
		Play("wait 1");
		// After 1 s the sections are in and the loader reads GO!. The HUD takes over after 3 s
		// more.
		Assert.Equal("GO!", loading.MessageLabel.text);
		Play("wait 3");
		Assert.Equal(MenuType.HUD, Current);
		Assert.Equal(GameState.Running, GameManager.State);
		// A second start has no intro and finds the sections loaded: the run starts within a second.
		Play("key Escape", "click LeaveButton", "click LeaveGameProceed", "wait 2", "click PlayButton", "click HelpProceed", "click CharacterNext", "click StartButton");
		Assert.Equal(MenuType.MenuLoader, Current);
		Assert.Contains("FullyLoadedPanelLabel: READY", Screen);
		Assert.DoesNotContain("LOADING", Screen);
		Play("wait 1");
		Assert.Equal(GameState.Running, GameManager.State);
		// After the second start there is still exactly one TrackBuilder, so the sections were not
		// built again.
		Assert.Single(Object.FindObjectsOfType(typeof(TrackBuilder)));
	}

	[Fact]
	public void ManualIntroPlaysOnEveryStartAndStaysOn()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click OptionsButton", "click IntroToggle", "wait 1", "click IntroToggle", "wait 1");
		// Two toggle clicks, 1 s apart, take the state to ManualOn. Unlike the automatic state,
		// starting a game does not reset it.
		Assert.Equal(IntroEnabledState.ManualOn, GameManager.Settings.IntroState);
		Play("key Escape", "wait 1", "click PlayButton", "click HelpProceed", "click CharacterNext", "click StartButton");
		Assert.Equal(MenuType.Comics, Current);
		Assert.True(GameObject.Find("IntroClip").audio.isPlaying);
		Assert.Equal(IntroEnabledState.ManualOn, GameManager.Settings.IntroState);
	}

	[Fact]
	public void PauseSavesSlidersAtOnceAndResumeCountsDownInSlowMotion()
	{
		ToPowerups();
		Play("click StartButton", "click SkipIntro", "wait 4", "key Escape");
		Assert.Equal(MenuType.Pause, Current);
		Assert.Equal(GameState.Paused, GameManager.State);
		Assert.Contains("RestartButton: NEW GAME", Screen);
		Play("key Escape");
		Assert.Equal(MenuType.PopupQuitGame, Popup);
		Play("click QuitGameCancel", "slide PauseMusicVolume 0.2", "wait 0.5");
		Assert.Equal(MenuType.Pause, Current);
		// The pause menu's slider is saved at once: Reloaded sees 0.2 while the game is still
		// paused.
		Assert.Equal(0.2f, Reloaded().MusicVolume);
		Play("click ResumeButton");
		Assert.Equal(MenuType.HUD, Current);
		// During the resume countdown the HUD is back, but the game stays Paused at a time scale
		// of 0.05. Running and a time scale of 1 return after 3 s.
		Assert.Equal(0.05f, Time.timeScale);
		Assert.Equal(GameState.Paused, GameManager.State);
		Play("wait 3");
		Assert.Equal(GameState.Running, GameManager.State);
		Assert.Equal(1f, Time.timeScale);
		// Leaving asks first: NO stays paused.
		Play("key Escape", "click LeaveButton", "click LeaveGameCancel");
		Assert.Equal(MenuType.Pause, Current);
		Assert.Equal(GameState.Paused, GameManager.State);
		Play("click LeaveButton", "click LeaveGameProceed", "wait 2");
		Assert.Equal(MenuType.Main, Current);
		// Leaving through the confirm pop-up records the game's end status as Quit.
		Assert.Equal(GameEndStatus.Quit, GameManager.LastGameStatus);
	}

	[Fact]
	public void CharacterAndMusicChoiceSetTheDriverAndTrack()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click PlayButton", "click HelpProceed", "click FemaleCheckbox", "click Track2Checkbox", "click CharacterNext");
		Assert.Equal(PlayerSex.Female, GameManager.CurrentSex);
		// The choices ticked before CharacterNext become the current sex and the last music track.
		Assert.Equal("Track2", MusicManager.LastMusicTrack.name);
	}

	[Fact]
	public void PowerupShopReservesCostsRefusesOverspendingAndChargesAtRunStart()
	{
		ToPowerups();
		Play("wait 2.5");
		Assert.Equal(MenuType.PopupPowerupInfo, Popup);
		// The shown flag is set once the pop-up appears.
		Assert.True(GameManager.Settings.PowerupsPopupShown);
		Play("click PowerupInfoProceed", "click ResurrectionCheckbox", "click InvincibleCheckbox", "click ShieldCheckbox", "wait 1");
		// Three power-ups total 15 500 against the 15 000 coins checked below, so Start is refused
		// with NotEnoughCoins and the shop stays current.
		Assert.Contains("TotalCost: 15 500", Screen);
		Assert.Contains("ShieldLarge: SHIELD", Screen);
		Assert.DoesNotContain("<empty>", Screen);
		Play("click StartButton");
		Assert.Equal(MenuType.PopupNotEnoughCoins, Popup);
		Assert.Equal(MenuType.Powerups, Current);
		Play("click NotEnoughCoinsCancel", "click ShieldCheckbox", "wait 1");
		// Only Shield's slot is emptied; the others keep their power-ups.
		Assert.Contains("TotalCost: 12 500", Screen);
		Assert.DoesNotContain("ShieldLarge", Screen);
		Assert.Contains("InvincibleLarge: INVINCIBLE", Screen);
		Assert.Contains("<empty>: EMPTY", Screen);
		Assert.Equal(15000, CurrencyManager.CurrentAmount);
		Play("click StartButton", "click SkipIntro", "wait 2");
		Assert.Equal(2500, CurrencyManager.CurrentAmount);
	}

	/// <summary>A run from the main menu that ends on the obstacle of the placeholder track.</summary>
	static void Run()
	{
		// With the intro Disabled no comic appears, so "wait 0" takes SkipIntro's place. 35 s then
		// lets the run end on the obstacle.
		Play("click StartButton", GameManager.Settings.IntroState == IntroEnabledState.Disabled ? "wait 0" : "click SkipIntro", "wait 35");
	}

	[Fact]
	public void HudShowsScoreDistanceAndMilestoneMessages()
	{
		ToPowerups();
		Play("click StartButton", "click SkipIntro", "wait 4");
		Assert.Contains("MessageLabel: ESCAPE THE CITY!", Screen);
		Assert.Contains("ScoreLabel: " + ScoreManager.Current.DisplayedTotalScore, Screen);
		GameHUD hud = MenuManager.GetMenuByType<GameHUD>(MenuType.HUD);
		// The score label shows DisplayedTotalScore, and the distance label matches
		// DisplayedRemaingDistance. After RightArrow and 10 s, the milestone message appears.
		Assert.Equal(hud.DisplayedRemaingDistance, hud.RemainingDistanceLabel.text);
		Play("key RightArrow", "wait 10");
		Assert.Contains("MessageLabel: 1000m TO GO!", Screen);
	}

	[Fact]
	public void FinalScreenFillsTheBreakdownCoinsAndDeathIcon()
	{
		ToPowerups();
		Run();
		Assert.Equal(MenuType.Final, Current);
		Assert.Contains("FinalScore: " + ScoreManager.Current.TotalScore, Screen);
		Assert.Contains("FinalEarned: " + CurrencyManager.LastEarnings, Screen);
		Assert.Contains("IconObstacleHitLabel", Screen);
		Assert.DoesNotContain("IconGotCaughtLabel", Screen);
		// No "{" on screen means no unfilled format placeholder is left in the breakdown. The
		// obstacle icon, not the caught icon, matches the way the run ended.
		Assert.DoesNotContain("{", Screen);
		Assert.Contains("FinalHeadings: ACHIEVEMENTS UNLOCKED: | + FIRST STEPS", Screen);
		Play("key Escape");
		Assert.Equal(MenuType.Main, Current);
		// Going back from the final screen writes the interstitial line to the log.
		Assert.True(Logged("ChartBoost: showing interstitial"));
	}

	[Fact]
	public void DeathUpsellShowsAfterTheFirstCrashAndNotAfterTheNext()
	{
		ToPowerups();
		Run();
		Play("click PlayAgainButton");
		// After the first crash, PlayAgain shows the shield offer over the still-current final
		// screen. After the second crash, it goes straight to the shop.
		Assert.Contains("PopupShieldOfferText", Screen);
		Assert.Equal(MenuType.Final, Current);
		Play("click ShieldOfferProceed");
		Assert.Equal(MenuType.Powerups, Current);
		Run();
		Assert.Equal(GameEndStatus.ObstacleHit, GameManager.LastGameStatus);
		Play("click PlayAgainButton");
		Assert.Equal(MenuType.Powerups, Current);
		Assert.DoesNotContain("PopupShieldOfferText", Screen);
	}

	[Fact]
	public void AnAdAfterTheFifthGameClosesWhenTheMenuSwitches()
	{
		// Five finished runs: the first earns the first-jump pop-up, the fifth the first ad.
		ToPowerups();
		// Only the first game shows the comic and the first-jump pop-up, so the later games skip
		// SkipIntro and FirstJumpProceed. Each run is 8 s, RightArrow, then 48 s to its end.
		Play("click StartButton", "click SkipIntro", "wait 8", "key RightArrow", "wait 48", "click PlayAgainButton", "click FirstJumpProceed");
		for (int game = 2; game <= 5; game++)
		{
			Play("click StartButton", "wait 8", "key RightArrow", "wait 48", "click PlayAgainButton");
		}
		Assert.Contains("AdProceed: SHOW ME", Screen);
		// Switching to Main through FinalMenuButton closes the ad pop-up.
		Play("click FinalMenuButton");
		Assert.Equal(MenuType.Main, Current);
		Assert.DoesNotContain("AdProceed", Screen);
	}

	[Fact]
	public void AboutTabsFadeTheirPagesAndRememberTheMusicPage()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click AboutButton", "wait 1");
		Assert.Contains("CreditsText: CREDITS", Screen);
		// The flag stays false until the Music tab has been opened. The tab switch also replaces
		// the credits page.
		Assert.False(About.MusicPageVisited);
		Play("click MusicTab", "wait 1");
		Assert.Contains("MusicText: MUSIC", Screen);
		Assert.DoesNotContain("CreditsText", Screen);
		Assert.True(About.MusicPageVisited);
	}
}
