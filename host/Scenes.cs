// The host's scene builders: the loader scene, the game scene and the additive "sections" scene.
using System.Collections.Generic;
using UnityEngine;
using static Wiring;

/// <summary>
/// Builds the game's scenes as Unity would load them: the game's real components on placeholder
/// objects, with the inspector values the scenes set.
/// </summary>
public static partial class Scenes
{
	public const int GroundLayer = 8;
	public const int LaneLayer = 9;
	public const int PlayerLayer = 10;
	public const int AreaLayer = 11;
	public const int ObstacleLayer = 12;
	public const int GapLayer = 13;

	/// <summary>Length of one placeholder track section, in world units.</summary>
	public const float SectionLength = 60;

	/// <summary>Lane width of the placeholder track (three lanes).</summary>
	public const float LaneWidth = 2;

	/// <summary>The store item that makes the magnet permanent.</summary>
	public const string MegaMagnetItemID = "thejump.mega_magnet";

	static PopupManager PopupManagerComponent;

	/// <summary>Registers the scenes with the engine: level 0 the loader, level 1 the game, and "sections".</summary>
	public static void Register()
	{
		EngineHost.RegisterLevel(0, "Loader", BuildLoader);
		EngineHost.RegisterLevel(1, "Game", BuildGame);
		EngineHost.RegisterLevel(2, "sections", BuildSections);
		EngineHost.RegisterLevel(3, "PopulateDatabase", BuildPopulateDatabase);
		EngineHost.RegisterLevel(4, "DeveloperTools", BuildDeveloperTools);
		RegisterArt();
	}

	/// <summary>The developers' scene that fills the leaderboard service with sample players and scores.</summary>
	public static void BuildPopulateDatabase()
	{
		PopulateDatabase tool = Obj("PopulateDatabase", null).AddComponent<PopulateDatabase>();
		tool.Names = "ALICE,BOB,\nCAROL";
		tool.CountriesRaw = "Sweden\nNorway\r\nUnited States\n";
		tool.Settings = new FillupPlayerSettings { Players = new List<Scoreoid.Kit.SKPlayer>() };
		tool.ScoreoidSettings = new ScoreoidSettings { AllowCallsWithoutPermission = true };
		tool.ScoreInterval = new MinMaxValue(100, 5000);
	}

	/// <summary>Level 0: the loading screen with its progress bar, first-launch panel and rotating tip panels.</summary>
	public static void BuildLoader()
	{
		GameObject root = Obj("LoaderRoot", null);
		root.AddComponent<UIRoot>();
		UIFilledSprite bar = Obj("ProgressBar", root).AddComponent<UIFilledSprite>();
		bar.fillAmount = 0;
		Obj("Lumos", null).AddComponent<Lumos>();
		Loader loader = root.AddComponent<Loader>();
		loader.ProgressBar = bar;
		loader.FirstPanel = Panel(root, "FirstPanel", "WELCOME!");
		loader.RotationPanels = new UIPanel[]
		{
			Panel(root, "RotationPanel1", "TIP: SWIPE UP TO JUMP"),
			Panel(root, "RotationPanel2", "TIP: SPEED PADS KEEP YOU AHEAD OF THE CHASE"),
			Panel(root, "RotationPanel3", "TIP: COLLECT POWER CELLS TO BREAK THE BARRIER"),
		};
		ResolutionSwitch(root);
	}

	static UIPanel Panel(GameObject parent, string name, string text)
	{
		GameObject go = Obj(name, parent);
		UIPanel panel = go.AddComponent<UIPanel>();
		panel.enabled = false;
		Label(go, name + "Label", text);
		return panel;
	}

	/// <summary>Level 1: managers, the vehicle rig, the cameras and the whole menu system.</summary>
	public static void BuildGame()
	{
		GameObject managers = Obj("Managers", null);
		GameManager gameManager = Obj("GameManager", managers).AddComponent<GameManager>();
		gameManager.LoadAsync = true;
		gameManager.gameObject.AddComponent<ThreadedDataHandler>();
		// The build's kind comes from GAME_BUILD ("release" or "ut"; unset: a development build).
		string build = System.Environment.GetEnvironmentVariable("GAME_BUILD");
		gameManager.IsReleaseBuild = build == "release";
		gameManager.IsUTBuild = build == "ut";

		BuildSound(managers);
		BuildEconomy(managers);
		BuildOnline(managers);
		BuildPowerups(managers);

		RescueManager rescue = Obj("RescueManager", managers).AddComponent<RescueManager>();
		rescue.RescueCosts = new int[] { 1000, 2000, 4000 };
		PerformanceManager performance = Obj("PerformanceManager", managers).AddComponent<PerformanceManager>();

		GameObject vehicle = BuildRig();
		GameCamera camera = BuildCamera();
		CullingDistances(camera);
		SpeedVisuals(camera, vehicle.transform.parent.GetComponent<SpeedHandler>().Settings);
		// A slow device does without the skybox camera.
		performance.ToDisable = new[] { GameObject.Find("SkyboxCamera") };
		SwipeDetector swipe = Obj("SwipeDetector", managers).AddComponent<SwipeDetector>();
		swipe.Player = vehicle.transform.parent;
		Camera mainCamera = camera.CameraTransform.GetComponent<Camera>();
		swipe.GameCam = mainCamera;
		swipe.Player.GetComponent<MagnetPowerup>().GameCamera = mainCamera;
		swipe.Player.GetComponent<InvinciblePowerup>().GameCam = mainCamera;
		Fill(swipe, swipe.gameObject, 0);
		swipe.Settings.ReferenceDPIMap.Add(new ReferenceDPI { DPI = new Vector2(240, 240) });
		FollowGameCamera(mainCamera, swipe.Player.GetComponent<MagnetPowerup>().MagnetCamera, swipe.Player.GetComponent<InvinciblePowerup>().GhostRoadCam);

		BuildWorld(vehicle);
		BuildOutro(managers);
		BuildMenus();

		foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
		{
			if (t.parent == null)
			{
				FillTree(t.gameObject);
			}
		}
	}

