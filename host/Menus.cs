// The host's scene builders, part two: the menu system of the game scene (menus, pop-ups, HUD).
using System.Collections.Generic;
using Scoreoid.Kit;
using UnityEngine;
using static Wiring;

public static partial class Scenes
{
	/// <summary>The UI root: GUI camera, input blocker, MenuManager with every menu and pop-up under it.</summary>
	static void BuildMenus()
	{
		// Everything is built under this root. Layout, called last, finds children by path
		// ("GUICamera", "MenuManager/HUD/PauseButton", "MenuManager/Comics/ComicPages",
		// "MenuManager/Badges/BadgesTarget"), so renaming any object built here also means
		// changing those lookups.
		GameObject root = Obj("UIRoot", null);
		root.AddComponent<UIRoot>();
		// Layout finds this object by the name "GUICamera" and sets its camera's far clip plane to
		// 2.
		GameObject guiCamera = Obj("GUICamera", root);
		Camera camera = guiCamera.AddComponent<Camera>();
		guiCamera.AddComponent<UICamera>();
		// Sets NGUI's static current camera to this camera while the scene is still being built.
		UICamera.currentCamera = camera;

		GameObject mm = Obj("MenuManager", root);
		MenuManager manager = mm.AddComponent<MenuManager>();
		manager.GUICamera = camera;
		// A box collider of 2000 by 2000 centred on the root, handed to the manager as its
		// blocker.
		manager.BlockerCollider = Box(Obj("InputBlocker", root), Vector3.zero, new Vector3(2000, 2000, 1), false);
		manager.SwitchMenuSound = Sound("MenuSwitch", 0.3f);

		// The build order matters. BuildPopups looks up "MainMenu/PlayButton", the "Powerups" menu
		// and the FinalScreen by name or type, so the main menu, power-up screen and run menus
		// must exist first. Inside BuildRunMenus, the HUD is built before the pause screen, which
		// finds "HUD".
		MainMenu main = BuildMainMenu(mm);
		manager.StartMenu = main;
		BuildCharacterChoice(mm);
		BuildPowerupChoice(mm);
		BuildRunMenus(mm);
		BuildInfoMenus(mm);
		BuildPopups(mm);
		// The intro camera's clips behind the menus: the city loop behind the main menu and the menus it opens, the garage behind the run's set-up.
		Animation introCamera = GameObject.FindWithTag("IntroCam").animation;
		MenuType[] city = { MenuType.Main, MenuType.Options, MenuType.Stats, MenuType.Badges, MenuType.Store, MenuType.GoPro, MenuType.About };
		// The true argument includes inactive menus. A menu whose type is in neither list keeps
		// its clip unchanged: the comic, loader, HUD, pause, final and end screens, every pop-up,
		// and the MenuType.None pop-ups.
		foreach (MenuBase menu in mm.GetComponentsInChildren<MenuBase>(true))
		{
			if (menu.Type == MenuType.CharacterMusicChoice || menu.Type == MenuType.Powerups)
			{
				// The intro camera's Animation needs a state named GarageCam. The main menu's PLAY
				// button starts the clip of the same name.
				menu.CameraAnimationClip = introCamera["GarageCam"].clip;
			}
			else if (System.Array.IndexOf(city, menu.Type) >= 0)
			{
				// The city menus use the Animation's default clip.
				menu.CameraAnimationClip = introCamera.clip;
			}
		}
		// Menu buttons click with the button sound.
		foreach (UIMenuMessage button in mm.GetComponentsInChildren<UIMenuMessage>(true))
		{
			// This runs after every menu and pop-up is built, so buttons on inactive objects get
			// the sound too, including the pop-up proceed buttons that carry UIMenuMessage.
			button.gameObject.AddComponent<UISound>();
		}
		// Layout runs last because it finds the objects built above by their paths.
		Layout(root);
	}

	/// <summary>
	/// Creates a menu object with its type, tween and depth. Depths used in this file: 0 for the
	/// main menu, 1 for its sub-menus and end screens, 2 for power-ups, 3 for the comic, loader and
	/// HUD, 4 for pause and 10 for pop-ups. A null title adds no title label.
	/// </summary>
	static T Menu<T>(GameObject parent, string name, MenuType type, int depth, string title) where T : MenuBase
	{
		GameObject go = Obj(name, parent);
		T menu = go.AddComponent<T>();
		menu.Type = type;
		// The show and hide animation: menus and pop-ups act once it has run.
		go.AddComponent<TweenColor>().duration = 0.25f;
		menu.HierarchyDepth = depth;
		if (title != null)
		{
			// The title label is named after the menu, for example "OptionsTitle" for "Options".
			Label(go, name + "Title", title);
		}
		return menu;
	}

	static UIMenuMessage Back(GameObject menu, MenuType target)
	{
		// The button is named after the menu object, so Back on "Store" gives "StoreBack".
		return MenuButton(menu, menu.name + "Back", "BACK", target);
	}

