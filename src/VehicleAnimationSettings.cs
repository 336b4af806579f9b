/*
 * Holds vehicle animation tuning values with their defaults, inherits from SettingsBase and has no
 * logic of its own.
 */
using UnityEngine;

/// <summary>
/// Serializable lets Unity save these public fields, so the initializers below only supply defaults
/// that saved or Inspector-edited values replace.
/// </summary>
[System.Serializable]
public class VehicleAnimationSettings : SettingsBase
{
    /// <summary>
    /// Unity matches saved data to fields by name, so renaming any field here drops its stored
    /// value and falls back to the default.
    /// </summary>
    public float LaneChangeSpeed = 0.1f;
    public float ResetDuration = 1f;
    public Vector3 LaneChangeAngle = new Vector3(0, 10, 50);
    public Vector3 DefaultLocalRotation = new Vector3(10, 0, 0);
    public float LaneChangePosOffset = 0.5f;
    public float DriftBackMultiplier = 0.3f;
    public float NoiseLevel = 2f;
    public float NoiseInterval = 1f;
    public float WobbleLevel = 2f;
    public float WobbleInterval = 2f;
    public Vector3 RotationPivotOffset = new Vector3(0, 0, 0);
    public float AccelerationMultiplier = 10f;
    public float AccelerationCutoff = 0.08f;
    public float AccelerationSpeed = .5f;
    public float MinimumThreshhold = -5f;
    public Vector3 OffsetResetTimes = new Vector3(0f, 1f, 0.3f);
    public float JumpRotationFactor = 10f;
    public float JumpRotationSmoothing = 0.3f;
    public float ArcFlatteningHeight = 0.2f;
    public float SkidDrift = 10;
    public float SkidSpeed = 10;
    public float SkidSettleTime = 2f;
    public float ModulationMaxOffset = 1f;
    public float ModulationInterval = 1f;
}