	/// <summary>The power-ups' effect cameras take the game camera's field of view each frame, and follow its pose closely.</summary>
	static void FollowGameCamera(Camera main, params Camera[] effects)
	{
		foreach (Camera effect in effects)
		{
			InterpolateTransform follow = effect.gameObject.AddComponent<InterpolateTransform>();
			follow.Target = main.transform;
			follow.PosSmoothing = follow.RotSmoothing = 10;
		}
	}

	static void BuildSound(GameObject managers)
	{
		GameObject music = Obj("MusicManager", managers);
		MusicManager musicManager = music.AddComponent<MusicManager>();
		musicManager.Music = Audio(music, "Music", 180);
		musicManager.Music.loop = true;

		SoundMixer mixer = Obj("SoundMixer", managers).AddComponent<SoundMixer>();
		mixer.Settings = new SoundSettings { VolumeSettings = new List<VolumeSetting>() };
		mixer.Settings.VolumeSettings.Add(new VolumeSetting { Name = "Music", Value = 0.8f, Type = VolumeSetting.VolumeSettingType.Music, Source = musicManager.Music });
		mixer.Settings.VolumeSettings.Add(new VolumeSetting { Name = "SoundFX", Value = 1, Type = VolumeSetting.VolumeSettingType.Multiplier });
		mixer.Settings.VolumeSettings.Add(new VolumeSetting { Name = "Engine", Value = 0.7f, Type = VolumeSetting.VolumeSettingType.MultiEffect });
		mixer.Settings.VolumeSettings.Add(new VolumeSetting { Name = "UISounds", Value = 1, Type = VolumeSetting.VolumeSettingType.MultiEffect });

		GameObject ui = Obj("UIAudio", managers);
		foreach (GUIAudioSourceType type in new[] { GUIAudioSourceType.Menu, GUIAudioSourceType.Other, GUIAudioSourceType.Button })
		{
			GameObject go = Obj("UIAudio" + type, ui);
			go.AddComponent<AudioSource>();
			go.AddComponent<UIAudioSource>().Type = type;
			go.AddComponent<SoundVolumeUpdater>();
		}
	}