	static MainMenu BuildMainMenu(GameObject mm)
	{
		MainMenu main = Menu<MainMenu>(mm, "MainMenu", MenuType.Main, 0, "MAIN MENU");
		GameObject go = main.gameObject;
		// The main menu is the start menu and takes no back action.
		main.SupportsBack = false;
		// Lists the menus that end a game: the Final screen and the outro EndScreen, both built in
		// BuildRunMenus.
		main.GameEndMenus = new List<MenuType> { MenuType.Final, MenuType.EndScreen };
		// BuildPopups later finds this button by the path "MainMenu/PlayButton" and reads its
		// UIMenuMessage, so the name must stay as it is.
		MenuButton(go, "PlayButton", "PLAY", MenuType.CharacterMusicChoice).gameObject.AddComponent<PlayAnimations>().startClip = "GarageCam";
		UIMenuMessage tutorial = MenuButton(go, "TutorialButton", "TUTORIAL", MenuType.CharacterMusicChoice);
		// TUTORIAL leads to the same driver screen as PLAY; only this flag sets it apart.
		tutorial.StartTutorialIfActive = true;
		MenuButton(go, "OptionsButton", "OPTIONS", MenuType.Options);
		// Leaderboards and store require internet. The PopupNoInternet pop-up is built in
		// BuildPopups.
		MenuButton(go, "LeaderboardsButton", "LEADERBOARDS", MenuType.Stats).MustHaveInternet = true;
		MenuButton(go, "BadgesButton", "BADGES", MenuType.Badges);
		MenuButton(go, "StoreButton", "STORE", MenuType.Store).MustHaveInternet = true;
		UIMenuMessage pro = MenuButton(go, "GoProButton", "GO PRO", MenuType.GoPro);
		// Takes the first UILabel on the GO PRO button or its children as the label MainMenu can
		// rewrite.
		main.ProMenuLabel = pro.GetComponentInChildren<UILabel>();
		MenuButton(go, "AboutButton", "ABOUT", MenuType.About);
		BalanceLabel(go);
		return main;
	}

	static void BalanceLabel(GameObject menu)
	{
		// The label is named after the menu, for example "MainMenuBalance", and starts at "0". The
		// main menu, power-up screen, final screen and store each get one.
		Label(menu, menu.name + "Balance", "0").gameObject.AddComponent<UpdateCurrentBalance>();
	}

	static void BuildCharacterChoice(GameObject mm)
	{
		// Depth 1, one step above the main menu it is reached from.
		SelectGenderScreen screen = Menu<SelectGenderScreen>(mm, "CharacterMusicChoice", MenuType.CharacterMusicChoice, 1, "CHOOSE YOUR DRIVER AND MUSIC");
		GameObject go = screen.gameObject;
		GameObject driver = Obj("DriverChoice", go);
		// Only the HIM checkbox is stored on the screen. HER is the other member of the same radio
		// group, and HIM starts checked.
		screen.MaleCheckbox = Radio(driver, "MaleCheckbox", "HIM", true);
		Radio(driver, "FemaleCheckbox", "HER", false);
		GameObject music = Obj("MusicChoice", go);
		// Each music checkbox is paired with its track. Track 1 starts checked, in its own radio
		// group apart from the driver choice.
		screen.MusicChoices = new[]
		{
			new SelectGenderScreen.MusicChoiceComponent { Checkbox = Radio(music, "Track1Checkbox", "TRACK 1", true), Track = Sound("Track1", 180) },
			new SelectGenderScreen.MusicChoiceComponent { Checkbox = Radio(music, "Track2Checkbox", "TRACK 2", false), Track = Sound("Track2", 200) },
		};
		// NEXT sends Proceed to this screen, and its UIMenuMessage names the power-up screen as
		// its target.
		GameObject next = Button(go, "CharacterNext", "NEXT", go, "Proceed");
		next.AddComponent<UIMenuMessage>().TargetMenu = MenuType.Powerups;
		Back(go, MenuType.Main);
	}

	/// <summary>A checkbox of a radio group: the group is the checkbox's parent.</summary>
	static UICheckbox Radio(GameObject group, string name, string caption, bool isChecked)
	{
		UICheckbox box = Checkbox(group, name, caption, isChecked);
		// Checkboxes that share a parent form one group. Pages relies on this when it puts every
		// tab under a single "Tabs" object.
		box.radioButtonRoot = group.transform;
		box.gameObject.AddComponent<UISoundCheckbox>();
		return box;
	}

	static void BuildPowerupChoice(GameObject mm)
	{
		// Depth 2, above the driver screen at 1.
		SelectPowerupsScreen screen = Menu<SelectPowerupsScreen>(mm, "Powerups", MenuType.Powerups, 2, "SELECT POWERUPS");
		GameObject go = screen.gameObject;
		// These three arrays are read by the same index and must keep one length and one order.
		// For example, index 3 pairs "Resurrection" with PowerupType.Resurrection and a price of
		// 7500.
		string[] names = { "Magnet", "Invincible", "Shield", "Resurrection", "Boost" };
		PowerupType[] types = { PowerupType.Magnet, PowerupType.Invincible, PowerupType.Shield, PowerupType.Resurrection, PowerupType.Boost };
		int[] prices = { 2500, 5000, 3000, 7500, 2000 };

		GameObject slots = Obj("Slots", go);
		screen.Slots = new List<Transform>();
		// Builds three slots, named Slot1 to Slot3. Each holds the visible "<empty>" label and
		// five hidden large labels, one per power-up, such as "MagnetLarge".
		for (int i = 1; i <= 3; i++)
		{
			// A free slot shows its "<empty>" marker.
			GameObject slot = Obj("Slot" + i, slots);
			Label(slot, "<empty>", "EMPTY");
			foreach (string name in names)
			{
				// The large labels start inactive.
				Label(slot, name + "Large", name.ToUpper()).gameObject.active = false;
			}
			screen.Slots.Add(slot.transform);
		}

		screen.Powerups = new SelectPowerupsScreen.PowerupSelectionComponent[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			GameObject small = Obj(names[i] + "Small", go);
			Label(small, names[i] + "Price", prices[i].ToString());
			// Each power-up checkbox starts checked and is named after the power-up, for example
			// "ShieldCheckbox".
			UICheckbox box = Checkbox(small, names[i] + "Checkbox", names[i].ToUpper(), true);
			// A click sends PowerupSelected to this screen, with the clicked checkbox's object as
			// the parameter.
			UIButtonMessageWithParam message = box.gameObject.AddComponent<UIButtonMessageWithParam>();
			message.Target = go;
			message.MethodName = "PowerupSelected";
			message.Parameter = box.gameObject;
			// The description is built from the name, so Boost reads "USE BOOST IN YOUR NEXT RUN".
			screen.Powerups[i] = new SelectPowerupsScreen.PowerupSelectionComponent
			{
				Checkbox = box,
				Type = types[i],
				BackgroundSprite = Obj(names[i] + "Background", small).AddComponent<UISprite>(),
				DisplayName = names[i].ToUpper(),
				Description = "USE " + names[i].ToUpper() + " IN YOUR NEXT RUN",
				Price = prices[i],
			};
		}

		screen.TotalCostLabel = Label(go, "TotalCost", "0");
		screen.NameLabel = Label(go, "PowerupName", "");
		screen.DescriptionLabel = Label(go, "PowerupDescription", "");
		screen.DefaultLabel = Label(go, "PowerupHint", "SELECT UP TO 3 POWERUPS");
		// START sends Proceed to the screen. Its tween uses the same group 1 and 0.3 seconds that
		// Tween gives the final screen's buttons.
		GameObject start = Button(go, "StartButton", "START", go, "Proceed");
		TweenColor startTween = start.AddComponent<TweenColor>();
		startTween.tweenGroup = 1;
		startTween.duration = 0.3f;
		screen.StartButton = startTween;
		BalanceLabel(go);
		Back(go, MenuType.CharacterMusicChoice);
	}

