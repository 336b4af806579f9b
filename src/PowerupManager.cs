/*
 * Collects every PowerupBase in the scene and follows their StateChanged events to track which
 * powerups are running. It also runs a slow-motion selection flow. A down swipe or Ctrl+Down
 * starts a coroutine that ramps Time.timeScale down to SlomoSpeed, waits until a user-activated
 * powerup starts running, then ramps back to 1. Code outside the coroutine stops it only by
 * setting ExitSelectionFlow, which the coroutine checks once per frame. Resurrect and
 * ActivateRescue deactivate running powerups before activating their own. When activated,
 * ResurrectionPowerup notifies every IAdvancedResetable, shows the white screen and countdown on
 * the HUD, then ends the resurrection and deactivates itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Many static members go through Current, so one instance must be in the scene, and its Awake must
/// run before anything else reads Powerups. The game's reset cycle drives it through
/// IAdvancedResetable.
/// </summary>
public class PowerupManager : FoxBase, IAdvancedResetable
{
    public GUIStyle Style;
    public Texture2D ActiveBack;
    public Texture2D InactiveBack;
    public AudioSource SlomoSound;

    /// <summary>
    /// The fade durations come out in real seconds, because the ramp cancels the time scaling (see
    /// the ramp steps in PowerupSelectionFlow).
    /// </summary>
    public float SlomoFadeDownDuration = 0.4f;
    public float SlomoFadeUpDuration = 1f;
    public float SlomoDuration = 5f;
    /// <summary>
    /// This is the timeScale held while the player picks a powerup; 0.05 is one twentieth of normal
    /// speed.
    /// </summary>
    public float SlomoSpeed = 0.05f;

    /// <summary>
    /// Raised with null EventArgs as soon as a selection flow starts.
    /// </summary>
    public event EventHandler PowerupSelectionModeActivated;

    static PowerupManager _Current;

    /// <summary>
    /// Found lazily with GetObject on first access and cached after that.
    /// </summary>
    public static PowerupManager Current
    {
        get
        {
            if (_Current == null)
            {
                _Current = GetObject<PowerupManager>();
            }
            return _Current;
        }
    }

    public static List<PowerupBase> Powerups
    {
        get;
        set;
    }

    /// <summary>
    /// Holds the powerups currently in Running. PowerupChanged adds on Running and removes on
    /// Ended, and ResetGame clears it.
    /// </summary>
    public static List<PowerupBase> ActivePowerups
    {
        get;
        private set;
    }

    /// <summary>
    /// Builds a new list on every call, keeping powerups marked Available that are not Disabled.
    /// </summary>
    public static List<PowerupBase> AvailablePowerups
    {
        get
        {
            List<PowerupBase> powerups = new List<PowerupBase>();
            foreach (PowerupBase pwr in Powerups)
            {
                if (pwr.Availability == PowerupBase.PowerupAvailability.Available && pwr.State != PowerupBase.PowerupState.Disabled)
                {
                    powerups.Add(pwr);
                }
            }
            return powerups;
        }
    }

    /// <summary>
    /// A type is set to true the first time it reaches Running in a run. InitializeGame clears it,
    /// and GetPowerupUsageState reads it.
    /// </summary>
    public static Dictionary<PowerupType, bool> ActivationStates
    {
        get;
        set;
    }

    public static Dictionary<PowerupType, bool> AvailabilityStates
    {
        get;
        set;
    }

    public static GameEndStatus LastCrashStatus
    {
        get;
        private set;
    }

    public static bool UsedResurrectionLastRun
    {
        get;
        private set;
    }

    /// <summary>
    /// True if any running powerup has MakesPlayerInvincible set; false when none are running.
    /// </summary>
    public static bool PlayerIsInvincible
    {
        get
        {
            foreach (PowerupBase powerup in ActivePowerups)
            {
                if (powerup.MakesPlayerInvincible)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static bool PlayerCanResurrect
    {
        get
        {
            return Current.Resurrection.State == PowerupBase.PowerupState.Waiting;
        }
    }

    /// <summary>
    /// Any state other than Disabled counts here, so a Waiting boost also reports true.
    /// </summary>
    public static bool HasBoostActive
    {
        get
        {
            return Current.Boost.State != PowerupBase.PowerupState.Disabled;
        }
    }

    public static bool HasShieldActive
    {
        get
        {
            return Current.Shield.State != PowerupBase.PowerupState.Disabled;
        }
    }

    public static bool IsResurrecting
    {
        get
        {
            return Current.Resurrection.State == PowerupBase.PowerupState.Running;
        }
    }

    public static bool IsInSelectionMode
    {
        get;
        private set;
    }

    public ResurrectionPowerup Resurrection
    {
        get;
        private set;
    }

    public RescuePowerup Rescue
    {
        get;
        set;
    }

    public BoostPowerup Boost
    {
        get;
        private set;
    }

    public ShieldPowerup Shield
    {
        get;
        private set;
    }

    public InvinciblePowerup Invincible
    {
        get;
        private set;
    }

    public MagnetPowerup Magnet
    {
        get;
        private set;
    }

    float RefSpeedFadeDown;
    float RefSpeedFadeUp;

    /// <summary>
    /// Every gate must pass. The last check also needs at least one OnUserAction powerup in
    /// Waiting, otherwise there would be nothing to pick.
    /// </summary>
    bool CanActivateSelectionFlow
    {
        get
        {
            if (PathFinder.Current.State != PathFinder.PathFinderState.Active)
            {
                return false;
            }

            if (GameCamera.Current.IntroCamRunning)
            {
                return false;
            }
            
            if (IsInSelectionMode)
            {
                return false;
            }

            if (Player.Current.State == Player.PlayerState.Autopilot)
            {
                return false;
            }

            if (GameManager.State != GameState.Running)
            {
                return false;
            }

            foreach (PowerupBase powerup in Powerups)
            {
                if (powerup.State == PowerupBase.PowerupState.Waiting && powerup.Activation == PowerupBase.PowerupActivationMode.OnUserAction)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Polled by all three loops of PowerupSelectionFlow. ResetSelectionMode clears it.
    /// </summary>
    bool ExitSelectionFlow
    {
        get;
        set;
    }

    Queue SelectionModeQueue
    {
        get;
        set;
    }

    /// <summary>
    /// Set by PowerupChanged when an OnUserAction powerup starts running, and ends the waiting loop
    /// of the selection flow.
    /// </summary>
    bool ActivatedPowerup
    {
        get;
        set;
    }

    /// <summary>
    /// Subscribes to every powerup's StateChanged before any state can change. Each
    /// GetPowerupByType call throws if its type is missing, so all five of those powerups must
    /// exist.
    /// </summary>
    void Awake()
    {
        ActivePowerups = new List<PowerupBase>();
        Powerups = new List<PowerupBase>(GetObjects<PowerupBase>());
        foreach (PowerupBase powerup in Powerups)
        {
            powerup.StateChanged += PowerupChanged;
        }
        Boost = GetObject<BoostPowerup>();
        Shield = GetPowerupByType<ShieldPowerup>(PowerupType.Shield);
        Resurrection = GetPowerupByType<ResurrectionPowerup>(PowerupType.Resurrection);
        Invincible = GetPowerupByType<InvinciblePowerup>(PowerupType.Invincible);
        Magnet = GetPowerupByType<MagnetPowerup>(PowerupType.Magnet);
        Rescue = GetPowerupByType<RescuePowerup>(PowerupType.Rescue);
        ActivationStates = new Dictionary<PowerupType, bool>();
        AvailabilityStates = new Dictionary<PowerupType, bool>();
        SelectionModeQueue = new Queue();
        // SwipeDetector and GameManager singletons must already be reachable when Awake runs.
        SwipeDetector.Current.MobileInputDetected += SwipeDetected;
        GameManager.Current.GameResumed += GameResumed;
        GameManager.Current.GamePaused += GamePaused;
    }

    void GamePaused(object sender, EventArgs e)
    {
        // Mutes the slow-motion sound while paused. A running ramp rewrites the volume every
        // frame.
        SlomoSound.volume = 0;
    }

    void GameResumed(object sender, EventArgs e)
    {
        // Restarts the flow from the top. If timeScale is already at SlomoSpeed, the fade-down
        // loop is skipped and the flow goes straight back to waiting.
        if (IsInSelectionMode)
        {
            StopAllCoroutines();
            StartCoroutine(PowerupSelectionFlow());
        }
    }

    void SwipeDetected(object sender, MobileInputEvent e)
    {
        if (e.Direction != SwipeDetector.Direction.Down) return;
        
        if (CanActivateSelectionFlow)
        {
            StartCoroutine(PowerupSelectionFlow());
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.DownArrow) && Input.GetKey(KeyCode.LeftControl))
        {
            if (CanActivateSelectionFlow)
            {
                StartCoroutine(PowerupSelectionFlow());
            }
        }
    }

    /// <summary>
    /// Three phases: fade down, wait for a powerup to start, fade up. Each phase tears down through
    /// ResetSelectionMode if an exit is requested.
    /// </summary>
    IEnumerator PowerupSelectionFlow()
    {
        IsInSelectionMode = true;
        ActivatedPowerup = false;

        if (PowerupSelectionModeActivated != null)
        {
            PowerupSelectionModeActivated(this, null);
        }

        // With the defaults, totalDrop = 0.95 and step = 0.95 / 0.4 = 2.375 per real second, so
        // slow motion is reached after about 0.4 s.
        float totalDrop = 1f - SlomoSpeed; //1 minus target slomo speed
        float step = totalDrop / SlomoFadeDownDuration;

        SlomoSound.Play();
        while (Time.timeScale > SlomoSpeed)
        {
            if (ExitSelectionFlow)
            {
                ResetSelectionMode();
                yield break;
            }
            // Time.deltaTime is already multiplied by timeScale, so dividing by timeScale makes
            // each frame drop by step times real elapsed time. This keeps the ramp linear in real
            // time.
            Time.timeScale -= (step / Time.timeScale) * Time.deltaTime;
            MusicManager.SetPitchBasedOnTimeScale();
            SlomoSound.volume = (1f - Time.timeScale) * SoundMixer.SoundFXMultiplier;
            yield return new WaitForEndOfFrame();
        }

        // Snaps to the exact target, since the last step can overshoot below it.
        Time.timeScale = SlomoSpeed;
        MusicManager.Pause();

        // Player input stays off while waiting and comes back on once a powerup has started.
        Player.Current.SetInputState(false);
        while (!ActivatedPowerup)
        {
            if (ExitSelectionFlow)
            {
                ResetSelectionMode();
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
        ActivatedPowerup = false;

        // The fade up reuses totalDrop over SlomoFadeUpDuration: 0.95 / 1 = 0.95 per real second,
        // about one second back to full speed.
        step = totalDrop / SlomoFadeUpDuration;
        Player.Current.SetInputState(true);
        MusicManager.Resume();
        while (Time.timeScale < 1f)
        {
            if (ExitSelectionFlow)
            {
                ResetSelectionMode();
                yield break;
            }
            Time.timeScale += (step / Time.timeScale) * Time.deltaTime;
            MusicManager.SetPitchBasedOnTimeScale();
            SlomoSound.volume = (1f - Time.timeScale) * SoundMixer.SoundFXMultiplier;
            yield return new WaitForEndOfFrame();
        }
        SlomoSound.volume = 0;
        SlomoSound.Stop();
        // Snaps to 1, since the last step can overshoot above it.
        Time.timeScale = 1;
        MusicManager.ResetPitch();
        IsInSelectionMode = false;
        yield break;
    }

    /// <summary>
    /// Only raises the flag. The teardown happens on the coroutine's next frame check. Callers in
    /// this class set the flag only while IsInSelectionMode is true.
    /// </summary>
    public void InitResetSelectionMode()
    {
        ExitSelectionFlow = true;
    }

    /// <summary>
    /// Music resumes only if the game is running, and timeScale is left alone while RescueManager
    /// is active.
    /// </summary>
    void ResetSelectionMode()
    {
        StopCoroutine("PowerupSelectionFlow");
        IsInSelectionMode = false;
        ExitSelectionFlow = false;
        MusicManager.ResetPitch();
        if (GameManager.State == GameState.Running)
        {
            MusicManager.Resume();
        }
        if (!RescueManager.IsActive)
        {
            Time.timeScale = 1;
        }
        SlomoSound.Stop();
    }

    /// <summary>
    /// Returns the first powerup of that type, cast to T. It throws if no powerup has the type, and
    /// the cast throws if the match is not a T.
    /// </summary>
    public static T GetPowerupByType<T>(PowerupType type) where T : PowerupBase
    {
        foreach (PowerupBase powerup in Powerups)
        {
            if (powerup.Type == type)
            {
                return (T)powerup;
            }
        }
        throw new Exception("No powerup with the type provided found: " + type);
    }

    /// <summary>
    /// Only Running and Ended are handled. An ended powerup goes back to Waiting if it is
    /// MultipleUse or DebugReEnable is set, otherwise to Disabled; neither of those states is
    /// handled by this switch.
    /// </summary>
    void PowerupChanged(PowerupBase powerup, PowerupBase.PowerupState newState)
    {
        switch (newState)
        {
            case PowerupBase.PowerupState.Running:
                ActivePowerups.Add(powerup);
                ActivationStates[powerup.Type] = true;
                if (powerup.Activation == PowerupBase.PowerupActivationMode.OnUserAction)
                {
                    ActivatedPowerup = true;
                }
                break;
            case PowerupBase.PowerupState.Ended:
                ActivePowerups.Remove(powerup);
                if (powerup.Usage == PowerupBase.PowerupUsageMode.MultipleUse || powerup.DebugReEnable)
                {
                    powerup.SetState(PowerupBase.PowerupState.Waiting);
                }
                else
                {
                    powerup.SetState(PowerupBase.PowerupState.Disabled);
                }
                break;
        }
    }

    public static void DisableAllPowerups()
    {
        // Loops over a snapshot array so ActivePowerups can change during the loop, for example
        // when PowerupChanged removes an ended powerup.
        foreach (PowerupBase powerup in ActivePowerups.ToArray())
        {
            if (powerup.IsActive)
            {
                powerup.Deactivate();
            }
        }
    }

    /// <summary>
    /// Clears running powerups and asks the selection flow to exit, then records the crash status.
    /// The status is passed to the powerup before Activate, which logs it.
    /// </summary>
    public static void Resurrect(GameEndStatus status)
    {
        DisableAllPowerups();
        if (IsInSelectionMode)
        {
            Current.ExitSelectionFlow = true;
        }
        UsedResurrectionLastRun = true;
        LastCrashStatus = status;
        Current.Resurrection.SetStatus(status);
        Current.Resurrection.Activate();
    }

    public static void ActivateRescue(GameEndStatus status)
    {
        DisableAllPowerups();
        if (IsInSelectionMode)
        {
            Current.ExitSelectionFlow = true;
        }
        Current.Rescue.SetStatus(status);
        Current.Rescue.Activate();
    }

    public static void UseShield()
    {
        Current.Shield.Activate();
    }

    /// <summary>
    /// A type never activated this run reads as false.
    /// </summary>
    public static bool GetPowerupUsageState(PowerupType type)
    {
        if (ActivationStates.ContainsKey(type))
        {
            return ActivationStates[type];
        }
        return false;
    }

    public static bool GetPowerupAvailabilityState(PowerupType type)
    {
        if (AvailabilityStates.ContainsKey(type))
        {
            return AvailabilityStates[type];
        }
        return false;
    }

    #region "IResetable"

    /// <summary>
    /// Resets per-run state. Each Available powerup is marked in AvailabilityStates, and the queue
    /// gets one null entry for each of those that is OnUserAction.
    /// </summary>
    public void InitializeGame()
    {
        ActivationStates.Clear();
        AvailabilityStates.Clear();
        SelectionModeQueue.Clear();
        IsInSelectionMode = UsedResurrectionLastRun = ActivatedPowerup = false;
        foreach (PowerupBase powerup in Powerups)
        {
            if (powerup.Availability == PowerupBase.PowerupAvailability.Available)
            {
                AvailabilityStates.Add(powerup.Type, true);
                if (powerup.Activation == PowerupBase.PowerupActivationMode.OnUserAction)
                {
                    SelectionModeQueue.Enqueue(null);
                }
            }
        }
    }

    /// <summary>
    /// These IAdvancedResetable hooks have nothing to do in this class.
    /// </summary>
    public void InitResurrection(Vector3 position)
    {
    }

    public void EndResurrection()
    {
    }

    public void PreInit()
    {
    }
    #endregion

    #region IResetable Members

    public void PostInit()
    {
    }

    /// <summary>
    /// Only requests the exit. ResetGame then tears down directly through ResetSelectionMode and
    /// StopAllCoroutines.
    /// </summary>
    public void PreReset()
    {
        if (IsInSelectionMode)
        {
            Current.ExitSelectionFlow = true;
        }
    }

    public void ResetGame()
    {
        ResetSelectionMode();
        ActivePowerups.Clear();
        StopAllCoroutines();
    }

    public void PostReset()
    {
    }

    #endregion
}

/// <summary>
/// Resurrection powerup that pauses the run behind HUD screens and brings back every resettable
/// object at the player's last respawn point.
/// </summary>
public class ResurrectionPowerup : PowerupBase
{
    public Texture2D Back;

    public float Countdown = 3f;
    public float FadeTime = 1f;
    public float BackscreenTime = 3f;
    public float AcclerationTime = 3f;

    GameHUD HUD
    {
        get;
        set;
    }

    List<IAdvancedResetable> Resurrectable
    {
        get;
        set;
    }

    GameEndStatus StatusOnResurrection
    {
        get;
        set;
    }

    /// <summary>
    /// Set when the game pauses while this powerup is running; cleared only when ScreenFlow
    /// finishes.
    /// </summary>
    bool GotPaused
    {
        get;
        set;
    }


    /// <summary>
    /// Scans once, at Start, for every component implementing IAdvancedResetable, PowerupManager
    /// included. Objects created later are not in the list.
    /// </summary>
    void Start()
    {
        HUD = MenuManager.GetMenuByType<GameHUD>(MenuType.HUD);
        Resurrectable = new List<IAdvancedResetable>();
        foreach (Component comp in FindObjectsOfType(typeof(Component)))
        {
            if (comp is IAdvancedResetable)
            {
                Resurrectable.Add(comp as IAdvancedResetable);
            }
        }


        GameManager.Current.GamePaused += GamePaused;
        GameManager.Current.GameResumed += GameResumed;
    }

    /// <summary>
    /// Restarts ScreenFlow without the white screen, so a resumed resurrection goes straight to the
    /// countdown.
    /// </summary>
    void GameResumed(object sender, EventArgs e)
    {
        if (State == PowerupState.Running)
        {
            StartCoroutine("ScreenFlow", false);
        }
    }

    /// <summary>
    /// StopCoroutine by name works here because ScreenFlow is always started by name.
    /// </summary>
    void GamePaused(object sender, EventArgs e)
    {
        if (State == PowerupState.Running)
        {
            GotPaused = true;
            StopCoroutine("ScreenFlow");
        }
    }

    /// <summary>
    /// Runs the base activation first, then logs unless a tutorial is active. Next, every
    /// resettable prepares at Player.Current.LastRespawnPoint, and only then does the screen
    /// sequence start.
    /// </summary>
    public override void Activate()
    {
        base.Activate();
        if (!TutorialManager.IsActive)
        {
            if (Type == PowerupType.Resurrection)
            {
                GameManager.Current.SendLumosLog(StatusOnResurrection, true, false);
            }
            else if (Type == PowerupType.Rescue)
            {
                GameManager.Current.SendLumosLog(StatusOnResurrection, false, true);
            }
        }
        foreach (IAdvancedResetable resetable in Resurrectable)
        {
            resetable.InitResurrection(Player.Current.LastRespawnPoint);
        }
        StartCoroutine("ScreenFlow", true);
    }

    /// <summary>
    /// With the defaults, 3 s of white screen plus a 3 s countdown; WaitForSeconds follows scaled
    /// time.
    /// </summary>
    IEnumerator ScreenFlow(bool showWhite)
    {
        if (showWhite)
        {
            HUD.ShowWhitebox();
            yield return new WaitForSeconds(BackscreenTime);
        }

        HUD.ShowCountdown();
        if (!TutorialManager.IsActive)
        {
            HUD.ShowResurrection();
        }
        
        yield return new WaitForSeconds(Countdown);

        //if we got paused in this small timeframe between ending white screen and fading in after countdown, just quit and ignore stuff.
        if (GotPaused && showWhite)
        {
            yield break;
        }

        // Ends the resurrection on every resettable before deactivating, then clears GotPaused for
        // the next use.
        foreach (IAdvancedResetable resetable in Resurrectable)
        {
            resetable.EndResurrection();
        }
        Deactivate();
        GotPaused = false;
        yield break;
    }

    /// <summary>
    /// Must be called before Activate, which logs this status; Resurrect and ActivateRescue keep
    /// that order.
    /// </summary>
    internal void SetStatus(GameEndStatus status)
    {
        StatusOnResurrection = status;
    }
}