	static void BuildEconomy(GameObject managers)
	{
		ScoreManager score = Obj("ScoreManager", managers).AddComponent<ScoreManager>();
		score.Settings = new ScoreSettings
		{
			MedalThresholds = new[]
			{
				new ScoreSettings.MedalMapComponent { Status = GameEndStatus.Gold, Threshold = 100 },
				new ScoreSettings.MedalMapComponent { Status = GameEndStatus.Silver, Threshold = 40 },
			},
		};

		CurrencyManager currency = Obj("CurrencyManager", managers).AddComponent<CurrencyManager>();
		currency.Settings = new CurrencySettings { ScoreMap = new List<CurrencySettings.ScoreToCoinComponent>() };
		// Ascending, as AddEarningsFromScore reads it; sized to the scores of the placeholder track's short runs.
		int[,] map = { { 10, 100 }, { 25, 250 }, { 50, 500 }, { 100, 1000 }, { 250, 2500 } };
		for (int i = 0; i < map.GetLength(0); i++)
		{
			currency.Settings.ScoreMap.Add(new CurrencySettings.ScoreToCoinComponent { MinimumScore = map[i, 0], EarnedCoins = map[i, 1] });
		}

		StoreManager store = Obj("StoreManager", managers).AddComponent<StoreManager>();
		store.Settings = new StoreSettings
		{
			Items = new List<StoreItem>(),
			LaunchesUntilPrompt = 3,
			HoursUntilFirstPrompt = 24,
			HoursBetweenPrompts = 72,
			ReviewTitle = "ENJOYING THE CHASE?",
			ReviewMessage = "PLEASE TAKE A MOMENT TO RATE THE GAME.",
		};
		// The doublers come in the Go Pro bundle too; the magnet's store item makes it a permanent ("mega") power-up.
		store.Settings.Items.Add(new StoreItem { ID = store.ProPackItemID, Name = "GO PRO", Description = "NO ADS AND BOTH SCORE DOUBLERS", Type = StoreItemType.NonConsumable });
		store.Settings.Items.Add(new StoreItem { ID = "thejump.powercell_doubler", Name = "POWER CELL DOUBLER", Description = "DOUBLE POWER CELL COMBOS", Type = StoreItemType.NonConsumable, BundleID = store.ProPackItemID });
		store.Settings.Items.Add(new StoreItem { ID = "thejump.nearmiss_doubler", Name = "NEAR MISS DOUBLER", Description = "DOUBLE NEAR MISS SCORE", Type = StoreItemType.NonConsumable, BundleID = store.ProPackItemID });
		store.Settings.Items.Add(new StoreItem { ID = "thejump.coins_small", Name = "10 000 COINS", Description = "A BAG OF COINS", Type = StoreItemType.Consumable, Coins = 10000 });
		store.Settings.Items.Add(new StoreItem { ID = MegaMagnetItemID, Name = "MEGA MAGNET", Description = "A MAGNET IN EVERY RUN", Type = StoreItemType.NonConsumable });
		store.Settings.Items.Add(new StoreItem { ID = "thejump.welcome_gift", Name = "WELCOME GIFT", Description = "1 000 COINS ON THE HOUSE", Type = StoreItemType.FreeItem, Coins = 1000 });

		AchievementManager achievements = Obj("AchievementManager", managers).AddComponent<AchievementManager>();
		achievements.Settings = new AchievementSettings { Achievements = new List<Achievement>() };
		achievements.Settings.Achievements.Add(new Achievement { Name = "FIRST STEPS", Description = "SCORE 20 POINTS IN A RUN", Type = AchievementType.ScoreMilestone, ThresholdValue = 20 });
		achievements.Settings.Achievements.Add(new Achievement { Name = "COLLECTOR", Description = "COLLECT 5 POWER CELLS IN A RUN", Type = AchievementType.PowerCellsCollected, ThresholdValue = 5 });
		achievements.Settings.Achievements.Add(new Achievement { Name = "ROAD WARRIOR", Description = "TRAVEL 10 000 M IN A RUN", Type = AchievementType.DistanceSurvived, ThresholdValue = 10000 });
	}

	static void BuildOnline(GameObject managers)
	{
		Obj("ScoreoidManager", managers).AddComponent<ScoreoidManager>();
		SocialMediaManager social = Obj("SocialMediaManager", managers).AddComponent<SocialMediaManager>();
		social.Settings = new SocialMediaSettings
		{
			Messages = new[]
			{
				new SocialMediaSettings.PostMessageComponent { Network = SocialMediaNetwork.Facebook, DefaultMessage = "I scored {0} points escaping the city!" },
				new SocialMediaSettings.PostMessageComponent { Network = SocialMediaNetwork.Twitter, DefaultMessage = "I scored {0} points escaping the city!" },
			},
		};
		AdsManager ads = Obj("AdsManager", managers).AddComponent<AdsManager>();
		ads.Settings = new AdsSettings { ChartBoostIDs = new[] { new ChartBoostIDComponent { Platform = RuntimePlatform.Android, AppID = "app", AppSignature = "signature" } } };
		PopupManagerComponent = Obj("PopupManager", managers).AddComponent<PopupManager>();
		Obj("PrototypeConfig", managers).AddComponent<PrototypeConfig>();
	}

	static void BuildPowerups(GameObject managers)
	{
		GameObject root = Obj("PowerupManager", managers);
		PowerupManager manager = root.AddComponent<PowerupManager>();
		manager.SlomoSound = Audio(root, "SlomoSound", 5);
		Powerup<BoostPowerup>(root, PowerupType.Boost, PowerupBase.PowerupActivationMode.OnStart, 3);
		Powerup<ShieldPowerup>(root, PowerupType.Shield, PowerupBase.PowerupActivationMode.OnDeath, 10);
		Powerup<ResurrectionPowerup>(root, PowerupType.Resurrection, PowerupBase.PowerupActivationMode.OnDeath, 5);
		Powerup<RescuePowerup>(root, PowerupType.Rescue, PowerupBase.PowerupActivationMode.OnDeath, 5);
	}

	static T Powerup<T>(GameObject parent, PowerupType type, PowerupBase.PowerupActivationMode activation, float duration) where T : PowerupBase
	{
		GameObject go = parent.GetComponent<Player>() ? parent : Obj(type + "Powerup", parent);
		if (!go.GetComponent<AudioSource>())
		{
			go.AddComponent<AudioSource>();
		}
		T powerup = go.AddComponent<T>();
		powerup.Type = type;
		powerup.Activation = activation;
		powerup.Usage = PowerupBase.PowerupUsageMode.SingleUse;
		powerup.Availability = PowerupBase.PowerupAvailability.Disabled;
		powerup.Duration = duration;
		powerup.FinishUpDuration = duration / 3;
		return powerup;
	}

