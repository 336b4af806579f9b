/*
 * Drives the on-screen pose of the player's car each frame by layering effects on its local
 * transform: lane-change tilt, a jump or fall arc, random noise and wobble, acceleration and jump
 * pitch, and a landing skid. Lane changes arrive through LaneChanged and run a timed Invoke chain
 * of tilt, drift back and reset. Jumps start in InitJump, and GetCurrentOffset and GetJumpSpeed
 * evaluate them as a time-based projectile. Ground-level events, trigger contacts and powerup
 * changes start, offset, end or break off jumps, and crashes and landings are reported through
 * VehicleCrashed and VehicleGroundImpact.
 */
using System;
using UnityEngine;

[Serializable]
public class VehicleAnimation : FoxBase, IAdvancedResetable
{
    public Renderer CarRenderer;

    public VehicleAnimationSettings Settings;

    public Projector CarShadowProjector;

    public Material MaleMaterial;

    public Material FemaleMaterial;

    public Renderer GlowRenderer;

    private static VehicleAnimation _Current;

    private Vector3 RefVelocity;

    public Vector3 LocalPositionOffset;

    private float RefSpeedJumpRot;

    private float RefSpeedSkid;

    private float RefSpeedModulation;

    private Vector3 ResetRefSpeed;

    /// <summary>
    /// Looks the instance up with GetObject on first access and caches it in a static field.
    /// </summary>
    public static VehicleAnimation Current
    {
        get
        {
            if (_Current == null)
            {
                _Current = GetObject<VehicleAnimation>();
            }
            return _Current;
        }
    }

    /// <summary>
    /// Set when the car has lost the ground. While it is set, the arc is not clamped to hover
    /// height and trigger landings are ignored.
    /// </summary>
    public bool IsDisconnected
    {
        get;
        set;
    }

    /// <summary>
    /// ResetJump and InitializeGame store -1 and InitJump stores Time.time, so a positive start
    /// time marks an active jump or fall.
    /// </summary>
    public bool IsJumping
    {
        get
        {
            return (JumpStartTime > 0f);
        }
    }

    private Transform CachedTransform
    {
        get;
        set;
    }

    private Vector3 CurrentRotation
    {
        get;
        set;
    }

    private Vector3 TargetRotation
    {
        get;
        set;
    }

    private Vector3 TargetPosition
    {
        get;
        set;
    }

    private Vector3 CurrentPosition
    {
        get;
        set;
    }

    private Vector3 CurrentNoise
    {
        get;
        set;
    }

    private Vector3 TargetNoise
    {
        get;
        set;
    }

    private Vector3 CurrentWobble
    {
        get;
        set;
    }

    private Vector3 TargetWobble
    {
        get;
        set;
    }

    private float TargetModulation
    {
        get;
        set;
    }

    private float CurrentJumpRotation
    {
        get;
        set;
    }

    private float CurrentSkid
    {
        get;
        set;
    }

    private float CurrentModulation
    {
        get;
        set;
    }

    private float CurrentAccelerationMultiplier
    {
        get;
        set;
    }

    private float TargetAccelerationMultiplier
    {
        get;
        set;
    }

    private Player Player
    {
        get;
        set;
    }

    private SpeedHandler Speed
    {
        get;
        set;
    }

    private float VehicleWidth
    {
        get;
        set;
    }

    private float VehicleLength
    {
        get;
        set;
    }

    private TrackLaneSide CurrentDirection
    {
        get;
        set;
    }

    private float LastNoiseInterval
    {
        get;
        set;
    }

    private float LastWobbleInterval
    {
        get;
        set;
    }

    private float LastModulationInterval
    {
        get;
        set;
    }

    private float SkidTimer
    {
        get;
        set;
    }

    /// <summary>
    /// Speed factor that scales tilt, noise, wobble, skid and jump pitch.
    /// </summary>
    private float Multiplier
    {
        get
        {
            return Speed.CurrentSpeedFactor;
        }
    }

    /// <summary>
    /// Read after the frame's local position is set, so RotateAround about it only turns the car in
    /// place.
    /// </summary>
    private Vector3 PivotPoint
    {
        get
        {
            return CachedTransform.position;
        }
    }

    private float JumpStartTime
    {
        get;
        set;
    }

    private Vector3 InitialJumpSpeed
    {
        get;
        set;
    }

    private float InitialJumpAngle
    {
        get;
        set;
    }

    private float GravityMultiplier
    {
        get;
        set;
    }