	/// <summary>The menus of a run: intro comic, loading, HUD, pause, end-of-run screens.</summary>
	static void BuildRunMenus(GameObject mm)
	{
		// The comic has no title. Layout finds "MenuManager/Comics" and its "ComicPages" child,
		// and puts a DynamicLineWidth on "ComicPage1", reading that label's UILabel.
		IntroGUIFlow comics = Menu<IntroGUIFlow>(mm, "Comics", MenuType.Comics, 3, null);
		comics.TweensRoot = Obj("ComicPages", comics.gameObject);
		Label(comics.TweensRoot, "ComicPage1", "THE CITY IS CLOSING IN...");
		// SKIP sends StartGame to the comic menu itself.
		Button(comics.gameObject, "SkipIntro", "SKIP", comics.gameObject, "StartGame");
		// Only SKIP leaves the comic (it stops the intro clip and starts the run): back asks to quit.
		comics.SupportsBack = false;

		LoadingMenu loading = Menu<LoadingMenu>(mm, "MenuLoader", MenuType.MenuLoader, 3, null);
		loading.FullyLoadedPanel = Panel(loading.gameObject, "FullyLoadedPanel", "READY");
		loading.NotFullyLoadedPanel = Panel(loading.gameObject, "NotFullyLoadedPanel", "LOADING");
		loading.MessageLabel = Label(loading.gameObject, "LoadingMessage", "");
		// Sets the loading message duration to a MinMaxValue of 1 to 2.
		loading.MessageDuration = new MinMaxValue(1, 2);

		// The HUD must exist before the pause screen, because RESUME finds "HUD" under the
		// manager.
		BuildHUD(mm);

		PauseScreen pause = Menu<PauseScreen>(mm, "Pause", MenuType.Pause, 4, "PAUSED");
		GameObject p = pause.gameObject;
		// Only RESUME goes back to the run (the HUD shows itself only on resume): back asks to quit.
		pause.SupportsBack = false;
		pause.DistancePassedLabel = Label(p, "PauseDistance", "");
		pause.CurrentScoreLabel = Label(p, "PauseScore", "");
		pause.PowerCellsToCollectLabel = Label(p, "PausePowerCells", "");
		// The pause sliders start at the same values as the options sliders: full music, full
		// effects and 0.5 swipe sensitivity.
		pause.MusicVolumeSlider = Slider(p, "PauseMusicVolume", 1);
		pause.SFXVolumeSlider = Slider(p, "PauseEffectsVolume", 1);
		pause.SwipeSensitivitySlider = Slider(p, "PauseSwipeSensitivity", 0.5f);
		// RESUME sends Resume to the HUD object, and its UIMenuMessage targets the HUD menu.
		Button(p, "ResumeButton", "RESUME", mm.transform.Find("HUD").gameObject, "Resume").AddComponent<UIMenuMessage>().TargetMenu = MenuType.HUD;
		// NEW GAME and MAIN MENU ask first; on YES the pause screen ends the run.
		PopupBase leave = Popup<PopupBase>(mm, MenuType.None, "PopupLeaveGame", "LEAVE THIS RUN?", "YES", "NO");
		// On proceed, the pop-up calls LeaveGame on the pause screen's object.
		leave.CallsOnProceed = new[] { new ScriptCallComponent { Target = p, Method = "LeaveGame" } };
		UIMenuMessage restart = MenuButton(p, "RestartButton", "NEW GAME", MenuType.Powerups);
		pause.RestartLabel = restart.GetComponentInChildren<UILabel>();
		// NEW GAME and MAIN MENU share this one pop-up but lead to different menus: power-ups and
		// main.
		restart.Popup = leave;
		MenuButton(p, "LeaveButton", "MAIN MENU", MenuType.Main).Popup = leave;

		FinalScreen final = Menu<FinalScreen>(mm, "Final", MenuType.Final, 1, "GAME OVER");
		GameObject f = final.gameObject;
		final.TargetMenuOnBack = MenuType.Main;
		final.Score = Label(f, "FinalScore", "0");
		final.Distance = Label(f, "FinalDistance", "0m");
		final.ScoreBreakdownHeadings = TokenLabel(f, "FinalHeadings",
			"DISTANCE\nPOWER CELLS\nBEST POWER CELL COMBO\nBEST SPEED PAD COMBO\nNEAR MISSES\nSPEED 1 ({GetTimeStampForSpeedLevel(1)})\nSPEED 2 ({GetTimeStampForSpeedLevel(2)})\nSPEED 3 ({GetTimeStampForSpeedLevel(3)})\nSPEED 4 ({GetTimeStampForSpeedLevel(4)})\nBARRIER DESTRUCTION\nJUMP BONUS");
		final.ScoreBreakdown = TokenLabel(f, "FinalBreakdown",
			"{TotalDistanceTravelled} M ({DistancePercentage}%)\n{PowerCellsCollected} ({TotalPowerCellScore})\n{MaxPowerCellComboCount}\n{MaxSpeedPadsComboCount} ({TotalSpeedPadComboScore})\n{NearMissCount} ({TotalNearMissScore})\n{GetScoreForSpeedLevel(1)}\n{GetScoreForSpeedLevel(2)}\n{GetScoreForSpeedLevel(3)}\n{GetScoreForSpeedLevel(4)}\n{BarrierDestructionScore}\n{JumpMegaBonus}");
		final.Earned = Label(f, "FinalEarned", "0");
		final.ScorePanelObj = Obj("ScorePanel", f);
		// PLAY AGAIN calls CheckForPopup on the final screen rather than switching menus directly.
		GameObject again = Button(f, "PlayAgainButton", "PLAY AGAIN", f, "CheckForPopup");
		GameObject menu = MenuButton(f, "FinalMenuButton", "MAIN MENU", MenuType.Main).gameObject;
		// Both proceed buttons get the group-1, 0.3-second colour tween from Tween.
		final.ProceedButtons = new UITweener[] { Tween(again), Tween(menu) };
		Button(f, "FacebookButton", "SHARE ON FACEBOOK", f, "PostToFacebook");
		Button(f, "TwitterButton", "SHARE ON TWITTER", f, "PrepareTwitterDialog").GetComponent<UIButtonMessageWithParam>().Parameter = f;
		GameEndStatus[] statuses = { GameEndStatus.Gold, GameEndStatus.Silver, GameEndStatus.BarrierFail, GameEndStatus.ObstacleHit, GameEndStatus.Gap, GameEndStatus.GotCaught };
		final.DeathScreens = new FinalScreen.DeathScreenComponent[statuses.Length];
		// Builds one icon panel per end status, named from the enum value. For example, Gold gives
		// a panel "IconGold" with the text "GOLD".
		for (int i = 0; i < statuses.Length; i++)
		{
			final.DeathScreens[i] = new FinalScreen.DeathScreenComponent { Type = statuses[i], IconPanel = Panel(f, "Icon" + statuses[i], statuses[i].ToString().ToUpper()) };
		}
		BalanceLabel(f);

		// The outro moves on from the end screen to Final by itself, with the run's result: back asks to quit.
		Menu<MenuBase>(mm, "EndScreen", MenuType.EndScreen, 1, "YOU ESCAPED THE CITY!").SupportsBack = false;
	}