	/// <summary>The vehicle rig: PathFinder and Player as siblings under one parent, the vehicle under the player. Returns the vehicle.</summary>
	static GameObject BuildRig()
	{
		GameObject rig = Obj("Rig", null);
		PathFinder finder = Obj("PathFinder", rig, new Vector3(0, 0, 1)).AddComponent<PathFinder>();
		finder.LaneLayers = 1 << LaneLayer;
		finder.GroundPlaneMask = 1 << GroundLayer;
		finder.GapAndGroundMask = 1 << GroundLayer | 1 << GapLayer;
		finder.GroundRayOrigins = new[] { new Vector3(0, 1, 0), new Vector3(0, 1, -1) };

		PlayerObjectSettings playerSettings = new PlayerObjectSettings { NearMissDistance = 5 };
		GameObject playerGo = Obj("Player", rig, new Vector3(0, playerSettings.HoverHeight, 1));
		playerGo.layer = PlayerLayer;
		Rigidbody body = playerGo.AddComponent<Rigidbody>();
		body.isKinematic = true;
		Player player = playerGo.AddComponent<Player>();
		player.Settings = playerSettings;
		player.ImpactMask = 1 << ObstacleLayer | 1 << GapLayer;
		player.ImpactMaskInvincible = 0;
		player.Obstacles = 1 << ObstacleLayer;
		SpeedHandler speed = playerGo.AddComponent<SpeedHandler>();
		speed.Settings = new SpeedSettings
		{
			InitialSpeedLevelIndex = 1,
			SpeedLevels = new[]
			{
				Level("Danger", SpeedLevelType.Normal, 10, SpeedChangeMode.Decrease),
				Level("Cruise", SpeedLevelType.Normal, 14, SpeedChangeMode.Decrease),
				Level("Fast", SpeedLevelType.Normal, 18, SpeedChangeMode.Decrease),
				Level("Faster", SpeedLevelType.Normal, 22, SpeedChangeMode.Decrease),
				Level("Fastest", SpeedLevelType.Normal, 26, SpeedChangeMode.Decrease),
				Level("Boost", SpeedLevelType.Boost, 32, SpeedChangeMode.Decrease),
			},
		};
		// Every level drifts toward the next lower one (a pad maps the progress between them); the
		// start level drifts too slowly to matter on the short placeholder course.
		speed.Settings.SpeedLevels[1].SpeedChangeTime = 6000;
		// The placeholder course holds ten power cells: eight open the barrier.
		playerGo.AddComponent<PowerCellManager>().NormalThreshold = 8;

		// The magnet and invincibility power-ups act on the player, so they sit on its object.
		MagnetPowerup magnet = Powerup<MagnetPowerup>(playerGo, PowerupType.Magnet, PowerupBase.PowerupActivationMode.OnUserAction, 10);
		magnet.StoreItemID = MegaMagnetItemID;
		magnet.MagnetSphere = Obj("MagnetSphere", playerGo);
		magnet.MagnetSphere.AddComponent<Renderer>().sharedMaterial = new Material();
		magnet.MagnetCamera = Obj("MagnetCamera", playerGo).AddComponent<Camera>();
		magnet.MagnetCamera.enabled = false;
		InvinciblePowerup invincible = Powerup<InvinciblePowerup>(playerGo, PowerupType.Invincible, PowerupBase.PowerupActivationMode.OnUserAction, 10);
		invincible.Shield = Obj("InvincibleShield", playerGo).transform;
		invincible.Shield.gameObject.AddComponent<Renderer>().sharedMaterial = new Material();
		invincible.GhostRoad = Obj("GhostRoad", rig).transform;
		Obj("GhostRoadSurface", invincible.GhostRoad.gameObject).AddComponent<Renderer>();
		invincible.GhostRoadCam = Obj("GhostRoadCamera", playerGo).AddComponent<Camera>();
		invincible.GhostRoadCam.enabled = false;
		invincible.MakesPlayerInvincible = true;

		GameObject vehicle = Obj("Vehicle", playerGo);
		vehicle.layer = PlayerLayer;
		Box(vehicle, new Vector3(0, -0.5f, 0), new Vector3(0.8f, 0.6f, 1.5f), true);
		Renderer car = Obj("CarBody", vehicle).AddComponent<Renderer>();
		Renderer glow = Obj("Glow", vehicle).AddComponent<Renderer>();
		VehicleAnimation animation = vehicle.AddComponent<VehicleAnimation>();
		animation.CarRenderer = car;
		animation.GlowRenderer = glow;
		animation.MaleMaterial = new Material();
		animation.FemaleMaterial = new Material();
		VehicleSounds sounds = vehicle.AddComponent<VehicleSounds>();
		// The engine, background, helicopter and warning sounds loop; the other effects get one-second placeholders.
		sounds.Engine = Audio(vehicle, "EngineSound", 2);
		sounds.Background = Audio(vehicle, "BackgroundSound", 30);
		sounds.Helicopter = Audio(vehicle, "HelicopterSound", 5);
		sounds.Warning = Audio(vehicle, "WarningSound", 1);
		foreach (AudioSource loop in new[] { sounds.Engine, sounds.Background, sounds.Helicopter, sounds.Warning })
		{
			loop.loop = true;
		}
		sounds.DeathSounds = new[] { new VehicleSounds.DeathSoundComponent { Status = GameEndStatus.ObstacleHit, Clip = Sound("CrashSound", 2) } };
		// The effects follow the effects volume; the engine's volume is set by VehicleSounds itself.
		Fill(sounds, vehicle, 0);
		foreach (AudioSource source in vehicle.GetComponentsInChildren<AudioSource>(true))
		{
			if (source != sounds.Engine)
			{
				SoundVolumeUpdater updater = source.gameObject.AddComponent<SoundVolumeUpdater>();
				updater.VolumeSettingName = "SoundFX";
				updater.UseGlobalSFXMultiplier = false;
			}
		}
		return vehicle;
	}

