/*
 * Coordinates each round of the game: it gathers every resetable component in the scene, starts a
 * round through InitGame, ends it through EndGame, and puts the scene back through the reset
 * steps. All state is static and shared through Current, so menus, managers and player code read
 * flags such as State, IsPaused and Settings without holding a reference. A round must begin with
 * InitGame, which runs PreInit, Init and PostInit, and end with EndGame, which runs PreReset and,
 * in debug mode, after a 2.5 second delay or on request, Reset and PostReset. Settings arrive
 * asynchronously after Start, and every Log call appends device and player details before writing
 * to the Unity console.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class GameManager : FoxBase {

	#region Fields

	public bool LoadAsync;
	public bool DirectStart;
	public bool IsReleaseBuild;
	public bool IsUTBuild;

	/// <summary>
	/// Cached instance behind Current.
	/// </summary>
	private static GameManager _Current;

	public float UnitMultiplier = 4.0f;
	public string VersionName = "1.0.3";

	#endregion

	#region Events

	public event EventHandler SettingsLoaded;

	public event EventHandler GamePaused;
	public event EventHandler GameResumed;

	public event EventHandler SectionsLoaded;
	public event GameEndedEventHandler GameEnded;
	public delegate void GameEndedEventHandler(GameEndStatus status);

	#endregion

	#region Properties

	/// <summary>
	/// Repeats the GetObject lookup whenever the cached value is null, so it can return null until
	/// a GameManager exists.
	/// </summary>
	public static GameManager Current {
		get {
			if (_Current == null)
				_Current = GetObject<GameManager>();

			return _Current;
		}
	}

	public static bool HasUniqueID {
		get { return PlayerPrefs.HasKey(UniqueIDKey); }
	}

	/// <summary>
	/// Checks the in-memory cache, then PlayerPrefs, and otherwise creates a new GUID and saves it,
	/// so one ID lasts across sessions until the prefs are deleted.
	/// </summary>
	public static string UniqueID {
		get {
			if (!string.IsNullOrEmpty(CachedID)) {
				return CachedID;
			}
			else if (HasUniqueID) {
				CachedID = PlayerPrefs.GetString(UniqueIDKey);
				return CachedID;
			}
			else {
				CachedID = Guid.NewGuid().ToString();
				PlayerPrefs.SetString(UniqueIDKey, CachedID);
				return CachedID;
			}
		}
	}

	public static GameOptions Settings { get; private set; }

	private static float TimeScaleBeforePause { get; set; }

	public static GameState State { get; set; }

	public static PlayerSex CurrentSex { get; set; }

    public static bool IsPaused { get { return State == GameState.Paused; } }

	public static GameEndStatus LastGameStatus { get; private set; }

	public static bool IsDebugMode { get; set; }

	/// <summary>
	/// True when the underlying integer of LastGameStatus is 0, 1 or 2, so this depends on the
	/// declaration order of GameEndStatus.
	/// </summary>
	public static bool DidJumpLastTime {
		get {
			int status = (int) LastGameStatus;
			return status >= 0 && status <= 2;
		}
	}

	/// <summary>
	/// True for underlying values 1 to 3 inclusive, which overlaps DidJumpLastTime on 1 and 2.
	/// </summary>
	public static bool ReachedEndLastTime {
		get {
			int status = (int) LastGameStatus;
			return status > 0 && status <= 3;
		}
	}

	public static bool IsFullyLoaded { get; private set; }

	public static bool HasReset { get; private set; }

	/// <summary>
	/// Needs Settings, which is assigned only in SettingsLoadedAsync, and RaceDistances, which
	/// OnEnable creates. It looks for two races in a row that were both shorter than 1000; for
	/// example, distances [1500, 800, 900] give true at the 800 and 900 pair, and [800, 1500, 900]
	/// give false.
	/// </summary>
	public static bool NeedHelpPopup {
		get {
			if (Settings.HelpPopupShown)
				return false;

			if (NumberOfRacesInSession > 10)
				return false;

			for (int i = 0; i < RaceDistances.Count - 1; i++) {
				if (RaceDistances[i] < 1000 && RaceDistances[i + 1] < 1000)
					return true;
			}

			return false;
		}
	}

	public static int NumberOfRacesInSession {
		get { return RaceDistances.Count; }
	}

	public static List<int> RaceDistances { get; set; }

	public static string DeviceModel { get; private set; }

	/// <summary>
	/// Never returns 0, so callers can divide by it while Pause has set the time scale to 0.
	/// </summary>
	public static float ClampedTimeScale {
		get { return Mathf.Clamp(Time.timeScale, 0.00001f, float.MaxValue); }
	}

	public static int SystemMemorySize { get; set; }

	public static string OperatingSystem { get; set; }

	public static string GameVersion { get; private set; }

	public static bool LastGameWasTutorial { get; private set; }

	private static string UniqueIDKey { get { return "UniqueDeviceID"; } }
	private static string CachedID { get; set; }

	private static bool IsInitializing { get; set; }

	private static float LastInitTime { get; set; }

	/// <summary>
	/// Filled by GetAllResetable; a component that implements IAdvancedResetable is also in this
	/// set.
	/// </summary>
	private static HashSet<IResetable> ResetableScripts { get; set; }

	private static HashSet<IAdvancedResetable> AdvancedResetableScripts { get; set; }

	/// <summary>
	/// Stores snapshots of transforms taken when the scan ran, which Reset puts back.
	/// </summary>
	private static HashSet<ResetableObject> ResetTransforms { get; set; }

	#endregion

	#region MonoBehaviour

	/// <summary>
	/// HasReset starts true, so the first InitGameAsync skips ResetDelayed.
	/// </summary>
	protected void OnEnable() {
		DeviceModel = SystemInfo.deviceModel;
		OperatingSystem = SystemInfo.operatingSystem;
		SystemMemorySize = SystemInfo.systemMemorySize;
		GameVersion = VersionName;

		State = GameState.Idle;

		if (Player.Current != null) {
			Player.Current.Died += PlayerDied;
            Player.Current.AutoPilotActivated += AutopilotActivated;
		}

		// Scans before the optional additive load; LoadSections scans again later without
		// clearing.
		GetAllResetable(true);

		// When LoadAsync is set, InitGameAsync must start LoadSections before it can pass its
		// loading wait.
		IsFullyLoaded = !LoadAsync;

		if (DirectStart) {
			// DirectStart skips the menus and starts a round shortly after enable, and it also
			// turns on debug mode, so EndGame restarts the round on its own.
			Invoke("InitGame", 0.3f);
			IsDebugMode = true;
		}

		HasReset = true;

		RaceDistances = new List<int>();

		// Sends Unity log messages through HandleLog, which adds the device and player details
		// from Log.
		Application.RegisterLogCallback(HandleLog);
	}

	protected void Start() {

		// When sections are not loaded asynchronously, they are already present, so listeners hear
		// about them right away.
		if (!LoadAsync)
			if (SectionsLoaded != null)
				SectionsLoaded(this, null);

		GameOptions opt = new GameOptions();
		// Settings stays null until this callback runs.
		opt.LoadFromPrefs(SettingsLoadedAsync);
	}

	/// <summary>
	/// Without saved prefs, the defaults take their volumes from the current mixer levels. A
	/// tutorial still marked Running from an earlier session is turned into ManualOn.
	/// </summary>
	private void SettingsLoadedAsync(SettingsBase options, bool prefsExisted) {
		if (!prefsExisted) {
			Settings = new GameOptions();
			Settings.MusicVolume = SoundMixer.GetVolume("Music");
			Settings.SoundFXVolume = SoundMixer.GetVolume("SoundFX");
		}
		else {
			Settings = (GameOptions) options;
		}
		if (Settings.TutorialState == TutorialEnabledState.Running) {
			Settings.TutorialState = TutorialEnabledState.ManualOn;
		}

		if (SettingsLoaded != null)
			SettingsLoaded(this, null);
	}

	/// <summary>
	/// Finds every component that implements IResetable. It also records each one's transform so
	/// Reset can restore its placement. Passing clear as false adds to the existing sets, which is
	/// how additively loaded sections join in.
	/// </summary>
	private void GetAllResetable(bool clear) {
		if (clear) {
			ResetableScripts = new HashSet<IResetable>();
			AdvancedResetableScripts = new HashSet<IAdvancedResetable>();
			ResetTransforms = new HashSet<ResetableObject>();
		}

		Component[] comps = FindObjectsOfType(typeof(Component)) as Component[];
		foreach (Component c in comps) {
			if (c is IResetable) {
				if (c is IAdvancedResetable) {
					AdvancedResetableScripts.Add(c as IAdvancedResetable);
				}

				ResetableScripts.Add(c as IResetable);
				ResetTransforms.Add(new ResetableObject(c.transform));
			}
		}
	}

	/// <summary>
	/// Waits 3 seconds, loads the "sections" scene additively, then scans it. Setting IsFullyLoaded
	/// releases the wait loop in InitGameAsync.
	/// </summary>
	private IEnumerator LoadSections() {
		yield return new WaitForSeconds(3f);
		AsyncOperation op = Application.LoadLevelAdditiveAsync("sections"); 
		yield return op;

		GetAllResetable(false);

		IsFullyLoaded = true;

		if (SectionsLoaded != null)
			SectionsLoaded(this, null);
	}

	#endregion

	#region Methods

	public void EndGame(GameEndStatus status) {

        EndGame(status, false);
    }

    /// <summary>
    /// Tutorial and Quit endings are left out of RaceDistances and achievement checks. A pending
    /// DirectStart InitGame is cancelled first so a new round cannot start while this one shuts
    /// down.
    /// </summary>
    public void EndGame(GameEndStatus status, bool immediateReset) {
        if (status != GameEndStatus.Tutorial && status != GameEndStatus.Quit) {
            RaceDistances.Add(ScoreManager.Current.TotalDistanceTravelled);
        }

        LastGameStatus = status;
		Current.CancelInvoke("InitGame");
        MusicManager.Stop(status == GameEndStatus.Tutorial); // If it's tutorial, just stop the music as we will put on the menu music later
        State = GameState.Idle;
		// Runs while the round's objects are still in place, before the time scale and menus
		// change.
		PreReset();

		Time.timeScale = 1f; // Restore default timescale
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		CurrencyManager.RegulateRefunds();

		if (status != GameEndStatus.Tutorial && status != GameEndStatus.Quit) {
			AchievementManager.CheckAchievements();
		}

		if (GameEnded != null)
			GameEnded(status);
        
		LastGameWasTutorial = false;
		// Debug mode resets right away and restarts the round. Otherwise a tutorial ending only
		// disables the tutorial, a normal ending shows the final menu unless it was a Quit and
		// adds earnings from TotalScore, and the reset waits 2.5 seconds unless immediateReset is
		// set.
		if (IsDebugMode) {
			ResetDebugMode();
		}
		else {
			if (TutorialManager.IsActive || status == GameEndStatus.Tutorial) {
				LastGameWasTutorial = true;
				TutorialManager.Disable();
			}
			else {
				if (status != GameEndStatus.Quit) {
					MenuManager.SwitchMenu(MenuType.Final);
				}
                CurrencyManager.AddEarningsFromScore(ScoreManager.Current.TotalScore);
            }

			if (immediateReset) {
				ResetDelayed();
			}
			else {
				Invoke("ResetDelayed", 2.5f);
			}
		}
	}

	/// <summary>
	/// Cancels any scheduled call first, because InitGameAsync can call this directly while the 2.5
	/// second Invoke from EndGame is still pending. That way the reset does not run twice.
	/// </summary>
	public void ResetDelayed() {
		CancelInvoke("ResetDelayed");
		if (LastGameStatus != GameEndStatus.Tutorial && LastGameStatus != GameEndStatus.Quit) {
			ScoreoidManager.AddScore(ScoreManager.Current.CurrentScore);
			SendLumosLog(LastGameStatus, false, false);
		}
		Lumos.ResumeTimer();
		if (Lumos.instance != null)
			Lumos.instance.SendQueued();
		Reset();
		PostReset();
		// Reset handlers may have changed the time scale or the volume, so both are forced back
		// afterwards.
		Time.timeScale = 1; // Make sure we ain't stuck on timescale 0
		AudioListener.volume = 1;
		HasReset = true;

    }

	/// <summary>
	/// Sends the log and then starts a new round after 0.5 seconds.
	/// </summary>
	private void ResetDebugMode() {
		Reset();
		PostReset();
		HasReset = true;
		SendLumosLog(LastGameStatus, false, false);
		if (Lumos.instance != null) {
			Lumos.instance.SendQueued();
		}
		Invoke("InitGame", 0.5f);
	}

	public static void Pause() {
		State = GameState.Paused;
		Time.timeScale = 0;
		MusicManager.Pause();
		if (Current.GamePaused != null)
			Current.GamePaused(null, null);
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static void Resume() {
		State = GameState.Running;

		// While powerup selection is open, the time scale is left as it is when play resumes.
		if (!PowerupManager.IsInSelectionMode)
			Time.timeScale = 1;
		
		MusicManager.Resume();
		if (Current.GameResumed != null)
			Current.GameResumed(null, null);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public static void SaveSettings() {
		Settings.SaveToPrefs();
	}

	/// <summary>
	/// Ignores the call while a start is in progress or within 3 seconds of the last one. For
	/// example, calls at 10.0 s and 11.5 s start only one round.
	/// </summary>
	public void InitGame() {
		if (IsInitializing || (LastInitTime > 0 && (Time.time - LastInitTime) < 3f)) {
			return;
		}
		LastInitTime = Time.time;
		IsInitializing = true;
		StartCoroutine(InitGameAsync());
	}

	/// <summary>
	/// Shows the loader menu and waits 0.7 seconds. It then resets if the last round was never
	/// reset and polls each frame until sections are loaded. After 30 seconds it logs a warning
	/// once, and only once ever, because the flag is saved. Finally it runs the three init steps in
	/// order and switches to the HUD.
	/// </summary>
	private IEnumerator InitGameAsync() {
		Lumos.PauseTimer();
		MenuManager.SwitchMenu(MenuType.MenuLoader);
		yield return new WaitForSeconds(.7f);
		if (!HasReset) {
			ResetDelayed();
		}

		if (LoadAsync && !IsFullyLoaded) {
			StartCoroutine(LoadSections());
		}
		float start = Time.time;

		while (!IsFullyLoaded) {
			yield return new WaitForEndOfFrame();
			if (Time.time - start > 30 && !Settings.HaveLoggedSlowLoading) {
				Settings.HaveLoggedSlowLoading = true;
				SaveSettings();
				LogWarning("30 seconds elapsed without loading");
			}
		}

		PreInit();
		Init();
		PostInit();

		MenuManager.SwitchMenu(MenuType.HUD);

		HasReset = false;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		IsInitializing = false;
	}

	/// <summary>
	/// The try wraps the whole loop, so an exception from one script skips the scripts after it in
	/// this pass. The exception is logged instead of stopping the coroutine.
	/// </summary>
	private void PreInit() {
		try {
			foreach (IAdvancedResetable res in AdvancedResetableScripts) {
				res.PreInit();
			}
		}
		catch (Exception e) {
			LogError("PreInit failed: " + e.Message + "\n" + e.StackTrace);
		}
	}

	private void Init() {
        MusicManager.Play(true, true);

        try {
			foreach (IResetable res in ResetableScripts) {
				res.InitializeGame();
			}
		}
		catch (Exception e) {
			LogError("Init failed: " + e.Message + "\n" + e.StackTrace);
		}
	}

	private void PostInit() {
		try {
			foreach (IAdvancedResetable res in AdvancedResetableScripts) {
				res.PostInit();
			}
		}
		catch (Exception e) {
			LogError("PostInit failed: " + e.Message + "\n" + e.StackTrace);
		}
		// Set even if an init step threw.
		State = GameState.Running;
	}

	private void PreReset() {
		try {
			foreach (IAdvancedResetable res in AdvancedResetableScripts) {
				res.PreReset();
			}
		}
		catch (Exception e) {
			LogError("PreReset failed: " + e.Message + "\n" + e.StackTrace);
		}
	}

	/// <summary>
	/// Transforms are put back first, so ResetGame handlers see their objects in the recorded
	/// positions.
	/// </summary>
	private void Reset() {
		try {
			foreach (ResetableObject obj in ResetTransforms) {
				obj.Reset();
			}

			foreach (IResetable res in ResetableScripts) {
				res.ResetGame();
			}
		}
		catch (Exception e) {
			LogError("Reset failed: " + e.Message + "\n" + e.StackTrace);
		}
	}

	private void PostReset() {
		try {
			foreach (IAdvancedResetable res in AdvancedResetableScripts) {
				res.PostReset();
			}
		}
		catch (Exception e) {
			LogError("PostReset failed: " + e.Message + "\n" + e.StackTrace);
		}
	}

	/// <summary>
	/// Lets RescueManager take over when it can. Only otherwise does the death end the game.
	/// </summary>
	private void PlayerDied(GameEndStatus status, Vector2 position) {
		if (RescueManager.CanRescue) {
			RescueManager.InitRescue(status);
		}
		else {
			EndGame(status);
		}
	}

	/// <summary>
	/// Starts the outro instead of ending the game. With no power cells left, bonuses are applied
	/// and the status comes from the last medal through ref. Otherwise the status is BarrierFail.
	/// </summary>
	private void AutopilotActivated(object sender, System.EventArgs e) {
		GameEndStatus status = GameEndStatus.None;
		if (PowerCellManager.PowerCellsRemaining <= 0) {
			ScoreManager.Current.ApplyBonuses();
			ScoreManager.Current.GetLastMedal(ref status);
		}
		else {
			status = GameEndStatus.BarrierFail;
		}

		OutroManager.Current.InitOutro(status);
		ScoreManager.Current.StopCounting();
	}

	/// <summary>
	/// Does nothing when death colliders are ignored or when neither build flag is set. Fields are
	/// positional and joined by '|', so adding or reordering one shifts every later column.
	/// </summary>
	public void SendLumosLog(GameEndStatus status, bool isResurrecting, bool isRescuing) {
		if (Player.Current.Settings.IgnoreDeathColliders) {
			return;
		}
		if (!IsUTBuild && !IsReleaseBuild) {
			return;
		}

		List<object> parameters = new List<object>();
		parameters.Add(status);
		parameters.Add(UniqueID);
		parameters.Add(TrackBuilder.Current.CurrentGameSection != null ? TrackBuilder.Current.CurrentGameSection.Name : "start");
		parameters.Add(Player.Current.CurrentCoordinates.x + "." + Player.Current.CurrentCoordinates.y);
		parameters.Add(ScoreManager.Current.TotalDistanceTravelled);
		parameters.Add(ScoreManager.Current.PowerCellsCollected);
		parameters.Add(ScoreManager.Current.TotalScore);
		parameters.Add(ScoreManager.Current.TotalSpeedScore);
		parameters.Add(ScoreManager.Current.MaxSpeedPadsComboCount);
		parameters.Add(ScoreManager.Current.TotalSpeedPadComboScore);
		parameters.Add(ScoreManager.Current.MaxPowerCellComboCount);
		parameters.Add(ScoreManager.Current.TotalPowerCellScore);
		parameters.Add(ScoreManager.Current.GetScoreForSpeedLevel("1"));
		parameters.Add(ScoreManager.Current.GetScoreForSpeedLevel("2"));
		parameters.Add(ScoreManager.Current.GetScoreForSpeedLevel("3"));
		parameters.Add(ScoreManager.Current.GetScoreForSpeedLevel("4"));
		parameters.Add(ScoreManager.Current.TotalNearMissScore);
		parameters.Add(PowerupManager.GetPowerupAvailabilityState(PowerupType.Resurrection));
		parameters.Add(PowerupManager.GetPowerupAvailabilityState(PowerupType.Magnet));
		parameters.Add(PowerupManager.GetPowerupAvailabilityState(PowerupType.Invincible));
		parameters.Add(PowerupManager.GetPowerupAvailabilityState(PowerupType.Boost));
		parameters.Add(PowerupManager.GetPowerupAvailabilityState(PowerupType.Shield));

		parameters.Add(PowerupManager.GetPowerupUsageState(PowerupType.Resurrection));
		parameters.Add(PowerupManager.GetPowerupUsageState(PowerupType.Invincible));
		parameters.Add(PowerupManager.GetPowerupUsageState(PowerupType.Magnet));

		parameters.Add(PowerCellManager.PowerCellsRemaining < 0);

		StringBuilder sectionsString = new StringBuilder();
		foreach (TrackSection sec in TrackBuilder.Current.EnteredSections) {
			sectionsString.Append(sec.name + ";");
		}
		parameters.Add(sectionsString.ToString());

		parameters.Add(isResurrecting);
		parameters.Add(DeviceModel);
		parameters.Add(PerformanceManager.IsOptimized);
		parameters.Add(TrackBuilder.Current.TracksGenerated);
		parameters.Add(isRescuing);
		parameters.Add(StoreManager.StoreItemsConfirmed);
		parameters.Add(RescueManager.GameRescueCount);
		parameters.Add(GameVersion);

		StringBuilder builder = new StringBuilder();
		foreach (object obj in parameters) {
			builder.Append(obj.ToString() + "|");
		}
		// Only the trailing separator from the last field is removed.
		string msg = builder.ToString().TrimEnd('|');
		Debug.Log(msg);
	}

	#endregion

	#region Error handling

	public static void LogError(string msg) {
		Log(msg, LogType.Error);
	}

	public static void LogWarning(string msg) {
		Log(msg, LogType.Warning);
	}

	public static void Log(string msg) {
		Log(msg, LogType.Log);
	}

	/// <summary>
	/// Appends " | key: value" pairs after the message, for example "Init failed | Device model:
	/// ... | RAM: ...". Player details are added only when ScoreoidManager has a player. Assert and
	/// Exception are written as errors.
	/// </summary>
	public static void Log(string msg, LogType type) {
		Dictionary<string, object> extraInfo = new Dictionary<string, object>();
		extraInfo.Add("Device model", DeviceModel);
		extraInfo.Add("Platform", ScoreoidManager.Platform);
		extraInfo.Add("RAM", SystemMemorySize);
		extraInfo.Add("OS", OperatingSystem);
		extraInfo.Add("Game version", GameVersion);
		if (ScoreoidManager.HasPlayer) {
			extraInfo.Add("User", ScoreoidManager.Player.Username);
			extraInfo.Add("Country", ScoreoidManager.Player.HasCountry ? ScoreoidManager.Player.Country : "Unknown");
			extraInfo.Add("Accepted leaderboards: ", ScoreoidManager.HasApprovedConditions);
		}

		StringBuilder sb = new StringBuilder(msg);
		foreach (KeyValuePair<string,object> pair in extraInfo) {
			sb.Append(string.Format(" | {0}: {1}", pair.Key, pair.Value));
		}

		string message = sb.ToString();
		switch (type) {
			case LogType.Assert:
			case LogType.Error:
			case LogType.Exception:
				Debug.LogError(message);
				break;

			case LogType.Log:
				Debug.Log(message);
				break;

			case LogType.Warning:
				Debug.LogWarning(message);
				break;
            default:
                Debug.Log(message);
                break;
		}
	}

	/// <summary>
	/// Maps each Unity log type to the matching wrapper. Types outside the listed cases are
	/// dropped.
	/// </summary>
	private void HandleLog(string logString, string stackTrace, LogType type) {
		switch (type) {
			case LogType.Assert:
			case LogType.Error:
			case LogType.Exception:
				LogError(logString);
				break;

			case LogType.Log:
				Log(logString);
				break;

			case LogType.Warning:
				LogWarning(logString);
				break;
		}
	}

	#endregion
}

/// <summary>
/// Snapshot of a transform's parent and placement, taken when it is constructed.
/// </summary>
internal struct ResetableObject {

	#region Properties

	public Vector3 Position { get; set; }
	public Quaternion Rotation { get; set; }

	public Vector3 LocalPosition { get; set; }
	public Quaternion LocalRotation { get; set; }

	public Transform Parent { get; set; }
	public Transform StoredTransform { get; set; }

	#endregion

	public ResetableObject(Transform input) : this() {
		Position = input.position;
		Rotation = input.rotation;
		LocalPosition = input.localPosition;
		LocalRotation = input.localRotation;
		Parent = input.parent;
		StoredTransform = input;
	}

    /// <summary>
    /// The parent is restored first so the local values apply relative to the recorded parent. The
    /// local assignments come last and set the final placement.
    /// </summary>
    public void Reset() {
		StoredTransform.parent = Parent;
		StoredTransform.position = Position;
		StoredTransform.rotation = Rotation;
		StoredTransform.localPosition = LocalPosition;
		StoredTransform.localRotation = LocalRotation;
	}
}

/// <summary>
/// Player preferences that are saved and loaded through SettingsBase. The constructor sets full
/// volume, automatic tutorial and intro, unknown performance, and a swipe sensitivity of 0.5.
/// </summary>
[Serializable]
public class GameOptions : SettingsBase {

	#region Properties

	public float MusicVolume { get; set; }
	public float SoundFXVolume { get; set; }

	public TutorialEnabledState TutorialState { get; set; }
	public IntroEnabledState IntroState { get; set; }

	public DevicePerformance Performance { get; set; }

	public bool HelpPopupShown { get; set; }

	public bool PowerupsPopupShown { get; set; }

	public bool FirstGamePopupShown { get; set; }

	public bool HaveTestedPerfInGameMode { get; set; }

	public bool HaveLoggedLowQualityFPS { get; set;}

	public bool HaveLoggedDPI { get; set; }

	public bool HaveLoggedSlowLoading { get; set; }

	public float SwipeSensitivity { get; set; }

	#endregion

	public GameOptions() {
		MusicVolume = SoundFXVolume = 1f;
		TutorialState = TutorialEnabledState.AutomaticOn;
		IntroState = IntroEnabledState.AutomaticOn;
		Performance = DevicePerformance.Unknown;

		SwipeSensitivity = 0.5f;
	}
}