	/// <summary>A label of {member} tokens of the score manager, which its screen fills in: the game's label extension, which keeps its text unprocessed.</summary>
	static UILabel TokenLabel(GameObject parent, string name, string text)
	{
		// The score manager is looked up once, here. It has to be in the scene before BuildMenus
		// runs for the label to receive it.
		UILabelExtension label = Obj(name, parent).AddComponent<UILabelExtension>();
		label.text = text;
		label.Object = (ScoreManager) Object.FindObjectOfType(typeof(ScoreManager));
		return label;
	}

	static UITweener Tween(GameObject go)
	{
		// This is the shared button tween, used by the final screen's proceed buttons and the
		// HUD's boost button.
		TweenColor tween = go.AddComponent<TweenColor>();
		tween.tweenGroup = 1;
		tween.duration = 0.3f;
		return tween;
	}

	/// <summary>The in-run HUD with its power-up buttons, tutorial UI, driver portrait and countdown.</summary>
	static void BuildHUD(GameObject mm)
	{
		// Depth 3. Unlike the comic, pause and end screens, the HUD explicitly allows back.
		GameHUD hud = Menu<GameHUD>(mm, "HUD", MenuType.HUD, 3, null);
		GameObject h = hud.gameObject;
		hud.SupportsBack = true;
		hud.TotalScoreLabel = Label(h, "ScoreLabel", "0");
		hud.RemainingDistanceLabel = Label(h, "DistanceLabel", "");
		hud.MessageLabel = Label(h, "MessageLabel", "");
		hud.MessageLabel.gameObject.AddComponent<ResizeLabel>();
		hud.PowerCellsCollectedLabel = Label(h, "PowerCellsLabel", "0");
		// Layout finds this button by the path "MenuManager/HUD/PauseButton" to anchor it.
		Button(h, "PauseButton", "PAUSE", h, "Pause");
		GameObject boost = Button(h, "BoostButton", "BOOST!", h, "BoostActivated");
		hud.Boost = Tween(boost);
		// The boost button starts inactive; its tween is kept on the HUD as Boost.
		boost.active = false;
		// The danger sign is lit only at the danger speed level.
		GameObject sign = Obj("SpeedWarningSign", h);
		sign.AddComponent<UIPanel>();
		hud.SpeedWarningSign = sign.AddComponent<UIPanelAlpha>();
		hud.SpeedWarningSign.alpha = 0;
		Label(sign, "SpeedWarningSignLabel", "DANGER!");

		// Only Magnet and Invincible get HUD buttons. Both arrays are sized from this list and
		// filled at the same index.
		PowerupType[] types = { PowerupType.Magnet, PowerupType.Invincible };
		hud.PowerupButtons = new GameHUD.PowerupButtonComponent[types.Length];
		hud.Powerups = new HUDPowerupComponent[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			GameObject panel = Obj(types[i] + "ButtonPanel", h);
			panel.AddComponent<UIPanel>();
			UIPanelAlpha alpha = panel.AddComponent<UIPanelAlpha>();
			Anim(panel, types[i] + "ButtonAlpha", 0.5f);
			// Names derive from the type, so Magnet gives "MagnetButtonPanel" and "MagnetButton",
			// and the click sends "ActivateMagnet" to the HUD.
			GameObject button = Button(panel, types[i] + "Button", types[i].ToString().ToUpper(), h, "Activate" + types[i]);
			PowerupLights(button, types[i].ToString());
			hud.PowerupButtons[i] = new GameHUD.PowerupButtonComponent
			{
				Sprite = button.AddComponent<UISprite>(),
				Type = types[i],
				Panel = alpha,
				CountdownCircle = Obj(types[i] + "Countdown", panel).AddComponent<UIFilledSprite>(),
				RedOverlay = Obj(types[i] + "RedOverlay", panel).AddComponent<TweenColor>(),
			};
			// Each type also gets a status checkbox named, for example, "InvincibleStatus".
			hud.Powerups[i] = new HUDPowerupComponent { Checkbox = Obj(types[i] + "Status", h).AddComponent<UICheckbox>(), Type = types[i] };
		}
		// Maps four power-up types to content names; Resurrection has no entry.
		hud.PowerupContent = new[]
		{
			new GameHUD.PowerupContentConnection { Powerup = PowerupType.Magnet, Content = "puMagnet" },
			new GameHUD.PowerupContentConnection { Powerup = PowerupType.Invincible, Content = "puInvincible" },
			new GameHUD.PowerupContentConnection { Powerup = PowerupType.Shield, Content = "puShield" },
			new GameHUD.PowerupContentConnection { Powerup = PowerupType.Boost, Content = "puBoost" },
		};

		Counter counter = Obj("Countdown", h).AddComponent<Counter>();
		counter.AudioPlayer = Audio(counter.gameObject, "CountdownAudio", 1);
		counter.Sprite = Obj("CountdownSprite", counter.gameObject).AddComponent<UISprite>();
		counter.CountAnimation = Anim(counter.gameObject, "CountdownScale", 0.5f);
		// The HUD keeps the Counter in its CountdownSprite field.
		hud.CountdownSprite = counter;

		GameObject character = Obj("Character", h);
		CharacterAnimation portrait = character.AddComponent<CharacterAnimation>();
		portrait.CharacterWobbleAnimation = Anim(character, "CharacterWobble", 1);
		portrait.CharacterSprite = Obj("CharacterSprite", character).AddComponent<UISprite>();
		portrait.NoiseSprite = Obj("NoiseSprite", character).AddComponent<UISprite>();

		GameObject tutorial = Obj("TutorialUI", h);
		TutorialUI ui = tutorial.AddComponent<TutorialUI>();
		ui.MessageObject = Obj("TutorialMessage", tutorial);
		Anim(ui.MessageObject, "TutorialMessageIn", 0.5f);
		ui.MessageLabel = Label(ui.MessageObject, "TutorialMessageLabel", "");
		ui.Fade = Obj("TutorialFade", tutorial);
		ui.Fade.AddComponent<UISprite>();
		ui.Fade.AddComponent<WidgetAlpha>();
		// The black screen stays off until the tutorial's end fades it in.
		ui.Fade.active = false;
		// The tutorial gets an empty overlay array rather than null.
		ui.Overlays = new TutorialUI.TutorialOverlayComponent[0];
	}