    private float JumpAdjustment
    {
        get;
        set;
    }

    /// <summary>
    /// Half the renderer's length. The ground probe in GetCurrentOffset looks this far ahead.
    /// </summary>
    private float SearchRayZOffset
    {
        get;
        set;
    }

    private Material GlowMaterial
    {
        get;
        set;
    }

    private float GlowChange
    {
        get;
        set;
    }

    private float OriginalGlow
    {
        get;
        set;
    }

    private Transform SpecialParent
    {
        get;
        set;
    }

    private Transform OriginalParent
    {
        get;
        set;
    }

    /// <summary>
    /// These hold only the latest pause, and the jump maths subtract that duration from the elapsed
    /// jump time.
    /// </summary>
    private float PauseStartTime
    {
        get;
        set;
    }

    private float PauseDuration
    {
        get;
        set;
    }

    /// <summary>
    /// Limits VehicleCrashed to one raise per jump. Once it is set, GetCurrentOffset freezes the
    /// position until ResetJump clears it.
    /// </summary>
    private bool CrashEventFired
    {
        get;
        set;
    }

    public event EventHandler VehicleGroundImpact;

    public event EventHandler VehicleCrashed;

    /// <summary>
    /// Settings and GlowRenderer must be assigned in the inspector, and the glow material must have
    /// a _TintColor property, since all are read here.
    /// </summary>
    private void Start()
    {
        Player = GetObject<Player>();
        Speed = GetObject<SpeedHandler>();
        CachedTransform = transform;
        OriginalParent = CachedTransform.parent;
        SearchRayZOffset = CarRenderer.bounds.size.z / 2;
        Settings = Settings.Load(Settings);
        PathFinder.Current.GroundLevelChanged += GroundLevelChanged;
        GlowMaterial = GlowRenderer.material;
        OriginalGlow = GlowMaterial.GetColor("_TintColor").a;
        // For example, a start alpha of 0.2 gives a change of 0.3, so full height lifts the alpha
        // to exactly 0.5.
        GlowChange = 0.5f - OriginalGlow;
        GameManager.Current.GamePaused += GamePaused;
        GameManager.Current.GameResumed += GameResumed;
        PowerupManager.Current.Invincible.StateChanged += InvincibleChanged;
        PowerupManager.Current.Rescue.StateChanged += RescueChanged;
    }

    /// <summary>
    /// A rescue starting ends any jump or fall, so the car returns to a grounded pose.
    /// </summary>
    private void RescueChanged(PowerupBase powerup, PowerupBase.PowerupState newState)
    {
        if (newState == PowerupBase.PowerupState.Running)
        {
            ResetJump();
        }
    }

    private void InvincibleChanged(PowerupBase powerup, PowerupBase.PowerupState newState)
    {
        // Invincibility brings a car that has already lost the ground back into normal play.
        if (newState == PowerupBase.PowerupState.Running && IsDisconnected)
        {
            ReConnect();
        }
    }

    private void GamePaused(object sender, EventArgs e)
    {
        PauseStartTime = Time.time;
    }

    private void GameResumed(object sender, EventArgs e)
    {
        PauseDuration = (Time.time - PauseStartTime);
    }

    private void GroundLevelChanged(PathFinder.GroundLevelType type, float diff)
    {
        switch (type)
        {
            // A hole only disconnects a car on the ground; a car in the air keeps its arc.
            case PathFinder.GroundLevelType.Hole:
                if (!IsJumping)
                {
                    Disconnect();
                }
                break;
            case PathFinder.GroundLevelType.LevelDown:
                if (!IsJumping)
                {
                    // With zero angle and speed, sin(0) removes the upward term, leaving a pure
                    // fall under gravity.
                    InitJump(0, 0);
                }
                // Raises the arc by the drop so the fall starts from the old ground height, on top
                // of any earlier offset of this jump.
                AddJumpOffset(Mathf.Abs(diff));
                break;
            case PathFinder.GroundLevelType.LevelUp:
                if (!IsJumping)
                {
                    // Rising ground met while driving on the ground ends the run as an obstacle
                    // hit.
                    Player.Current.DeathObjectHit(GameEndStatus.ObstacleHit);
                }
                // Lowers the arc by the step, so a car in the air measures its height against the
                // higher ground.
                AddJumpOffset(-diff);
                break;
        }
    }

