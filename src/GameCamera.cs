/*
 * Drives a third-person follow camera that trails a moving target and blends its distance, height,
 * tilt, field of view and time scale towards settings chosen by the player's speed level. Special
 * settings from triggers can override these. Update smooths the values and moves the Target
 * transform, and LateUpdate places the rig from them, so the rig follows the target after it has
 * been updated. The reset interface fixes the game-flow order: PreInit, InitializeGame, PostInit
 * during setup, then PreReset, ResetGame and PostReset. Both per-frame methods stop while a shake
 * runs, the camera is disconnected, the game is not running or a rescue is offered.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// main class driving the 3rd person game camera behaviour
/// </summary>
public class GameCamera : FoxBase, IAdvancedResetable
{
    #region Public Variables

    /// <summary>
    /// The game camera settings object
    /// </summary>
    public GameCameraSettings Settings;
	/// <summary>
	/// the target the camera should follow and look at
	/// </summary>
	public Transform Target;
	/// <summary>
	/// The transform to which the camera is attached
	/// </summary>
	public Transform CameraTransform;
	/// <summary>
	/// The transform which is used for the game start camera position
	/// </summary>
	public Transform GameStartCamera;
	/// <summary>
	/// The game start camera animation 
	/// </summary>
	public Animation GameStartAnimation;

    #endregion
    #region Events


    /// <summary>
    /// Event that is triggered when the game start anim is done
    /// </summary>
    public event EventHandler MainCamActivated;

    #endregion
    #region Private Variables

	private Transform _TransformNode;
	private Camera _AttachedCamera;

	/// <summary>
	/// Cached singleton reference; see Current.
	/// </summary>
	private static GameCamera _Current;

	/// <summary>
	/// Vertical offset left by the last ground level change. It decays towards zero in
	/// AdjustTargetPosition, and the target is pushed down by it so the level change eases in
	/// rather than snapping.
	/// </summary>
	private float LocalTargetYOffset;
	#region smooth damp reference values
	/// <summary>
	/// Velocity state for Mathf.SmoothDamp and Vector3.SmoothDamp. Each field must belong to
	/// exactly one smoothed value and keep its value between frames, or the damping restarts or
	/// jitters.
	/// </summary>
	private float RefSpeedYOffset;
	private float RefSpeedExtraHeight;
	private float ExtraHeight;
	
	private float RefDistance;
	private float RefHeight;
	private float RefTilt;
	private float RefFOV;
	private float RefAccOffset;
	private float RefTimeScale;
	private Vector3 RefOffset;
	private Vector3 RefOffsetRot;
	#endregion

	/// <summary>
	/// Set for the length of a ShakeCamera coroutine; Update and LateUpdate skip all work while it
	/// is true, so the shake offset is not overwritten.
	/// </summary>
	private bool IsShaking;
	/// <summary>
	/// Per-axis SmoothDamp velocity for the x and y target position smoothing in Update.
	/// </summary>
	private Vector3 RefTargetPos;
	
	#endregion
	#region Properties
	
	/// <summary>
	/// Gets the current GameCamera instance
	/// </summary>
	public static GameCamera Current
	{
		get
		{
			// Looks the instance up once and reuses it; if the lookup returns null, the next
			// access tries again.
			if(_Current==null)
			{
				_Current=GetObject<GameCamera>();
			}
			return _Current;
		}
	}

	private Player AttachedPlayer
	{
		get
		{
			return Player.Current;
		}
	}

    /// <summary>
    /// The GameCamera's actual Unity Camera instance
    /// </summary>
    public Camera AttachedCamera
    {
        get
        {
            if(_AttachedCamera == null)
            {
                _AttachedCamera = GetComponentInChildren<Camera>();
            }
            return _AttachedCamera;
        }
    }

	private PathFinder Vehicle
	{
		get;
		set;
	}

	private Transform CachedTransform
	{
		get
		{
			if(_TransformNode==null)
			{
				_TransformNode=transform;
			}
			return _TransformNode;
		}
	}

	private Vector3 Position
	{
		get
		{
			return CachedTransform.position;
		}
		set
		{
			CachedTransform.position=value;
		}
	}

	private float CurrentDistance
	{
		get;
		set;
	}

	private float CurrentHeight
	{
		get;
		set;
	}

	private float CurrentFOV
	{
		get;
		set;
	}

	private float CurrentTilt
	{
		get;
		set;
	}

	private float CurrentTimeScale
	{
		get;
		set;
	}

	private Vector3 CurrentTargetRotation
	{
		get;
		set;
	}

    /// <summary>
    /// The camera target's current relative offset
    /// </summary>
    public Vector3 CurrentTargetOffset
    {
        get;
        set;
    }

	private Quaternion CurrentRotation
	{
		get;
		set;
	}

    /// <summary>
    /// The current absolute position for the camera target
    /// </summary>
	private Vector3 CurrentPosition
	{
		get;
		set;
	}

	private UpdateSkyboxCam SkyCamera
	{
		get;
		set;
	}

	private CameraSettings CurrentSettings
	{
		get;
		set;
	}

	private float TargetDistance
	{
		get
		{
			return CurrentSettings.Distance;
		}
	}

	private float TargetHeight
	{
		get
		{
			return CurrentSettings.Height;
		}
	}

	private float TargetFOV
	{
		get
		{
			return CurrentSettings.FOV;
		}
	}

	private float TargetTilt
	{
		get
		{
			return CurrentSettings.Tilt;
		}
	}

	private float TargetTimeScale
	{
		get
		{
			return CurrentSettings.TimeScale;
		}
	}

	private float SpeedMultiplier
	{
		get
		{
			return CurrentSettings.SmoothSpeedMultiplier;
		}
	}

	private float CurrentLaneOffsetMultiplier
	{
		get
		{
            // More than three lanes selects the five-lane sideways speed multiplier, otherwise the
            // sideways speed is unscaled.
            return PathFinder.Current.CurrentLaneCount > 3 ? Settings.FiveLaneOffsetSpeedMultiplier : 1f;
        }
	}

    /// <summary>
    /// Gets if the camera currently modifies its position using custom settings or effects
    /// </summary>
    public bool HasSpecialSettings
    {
        get
        {
            // True while a parent camera pose is being copied or a trigger's special settings are
            // active.
            return ParentCamera != null || SpecialSettings != null;
        }
    }

    /// <summary>
    /// returns the camera setting object for the player's current speed level
    /// </summary>
    public CameraSettings BaseSettings
    {
        get
        {
            // Indexes the settings array by speed level, so every speed level the player can reach
            // needs an entry.
            return Settings.CameraSettings[AttachedPlayer.CurrentSpeedLevel];
        }
    }

    /// <summary>
    /// returns the current special settings config
    /// </summary>
    private CameraSettings SpecialSettings
    {
        get;
        set;
    }

    private Transform ParentCamera
    {
        get;
        set;
    }

	private int LastSpeedLevel
	{
		get;
		set;
	}


	private float CurrentCenterOffset
	{
		get;
		set;
	}

	private float TargetCenterOffset
	{
		get
		{
			// The vehicle's center offset scaled into a sideways camera offset in world units.
			return Vehicle.CurrentCenterOffset * Settings.SidewaysOffset;
		}

	}

	private float LastYPos
	{
		get;
		set;
	}

	private CameraSettingsBlendMode CurrentBlendMode
	{
		get;
		set;
	}

    /// <summary>
    /// Gets or sets if the camera is to be disconnected from the game
    /// </summary>
    public bool IsDisconnected
    {
        get;
        set;
    }

    /// <summary>
    /// true between PreInit and Game start
    /// </summary>
    public bool IntroCamRunning { get; private set; }

	#endregion
	#region Unity
	
	void Start () 
	{
		// Subscribes to ground level changes so the camera can ease vertical jumps. The Unity
		// camera stays disabled until InitializeGame.
		Vehicle=PathFinder.Current;

        PathFinder.Current.GroundLevelChanged += GroundLevelChanged;

        AttachedCamera.enabled = false;

        Settings = Settings.Load(Settings);

	    CurrentTimeScale=1;
    }

    private void GroundLevelChanged(PathFinder.GroundLevelType type, float diff)
    {
        // diff becomes the starting vertical correction, and ExtraHeight starts at 1;
        // AdjustTargetPosition decays both to zero.
        LocalTargetYOffset = diff;
        ExtraHeight = 1;
    }

    void Update()
    {
        if(Target == null || IsShaking || IsDisconnected || GameManager.State != GameState.Running || RescueManager.IsOfferingRescue)
        {
            return;
        }

        // A speed level change rebuilds CurrentSettings, keeping any active special settings
        // blended in.
        if(AttachedPlayer.CurrentSpeedLevel != LastSpeedLevel)
        {
            RefreshSettings();
        }

        // Dividing the damping time by SpeedMultiplier speeds smoothing up as the multiplier
        // grows. For example, damping 0.6 with multiplier 2 gives a 0.3 s smoothing time.
        CurrentDistance = Mathf.SmoothDamp(CurrentDistance, TargetDistance, ref RefDistance, Settings.DistanceDamping / SpeedMultiplier);
        CurrentHeight = Mathf.SmoothDamp(CurrentHeight, TargetHeight, ref RefHeight, Settings.HeightDamping / SpeedMultiplier);
        CurrentTilt = Mathf.SmoothDamp(CurrentTilt, TargetTilt, ref RefTilt, Settings.TiltDamping / SpeedMultiplier);
        CurrentFOV = Mathf.SmoothDamp(CurrentFOV, TargetFOV, ref RefFOV, Settings.FOVDamping / SpeedMultiplier);

        AttachedCamera.fieldOfView = CurrentFOV;


        Vector3 targetOffset = CurrentSettings.PositionOffset;

        // Acceleration pulls the target offset back along z by an amount clamped to the configured
        // limits, so hard acceleration cannot move the camera without bound.
        targetOffset.z -= Settings.AccelerationOffsetLimits.GetClamped(AttachedPlayer.CurrentAcceleration * CurrentSettings.AccelerationOffsetMultiplier * Settings.AccelerationOffsetMultiplier);

        CurrentTargetOffset = Vector3.SmoothDamp(CurrentTargetOffset, targetOffset, ref RefOffset, Settings.OffsetDamping / SpeedMultiplier);
        CurrentTargetRotation = Vector3.SmoothDamp(CurrentTargetRotation, CurrentSettings.RotationOffset, ref RefOffsetRot, Settings.OffsetRotationDamping / SpeedMultiplier);

        AdjustTargetPosition();

        // With smoothing enabled, x and y are damped in the target's rotated axes while z follows
        // directly, so the camera never lags along the direction of travel.
        if (Settings.TargetPositionSmoothing > 0)
        {
            Vector3 targetPos = Target.InverseTransformDirection(Target.position);
            Vector3 currentPos = Target.InverseTransformDirection(CurrentPosition);
            currentPos.x = Mathf.SmoothDamp(currentPos.x, targetPos.x, ref RefTargetPos.x, Settings.PositionSmoothing.x);
            currentPos.y = Mathf.SmoothDamp(currentPos.y, targetPos.y, ref RefTargetPos.y, Settings.PositionSmoothing.y);
            currentPos.z = targetPos.z;
            CurrentPosition = Target.TransformDirection(currentPos);
        }
        else
        {
            CurrentPosition = Target.position;
        }

        // Lerp factor is deltaTime over the smoothing value. For example, 0.2 at 60 fps gives
        // about 0.083 per frame, so the rotation closes roughly 8% of the gap each frame.
        CurrentRotation = Quaternion.Lerp(CurrentRotation, Target.rotation, Time.deltaTime / Settings.TargetRotationSmoothing);

        CurrentCenterOffset = Mathf.Lerp(CurrentCenterOffset, TargetCenterOffset, Time.deltaTime * Settings.SidewaysOffsetSpeed * BaseSettings.OffsetSpeedMultiplier * CurrentLaneOffsetMultiplier);

        // Smoothing time is scaled by the current time scale, which SmoothDamp itself runs under,
        // so slow motion changes take the same real time.
        CurrentTimeScale = Mathf.SmoothDamp(CurrentTimeScale,TargetTimeScale,ref RefTimeScale,CurrentSettings.TimeChangeDuration*Time.timeScale);

        // Time scale and music pitch are left alone while the powerup selection owns them.
        if(!PowerupManager.IsInSelectionMode && !RescueManager.IsOfferingRescue)
        {
            Time.timeScale = CurrentTimeScale;
            MusicManager.SetPitchBasedOnTimeScale();
        }

	    // Stored after the update so the next frame detects a change of speed level.
	    LastSpeedLevel = AttachedPlayer.CurrentSpeedLevel;
    }

	/// <summary>
	/// Builds the look target from the vehicle position plus the smoothed offset in the player's
	/// axes, then adds the player's sideways distance from the vehicle.
	/// </summary>
	private void AdjustTargetPosition()
	{
		Vector3 pos=Vehicle.CachedTransform.position;

        pos += AttachedPlayer.CachedTransform.TransformDirection(CurrentTargetOffset);

        Target.position = pos;

        //x-translation (center offset) should not be part of target position
        Vector3 diff = AttachedPlayer.CachedTransform.position - Vehicle.CachedTransform.position;
        // The difference is turned into player-local axes so that only its sideways component is
        // applied in the next step.
        diff = AttachedPlayer.CachedTransform.InverseTransformDirection(diff);
        Target.Translate(diff.x, 0, 0, Space.Self);

	    // Rotation is copied after translating so that Translate in Space.Self used the previous
	    // orientation, and the Y offset and extra rotation below use the player's.
	    Target.rotation=AttachedPlayer.CachedTransform.rotation;

        // Below 0.01 the level change is treated as finished and no more damping is done.
        if (Mathf.Abs(LocalTargetYOffset) > 0.01)
        {
            LocalTargetYOffset = Mathf.SmoothDamp(LocalTargetYOffset, 0, ref RefSpeedYOffset, Settings.LevelChangeSmoothingTime);
            // ExtraHeight decays in half the level change smoothing time.
            ExtraHeight = Mathf.SmoothDamp(ExtraHeight, 0, ref RefSpeedExtraHeight, Settings.LevelChangeSmoothingTime / 2f);

            Target.Translate(0, -LocalTargetYOffset, 0, Space.Self);
        }

	    // The smoothed rotation offset is applied last, in the target's local space.
	    Target.Rotate(CurrentTargetRotation,Space.Self);
	}

	void LateUpdate () 
	{
	    if (Target == null || IsShaking || IsDisconnected || GameManager.State != GameState.Running || RescueManager.IsOfferingRescue)
	    {
	        return;
	    }

        // The camera sits CurrentDistance behind and CurrentHeight above the smoothed target
        // position along the target's axes. The sideways shift uses the rig's own right vector,
        // which still holds last frame's rotation at this point.
        CachedTransform.position = CurrentPosition;
        CachedTransform.position += -Target.forward * CurrentDistance;
        CachedTransform.position += Target.up * CurrentHeight;
        CachedTransform.position += CachedTransform.right * CurrentCenterOffset;

        CachedTransform.rotation = CurrentRotation;
		// GroundAlignmentFactor 0 keeps world up and 1 uses the target's up; 0.5 tilts halfway
		// with the slope.
		Vector3 up=Vector3.Lerp(Vector3.up,CachedTransform.up,Settings.GroundAlignmentFactor);
		CachedTransform.rotation = Quaternion.LookRotation(CachedTransform.forward, up);
		// Tilt is a pitch in degrees about the rig's local x axis, applied after alignment.
		CachedTransform.Rotate(CurrentTilt, 0, 0);

        // The first frame only finds the skybox camera; updates begin on the next frame.
        if(!SkyCamera)
        {
            SkyCamera = GetObject<UpdateSkyboxCam>();
        }
        else
        {
            SkyCamera.ImmediateUpdate(CameraTransform);
        }


        // A parent camera, such as the intro or a trigger's reference transform, dictates the pose
        // exactly. Without one, the child camera eases back to the rig's local origin at a rate of
        // deltaTime per frame.
        if(ParentCamera)
        {
            CameraTransform.position = ParentCamera.position;
            CameraTransform.rotation = ParentCamera.rotation;
        }
        else
        {
            CameraTransform.localPosition = Vector3.Lerp(CameraTransform.localPosition, Vector3.zero, Time.deltaTime);
            CameraTransform.localRotation = Quaternion.Lerp(CameraTransform.localRotation, Quaternion.identity, Time.deltaTime);
        }

        if(CurrentSettings.LookAtVehicle)
        {
            // Overrides rotation last, so looking at the vehicle wins over the parent pose.
            CameraTransform.LookAt(VehicleAnimation.Current.transform);
        }


    }


	#endregion
	#region Camera extra effects
    /// <summary>
    /// starts the camera shake coroutine
    /// </summary>
	public void InitCameraShake()
	{
		// Uses the shake length, frequency and scale from the loaded settings.
		StartCoroutine(ShakeCamera(Settings.CameraShakeLength,Settings.CameraShakeFrequency,Settings.CameraShakeScale));
	}

    /// <summary>
    /// performs the actual camera shake
    /// </summary>
    /// <param name="duration">duration in seconds</param>
    /// <param name="freq">frequency</param>
    /// <param name="scale">scale of the effect</param>
    private IEnumerator ShakeCamera(float duration,float freq, float scale) 
	{
		// The start pose is captured once and restored at the end, so the shake leaves no drift.
		IsShaking=true;
		float elapsed=0;
		float startTime=Time.time;
		Vector3 org=CachedTransform.localPosition;
		while (elapsed < duration ) 
		{
			elapsed=Time.time-startTime;

			// A sine wave offsets x and y equally. For example, scale 0.5 and elapsed times freq
			// of π/2 shifts both axes by 0.5.
			float offset=Mathf.Sin(elapsed* freq)*scale;
            Vector3 pos=CachedTransform.localPosition;
			pos.y=offset+org.y;
            pos.x=offset+org.x;
			CachedTransform.localPosition=pos;
			yield return new WaitForEndOfFrame();
		}

		IsShaking=false;
        CachedTransform.localPosition = org;
	}

    /// <summary>
    /// delegate function that disconnects the GameCamera from the outside
    /// </summary>
    public void Disconnect()
    {
        // Stops all per-frame camera updates; nothing shown sets it back to false.
        IsDisconnected = true;
    }

	#endregion
	#region Camera Settings Manipulation

    /// <summary>
    /// called when special camera settings are supposed to be set
    /// </summary>
    /// <param name="trigger">the GameObject that triggered the special settings</param>
	private void CameraSettingsChanged(CameraChangeTrigger trigger)
	{
        // A reset trigger removes the special settings but still applies its blend mode, timer and
        // parent camera below.
        if(trigger.Settings.IsResetSettings)
        {
            SpecialSettings=null;
        }
        else
        {
		    SpecialSettings=trigger.Settings;
        }

		CurrentBlendMode=trigger.Mode;

		// An earlier trigger's timer is cancelled so it cannot clear these newer settings early. A
		// duration of zero keeps them until another trigger or a reset.
		CancelInvoke("ClearSpecialSettings");

		if(trigger.Duration>0)
		{
			Invoke("ClearSpecialSettings",trigger.Duration);
		}

		// Runs before the parent camera is set, so blended values are in place on the same frame.
		RefreshSettings();

        if(trigger.RefCameraTransform != null)
        {

            ParentCamera = trigger.RefCameraTransform;
            // Plays the reference transform's own animation, or failing that its parent's.
            if(ParentCamera.animation != null)
            {
                ParentCamera.animation.Play();
            }
            else if(ParentCamera.parent.animation!=null)
            {
                ParentCamera.parent.animation.Play();
            }
        }
        else
        {
            // Without a reference camera, the child camera snaps back to the rig origin instead of
            // easing.
            CameraTransform.localPosition = Vector3.zero;
            CameraTransform.localRotation = Quaternion.identity;

            ParentCamera = null;
        }

        if(trigger.VehicleParent)
        {
            // A vehicle parent hands the vehicle over to the trigger's animation: path following
            // idles, and the vehicle is reparented before the last song plays.
            PathFinder.Current.State = PathFinder.PathFinderState.Idle;
            VehicleAnimation.Current.SetParent(trigger.VehicleParent);

            if(trigger.ParentAnimation)
            {
                foreach(AnimationState state in trigger.ParentAnimation)
                {
                    // Sets each clip's speed so that it plays in 8 seconds. For example, a 4 s
                    // clip gets speed 0.5.
                    state.speed = state.length/8f;
                }
                trigger.ParentAnimation.Play();
            }

            OutroManager.Current.PlayLastSong();
        }

	}

    /// <summary>
    /// clear all special settings
    /// </summary>
	private void ClearSpecialSettings()
    {
        SpecialSettings=null;
        RefreshSettings();
    }

    /// <summary>
    /// sets special settings and blends them with the regular settings 
    /// </summary>
	public void RefreshSettings()
	{
        // With no special settings, CurrentSettings refers to the base settings object for the
        // current speed level.
        if (SpecialSettings == null)
        {
            CurrentSettings = BaseSettings;
            return;
        }
		
        // A new object is built so the blend never changes the shared base settings.
        CurrentSettings=new CameraSettings();

		CurrentSettings.LookAtVehicle=SpecialSettings.LookAtVehicle;
		// A time scale of zero or less means unset and falls back to 1.
		CurrentSettings.TimeScale=SpecialSettings.TimeScale>0?SpecialSettings.TimeScale:1;
		CurrentSettings.TimeChangeDuration=SpecialSettings.TimeChangeDuration;

		switch(CurrentBlendMode)
		{
		    // Replace uses each special value unless it is -1, and each special vector unless it
		    // is zero; otherwise the base value is kept.
		    case CameraSettingsBlendMode.Replace:
			    CurrentSettings.Distance=GetFloatSetting(SpecialSettings.Distance,BaseSettings.Distance);
    			CurrentSettings.Height=GetFloatSetting(SpecialSettings.Height,BaseSettings.Height);
    			CurrentSettings.FOV=GetFloatSetting(SpecialSettings.FOV,BaseSettings.FOV);
    			CurrentSettings.Tilt=GetFloatSetting(SpecialSettings.Tilt,BaseSettings.Tilt);
			    CurrentSettings.SmoothSpeedMultiplier=GetFloatSetting(SpecialSettings.SmoothSpeedMultiplier,BaseSettings.SmoothSpeedMultiplier);

			    CurrentSettings.PositionOffset=GetVectorSetting(SpecialSettings.PositionOffset,BaseSettings.PositionOffset);
			    CurrentSettings.RotationOffset=GetVectorSetting(SpecialSettings.RotationOffset,BaseSettings.RotationOffset);

			    break;
		    // Multiply scales base values by special ones, with -1 meaning unchanged. For example,
		    // base distance 10 and special 1.5 give 15. Position offset always stays at the base
		    // value, and rotation offset still replaces.
		    case CameraSettingsBlendMode.Multiply:
			    CurrentSettings.Distance=SpecialSettings.Distance!=-1?BaseSettings.Distance*SpecialSettings.Distance:BaseSettings.Distance;
			    CurrentSettings.Height=SpecialSettings.Height!=-1?BaseSettings.Height*SpecialSettings.Height:BaseSettings.Height;
			    CurrentSettings.FOV=SpecialSettings.FOV!=-1?BaseSettings.FOV*SpecialSettings.FOV:BaseSettings.FOV;
			    CurrentSettings.Tilt=SpecialSettings.Tilt!=-1?BaseSettings.Tilt*SpecialSettings.Tilt:BaseSettings.Tilt;
			    CurrentSettings.SmoothSpeedMultiplier=SpecialSettings.SmoothSpeedMultiplier!=-1?BaseSettings.SmoothSpeedMultiplier*SpecialSettings.SmoothSpeedMultiplier:BaseSettings.SmoothSpeedMultiplier;

			    CurrentSettings.PositionOffset=BaseSettings.PositionOffset;
			    CurrentSettings.RotationOffset=GetVectorSetting(SpecialSettings.RotationOffset,BaseSettings.RotationOffset);

			    break;
		}

	}

    /// <summary>
    /// used in settings blending to determine which settings to use
    /// </summary>
    /// <param name="settings">a list of setting values</param>
    /// <returns>the first setting in the list that's not equivalent to -1</returns>
    private float GetFloatSetting(params float[] settings)
	{
		// Returns the first value that is not -1, in argument order; if every value is -1, the
		// result is 0.
		foreach(float setting in settings)
		{
			if(setting!=-1)
			{
				return setting;
			}
		}
		return 0;
	}

    /// <summary>
    /// used in settings blending to determine which settings to use
    /// </summary>
    /// <param name="settings">a list of setting values</param>
    /// <returns>the first setting in the list that's not equivalent to zero</returns>
	private Vector3 GetVectorSetting(params Vector3[] settings)
	{
		// Returns the first non-zero vector in argument order; zero means unset, so an offset of
		// exactly zero can never override.
		foreach(Vector3 setting in settings)
		{
			if(setting!=Vector3.zero)
			{
				return setting;
			}
		}
		return Vector3.zero;
    }


    #endregion
    #region Interface
    /// <summary>
    /// does nothing
    /// </summary>
    /// <param name="position"></param>
    public void InitResurrection(Vector3 position)
    {
        
    }

    /// <summary>
    /// does nothing
    /// </summary>
    public void EndResurrection()
    {
        
    }

    public void PreInit()
    {
        // Stays true until ClearGameStartCam runs after the intro animation.
        IntroCamRunning = true;
    }

    /// <summary>
    /// called in game preparation
    /// </summary>
    public void InitializeGame()
    {
        // Current values start from BaseSettings so the first frame does not smooth in from zero.
        // RefreshSettings then replaces CurrentSettings with the player's speed level settings.
        CurrentSettings = Settings.CameraSettings[SpeedHandler.Current.Settings.InitialSpeedLevelIndex];
        CurrentPosition = Target.position;
        CurrentDistance = BaseSettings.Distance;
        CurrentFOV = BaseSettings.FOV;
        CurrentTilt=BaseSettings.Tilt;
        CurrentHeight = BaseSettings.Height;

        RefreshSettings();

        AttachedCamera.enabled = true;
    }
    public void PostInit()
    {
        // Outside the tutorial, the intro camera pose drives the view for the length of the intro
        // clip; the tutorial skips it.
        if(!TutorialManager.IsActive)
        {
            ParentCamera = GameStartCamera;

            GameStartAnimation.Play();

            Invoke("ClearGameStartCam", GameStartAnimation.clip.length);
        }
        else
        {
            ClearGameStartCam();
        }
    }

    private void ClearGameStartCam()
    {
        // Releasing the parent camera returns control to the follow logic, then player input is
        // enabled and listeners are notified.
        ParentCamera = null;
        IntroCamRunning = false;
        Player.Current.SetInputState(true);

        if(TutorialManager.IsActive && !GameManager.Settings.FirstGamePopupShown)
        {
            MenuManager.Current.ShowFirstGamePopup();
        }

        if(MainCamActivated!=null)
        {
            MainCamActivated(this, null);
        }
    }

    /// <summary>
    /// called during pre reset
    /// </summary>
    public void PreReset()
    {
        // Cancels any pending intro or special settings timers so they cannot fire after the
        // reset.
        CancelInvoke();
		MenuManager.Current.CancelFirstGamePopup();

        // A shake plays on a normal game end but not on quitting or after a rescue offer.
        if(GameManager.LastGameStatus != GameEndStatus.Quit && !RescueManager.WasOfferedRescue)
        {
            InitCameraShake();
        }
        else
        {
            StopCoroutine("ShakeCamera");
        }

        // Writes time scale 1 into whichever settings object is current, which may be a shared
        // base settings entry.
        CurrentSettings.TimeScale=Time.timeScale=1;
    }

    /// <summary>
    /// called during reset
    /// </summary>
    public void ResetGame()
    {
        ParentCamera = null;

        CameraTransform.localPosition = Vector3.zero;
        CameraTransform.localRotation = Quaternion.identity;

        // Zeroes all smoothed state so the next InitializeGame starts fresh, and disables the
        // Unity camera until then.
        CurrentPosition=CurrentTargetRotation=CurrentTargetOffset=Vector3.zero;
        LastSpeedLevel=0;
        CurrentTilt=CurrentHeight=CurrentDistance=0;
        CurrentRotation=Quaternion.identity;
        CurrentCenterOffset=0;
        LastYPos=0;
        ExtraHeight = 0;
        AttachedCamera.enabled=false;
        CurrentTimeScale=1;

            // Drops special settings and rebuilds CurrentSettings from the base settings.
            ClearSpecialSettings();
        
    }

    /// <summary>
    /// does nothing
    /// </summary>
    public void PostReset()
    {
    }

    #endregion
}
