/*
 * Drives the player vehicle along a lane-based track. It follows a PathFinder whose speed eases
 * toward the SpeedHandler's level, and turns swipes and key presses into lane changes, jumps and
 * speed-level changes. Start hooks it to VehicleAnimation, SwipeDetector, SpeedHandler and
 * GameManager events. Update then advances the speed, reads keys, continues multi-lane changes and
 * eases the transform toward the finder. State gates all of this: Idle and Dead stop movement, and
 * a pause stores the state so resume can restore it. Fatal hits go through DeathObjectHit(status),
 * which checks several escape cases before raising Died.
 */
using System;
using FoxUnity;
using UnityEngine;
using Object = UnityEngine.Object;

public class Player : FoxBase, IAdvancedResetable, IResetable
{
    #region Public fields

    /// <summary>
    /// Replaced in Start by whatever Settings.Load returns for it.
    /// </summary>
    public PlayerObjectSettings Settings;

    /// <summary>
    /// CurrentImpactMask picks between this and ImpactMaskInvincible.
    /// </summary>
    public LayerMask ImpactMask;
    public LayerMask ImpactMaskInvincible;
    /// <summary>
    /// Layers hit by the forward raycasts in CheckForNearMiss and CheckTrackAhead.
    /// </summary>
    public LayerMask Obstacles;
    #endregion

    #region Private fields

    private static Player _Current;
    
    // Speed smoothing
    private float RefSpeedX;
    private float RefSpeed;    

    /// <summary>
    /// Set by RespawnPointHit and InitializeGame, zeroed by ResetGame, and read back by
    /// InitResurrection.
    /// </summary>
    public Vector3 LastRespawnPoint;
    public Quaternion LastSpawnRotation;

    /// <summary>
    /// Finder distance at the last respawn trigger, minus one unit; restored into the finder on
    /// resurrection.
    /// </summary>
    private float StoredTotalDistance;

    /// <summary>
    /// Previous lane after a lane change, kept by ChangeLaneIndices for a short window; -1 means
    /// there is none.
    /// </summary>
    private int LastLaneIndex;
    private int LastLaneIndexObstacles;
    #endregion

    #region Events

    public event LaneChangedEventHandler LaneChanged;
    public delegate void LaneChangedEventHandler(TrackLaneSide side);

    public event EventHandler Jumped;
    public event EventHandler JumpEnded;

    public event EventHandler NearMissedObstacle;

    public event PlayerDiedEventHandler Died;
    public delegate void PlayerDiedEventHandler(GameEndStatus status, Vector2 position);

    public event EventHandler BarrierReached;

    public event EventHandler AutoPilotActivated;
    #endregion

    #region Properties

    private VehicleAnimation AnimatedVehicle { get; set; }

    private SpeedHandler Speed { get; set; }

    private PathFinder Finder { get; set; }

    private Rigidbody Rigid { get; set; }

    public static Player Current
    {
        get
        {
            if (_Current == null) _Current = GetObject<Player>();
            return _Current;
        }
    }

    public float CurrentSpeed { get; set; } // current movement speed in kmh
    public float CurrentAcceleration // measured current acceleration in m/s
    {
        get
        {
            // LastSpeed is captured at the top of Update before CurrentSpeed moves, so this is one
            // frame's change. Example: 72 to 75.6 km/h is 1 m/s; with deltaTime 0.02 that gives 50
            // m/s².
            var acceleration = (CurrentSpeed - LastSpeed) / 3.6f; // convert km/h to m/s
            return acceleration / Time.deltaTime;
        }
    }

    public LayerMask CurrentImpactMask
    {
        get
        {
            // Invincibility or the IgnoreDeathColliders setting switches to the invincible mask.
            return PowerupManager.PlayerIsInvincible || Settings.IgnoreDeathColliders
                ? ImpactMaskInvincible
                : ImpactMask;
        }
    }

