using System;
using UnityEngine;

/// <summary>
/// Implements a chasing helicopter that can follow and reach around the player's vehicle,
/// sometimes also with a searching light beam falling onto the ground.
/// </summary>
public class ChasingHelicopter : FoxBase, IResetable
{
	// Public Fields ------------------------------------
	/// <summary>
	/// a reference to the player's vehicle
	/// </summary>
	public Transform Vehicle;
	/// <summary>
	/// a LayerMask containing the normal ground layers
	/// </summary>
	public LayerMask GroundMask;
	/// <summary>
	/// The distance between the helicopter's position and the player
	/// </summary>
	public float Distance = 5;
	/// <summary>
	/// The time between changing targets
	/// </summary>
	public float Frequency = 5f;
	/// <summary>
	/// an adapt speed for the position target
	/// </summary>
	public float PositionAdaptSpeed = 3f;
	/// <summary>
	/// smoothing for the position target
	/// </summary>
	public Vector3 PositionAdaptionSmoothing = new Vector3(1f, 1f, 1f);
	/// <summary>
	/// an adapt speed for the rotation target
	/// </summary>
	public float RotationAdaptSpeed = 3f;
	/// <summary>
	/// The time between changing the position and rotation targetes
	/// </summary>
	public float PositionFrequency = 5f;
	/// <summary>
	/// global min values for the position target, relative to the vehicle
	/// </summary>
	public Vector3 MinValues = new Vector3(-0.4f, 0.2f, 0.5f);
	/// <summary>
	/// global max values for the position target, relative to the vehicle
	/// </summary>
	public Vector3 MaxValues = new Vector3(0.4f, 0.8f, 1.0f);
	/// <summary>
	/// minimum and maximum distance scale for the position target.
	/// </summary>
	public Vector2 MinMaxScale = new Vector2(3f, 5f);
	/// <summary>
	/// an adapt speed for the helicopter light beam
	/// </summary>
	public float LightAdaptSpeed = 1f;
	/// <summary>
	/// a (multiplier) scale for the location adaption in the 3 dimensions
	/// </summary>
	public Vector3 OffsetScale = new Vector3(1f, 1f, 1f);
	/// <summary>
	/// Offset after which the target position changes
	/// </summary>
	public float ScaleOffset = 0.3f;
	/// <summary>
	/// the speed at which the helicopter has to reach the position target because near objects don't interpolate by itself as distance is too low
	/// </summary>
	public float HelicopterSpeed = 2f;
	/// <summary>
	/// max helicopter model rotation
	/// </summary>
	public Vector3 MaxRotation = new Vector3(20, 180, 20);
	/// <summary>
	/// helicopter light (or search beam) adaption smoothing
	/// </summary>
	public Vector3 LightAdaptionSmoothing = new Vector3(1f, 1f, 1f);

	// Private Properties ------------------------------------
	/// <summary>
	/// a reference to the calculated target offset
	/// </summary>
	private Vector3 TargetOffset { get; set; }
	/// <summary>
	/// a reference to the current offset
	/// </summary>
	private Vector3 CurrentOffset { get; set; }
	/// <summary>
	/// a reference to the current light target
	/// </summary>
	private Vector3 CurrentLightTarget { get; set; }
	/// <summary>
	/// a reference to the current helicopter target direction
	/// </summary>
	private Vector3 TargetHeliTargetDirection { get; set; }
	/// <summary>
	/// a reference to the current helicopter target direction
	/// </summary>
	private Vector3 CurrentHeliTargetDirection { get; set; }
	/// <summary>
	/// a reference to the target rotation
	/// </summary>
	private Vector3 TargetHeliRotation { get; set; }
	/// <summary>
	/// a reference to the current rotation
	/// </summary>
	private Vector3 CurrentHeliRotation { get; set; }
	/// <summary>
	/// a reference to the position velocity
	/// </summary>
	private Vector3 CurrentVelocity;
	/// <summary>
	/// a reference to the helicopter target velocity
	/// </summary>
	private Vector3 CurrentHeliVelocityTarget;
	/// <summary>
	/// a reference to the helicopter movement velocity
	/// </summary>
	private Vector3 CurrentVelocityMovement;
	/// <summary>
	/// a reference to the helicopter rotation velocity
	/// </summary>
	private Vector3 CurrentVelocityRotation;
	/// <summary>
	/// a reference to the light target velocity
	/// </summary>
	private Vector3 RefSpeedLightAdapt;
	/// <summary>
	/// a reference to the cached transform
	/// </summary>
	private Transform CachedTransform { get; set; }
	/// <summary>
	/// the smooth/final position of the vehicle
	/// </summary>
	private Vector3 VehicleSmoothPosition;
	/// <summary>
	/// reference to speed adaption smoothing object
	/// </summary>
	private Vector3 RefSpeedPosAdapt;
	/// <summary>
	/// reference to the light intensity at start time
	/// </summary>
	private float StartLightIntensity;
	/// <summary>
	/// a factor relevent for interpolation which depends directly on acceleration
	/// </summary>
	private float lastAccFactor;
	/// <summary>
	/// SmoothDamp velocity for lastAccFactor; it has to persist between frames, so it is a field.
	/// </summary>
	private float RefSpeedAccOffset;