    /// <summary>
    /// The police car's Chase runs on both paths, including while the game is not running or a
    /// rescue is offered.
    /// </summary>
    private void LateUpdate()
    {
        if (GameManager.State != GameState.Running || RescueManager.IsOfferingRescue)
        {
            if (PoliceCar.Current != null)
            {
                PoliceCar.Current.Chase();
            }
            return;
        }
        // A repeating randomizer is restarted only when its interval differs from the one last
        // scheduled. InitializeGame sets the noise and wobble trackers to -1, so those two are
        // rescheduled on the first running frame.
        if (LastNoiseInterval != Settings.NoiseInterval)
        {
            CancelInvoke("RandomizeNoise");
            InvokeRepeating("RandomizeNoise", Settings.NoiseInterval, Settings.NoiseInterval);
            LastNoiseInterval = Settings.NoiseInterval;
        }
        if (LastWobbleInterval != Settings.WobbleInterval)
        {
            CancelInvoke("RandomizeWobble");
            InvokeRepeating("RandomizeWobble", Settings.WobbleInterval, Settings.WobbleInterval);
            LastWobbleInterval = Settings.WobbleInterval;
        }
        if (LastModulationInterval != Settings.ModulationInterval)
        {
            CancelInvoke("RandomizeModulation");
            InvokeRepeating("RandomizeModulation", Settings.ModulationInterval, Settings.ModulationInterval);
            LastModulationInterval = Settings.ModulationInterval;
        }
        // Assigning localEulerAngles discards the previous frame's extra rotations, so each step
        // below adds onto a fresh base. A higher position tween speed makes the smoothing time
        // shorter.
        CurrentRotation = Vector3.SmoothDamp(CurrentRotation, TargetRotation, ref RefVelocity, Settings.LaneChangeSpeed / Player.Settings.PositionTweenSpeed.x);
        CachedTransform.localEulerAngles = CurrentRotation;
        LocalPositionOffset = GetCurrentOffset();
        CachedTransform.localPosition = LocalPositionOffset;
        CachedTransform.RotateAround(PivotPoint, CachedTransform.forward, CurrentRotation.z * Multiplier);
        CachedTransform.RotateAround(PivotPoint, Vector3.up, CurrentRotation.y * Multiplier);
        // Noise and wobble ease toward their random targets over about one randomize interval.
        CurrentNoise = Vector3.Lerp(CurrentNoise, TargetNoise, Time.deltaTime / Settings.NoiseInterval);
        CachedTransform.localEulerAngles += CurrentNoise;
        CurrentWobble = Vector3.Lerp(CurrentWobble, TargetWobble, Time.deltaTime / Settings.WobbleInterval);
        CachedTransform.localEulerAngles += CurrentWobble;
        // Accelerations within the cutoff count as none. Beyond it only the sign matters, so the
        // pitch target is ±AccelerationMultiplier.
        if (Mathf.Abs(Player.CurrentAcceleration) > Settings.AccelerationCutoff)
        {
            TargetAccelerationMultiplier = Settings.AccelerationMultiplier * Mathf.Sign(Player.CurrentAcceleration);
        }
        else
        {
            TargetAccelerationMultiplier = 0f;
        }
        CurrentAccelerationMultiplier = Mathf.Lerp(CurrentAccelerationMultiplier, TargetAccelerationMultiplier, Time.deltaTime * Player.Settings.Acceleration * Settings.AccelerationSpeed);
        CachedTransform.Rotate(CurrentAccelerationMultiplier, 0f, 0f);
        float jumpSpeed = GetJumpSpeed();
        // While the car is falling below ArcFlatteningHeight, the pitch target is zero so the car
        // levels out before landing. Otherwise the target is opposite in sign to vertical speed: a
        // speed of 4 with factor 2 and multiplier 1 gives -8, clamped to ±20.
        float targetJumpRotation = (jumpSpeed < 0f && LocalPositionOffset.y < Settings.ArcFlatteningHeight) ? 0f : (-jumpSpeed * Settings.JumpRotationFactor * Multiplier);
        CurrentJumpRotation = Mathf.SmoothDamp(CurrentJumpRotation, Mathf.Clamp(targetJumpRotation, -20f, 20f), ref RefSpeedJumpRot, Settings.JumpRotationSmoothing);
        CachedTransform.Rotate(CurrentJumpRotation, 0f, 0f, Space.Self);
        CachedTransform.Rotate(Settings.DefaultLocalRotation, Space.Self);
        CachedTransform.Rotate(0f, GetSkid(), 0f, Space.Self);
        SkidTimer += Time.deltaTime;
        SetGlowLevel();
        if (PoliceCar.Current != null)
        {
            PoliceCar.Current.Chase();
        }
    }