	static SpeedLevel Level(string name, SpeedLevelType type, float speed, SpeedChangeMode mode)
	{
		return new SpeedLevel { Name = name, Type = type, Speed = speed, ChangeMode = mode, SpeedChangeTime = 8, VehicleJump = new Vector3(0, 3, 4) };
	}

	/// <summary>The chase camera rig: the game camera, its target, the start flight and the skybox camera.</summary>
	static GameCamera BuildCamera()
	{
		GameObject root = Obj("GameCamera", null);
		GameCamera camera = root.AddComponent<GameCamera>();
		camera.Target = Obj("CameraTarget", null).transform;
		GameObject main = Obj("MainCamera", root);
		main.tag = "MainCamera";
		main.AddComponent<Camera>();
		main.AddComponent<AudioListener>();
		camera.CameraTransform = main.transform;
		GameObject start = Obj("GameStartCamera", null, new Vector3(0, 10, -20));
		camera.GameStartCamera = start.transform;
		camera.GameStartAnimation = Anim(start, "GameStartFlight", 2.5f);
		camera.Settings = new GameCameraSettings { AccelerationOffsetLimits = new MinMaxValue(-1, 1) };
		camera.Settings.CameraSettings = new CameraSettings[6];
		for (int i = 0; i < camera.Settings.CameraSettings.Length; i++)
		{
			camera.Settings.CameraSettings[i] = new CameraSettings { Name = "Level" + i, Distance = 6 + i * 0.5f, Height = 2.5f, Tilt = 10, FOV = 60 + i * 3 };
		}

		GameObject skybox = Obj("SkyboxCamera", null);
		skybox.AddComponent<Camera>();
		skybox.AddComponent<UpdateSkyboxCam>();
		return camera;
	}

	/// <summary>The chasers and the intro set.</summary>
	static void BuildWorld(GameObject vehicle)
	{
		GameObject heli = Obj("Helicopter", null, new Vector3(0, 8, -10));
		ChasingHelicopter helicopter = heli.AddComponent<ChasingHelicopter>();
		helicopter.Vehicle = vehicle.transform;
		helicopter.GroundMask = 1 << GroundLayer;
		Obj("HelicopterModel", heli).AddComponent<Renderer>();

		GameObject police = Obj("PoliceCar", null, new Vector3(0, 0, -5));
		PoliceCar car = police.AddComponent<PoliceCar>();
		car.ChasedObject = vehicle.transform;
		Obj("PoliceCarModel", police).AddComponent<Renderer>();

		GameObject introCam = Obj("IntroCam", null, new Vector3(0, 5, -15));
		introCam.tag = "IntroCam";
		Intro intro = Obj("Intro", null).AddComponent<Intro>();
		intro.IntroCamera = introCam.AddComponent<Camera>();
		intro.CameraAnimation = Anim(introCam, "MenuCameraLoop", 20);
		// The camera's move to the garage, played from the main menu's PLAY button.
		intro.CameraAnimation.AddClip(Clip("GarageCam", 2), "GarageCam");
		// The menu camera drifts through its clips at half speed (the PLAY button's move plays at full speed).
		AnimationSpeed drift = introCam.AddComponent<AnimationSpeed>();
		drift.Objects = new[] { introCam };
		drift.Speed = 0.5f;
		intro.gameObject.AddComponent<PlayIntroAnimations>();
		intro.IntroClip = Audio(intro.gameObject, "IntroClip", 30);
		intro.MenuAudio = Audio(intro.gameObject, "MenuAudio", 60);
		intro.RustySignAudio = Audio(intro.gameObject, "RustySignAudio", 4);
	}

	static void BuildOutro(GameObject managers)
	{
		GameObject go = Obj("OutroManager", managers);
		Camera camera = go.AddComponent<Camera>();
		camera.enabled = false;
		OutroManager outro = go.AddComponent<OutroManager>();
		outro.ExplosionSource = Audio(go, "ExplosionSource", 3);
		outro.BoostSource = Audio(go, "BoostSource", 3);
		outro.SpeakerSource = Audio(go, "SpeakerSource", 3);
		// The outro version of each music track of the driver and music choice, matched by the track's name.
		outro.OutroMusic = new[]
		{
			new OutroManager.OutroClipComponent { ParentMusic = Sound("Track1", 180), OutroVersion = Sound("Track1Outro", 30) },
			new OutroManager.OutroClipComponent { ParentMusic = Sound("Track2", 200), OutroVersion = Sound("Track2Outro", 30) },
		};

		TutorialManager tutorial = Obj("TutorialManager", managers).AddComponent<TutorialManager>();
		tutorial.Settings = new TutorialSettings
		{
			Messages = new[]
			{
				Practise(TutorialPractise.None, "SWIPE LEFT OR RIGHT TO CHANGE LANE", "SWIPE UP TO JUMP"),
				Practise(TutorialPractise.PowerCell, "COLLECT THE POWER CELLS"),
				Practise(TutorialPractise.Magnet, "USE THE MAGNET"),
				Practise(TutorialPractise.Invincible, "USE INVINCIBILITY"),
			},
			EndMessages = new[] { new TutorialMessageComponent { Message = "WELL DONE!" } },
		};
	}