    public bool IsJumping
    {
        get { return AnimatedVehicle.IsJumping; }
    }

    public PlayerState State { get; set; }

    public Transform CachedTransform { get; set; }

    public bool IsResurrecting { get; set; }

    public int CurrentSpeedLevel
    {
        get { return Speed.CurrentSpeedLevelIndex; }
    }

    private float TargetSpeed { get; set; }

    private float CurrentPenaltyTime { get; set; }

    private bool IsMultiChanging { get; set; }

    private TrackLaneSide LastLaneChangeSide { get; set; }

    private float LastSpeed { get; set; }

    private Vector3 LastPos { get; set; }

    private Vector3 Velocity { get; set; }

    /// <summary>
    /// takes the player's coordinates and converts them to a string
    /// </summary>
    public string CurrentCoordinatesAsString
    {
        get { return string.Format("X: {0}  Y: {1}", CurrentCoordinates.x , CurrentCoordinates.y) ; }
    }

    /// <summary>
    /// takes the current player's coordinates
    /// </summary>
    public Vector2 CurrentCoordinates
    {
        // X is the lane index and Y is the distance into the current section, rounded (12.6
        // becomes 13).
        get { return new Vector2( PathFinder.Current.CurrentLaneIndex , Mathf.RoundToInt(TrackBuilder.Current.DistanceTravelledInSection)); }
    }
 
    private PlayerState StateBeforePause { get; set; }
    public bool InputEnabled { get; private set; }

    #endregion

	#region Unity methods

	private void Start ()
	{
        Settings = Settings.Load(Settings);

		CachedTransform = transform;

        Speed = GetComponent<SpeedHandler>();
        AnimatedVehicle = GetComponentInChildren<VehicleAnimation>();
        // The PathFinder is searched under this object's parent, so the player must have a parent
        // transform.
        Finder = CachedTransform.parent.gameObject.GetComponentInChildren<PathFinder>();

        // Only logs; Start carries on.
        if (Finder == null) Debug.LogError("No vehicle found.");

        Rigid = rigidbody;

        TargetSpeed = Speed.CurrentSpeed;
        State = PlayerState.Idle;

        AnimatedVehicle.VehicleGroundImpact += VehicleGroundImpact;
        AnimatedVehicle.VehicleCrashed += VehicleCrashed;

        SwipeDetector.Current.MobileInputDetected += MobileInputDetected;

        Speed.WarningSpeedTimedOut += DeathSpeedTimedOut;

        GameManager.Current.GamePaused += GamePaused;
        GameManager.Current.GameResumed += GameResumed;
    }

    private void GamePaused(object sender, EventArgs e)
    {
        // A pause while idle changes nothing, so StateBeforePause stays Idle and resume keeps the
        // player idle.
        if (State == PlayerState.Idle) return;

        // Update sets the finder speed again once the state is no longer Idle.
        Finder.SetSpeed(0);
        StateBeforePause = State;
        State = PlayerState.Idle;
    }

    private void GameResumed(object sender, EventArgs e)
    {
        State = StateBeforePause;
        // Taken once, so a later pause while idle resumes idle.
        StateBeforePause = PlayerState.Idle;
    }

    private void DeathSpeedTimedOut(object sender, EventArgs e)
    {
        DeathObjectHit(GameEndStatus.GotCaught);
    }

    /// <summary>
    /// The player has crashed into a trackobject
    /// </summary>
    private void VehicleCrashed(object sender, EventArgs e)
    {
        DeathObjectHit(GameEndStatus.Gap);
    }

    /// <summary>
    /// The player has jumped down on the track
    /// </summary>
    private void VehicleGroundImpact(object sender, EventArgs e)
    {
        // Any landing returns to Normal, whether the jump was a boost jump or a ramp jump.
        State = PlayerState.Normal;

        if (JumpEnded != null) JumpEnded(this, null);
    }