    /// <summary>
    /// Maps height to glow alpha, with heightShare equal to y / 0.8 clamped to ±1. With
    /// OriginalGlow 0.2, y = 0.4 gives a share of 0.5 and an alpha of 0.2 + 0.3 × 0.5 = 0.35, while
    /// y = -0.8 gives -0.1, clamped to 0.
    /// </summary>
    private void SetGlowLevel()
    {
        float minHeight = -0.2f;
        float maxHeight = 0.6f;
        float heightRange = maxHeight - minHeight;
        float heightShare = Mathf.Clamp(LocalPositionOffset.y / heightRange, -1f, 1f);
        Color color = GlowMaterial.GetColor("_TintColor");
        color.a = Mathf.Clamp01(OriginalGlow + GlowChange * heightShare);
        GlowMaterial.SetColor("_TintColor", color);
    }

    public void InitJump(float angle, float speed)
    {
        InitJump(angle, speed, speed, 1f);
    }

    /// <summary>
    /// Starts a new arc at the current time and drops any earlier offset. The angle is in degrees:
    /// speedZ is scaled by its cosine and speedY by its sine.
    /// </summary>
    public void InitJump(float angle, float speedZ, float speedY, float gravityMultiplier)
    {
        InitialJumpSpeed = new Vector3(0f, speedY, speedZ);
        JumpStartTime = Time.time;
        InitialJumpAngle = angle;
        CurrentJumpRotation = 0f;
        JumpAdjustment = 0f;
        GravityMultiplier = gravityMultiplier;
    }

    /// <summary>
    /// Offsets add up over the whole arc and are cleared by InitJump, ResetJump or ResetGame.
    /// </summary>
    public void AddJumpOffset(float adj)
    {
        JumpAdjustment += adj;
    }

    /// <summary>
    /// Primes the landing skid: CurrentSkid starts at SkidDrift and SkidTimer restarts, so GetSkid
    /// yields a decaying swing from here.
    /// </summary>
    public void ResetJump()
    {
        CrashEventFired = false;
        JumpStartTime = -1f;
        JumpAdjustment = 0f;
        GravityMultiplier = 1f;
        CurrentSkid = Settings.SkidDrift;
        SkidTimer = 0f;
    }

    /// <summary>
    /// On the ground, x is forced to zero, y and z ease back to zero, and y stays at or above
    /// -HoverHeight. During a jump, the projectile arc below is evaluated instead.
    /// </summary>
    private Vector3 GetCurrentOffset()
    {
        if (!IsJumping)
        {
            Vector3 localPosition = CachedTransform.localPosition;
            localPosition.x = 0f;
            localPosition.y += Mathf.Clamp(PathFinder.Current.LaneChangeHeightAdjustment, -0.3f, 0.3f);
            localPosition.y = Mathf.Clamp(Mathf.SmoothDamp(localPosition.y, 0f, ref ResetRefSpeed.y, Settings.OffsetResetTimes.y), -Player.Current.Settings.HoverHeight, float.MaxValue);
            localPosition.z = Mathf.SmoothDamp(localPosition.z, 0f, ref ResetRefSpeed.z, Settings.OffsetResetTimes.z);
            return localPosition;
        }
        float gravity = Speed.CurrentSpeedLevel.Gravity.y * GravityMultiplier;
        float pauseTime = 0f;
        if (PauseStartTime > JumpStartTime)
        {
            pauseTime = PauseDuration;
        }
        // For example, angle 90, speedY 10 and gravity 20 at 0.5 s give a height of 10 × 1 × 0.5 -
        // 20 × 0.25 / 2 = 2.5. Forward is near zero because cos 90 ≈ 0.
        float jumpTime = Time.time - JumpStartTime - pauseTime;
        float forward = InitialJumpSpeed.z * Mathf.Cos(InitialJumpAngle * Mathf.Deg2Rad) * jumpTime;
        float height = InitialJumpSpeed.y * Mathf.Sin(InitialJumpAngle * Mathf.Deg2Rad) * jumpTime - gravity * Mathf.Pow(jumpTime, 2f) / 2f;
        height += JumpAdjustment;
        // The crash event fires only when a handler is attached. After it has fired, every later
        // frame of this jump returns the current local position unchanged.
        if (height < Settings.MinimumThreshhold && VehicleCrashed != null && !CrashEventFired)
        {
            VehicleCrashed(this, null);
            CrashEventFired = true;
        }
        else if (CrashEventFired)
        {
            return CachedTransform.localPosition;
        }
        // Probes 0.2 above and half a car length ahead of the pivot, in the car's local axes.
        Vector3 position = CachedTransform.position;
        Vector3 probeOffset = new Vector3(0f, 0.2f, SearchRayZOffset);
        position += CachedTransform.TransformDirection(probeOffset);
        bool groundPresent = PathFinder.Current.GetGroundPresent(position);
        // While there is ground and the car is connected, the arc cannot sink below hover height,
        // so the car rides the ground until a trigger landing ends the jump.
        if (groundPresent && !IsDisconnected)
        {
            height = Mathf.Clamp(height, -Player.Settings.HoverHeight, float.MaxValue);
        }
        // With no ground, sinking past hover height marks the car disconnected, so later frames
        // stop clamping it.
        if (!groundPresent && height < -Player.Settings.HoverHeight)
        {
            IsDisconnected = true;
        }
        return new Vector3(0f, height + PathFinder.Current.LaneChangeHeightAdjustment, forward);
    }