	static TutoriaComponent Practise(TutorialPractise practise, params string[] messages)
	{
		TutoriaComponent component = new TutoriaComponent
		{
			Practise = practise,
			Messages = new TutorialMessageComponent[messages.Length],
			Succeeded = new TutorialMessageComponent { Message = "GREAT!" },
			Failed = new TutorialMessageComponent { Message = "TRY AGAIN" },
		};
		for (int i = 0; i < messages.Length; i++)
		{
			component.Messages[i] = new TutorialMessageComponent { Message = messages[i] };
		}
		return component;
	}

	/// <summary>
	/// The "sections" scene: the track builder, the pool and a short placeholder course (three game
	/// sections, each followed by a rest section, and a longer End section with the autopilot and barrier triggers).
	/// </summary>
	public static void BuildSections()
	{
		GameObject root = Obj("Sections", null);
		PoolManager pool = Obj("PoolManager", root).AddComponent<PoolManager>();
		pool.CreatePoolOnFirstGame = true;
		pool.ObjectMap = new List<PoolSourceObject>();

		TrackBuilder builder = Obj("TrackBuilder", root).AddComponent<TrackBuilder>();
		builder.Mode = TrackBuilder.TrackGenerationMode.UniqueAndPrePlaced;
		// Random rest sections follow every game section in both the pre-placed and the Random course.
		builder.RestSectionMode = TrackBuilder.TrackGenerationMode.Random;
		builder.WantedSectionCount = 4;
		// Laid out beside the course (x -100 and 100), where each run's reset puts them back.
		builder.SectionGroups = new List<TrackSectionGroup>
		{
			Group("City", TrackSectionGroupType.Default, 0, -1,
				Section(root, "Street1", 1, TrackSection.TrackSectionLevel.Normal, false, new Vector3(-100, 0, 1000)),
				Section(root, "Street2", 2, TrackSection.TrackSectionLevel.Normal, false, new Vector3(-100, 0, 200)),
				Section(root, "Street3", 9, TrackSection.TrackSectionLevel.Normal, false, new Vector3(-100, 0, 1200))),
			// The End section is long enough that the outro's music fades out before its outro song starts.
			Group("Exit", TrackSectionGroupType.Default, 1, 1,
				Section(root, "End", 3, TrackSection.TrackSectionLevel.End, false, new Vector3(-100, 0, 400), 160)),
			Group("Rest", TrackSectionGroupType.RestSections, 0, -1,
				Section(root, "Rest1", 4, TrackSection.TrackSectionLevel.Normal, true, new Vector3(-100, 0, 600)),
				Section(root, "Rest2", 5, TrackSection.TrackSectionLevel.Normal, true, new Vector3(-100, 0, 800))),
			Group("Tutorial", TrackSectionGroupType.TutorialSections, 0, -1,
				Section(root, "TutorialLanes", 6, TrackSection.TrackSectionLevel.Normal, false, new Vector3(100, 0, 0)),
				Section(root, "TutorialCells", 7, TrackSection.TrackSectionLevel.Normal, false, new Vector3(100, 0, 200))),
			Group("TutorialRest", TrackSectionGroupType.TutorialRestSections, 0, -1,
				Section(root, "TutorialRest", 8, TrackSection.TrackSectionLevel.Normal, true, new Vector3(100, 0, 400))),
		};

		// Street 1: a row of power cells in the middle lane, then two speed pads in the left lane;
		// Street 2: an obstacle in the middle lane and power cells in the right lane.
		GameObject street1 = builder.SectionGroups[0].Sections[0].gameObject;
		GameObject street2 = builder.SectionGroups[0].Sections[1].gameObject;
		for (int i = 0; i < 2; i++)
		{
			SpeedPad pad = Area<SpeedPad>(street1, "SpeedPad" + i, 1, 48 + i * 6, "SpeedPadEntered", AreaLayer);
			pad.FunctionNameOnMiss = "SpeedPadMissed";
			pad.SendThisAsParameter = true;
			pad.IndexInSection = i;
			pad.Mode = SpeedPad.SpeedPadMode.SpeedUp;
		}
		PowerCells(street1, 2, 30);
		PowerCells(street2, 3, 20);
		AreaBase obstacle = Area<AreaBase>(street2, "Obstacle", 2, 40, "DeathObjectHit", ObstacleLayer);
		obstacle.IsObstacle = true;
		obstacle.HitAction = AreaBase.AreaHideType.HideAndReenable;
		obstacle.ReenableTime = 10;
		Obj("ObstacleModel", obstacle.gameObject).AddComponent<Renderer>();
		// Street 2's left lane has a gap (z 10 to 20): the ground holds the two other lanes, and the left lane before and after it.
		BoxCollider ground = street2.transform.Find("Ground").GetComponent<BoxCollider>();
		ground.center = new Vector3(1.25f, -0.25f, SectionLength / 2);
		ground.size = new Vector3(4.5f, 0.5f, SectionLength);
		Box(ground.gameObject, new Vector3(-2.25f, -0.25f, 5), new Vector3(2.5f, 0.5f, 10), false);
		Box(ground.gameObject, new Vector3(-2.25f, -0.25f, 40), new Vector3(2.5f, 0.5f, 40), false);
		// Over the gap only an invincible vehicle finds ground.
		GameObject gap = Obj("Gap", street2);
		gap.layer = GapLayer;
		Box(gap, new Vector3(-2.25f, -0.25f, 15), new Vector3(2.5f, 0.5f, 10), false);
		// On Street 2 the camera widens its view for a second, and a reset view further on clears any special view.
		CameraChangeTrigger wide = CameraTrigger(street2, "CameraWide", 5, new CameraSettings { Name = "Wide", FOV = 1.2f });
		wide.Mode = CameraSettingsBlendMode.Multiply;
		wide.Duration = 1;
		CameraTrigger(street2, "CameraReset", 30, new CameraSettings { Name = "Reset", IsResetSettings = true });
		// Street 3's left lane has a raised stretch (z 20 to 50, half a unit high): a grounded vehicle hits its front as an
		// obstacle, one that jumps onto it rides on, and its far end is a step down onto the lower ground.
		GameObject raised = Obj("RaisedStretch", builder.SectionGroups[0].Sections[2].gameObject);
		raised.layer = GroundLayer;
		Box(raised, new Vector3(-LaneWidth, 0.25f, 35), new Vector3(LaneWidth, 0.5f, 30), false);

		TrackSection end = builder.SectionGroups[1].Sections[0];
		Area<AreaBase>(end.gameObject, "AutopilotTrigger", 0, 10, "ActivateAutopilot", AreaLayer);
		Area<AreaBase>(end.gameObject, "BarrierTrigger", 0, end.SectionLength - 5, "BarrierHit", AreaLayer);
		GameObject door = Obj("barrierDoor", end.gameObject, new Vector3(0, 0, end.SectionLength));
		Anim(door, "BarrierOpen", 2);

		// Past the barrier the camera takes the outro view and the vehicle leaves the track for the jump.
		CameraChangeTrigger outroTrigger = CameraTrigger(end.gameObject, "OutroTrigger", end.SectionLength - 2, new CameraSettings { Name = "Outro", Distance = 12, Height = 4, Tilt = 10, FOV = 70 });
		outroTrigger.OutroView = OutroCamView.view1;
		outroTrigger.VehicleParent = Obj("EndJump", end.gameObject, new Vector3(0, 0, end.SectionLength)).transform;
		outroTrigger.ParentAnimation = Anim(outroTrigger.VehicleParent.gameObject, "EndJumpFlight", 4);
		GameObject outroCam = Obj("OutroCam", end.gameObject, new Vector3(10, 5, end.SectionLength));
		outroCam.AddComponent<OutroCam>().View = OutroCamView.view1;
		Anim(outroCam, "OutroCamFlight", 8);

		// The tutorial: lane changes and a jump on the first section, then a row of power cells to collect.
		TrackSection lanes = builder.SectionGroups[3].Sections[0];
		TrackSection cells = builder.SectionGroups[3].Sections[1];
		cells.Tutorial = TutorialPractise.PowerCell;
		Area<AreaBase>(lanes.gameObject, "TutorialJumpMessage", 0, 20, "TutorialMessageTriggered", AreaLayer).Target = AreaBase.SendMessageTarget.TutorialManager;
		PowerCells(cells.gameObject, 2, 5);
		Area<AreaBase>(cells.gameObject, "TutorialCellsDone", 0, 19, "TutorialMessageTriggered", AreaLayer).Target = AreaBase.SendMessageTarget.TutorialManager;
		// The end sequence takes 2.4 s before the run ends: the trigger leaves room to ride them out on the track.
		Area<AreaBase>(cells.gameObject, "TutorialEnd", 0, 22, "TutorialEndTriggered", AreaLayer).Target = AreaBase.SendMessageTarget.TutorialManager;

		// Street lamps along every section are pooled: taken from the pool as the section comes near, given back once passed.
		GameObject lamp = Obj("StreetLamp", pool.gameObject, new Vector3(0, -100, 0));
		lamp.AddComponent<PoolObjectData>().UniqueID = "StreetLamp";
		Obj("LampModel", lamp).AddComponent<Renderer>().enabled = false;
		pool.ObjectMap.Add(new PoolSourceObject(lamp) { MaxCountInOneSection = 2, DefaultPool = new List<PoolObjectData>() });
		foreach (TrackSection section in root.GetComponentsInChildren<TrackSection>())
		{
			section.Content = new[] { Lamp(-4, 10), Lamp(4, 40) };
		}

		Visuals(root);
		FillTree(root);
	}