	/// <summary>The game's power-up button: pressed, it dims and lights its "on" sprite, and goes "off" five seconds later.</summary>
	static void PowerupLights(GameObject button, string name)
	{
		// The on and off sprites are children named after the power-up, for example "MagnetOn" and
		// "MagnetOff".
		powerupButton lights = button.AddComponent<powerupButton>();
		lights.on = Obj(name + "On", button);
		lights.on.AddComponent<UISprite>();
		lights.off = Obj(name + "Off", button);
		lights.off.AddComponent<UISprite>();
		// A click sends "blink" to the button's own object.
		UIButtonMessageWithParam blink = button.AddComponent<UIButtonMessageWithParam>();
		blink.Target = button;
		blink.MethodName = "blink";
	}

	/// <summary>Menus reached from the main menu: options, leaderboards, badges, store, go pro, about.</summary>
	static void BuildInfoMenus(GameObject mm)
	{
		OptionsMenu options = Menu<OptionsMenu>(mm, "Options", MenuType.Options, 1, "OPTIONS");
		GameObject o = options.gameObject;
		options.MusicVolumeSlider = Slider(o, "MusicVolume", 1);
		options.SFXVolumeSlider = Slider(o, "EffectsVolume", 1);
		options.SwipeSensitivitySlider = Slider(o, "SwipeSensitivity", 0.5f);
		options.IntroToggle = Toggle(o, "IntroToggle", "INTRO");
		options.TutorialToggle = Toggle(o, "TutorialToggle", "TUTORIAL");
		options.QualityToggle = Toggle(o, "QualityToggle", "HIGH QUALITY");
		options.DisplayNameLabel = Label(o, "DisplayName", "");
		// SET NAME calls ChangeDisplayName on the options menu, which keeps the button's label so
		// it can rewrite it.
		GameObject name = Button(o, "DisplayNameButton", "SET NAME", o, "ChangeDisplayName");
		options.DisplayNameButtonLabel = name.GetComponentInChildren<UILabel>();
		Back(o, MenuType.Main);

		Stats stats = Menu<Stats>(mm, "Stats", MenuType.Stats, 1, "LEADERBOARDS");
		GameObject s = stats.gameObject;
		LeaderboardType[] boards = { LeaderboardType.Global, LeaderboardType.GlobalRecent, LeaderboardType.Country, LeaderboardType.CountryRecent };
		stats.Leaderboards = new Stats.LeaderboardComponent[boards.Length];
		for (int i = 0; i < boards.Length; i++)
		{
			stats.Leaderboards[i] = new Stats.LeaderboardComponent
			{
				Type = boards[i],
				NumberOfScores = i % 2 == 0 ? 50 : 3,
				NamesLabel = Label(s, boards[i] + "Names", ""),
				ScoresLabel = Label(s, boards[i] + "Scores", ""),
			};
		}
		// Pages keeps the order given. Index 0, PersonalStats, supplies the local-stats tab, and
		// index 2, CountryBoards, supplies the country panel.
		stats.Pages = Pages(s, "PersonalStats", "GlobalBoards", "CountryBoards");
		stats.LocalStatsCheckbox = stats.Pages[0].Button;
		stats.CountryStatsPanel = stats.Pages[2].Panel;
		GameObject mail = Button(s, "SendMailButton", "E-MAIL MY ID", s, "SendIDAsEmail");
		stats.SendMailCollider = mail.collider;
		stats.SendMailSprite = mail.AddComponent<UISprite>();
		Back(s, MenuType.Main);

		Badges badges = Menu<Badges>(mm, "Badges", MenuType.Badges, 1, "BADGES");
		// Layout finds this object by the path "MenuManager/Badges/BadgesTarget" and adds its clip
		// panel there.
		badges.BadgesTarget = Obj("BadgesTarget", badges.gameObject);
		badges.Grid = badges.BadgesTarget.AddComponent<UIGrid>();
		// The prefab root sits at the scene root, outside the manager, so the menu-wide searches
		// earlier in BuildMenus do not reach the badge template.
		badges.PrefabRoot = Obj("BadgePrefabRoot", null);
		GameObject badge = Obj("BadgePrefab", badges.PrefabRoot);
		BadgeComponent component = badge.AddComponent<BadgeComponent>();
		component.Title = Label(badge, "BadgeTitle", "");
		component.Description = Label(badge, "BadgeDescription", "");
		component.BadgeImage = Obj("BadgeImage", badge).AddComponent<UISprite>();
		badges.BadgesPrefab = badge;
		// The root is deactivated only after the template is finished, leaving the template
		// inactive.
		badges.PrefabRoot.active = false;
		Back(badges.gameObject, MenuType.Main);

		Store store = Menu<Store>(mm, "Store", MenuType.Store, 1, "STORE");
		StoreItemButton(store.gameObject, "BuyCoins", "thejump.coins_small");
		StoreItemButton(store.gameObject, "BuyPowerCellDoubler", "thejump.powercell_doubler");
		StoreItemButton(store.gameObject, "BuyNearMissDoubler", "thejump.nearmiss_doubler");
		StoreItemButton(store.gameObject, "BuyMegaMagnet", MegaMagnetItemID);
		// The welcome gift is shown as FREE instead of the default buy text.
		StoreItemButton(store.gameObject, "GetWelcomeGift", "thejump.welcome_gift").GetComponent<StoreButton>().BuyItemText = "FREE";
		BalanceLabel(store.gameObject);
		Back(store.gameObject, MenuType.Main);

		GoProMenu pro = Menu<GoProMenu>(mm, "GoPro", MenuType.GoPro, 1, "GO PRO");
		GameObject buyPro = StoreItemButton(pro.gameObject, "BuyPro", "thejump.gopro");
		pro.NonProButtonCollider = buyPro.collider;
		pro.NonProPanels = new[] { Panel(pro.gameObject, "NonProPanel", "NO ADS, DOUBLE COINS AND MORE") };
		pro.ProPanels = new[] { Panel(pro.gameObject, "ProPanel", "YOU ARE A PRO!") };
		// A 1 by 1 by 1 collider on "ProBonus" serves as the pro button.
		pro.ProButtonCollider = Box(Obj("ProBonus", pro.gameObject), Vector3.zero, Vector3.one, false);
		Back(pro.gameObject, MenuType.Main);

		About about = Menu<About>(mm, "About", MenuType.About, 1, "ABOUT");
		// Pages keeps the given order, so index 1 is the Music page and index 2, Help, receives
		// the FAQ.
		about.Pages = Pages(about.gameObject, "Credits", "Music", "Help");
		about.MusicPage = about.Pages[1].Panel;
		BuildFaq(about.Pages[2].Panel.gameObject);
		OpenURLButton site = Button(about.gameObject, "WebsiteButton", "OUR WEBSITE").AddComponent<OpenURLButton>();
		site.Default = new OpenURLButton.URLComponent { URL = "http://www.game.example" };
		// On Android the button opens the platform URL; other platforms use Default.
		site.Platforms = new[] { new OpenURLButton.URLPlatformComponent { Platform = RuntimePlatform.Android, URL = "http://play.game.example/details" } };
		Button(about.gameObject, "FacebookPageButton", "LIKE US").AddComponent<OpenFacebookURLButton>().Default = new OpenURLButton.URLComponent { URL = "http://facebook.game.example" };
		Back(about.gameObject, MenuType.Main);
	}