    /// <summary>
    /// Returns the vertical velocity of the arc, which is the time derivative of the height term in
    /// GetCurrentOffset. It is zero when no jump is active and negative once the car is falling.
    /// </summary>
    private float GetJumpSpeed()
    {
        if (JumpStartTime <= 0f)
        {
            return 0f;
        }
        float gravity = Speed.CurrentSpeedLevel.Gravity.y * GravityMultiplier;
        float jumpTime = Time.time - JumpStartTime;
        // A pause during the jump is left out, as in GetCurrentOffset.
        if (PauseStartTime > JumpStartTime)
        {
            jumpTime -= PauseDuration;
        }
        return InitialJumpSpeed.y * Mathf.Sin(InitialJumpAngle * Mathf.Deg2Rad) - gravity * jumpTime;
    }

    /// <summary>
    /// Returns a sine swing whose size decays toward zero, giving a yaw that oscillates and dies
    /// out after each landing.
    /// </summary>
    private float GetSkid()
    {
        CurrentSkid = Mathf.SmoothDamp(CurrentSkid, 0f, ref RefSpeedSkid, Settings.SkidSettleTime);
        return Mathf.Sin(SkidTimer * Settings.SkidSpeed) * CurrentSkid * Multiplier;
    }

    /// <summary>
    /// For a side that casts to 1, with LaneChangeAngle 10 and DriftBackMultiplier 0.3, the target
    /// goes to -10. DriftBack then sets it to 3 after ResetDuration × PositionTweenSpeed.x, and
    /// ResetAfterLaneChange sets it to 0 after the same delay.
    /// </summary>
    public void LaneChanged(TrackLaneSide side)
    {
        CurrentDirection = side;
        // Clearing the SmoothDamp velocity stops momentum from the previous swing carrying into
        // the new target.
        RefVelocity = Vector3.zero;
        TargetRotation = (int)side * -Settings.LaneChangeAngle;
        TargetPosition = new Vector3((int)side * Settings.LaneChangePosOffset, 0f, 0f);
        Invoke("DriftBack", Settings.ResetDuration * Player.Settings.PositionTweenSpeed.x);
    }

    /// <summary>
    /// Mirrors the roll target and flips the stored direction, so a later DriftBack swings toward
    /// the other side.
    /// </summary>
    private void RollBack()
    {
        Vector3 targetRotation = TargetRotation;
        targetRotation.z = -TargetRotation.z;
        if (CurrentDirection == TrackLaneSide.Right)
        {
            CurrentDirection = TrackLaneSide.Left;
        }
        else
        {
            CurrentDirection = TrackLaneSide.Right;
        }
        TargetRotation = targetRotation;
    }

    private void DriftBack()
    {
        RefVelocity = Vector3.zero;
        TargetRotation = (int)CurrentDirection * Settings.LaneChangeAngle * Settings.DriftBackMultiplier;
        TargetPosition = Vector3.zero;
        Invoke("ResetAfterLaneChange", Settings.ResetDuration * Player.Settings.PositionTweenSpeed.x);
    }

    private void ResetAfterLaneChange()
    {
        TargetRotation = Vector3.zero;
        TargetPosition = Vector3.zero;
    }