	static SectionContent Lamp(float x, float z)
	{
		return new SectionContent { PoolID = "StreetLamp", OriginalMeshName = "StreetLamp", LocalPosition = new Vector3(x, 0, z), LocalRotation = Quaternion.identity };
	}

	/// <summary>A trigger across the track handing the game camera its settings.</summary>
	static CameraChangeTrigger CameraTrigger(GameObject section, string name, float z, CameraSettings settings)
	{
		CameraChangeTrigger trigger = Area<CameraChangeTrigger>(section, name, 0, z, "CameraSettingsChanged", AreaLayer);
		trigger.Target = AreaBase.SendMessageTarget.GameCamera;
		trigger.SendThisAsParameter = true;
		trigger.Settings = settings;
		return trigger;
	}

	static TrackSectionGroup Group(string name, TrackSectionGroupType type, int difficulty, int maxCount, params TrackSection[] sections)
	{
		return new TrackSectionGroup
		{
			Name = name,
			Type = type,
			Difficulty = difficulty,
			MaxCount = maxCount,
			GenerationMode = TrackSectionGroup.TrackGroupGenerationMode.Linear,
			Sections = new List<TrackSection>(sections),
			Levels = new List<TrackSection.TrackSectionLevel>(),
		};
	}

	/// <summary>
	/// One straight placeholder section (SectionLength long unless given): pivot at its entry, a ground box and
	/// four lane boundaries named as PathFinder reads them ("Lane_index_count"), and its SectionEnd at the far end.
	/// </summary>
	static TrackSection Section(GameObject parent, string name, int id, TrackSection.TrackSectionLevel level, bool isRest, Vector3 position, float length = SectionLength)
	{
		GameObject go = Obj(name, parent, position);
		float lanes = 3;
		GameObject ground = Obj("Ground", go);
		ground.layer = GroundLayer;
		Box(ground, new Vector3(0, -0.25f, length / 2), new Vector3(lanes * LaneWidth + 1, 0.5f, length), false);
		string[] names = { "Lane_1_3", "Lane_2_3", "Lane_3_3", "Lane_R" };
		for (int i = 0; i < names.Length; i++)
		{
			GameObject lane = Obj(names[i], go, new Vector3((i - 1.5f) * LaneWidth, 0, 0));
			lane.layer = LaneLayer;
			Box(lane, new Vector3(0, 0.5f, length / 2), new Vector3(0.1f, 1, length), false);
		}
		GameObject sectionEnd = Obj("SectionEnd", go, new Vector3(0, 0, length));
		// A respawn checkpoint at the section's start, where a resurrection or a tutorial retry starts again.
		Area<AreaBase>(go, "Checkpoint", 0, 2, "RespawnPointHit", AreaLayer).SendThisAsParameter = true;

		TrackSection section = go.AddComponent<TrackSection>();
		section.ID = id;
		section.Level = level;
		section.IsBetweenSection = isRest;
		section.MaxCount = -1;
		section.SectionLength = length;
		section.SectionEnd = sectionEnd.transform;
		section.PivotOffset = Vector3.zero;
		return section;
	}

