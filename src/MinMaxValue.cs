using System;
using UnityEngine;

/// <summary>
/// A float range set in the inspector or in settings XML.
/// </summary>
[Serializable]
public class MinMaxValue
{
	public float MinValue;
	public float MaxValue;

	public MinMaxValue()
	{
	}

	public MinMaxValue(float min, float max)
	{
		MinValue = min;
		MaxValue = max;
	}

	public float Range
	{
		get { return MaxValue - MinValue; }
	}

	public float GetClamped(float value)
	{
		return Mathf.Clamp(value, MinValue, MaxValue);
	}
}
