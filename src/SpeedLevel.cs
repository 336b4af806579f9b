/*
 * One serializable speed step, giving its speed, how long a change takes, the direction of drift,
 * and the jump, gravity, ramp, engine pitch and acceleration values used at that speed.
 */
using System;
using UnityEngine;

[Serializable]
public class SpeedLevel
{
	public string Name;

	public SpeedLevelType Type;

	public float Speed = 12f;

	public Vector3 VehicleJump = new Vector3(0f, 0.5f, 0.5f);

	public Vector3 Gravity = new Vector3(0f, 5f, 1f);

	public float SpeedChangeTime = 5f;

	public SpeedChangeMode ChangeMode = SpeedChangeMode.Decrease;

	public float EnginePitch = 1f;

	public float RampAngle = 10f;

	public float RampBoost = 2f;

	public float AccelerationMultiplier = 0.3f;

	public float OffsetChangeSpeed = 0.5f;
}
