using UnityEngine;
using System;

/// <summary>
/// Defines how camera behaves with position and rotation etc. based on vehicle's status.
/// </summary>
[Serializable]
public class CameraSettings {

	/// <summary>
	/// Settings name means perspective name.
	/// </summary>
	public string Name;

	/// <summary>
	/// Set true if camera should be reset to default perspective.
	/// </summary>
	public bool IsResetSettings;

	/// <summary>
	/// Set true if camera should look at vehicle. If true, vehicle's position and rotation has priority, 
	/// position and rotation offsets are still added.
	/// </summary>
	public bool LookAtVehicle;

	/// <summary>
	/// If this setting is selected, camera will use this position offset intead of offset calculated using vehicle's forward vector.
	/// </summary>
	public Vector3 PositionOffset;

	/// <summary>
	/// Camera rotation offset
	/// </summary>
	public Vector3 RotationOffset;

	/// <summary>
	/// Distance between player and camera
	/// </summary>
	public float Distance = -1f;

	/// <summary>
	/// Height of camera.
	/// </summary>
	public float Height = -1f;

	/// <summary>
	/// Tilt of camera angle, usually 0.
	/// </summary>
	public float Tilt = -1f;

	/// <summary>
	/// Field of view of camera.
	/// </summary>
	public float FOV = -1f;

	/// <summary>
	/// Interpolation speed based on vehicle's forward vector. Higher values means smoother transition to desired position.
	/// </summary>
	public float AccelerationOffsetMultiplier = 1f;

	/// <summary>
	/// General interpolation speed for velocity, rotation, and position. Higher values means smoother transition to desired position.
	/// </summary>
	public float SmoothSpeedMultiplier = 1f;

	/// <summary>
	/// Timescale for slow down, speed up transitions. Do not change this value between 0-1. This is used for special purposes.
	/// </summary>
	public float TimeScale = 1f;

	/// <summary>
	/// How long TimeScale transition will be applied when perspective changes.
	/// </summary>
	public float TimeChangeDuration = 1f;

	/// <summary>
	/// Offset interpolation speed.
	/// </summary>
	public float OffsetSpeedMultiplier = 1f;
	
}
