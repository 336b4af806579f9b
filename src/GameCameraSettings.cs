using System;

using UnityEngine;

using Fox.Reflection;
using Fox.XML;

[Serializable]
public class GameCameraSettings : SettingsBase
{
	#region Camera Controls

	#region Camera Settings

	public CameraSettings[] CameraSettings;

	#endregion

	#region Camera Animation Controls

	public MinMaxValue AccelerationOffsetLimits;
	/// <summary>
	/// The field initializers are the values a new instance starts with. Serialized values replace
	/// them.
	/// </summary>
	public float TargetPositionSmoothing = 0.1f;
	/// <summary>
	/// Smoothing is set per axis, so x, y and z can settle at different rates. By default z is 0.
	/// </summary>
	public Vector3 PositionSmoothing = new Vector3(0.1f, 1f, 0f);
	public float TargetRotationSmoothing = 1f;
	public float HeightDamping = 2f;
	public float DistanceDamping = 1f;
	public float FOVDamping = 1f;
	public float RotationDamping = .5f;
	public float TiltDamping = .5f;
	public float OffsetDamping = .5f;
	public float OffsetRotationDamping = .5f;
	public float SidewaysOffset = .3f;
	public float SidewaysOffsetSpeed = 3f;
	public float GroundAlignmentFactor = .5f;
	public float LevelChangeSmoothingTime = 0.5f;
	public float AccelerationOffsetMultiplier = 0.3f;
	public float FiveLaneOffsetSpeedMultiplier = 1f;

	#endregion

	/// <summary>Frequency of the shake played when an obstacle is hit. (default: 125)</summary>
	public float CameraShakeFrequency = 125f;
	/// <summary>Depicts the strength of the camera shake. (default: 0.01f)</summary>
	public float CameraShakeScale = 0.01f;
	/// <summary>Length of the camera shake in seconds. (default: 1second)</summary>
	public float CameraShakeLength = 1f;

	#endregion

}