    /// <summary>
    /// Each axis gets a new random target in ±NoiseLevel, scaled by the speed factor at the moment
    /// it is picked.
    /// </summary>
    private void RandomizeNoise()
    {
        Vector3 noise = Vector3.zero;
        noise.x += UnityEngine.Random.Range(-Settings.NoiseLevel, Settings.NoiseLevel) * Multiplier;
        noise.y += UnityEngine.Random.Range(-Settings.NoiseLevel, Settings.NoiseLevel) * Multiplier;
        noise.z += UnityEngine.Random.Range(-Settings.NoiseLevel, Settings.NoiseLevel) * Multiplier;
        TargetNoise = noise;
    }

    private void RandomizeWobble()
    {
        Vector3 wobble = Vector3.zero;
        wobble.z += UnityEngine.Random.Range(-Settings.WobbleLevel, Settings.WobbleLevel) * Multiplier;
        TargetWobble = wobble;
    }

    private void RandomizeModulation()
    {
        TargetModulation = UnityEngine.Random.Range(-Settings.ModulationMaxOffset, Settings.ModulationMaxOffset);
    }

    /// <summary>
    /// Counts as a landing only while the car is connected, in the air and falling, and only for a
    /// collider whose layer is outside the player's impact mask.
    /// </summary>
    private void OnTriggerStay(Collider col)
    {
        if (IsDisconnected)
        {
            return;
        }
        if (!IsJumping)
        {
            return;
        }
        if (!FoxUtilities.LayermaskContains(Player.CurrentImpactMask, col.gameObject.layer) && GetJumpSpeed() < 0f)
        {
            ResetJump();
            if (VehicleGroundImpact != null)
            {
                VehicleGroundImpact(this, null);
            }
        }
    }

    /// <summary>
    /// ResetGame later restores the parent captured in Start.
    /// </summary>
    public void SetParent(Transform parent)
    {
        CachedTransform.parent = parent;
        CachedTransform.localPosition = Vector3.zero;
        CachedTransform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// CancelInvoke stops the repeating randomizers and the lane-change chain. The car then drops
    /// straight down at four times normal gravity.
    /// </summary>
    public void Disconnect()
    {
        CancelInvoke();
        IsDisconnected = true;
        InitJump(0f, 0f, 0f, 4f);
        if (CarShadowProjector)
        {
            CarShadowProjector.enabled = false;
        }
    }

    public void ReConnect()
    {
        ResetJump();
        IsDisconnected = false;
        if (!PerformanceManager.IsOptimized && CarShadowProjector)
        {
            CarShadowProjector.enabled = true;
        }
    }

    /// <summary>
    /// Disabling the component stops LateUpdate and freezes the pose until EndResurrection;
    /// ResetGame runs half a second later.
    /// </summary>
    public void InitResurrection(Vector3 position)
    {
        enabled = false;
        Invoke("ResetGame", 0.5f);
        if (!PerformanceManager.IsOptimized && CarShadowProjector)
        {
            CarShadowProjector.enabled = true;
        }
    }

    public void EndResurrection()
    {
        enabled = true;
        InitializeGame();
    }

    public void PreInit()
    {
    }

    /// <summary>
    /// The shadow comes back only outside optimized mode. The car material follows the chosen sex.
    /// </summary>
    public void InitializeGame()
    {
        if (!PerformanceManager.IsOptimized && CarShadowProjector)
        {
            CarShadowProjector.enabled = true;
        }
        if (GameManager.CurrentSex == PlayerSex.Female)
        {
            CarRenderer.material = FemaleMaterial;
        }
        else
        {
            CarRenderer.material = MaleMaterial;
        }
        IsDisconnected = false;
        JumpStartTime = -1f;
        LastNoiseInterval = LastWobbleInterval = -1f;
    }

    public void PostInit()
    {
    }

    public void PreReset()
    {
    }

    /// <summary>
    /// ResetJump runs last, so CurrentSkid ends at SkidDrift rather than the zero set above.
    /// </summary>
    public void ResetGame()
    {
        ResetAfterLaneChange();
        CancelInvoke();
        JumpAdjustment = 0f;
        LocalPositionOffset = Vector3.zero;
        CurrentJumpRotation = CurrentModulation = 0f;
        CurrentNoise = CurrentWobble = CurrentRotation = CurrentPosition = Vector3.zero;
        CurrentSkid = 0f;
        CachedTransform.parent = OriginalParent;
        CachedTransform.localPosition = Vector3.zero;
        CachedTransform.localRotation = Quaternion.identity;
        ResetJump();
    }

    public void PostReset()
    {
    }
}
