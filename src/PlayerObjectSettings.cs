/*
 * Serializable tuning values for the player object, covering hover height, acceleration, rotation,
 * per-axis position tween speed, near-miss and look-ahead distances, and lane-index delays.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerObjectSettings : SettingsBase
{
	public bool IgnoreDeathColliders;
	public float HoverHeight = 1f;
	public float Acceleration = 1f;
	public float RotationSpeed = 3f;
	public Vector3 PositionTweenSpeed = new Vector3(8f, 5f, 30f);
	public float NearMissDistance = 1f;
	public float AheadSearchRayLength = 3f;
	public float LastLaneIndexDelay = 0.1f;
	public float LastLaneIndexDelayObstacles = 0.05f;
}