	/// <summary>
	/// The help page's FAQ: its button opens a scrolling list, closed again whenever the page opens; the list
	/// scrolls back to its top each time it opens, a question folds its answer, and the "more" arrows hide
	/// while the list is dragged.
	/// </summary>
	static void BuildFaq(GameObject page)
	{
		GameObject faq = Obj("FaqPanel", page);
		hidePanel hide = faq.AddComponent<hidePanel>();
		hide.myPanel = faq.AddComponent<UIPanel>();
		// The same draggable panel is stored in both hidePanel fields.
		hide.dragPanel = hide.scrolly = faq.AddComponent<UIDraggablePanel>();
		// A drag scale of zero on x and z leaves the list to scroll vertically only.
		hide.dragPanel.scale = new Vector3(0, 1, 0);
		hide.showHideObject = Obj("FaqContents", faq);
		// A 400 by 600 collider on the contents.
		Box(hide.showHideObject, Vector3.zero, new Vector3(400, 600, 1), false);
		FoxForwardEvents forward = faq.AddComponent<FoxForwardEvents>();
		forward.MainTarget = faq;
		forward.OnEnableCalls = new[] { new ScriptCallComponent { Method = "refreshHeight" } };

		ShowArrowsOnDrag arrows = hide.showHideObject.AddComponent<ShowArrowsOnDrag>();
		arrows.Panel = hide.dragPanel;
		arrows.ShowMoreArrows = Obj("FaqArrows", faq).AddComponent<UIPanel>();
		Label(arrows.ShowMoreArrows.gameObject, "FaqMore", "MORE");
		string[] questions = { "HOW DO I JUMP?", "HOW DO I OPEN THE BARRIER?" };
		string[] answers = { "SWIPE UP.", "COLLECT POWER CELLS ON THE WAY." };
		// Questions and answers are paired by index. Each question button toggles the answer label
		// built just before it.
		for (int i = 0; i < questions.Length; i++)
		{
			GameObject answer = Label(hide.showHideObject, "FaqAnswer" + i, answers[i]).gameObject;
			Button(hide.showHideObject, "FaqQuestion" + i, questions[i]).AddComponent<ButtonObjectToggle>().Main = answer;
		}

		// CLOSE sits inside the FAQ panel and, with state false, deactivates that panel.
		UIButtonActivate close = Button(faq, "FaqClose", "CLOSE").AddComponent<UIButtonActivate>();
		close.target = faq;
		close.state = false;
		// The FAQ button sits on the page, not inside the panel, so it stays reachable while the
		// panel is hidden.
		UIButtonActivate open = Button(page, "FaqButton", "FAQ").AddComponent<UIButtonActivate>();
		open.target = faq;
		open.hideOnStart = true;
	}