	private void Update()
	{
	    // Stored before the early returns, so CurrentAcceleration reads zero while idle, dead or
	    // while the finder is inactive.
	    LastSpeed = CurrentSpeed;

        if (State == PlayerState.Dead || State == PlayerState.Idle) return;
        // The PathFinder must be Active, or nothing moves or reads input this frame.
        if (Finder.State != PathFinder.PathFinderState.Active) return;

        // interpolate to target position and rotation
	    CurrentSpeed = Mathf.Lerp(CurrentSpeed, Speed.CurrentSpeed, Time.deltaTime * Settings.Acceleration);
        // set speed for path finder
	    Finder.SetSpeed(CurrentSpeed);

	    // check keyboard input
        CheckInput();

	    // keep changing lanes
	    if (IsMultiChanging)
	        IsMultiChanging = ChangeLane(LastLaneChangeSide);

        if (State != PlayerState.Idle)
        {
            InterpolateTowardsTarget();
        }
	}
    /// <summary>
    /// The target is the finder's position lifted HoverHeight along its up vector. Only X is eased
    /// with SmoothDamp, using smoothing time 1/PositionTweenSpeed.x (4 gives 0.25 s). Y and Z are
    /// copied directly, so lane shifts ease while the vehicle follows the finder exactly along the
    /// track. Rotation lerps with factor deltaTime times RotationSpeed.
    /// </summary>
    private void InterpolateTowardsTarget()
    {
        Vector3 targetPosition = Finder.CachedTransform.position;
        targetPosition += Finder.CachedTransform.up * Settings.HoverHeight;

        Quaternion targetRotation = Finder.CachedTransform.rotation;

        targetPosition = CachedTransform.InverseTransformDirection(targetPosition);
        Vector3 localPos = CachedTransform.InverseTransformDirection(CachedTransform.position);

        localPos.x = Mathf.SmoothDamp(localPos.x, targetPosition.x, ref RefSpeedX, 1f / Settings.PositionTweenSpeed.x);

        localPos.y = targetPosition.y;
        localPos.z = targetPosition.z;

        CachedTransform.position = CachedTransform.TransformDirection(localPos);

        float angle = 1;

        CachedTransform.rotation = Quaternion.Lerp(CachedTransform.rotation, targetRotation, Time.deltaTime*Settings.RotationSpeed*angle);
    }

    private void LateUpdate()
    {
        // Runs in LateUpdate, after Update has moved the transform; the result is world units per
        // second.
        Velocity = (CachedTransform.position - LastPos)/ Time.deltaTime;
        LastPos = CachedTransform.position;
        
    }

    public void SetInputState(bool enabled)
    {
        InputEnabled = enabled;
    }
    