	/// <summary>
	/// A trigger sending a message to the player when the vehicle passes, for lane 0 or when the
	/// player's lane (1-based) is the area's; across the whole track, so a vehicle in another lane
	/// passes it as a miss. An obstacle is hit only in its lane.
	/// </summary>
	static T Area<T>(GameObject section, string name, int lane, float z, string function, int layer) where T : AreaBase
	{
		float x = lane == 0 ? 0 : (lane - 2) * LaneWidth;
		GameObject go = Obj(name, section, new Vector3(x, 0, z));
		go.layer = layer;
		Box(go, new Vector3(layer == ObstacleLayer ? 0 : -x, 1, 0), new Vector3(layer == ObstacleLayer ? LaneWidth * 0.8f : 3 * LaneWidth, 2, 1), true);
		T area = go.AddComponent<T>();
		area.FunctionName = function;
		area.Target = AreaBase.SendMessageTarget.Player;
		area.MessageType = AreaBase.AreaMessageType.Send;
		area.MessageOptions = SendMessageOptions.DontRequireReceiver;
		area.CheckLaneIndex = lane != 0;
		area.LaneIndex = lane;
		area.HitAction = AreaBase.AreaHideType.Nothing;
		return area;
	}

	/// <summary>A row of five power cells in one lane, from z on, each with its visual under SpecialPivot.</summary>
	static void PowerCells(GameObject section, int lane, float z)
	{
		for (int i = 0; i < 5; i++)
		{
			PowerCell cell = Area<PowerCell>(section, "PowerCell" + lane + "_" + i, lane, z + i * 3, "PowerCellHit", AreaLayer);
			cell.FunctionNameOnMiss = "PowerCellPassed";
			cell.SendThisAsParameter = true;
			cell.IndexInSection = i;
			cell.HitAction = AreaBase.AreaHideType.HideAndReenable;
			cell.SpecialPivot = Obj("Visual", cell.gameObject).transform;
			cell.SpecialPivot.gameObject.AddComponent<Renderer>();
		}
	}
}