	/// <summary>An on/off switch: a button playing its own switch animation, which reports back when it has run.</summary>
	static UIButtonPlayAnimation Toggle(GameObject parent, string name, string caption)
	{
		GameObject go = Button(parent, name, caption);
		UIButtonPlayAnimation toggle = go.AddComponent<UIButtonPlayAnimation>();
		// The switch animation is a child named after the toggle, for example "IntroToggleSwitch".
		toggle.target = Anim(go, name + "Switch", 0.3f);
		return toggle;
	}

	/// <summary>Tabbed pages of a SlidedPage: a fading panel per page and a tab checkbox that sends ChangePage with the page.</summary>
	static List<SlidedPage.SlidePageComponent> Pages(GameObject menu, params string[] names)
	{
		List<SlidedPage.SlidePageComponent> pages = new List<SlidedPage.SlidePageComponent>();
		GameObject tabs = Obj("Tabs", menu);
		foreach (string page in names)
		{
			GameObject pageGo = Obj(page + "Page", menu);
			pageGo.AddComponent<UIPanel>();
			TweenPanelAlpha fade = pageGo.AddComponent<TweenPanelAlpha>();
			fade.tweenGroup = 1;
			fade.duration = 0.3f;
			Label(pageGo, page + "Text", page.ToUpper());
			// Only the first tab starts checked, because the list is still empty on the first
			// pass. For ("Credits", "Music", "Help"), CreditsTab is checked. All tabs share "Tabs"
			// and so form one radio group.
			UICheckbox tab = Radio(tabs, page + "Tab", page.ToUpper(), pages.Count == 0);
			// A tab click sends ChangePage to the menu, with that tab's page object as the
			// parameter.
			UIButtonMessageWithParam message = tab.gameObject.AddComponent<UIButtonMessageWithParam>();
			message.Target = menu;
			message.MethodName = "ChangePage";
			message.Parameter = pageGo;
			pages.Add(new SlidedPage.SlidePageComponent { Panel = fade, Button = tab });
		}
		return pages;
	}

	static GameObject StoreItemButton(GameObject parent, string name, string id)
	{
		GameObject go = Button(parent, name, "BUY");
		go.AddComponent<StoreButton>().StoreItemID = id;
		return go;
	}