    private void MobileInputDetected(object sender, MobileInputEvent eventData)
    {
        // Swipes are dropped when input is disabled, during the intro camera, or in the Dead, Idle
        // or Autopilot states.
        if (!InputEnabled || State == PlayerState.Dead || State == PlayerState.Idle || State == PlayerState.Autopilot) return;
        if (GameCamera.Current.IntroCamRunning) return;


	    switch (eventData.Direction)
        {
            case SwipeDetector.Direction.Left:
                // The flag is set before ChangeLane so the state becomes MultiChange and Update
                // keeps changing lanes.
                if (eventData.Type == SwipeDetector.EventType.LongSwipe || eventData.Type == SwipeDetector.EventType.Hold) IsMultiChanging = true;
                ChangeLane(TrackLaneSide.Left);
                break;
            case SwipeDetector.Direction.Right:
                if (eventData.Type == SwipeDetector.EventType.LongSwipe || eventData.Type == SwipeDetector.EventType.Hold) IsMultiChanging = true;
                ChangeLane(TrackLaneSide.Right);
                break;
            case SwipeDetector.Direction.Up:
                Jump();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// poll keyboard input only (newer device versions need that)
    /// </summary>
    private void CheckInput()
    {
        // Dead and Idle need no check here because Update returns before calling this.
        if (!InputEnabled || State == PlayerState.Autopilot) return;
        if (GameCamera.Current.IntroCamRunning) return;

        // In this else-if chain only one action runs per frame; Space wins, and Ctrl+arrow is
        // tested before the plain arrow so it starts a multi-change.
        if (Input.GetKeyDown(KeyCode.Space)) Jump();

	    else if (Input.GetKeyDown(KeyCode.LeftArrow) && Input.GetKey(KeyCode.LeftControl))
	    {
            IsMultiChanging = true;
            ChangeLane(TrackLaneSide.Left);
	    }

        else if (Input.GetKeyDown(KeyCode.RightArrow) && Input.GetKey(KeyCode.LeftControl))
        {
            IsMultiChanging = true;
            ChangeLane(TrackLaneSide.Right);
        }

        else if (Input.GetKeyDown(KeyCode.LeftArrow)) ChangeLane(TrackLaneSide.Left);

		else if (Input.GetKeyDown(KeyCode.RightArrow)) ChangeLane(TrackLaneSide.Right);

        else if (Input.GetKeyDown(KeyCode.UpArrow)) Speed.IncreaseSpeedLevel();

		else if (Input.GetKeyDown(KeyCode.DownArrow) && !Speed.IsOnDangerSpeed)
		{
            // Do not allow manually activing automode
            Speed.DecreaseSpeedLevel();
        }
    }

    /// <summary>
    /// Start jumping
    /// </summary>
    private void Jump()
    {
        // No jump while already airborne or while the vehicle is disconnected.
        if (IsJumping || AnimatedVehicle.IsDisconnected) return;

        State = PlayerState.BoostJump;

        // The angle comes from the jump vector's y over z: (0,3,4) gives atan(0.75), about 36.87°,
        // and a magnitude of 5.
        var angle = Mathf.Atan(Speed.CurrentSpeedLevel.VehicleJump.y / Speed.CurrentSpeedLevel.VehicleJump.z) * Mathf.Rad2Deg;
        AnimatedVehicle.InitJump(angle, Speed.CurrentSpeedLevel.VehicleJump.magnitude);

        if (Jumped != null) Jumped(this, null);
    }

    /// <summary>
    /// response to the ramptrigger 
    /// </summary>
    private void RampEnded(AreaBase rampTrigger)
    {
        // A ramp end while airborne is ignored, so a boost jump is not replaced.
        if (IsJumping) return;

        AnimatedVehicle.InitJump(Speed.CurrentSpeedLevel.RampAngle, Speed.CurrentSpeedLevel.RampBoost, CurrentSpeed, 1f);

        State = PlayerState.RampJump;
    }

    /// <summary>
    /// response to respawn trigger
    /// </summary>
    private void RespawnPointHit(AreaBase point)
    {
        // Subtracting (0, 0.5 - HoverHeight, 0) in the point's frame moves up by HoverHeight -
        // 0.5; with HoverHeight 1.5 that is one unit above the center.
        LastRespawnPoint = point.CenterTransform.position - point.CenterTransform.TransformDirection(0, .5f - Settings.HoverHeight, 0);
        LastSpawnRotation = point.CenterTransform.rotation;
        StoredTotalDistance = Finder.TotalDistance-1f;
    }
    
    public void InitResurrection(Vector3 position)
    {
        // Stop everything
        CurrentSpeed = 0;
        State = PlayerState.Idle;
        Finder.SetSpeed(0);

        Finder.TotalDistance = StoredTotalDistance;
        // LastPos is set too, so LateUpdate does not compute a huge Velocity from the jump to the
        // respawn point.
        CachedTransform.position = LastPos = LastRespawnPoint;        // 2 half steps: Finder position gets synced
        CachedTransform.rotation = LastSpawnRotation;

        IsResurrecting = true;
    }

    public void EndResurrection()
    {
        // Resume driving
        State = PlayerState.Normal;
        // Clears any multi-change still pending from before the death, so lanes do not keep
        // changing after respawn.
        IsMultiChanging = false;
        IsResurrecting = false;
    }
    
    public void InitRescue()
    {
        // Stop everything
        CurrentSpeed = 0;
        State = PlayerState.Idle;
        Finder.SetSpeed(0);
    }


    /// <summary>
    /// change the lane smoothly - settings are tied in PathFinder
    /// </summary>
    /// <param name="side">the lane the player is changing towards</param>
    /// <returns>true if lane change succesful</returns>
    private bool ChangeLane(TrackLaneSide side)
    {
        // While dying, no lane changes happen and multi-changing stops.
        if (State == PlayerState.Dying) return false; // Cant change lane while dying

        // Recorded even if the change fails, so later multi-change steps keep the same side.
        LastLaneChangeSide = side;
        var lastLaneIndex = Finder.CurrentLaneIndex;
        
        if (Finder.TryChangeLane(side))
        {
            // The state reflects the multi-change flag at the moment of the change.
            State = IsMultiChanging ? PlayerState.MultiChange : PlayerState.LaneChange;

            AnimatedVehicle.LaneChanged(side);

            CheckForNearMiss();

			if (LaneChanged!=null) LaneChanged(side);

            // Passes the lane that was just left so hits there still count for a short time.
            StartCoroutine(ChangeLaneIndices(lastLaneIndex));
            return true;
        }

        return false;
    }

    System.Collections.IEnumerator ChangeLaneIndices(int lastIndex)
    {
        LastLaneIndex = LastLaneIndexObstacles = lastIndex;

        // The windows shrink as speed rises. Example: PositionTweenSpeed.x 4 at speed 80 gives
        // factor 0.05, so a delay setting of 2 becomes 0.1 s. Quick repeated changes start
        // overlapping coroutines, and each sets the indices to -1 on its own schedule.
        float factor = Settings.PositionTweenSpeed.x / Speed.CurrentSpeed;
        float maxTime = Settings.LastLaneIndexDelay*factor;
        float minTime = Settings.LastLaneIndexDelayObstacles*factor;

        // Time when obstacles can still hit
        yield return new WaitForSeconds(minTime);
        // After the shorter window, obstacles no longer hit in the old lane.
        LastLaneIndexObstacles = -1;

        // Time when track objects can still hit
        yield return new WaitForSeconds(maxTime - minTime);
        // After the longer window, other track objects stop hitting in the old lane as well.
        LastLaneIndex = -1;
    }

    /// <summary>
    /// A hit counts in the current lane, or in the lane just left while its window (obstacle or
    /// track-object) is still open.
    /// </summary>
    public bool GetLaneHit(int index, bool isObstacle)
    {
        if (index == PathFinder.Current.CurrentLaneIndex) return true;
        if (isObstacle && index == LastLaneIndexObstacles) return true;
        if (!isObstacle && index == LastLaneIndex) return true;
        
        return false;
    }
        
    private void CheckForNearMiss()
    {
        if (PowerupManager.PlayerIsInvincible) return;

        // Casts only from the vehicle's position straight ahead for NearMissDistance.
        bool nearMiss = Physics.Raycast(CachedTransform.position, CachedTransform.forward, Settings.NearMissDistance, Obstacles);

        if (nearMiss && NearMissedObstacle != null) NearMissedObstacle(this, null);
    }


    public void Stop()
    {
        CurrentSpeed = 0;
    }
    
    /// <summary>
    /// hits a deathlayer
    /// </summary>
    private void DeathObjectHit()
    {
        DeathObjectHit(GameEndStatus.ObstacleHit);
    }

    /// <summary>
    /// automode was activated due to hitting warning signs
    /// </summary>
    private void AutomodeActivated()
    {
    }
    
    public enum AheadTrackState
    {
        Safe,
        Obstacle,
        /// <summary>
        /// Safe is 0 and Obstacle is 1.
        /// </summary>
        Gap = -1,
    }

    public AheadTrackState AheadState { get; set; }

    /// <summary>
    /// The obstacle raycast comes first; the ground is probed 5 local units ahead only when no
    /// obstacle was hit. The result is also stored in AheadState.
    /// </summary>
    private AheadTrackState CheckTrackAhead()
    {
        // Raycast for obstacle
        var hasObstacleAhead = Physics.Raycast(CachedTransform.position, CachedTransform.forward, Settings.AheadSearchRayLength, Obstacles);
        if (hasObstacleAhead)
        {
            AheadState = AheadTrackState.Obstacle;
        }

            // Raycast for ground 
        else
        {
            var hasGroundPresent = Finder.GetGroundPresent(CachedTransform.position + CachedTransform.TransformDirection(new Vector3(0, 0, 5)));

            if (!hasGroundPresent)
            {
                AheadState = AheadTrackState.Gap;
            }
            else
            {
                AheadState = AheadTrackState.Safe;
            }

        }
        return AheadState;
    }
    
    public void DeathObjectHit(GameEndStatus status)
    {
        // The checks run in order: ignore setting, invincibility, tutorial, resurrect powerup,
        // then autopilot, resurrection or rescue. Only if none applies does the player die.
        if (Settings.IgnoreDeathColliders) return;

        if(PowerupManager.PlayerIsInvincible)
        {
            return;
        }

        // A tutorial failure idles the player and reports to the tutorial without raising Died.
        if (TutorialManager.IsActive)
        {
            State = PlayerState.Idle;
            TutorialManager.Current.PractiseFailed();
            return;
        }

        if (PowerupManager.PlayerCanResurrect)
        {
            // Idle stops movement while PowerupManager.Resurrect handles the status.
            State = PlayerState.Idle;
            PowerupManager.Resurrect(status);
            return;
        }

        if (State == PlayerState.Autopilot || PowerupManager.IsResurrecting || RescueManager.IsActive)
        {
            return;
        }

        State = PlayerState.Dead;

        // Listeners get the end status plus the lane and section distance from CurrentCoordinates.
        if(Died != null) Died(status, CurrentCoordinates);
    }
    
    /// <summary>
    /// reached the level barrier
    /// </summary>
    private void BarrierHit()
    {
        if (BarrierReached != null) BarrierReached(this, null);
    }

    private void ActivateAutopilot()
    {
        State = PlayerState.Autopilot;

        if (AutoPilotActivated != null) AutoPilotActivated(this, null);
    }

    #endregion


    #region Public methods


    #endregion 


    public enum PlayerState
    {
        Idle,

        Normal,

        LaneChange,
        MultiChange,
        BoostJump,
        RampJump,
        LevelDrop,

        Autopilot,

        Dying,
        Dead
    }

    #region IResetable Members

    /// <summary>
    /// Set references to other objects than FoxBase
    /// </summary>
    public void PreInit()
    {
    }

    /// <summary>
    /// Start initial game activities
    /// </summary>        
    public void InitializeGame()
    {
        // The respawn point starts at the player's position when the game begins.
        State = PlayerState.Normal;
        LastRespawnPoint = CachedTransform.position;
    }

    /// <summary>
    /// Start level logic
    /// </summary>
    public void PostInit()
    {
    }


    public void PreReset()
    {
    }

    /// <summary>
    /// Set object back to the game's "zero" circumstance
    /// </summary>        
    public void ResetGame()
    {
        // Returns to the idle, stopped state, clears any multi-change and zeroes the respawn
        // point.
        State = PlayerState.Idle;
        Finder.SetSpeed(0);
        IsMultiChanging = false;
        LastRespawnPoint = Vector3.zero;
        CurrentSpeed = 0;
    }

    public void PostReset()
    {
    }
    #endregion
}