	// Event handling -------------------------------
	/// <summary>
	/// Called when the object is created for the first time
	/// </summary>
	void Start()
	{
		// cache this script's transform
		CachedTransform = base.transform;
		// The helicopter stays hidden until InitializeGame activates it, and ResetGame hides it
		// again.
		base.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Called after all other Update calls.
	/// </summary>
	void LateUpdate()
	{
		// Rotate towards target rotation
		Vector3 newRot = CurrentHeliRotation;
		// The step is deltaTime * RotationAdaptSpeed / PositionFrequency, so rarer target changes
		// also mean slower turning. With the defaults at 60 fps each frame closes 1% of the gap.
		newRot.x = Mathf.Lerp(newRot.x, TargetHeliRotation.x, Time.deltaTime * RotationAdaptSpeed / PositionFrequency);
		newRot.y = Mathf.Lerp(newRot.y, TargetHeliRotation.y, Time.deltaTime * RotationAdaptSpeed / PositionFrequency);
		newRot.z = Mathf.Lerp(newRot.z, TargetHeliRotation.z, Time.deltaTime * RotationAdaptSpeed / PositionFrequency);
		CurrentHeliRotation = newRot;

		// Angles are blended as plain numbers, not quaternions. All targets come from
		// ChangeHeliTarget's ranges, so no 0/360 wrap happens between them.
		CachedTransform.eulerAngles = CurrentHeliRotation;

		// calculate the new light target
		Vector3 relVehiclePos = Vehicle.position;
		// Only the vehicle's rotation is taken out here, so each axis below lines up with the
		// vehicle's right, up and forward.
		relVehiclePos = Vehicle.InverseTransformDirection(relVehiclePos);
		Vector3 relLightTarget = Vehicle.InverseTransformDirection(CurrentLightTarget);

		// smooth the light target by distributing acceleration changes
		relLightTarget.x = Mathf.SmoothDamp(
			relLightTarget.x, relVehiclePos.x,
			ref RefSpeedLightAdapt.x,
			1 / LightAdaptionSmoothing.x * SpeedHandler.Current.CurrentSpeedFactor);

		// don't adapt on other axis for nice rotation
		relLightTarget.y = relVehiclePos.y;
		relLightTarget.z = relVehiclePos.z;
		// The lagged target is kept in world axes and projected again next frame, so the sideways
		// lag survives the vehicle turning.
		CurrentLightTarget = Vehicle.TransformDirection(relLightTarget);

		// update interpolation smoothing
		CurrentOffset = Vector3.SmoothDamp(CurrentOffset, TargetOffset, ref CurrentVelocity, Frequency);

		// changes direction when controls toggled
		lastAccFactor = Mathf.SmoothDamp(lastAccFactor, -Player.Current.CurrentAcceleration * 3f, ref RefSpeedAccOffset, .2f);

		// calculate final helicopter vehicle position
		relVehiclePos = Vehicle.position;
		relVehiclePos = Vehicle.InverseTransformDirection(relVehiclePos);
		Vector3 relCurrentPosition = Vehicle.InverseTransformDirection(VehicleSmoothPosition);

		// Smoothing time on x and y grows with the speed factor, while on z it shrinks. With
		// smoothing 1 and factor 2, x and y lag about 2 s but z only 0.5 s.
		relCurrentPosition.x = Mathf.SmoothDamp(relCurrentPosition.x, relVehiclePos.x, ref RefSpeedPosAdapt.x, PositionAdaptionSmoothing.x * SpeedHandler.Current.CurrentSpeedFactor);
		relCurrentPosition.y = Mathf.SmoothDamp(relCurrentPosition.y, relVehiclePos.y, ref RefSpeedPosAdapt.y, PositionAdaptionSmoothing.y * SpeedHandler.Current.CurrentSpeedFactor);
		relCurrentPosition.z = Mathf.SmoothDamp(relCurrentPosition.z, relVehiclePos.z, ref RefSpeedPosAdapt.z, PositionAdaptionSmoothing.z / SpeedHandler.Current.CurrentSpeedFactor);
		VehicleSmoothPosition = Vehicle.TransformDirection(relCurrentPosition);

		// interpolate target direction
		CurrentHeliTargetDirection = Vector3.SmoothDamp(CurrentHeliTargetDirection, TargetHeliTargetDirection, ref CurrentHeliVelocityTarget, HelicopterSpeed);
		// Follow distance tracks player speed within 8..25, e.g. speed 3 gives 8 and speed 40
		// gives 25. It scales a direction already multiplied by MinMaxScale.
		float distance = Mathf.Clamp(Player.Current.CurrentSpeed, 8, 25);
		Vector3 helicopterTarget = VehicleSmoothPosition + CurrentHeliTargetDirection * distance + CurrentOffset;
		// Smoothing time is 1 / PositionAdaptSpeed, about 0.33 s with the default of 3.
		CachedTransform.position = Vector3.SmoothDamp(CachedTransform.position, helicopterTarget, ref CurrentVelocityMovement, 1 / PositionAdaptSpeed);
	}

	// Private Methods -------------------------------
	/// <summary>
	/// changes the position/velocity target
	/// </summary>
	private void ChangeTarget()
	{
		// A random point in the unit sphere, scaled per axis by OffsetScale and the speed factor;
		// at factor 2 each axis can reach ±2.
		TargetOffset = UnityEngine.Random.insideUnitSphere;
		TargetOffset = Vector3.Scale(TargetOffset, OffsetScale * SpeedHandler.Current.CurrentSpeedFactor);
		// Reschedules itself every Frequency seconds until CancelInvoke in ResetGame. Each extra
		// direct call starts another chain.
		base.Invoke("ChangeTarget", Frequency);
	}

	/// <summary>
	/// changes the helicopter position/rotati target
	/// </summary>
	private void ChangeHeliTarget()
	{
		float x = UnityEngine.Random.Range(MinValues.x, MaxValues.x);
		float y = UnityEngine.Random.Range(MinValues.y, MaxValues.y);
		float z = UnityEngine.Random.Range(MinValues.z, MaxValues.z);

		// calculate distance to player
		float distance = UnityEngine.Random.Range(MinMaxScale.x, MinMaxScale.y);

		// calculate final target direction
		TargetHeliTargetDirection = Player.Current.CachedTransform.TransformDirection(new Vector3(x, y, z)) * distance;

		// calculate new tilt direction
		x = UnityEngine.Random.Range(-MaxRotation.x, MaxRotation.x);
		// Yaw is only drawn from 0 up to MaxRotation.y, never negative, unlike pitch and roll.
		y = UnityEngine.Random.Range(0, MaxRotation.y);
		z = UnityEngine.Random.Range(-MaxRotation.z, MaxRotation.z);
		TargetHeliRotation = new Vector3(x, y, z);

		base.Invoke("ChangeHeliTarget", PositionFrequency);
	}

	#region IResetable Members

	/// <summary>
	/// Initializes the game after choosing a mission on start or respawning.
	/// </summary>
	public void InitializeGame()
	{
		// During the tutorial the helicopter stays hidden and neither target loop starts.
		if (TutorialManager.IsActive)
		{
			return;
		}

		// In optimized mode only this object is activated; its children keep the inactive state
		// set in Start.
		if (PerformanceManager.IsOptimized)
		{
			base.gameObject.active = true;
		}
		else
		{
			base.gameObject.SetActiveRecursively(true);
		}

		// initialize all targets
		ChangeHeliTarget();
		// The copy below relies on ChangeHeliTarget having just set TargetHeliTargetDirection, so
		// the helicopter starts at its target instead of easing out from zero.
		ChangeTarget();

		// simulate a bit for the first frame
		CurrentHeliTargetDirection = TargetHeliTargetDirection;
	}

	/// <summary>
	/// Resets this instance for respawning or a new mission.
	/// </summary>
	public void ResetGame()
	{
		base.gameObject.SetActiveRecursively(false);
		// Stops both self-rescheduling target loops. Without it they keep running while hidden,
		// and a later InitializeGame would add a second chain.
		base.CancelInvoke();

		// reset all local fields
		Vector3 defaultVector = Vector3.zero;
		CurrentOffset = defaultVector;
		CurrentLightTarget = defaultVector;
		CurrentHeliTargetDirection = defaultVector;
		CurrentHeliRotation = defaultVector;
		TargetHeliRotation = defaultVector;
		TargetHeliTargetDirection = defaultVector;
		TargetOffset = defaultVector;
	}

	#endregion
}