	/// <summary>Every pop-up the code looks up by MenuType, plus the first-jump pop-up PopupManager holds.</summary>
	static void BuildPopups(GameObject mm)
	{
		// This overload names the pop-up after its type. PopupQuitGame gives the object
		// "PopupQuitGame", the prefix "QuitGame" and the buttons "QuitGameProceed" and
		// "QuitGameCancel".
		Popup<PopupBase>(mm, MenuType.PopupQuitGame, "DO YOU WANT TO QUIT?", "YES", "NO");
		// A null cancel caption builds the proceed button alone.
		Popup<PopupBase>(mm, MenuType.PopupNoInternet, "NO INTERNET CONNECTION", "OK", null);
		Popup<PopupBase>(mm, MenuType.PopupApproveConditions, "SHOW YOUR SCORES ON THE ONLINE LEADERBOARDS?", "APPROVE", "NO THANKS");
		Popup<PopupBase>(mm, MenuType.PopupCoinRefund, "YOUR COINS WERE REFUNDED", "OK", null);
		PopupBase name = Popup<PopupBase>(mm, MenuType.PopupEnterDisplayName, "ENTER YOUR NAME", "OK", "CANCEL");
		name.PopupText = Obj("DisplayNameInput", name.gameObject).AddComponent<UIInput>();
		Box(name.PopupText.gameObject, Vector3.zero, new Vector3(200, 40, 1), false);
		PopupBase exit = Popup<PopupBase>(mm, MenuType.PopupExitTutorial, "EXIT THE TUTORIAL?", "YES", "NO");
		// Pausing a tutorial run shows this pop-up, not the pause screen: its RESTART closes it and starts the tutorial run again.
		UIMenuMessage restartTutorial = Button(exit.gameObject, "ExitTutorialRestart", "RESTART", exit.gameObject, "Hide").AddComponent<UIMenuMessage>();
		// RESTART hides the pop-up and targets the HUD, both in and out of the tutorial.
		restartTutorial.TargetMenu = restartTutorial.TargetMenuInTutorial = MenuType.HUD;
		exit.SupportsBack = false;
		Popup<PopupBase>(mm, MenuType.PopupFirstRun, "SWIPE LEFT AND RIGHT TO CHANGE LANES, UP TO JUMP", "GOT IT", null).SupportsBack = false;
		// While the tutorial is on, PLAY first points to it.
		PopupBase help = Popup<PopupBase>(mm, MenuType.PopupHelp, "NEED HELP? TRY THE TUTORIAL", "OK", null);
		// Needs the main menu already built; Find returns null otherwise, and GetComponent then
		// throws.
		mm.transform.Find("MainMenu/PlayButton").GetComponent<UIMenuMessage>().PopupInTutorial = help;
		// GetComponentInChildren takes the first PopupButton found. The proceed button is made
		// before the cancel one, so STORE gets the Store target.
		Popup<PopupBase>(mm, MenuType.PopupNotEnoughCoins, "NOT ENOUGH COINS", "STORE", "CANCEL").GetComponentInChildren<PopupButton>().TargetMenu = MenuType.Store;
		PopupBase info = Popup<PopupBase>(mm, MenuType.PopupPowerupInfo, "POWERUPS HELP YOU ESCAPE. SELECT UP TO 3", "OK", null);
		// The power-up screen's help button opens it again.
		Button(mm.transform.Find("Powerups").gameObject, "PowerupsHelp", "?").AddComponent<PopupTrigger>().Popup = info;
		// A null proceed caption leaves CLOSE as the only pop-up button, next to its own coin
		// purchase button.
		PopupBase quick = Popup<PopupBase>(mm, MenuType.PopupQuickStore, "GET MORE COINS", null, "CLOSE");
		StoreItemButton(quick.gameObject, "QuickBuyCoins", "thejump.coins_small");
		PopupBase twitter = Popup<PopupBase>(mm, MenuType.PopupTwitter, "", "TWEET", "CANCEL");
		// The text label is found by its built name, "PopupTwitter" plus "Text". Index 0 requires
		// the FinalScreen from BuildRunMenus and throws if there is none.
		mm.GetComponentsInChildren<FinalScreen>(true)[0].TwitterDialogMessage = twitter.transform.Find("PopupTwitterText").GetComponent<UILabel>();
		RescuePopup rescue = Popup<RescuePopup>(mm, MenuType.PopupRescue, "CONTINUE?", "RESCUE ME", null);
		rescue.CoinsLabel = Label(rescue.gameObject, "RescueCost", "");
		rescue.Countdown = Obj("RescueCountdown", rescue.gameObject).AddComponent<UIFilledSprite>();
		// The proceed button's name comes from the pop-up name: "PopupRescue" minus "Popup" is
		// "Rescue", giving "RescueProceed".
		rescue.ButtonCollider = rescue.transform.Find("RescueProceed").collider;
		rescue.SupportsBack = false;
		// The pop-up stays up through a visit to the quick store: RescueManager hides it once the rescue is paid.
		rescue.HideOnButtonAction = false;

		// MenuType.None pop-ups take the overload with an explicit name, so each gets a distinct
		// object name.
		PopupManagerComponent.FirstTimeJumpPopup = Popup<PopupBase>(mm, MenuType.None, "PopupFirstJump", "YOU MADE THE JUMP! NOW TRY FOR A MEDAL", "OK", null);
		PopupManagerComponent.DeathPopupConnections = new List<PopupManager.DeathPopupComponent>
		{
			new PopupManager.DeathPopupComponent { DeathReason = GameEndStatus.ObstacleHit, Powerup = PowerupType.Shield, Popup = Popup<PopupBase>(mm, MenuType.None, "PopupShieldOffer", "A SHIELD SAVES YOU FROM ONE CRASH", "OK", null) },
		};
		PopupManagerComponent.AdPopups = new List<PopupManager.AdPopupComponent>
		{
			AdPopup(mm, PopupManager.PopupType.GoPro, StoreItemName.None, "GO PRO: NO ADS AND DOUBLE COINS", MenuType.GoPro),
			AdPopup(mm, PopupManager.PopupType.StoreItem, StoreItemName.powercell_doubler, "DOUBLE YOUR POWER CELL COMBOS", MenuType.Store),
			AdPopup(mm, PopupManager.PopupType.Music, StoreItemName.None, "HEAR WHO MADE THE MUSIC", MenuType.About),
		};
	}

	/// <summary>An ad pop-up after a run: its proceed button leads to the menu it advertises.</summary>
	static PopupManager.AdPopupComponent AdPopup(GameObject mm, PopupManager.PopupType type, StoreItemName item, string text, MenuType target)
	{
		// The name is built from the ad type, so GoPro gives "PopupGoProAd" and the buttons
		// "GoProAdProceed" and "GoProAdCancel".
		PopupBase popup = Popup<PopupBase>(mm, MenuType.None, "Popup" + type + "Ad", text, "SHOW ME", "NO THANKS");
		// The first PopupButton found is taken as the SHOW ME button, made before NO THANKS, and
		// is pointed at the advertised menu.
		popup.GetComponentInChildren<PopupButton>().TargetMenu = target;
		return new PopupManager.AdPopupComponent { Popup = popup, Type = type, StoreItemName = item };
	}

	/// <summary>A pop-up: PopupBase with its own UIPanel, a text label and Proceed/Cancel buttons.</summary>
	static T Popup<T>(GameObject mm, MenuType type, string text, string proceed, string cancel) where T : PopupBase
	{
		// The type's enum name becomes the object name. Two MenuType.None pop-ups built this way
		// would both be named "None", which is why those use the other overload.
		return Popup<T>(mm, type, type.ToString(), text, proceed, cancel);
	}

	static T Popup<T>(GameObject mm, MenuType type, string name, string text, string proceed, string cancel) where T : PopupBase
	{
		// Depth 10 places pop-ups above every menu built here, the highest of which is pause at 4.
		T popup = Menu<T>(mm, name, type, 10, null);
		popup.gameObject.AddComponent<UIPanel>();
		Label(popup.gameObject, name + "Text", text);
		// Replace strips every "Popup" from the name, not only a leading one.
		string prefix = name.Replace("Popup", "");
		if (proceed != null)
		{
			Button(popup.gameObject, prefix + "Proceed", proceed).AddComponent<PopupButton>().EventType = PopupEventType.Proceed;
		}
		if (cancel != null)
		{
			Button(popup.gameObject, prefix + "Cancel", cancel).AddComponent<PopupButton>().EventType = PopupEventType.Cancel;
		}
		return popup;
	}
}
