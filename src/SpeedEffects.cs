using System;
using System.Collections.Generic;
using UnityEngine;

public class SpeedEffects : FoxBase
{
	public SpeedLevelEffect[] Effects;
	public MinMaxValue LightEffectRange = new MinMaxValue(7, 70);
	public Material LightsMaterial;
	private int LastSpeedLevelIndex { get; set; }
	/// <summary>
	/// Indexed by speed level, so Effects needs one entry per level.
	/// </summary>
	private SpeedLevelEffect CurrentEffect { get { return Effects[SpeedHandler.Current.CurrentSpeedLevelIndex]; }  }
	private SpeedLevelEffect LastEffect { get { return Effects[LastSpeedLevelIndex]; } }

	// Use this for initialization
	void Start ()
	{
		// connect to event handler
		SpeedHandler.Current.SpeedChanged += SpeedChanged;

		// store initial speed index
		LastSpeedLevelIndex = SpeedHandler.Current.Settings.InitialSpeedLevelIndex;
		
		// disable all effects except for current one
		foreach (var eff in Effects)
		{
			// Compared by reference.
			if (eff == CurrentEffect)
			{
				continue;
			}
			eff.Hide();
		}
	}

	/// <summary>
	/// LastSpeedLevelIndex still holds the old level here while SpeedHandler already reports the
	/// new one. Hide runs before Show, so an unchanged level ends up shown.
	/// </summary>
	void SpeedChanged(SpeedLevel newLevel, SpeedChangeMode mode)
	{
		// disable last effect
		LastEffect.Hide();

		// enable new effect
		CurrentEffect.Show();

		// finally save last event index
		LastSpeedLevelIndex = SpeedHandler.Current.CurrentSpeedLevelIndex;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// interpolate opacity for additative lights material based on speed
		
		// calculate from byte value
		float lightEffectMinOpacity = LightEffectRange.MinValue / 255;
		// Values are in 0..255 units; at normalized speed 0 alpha is MinValue/255, e.g. 7 gives
		// about 0.027, rising by Range/255 at full speed.
		float lightEffectRange = LightEffectRange.Range / 255;
		float effectOpacity = lightEffectMinOpacity + SpeedHandler.Current.CurrentSpeedFactorNormalized * lightEffectRange;

		// apply new color
		var lightsTintColor = LightsMaterial.GetColor("_TintColor");
		lightsTintColor.a = effectOpacity;
		LightsMaterial.SetColor("_TintColor", lightsTintColor);
	}

	/// <summary>
	/// Raises the application quit event.
	/// </summary>
	void OnApplicationQuit()
	{
		// Material edits persist on the asset in the editor, so alpha goes back to its minimum on
		// quit.
		var lightsTintColor = LightsMaterial.GetColor("_TintColor");
		lightsTintColor.a = LightEffectRange.MinValue / 255;
		LightsMaterial.SetColor("_TintColor", lightsTintColor);
	}
}

[Serializable]
public class SpeedLevelEffect
{
	public string Name;
	public List<GameObject> Objects;

	public void Show()
	{
		SetState(true);
	}

	public void Hide()
	{
		SetState(false);
	}

	private void SetState(bool enabled)
	{
		foreach (var obj in Objects)
		{
			// Toggles every child as well.
			obj.SetActiveRecursively(enabled);
		}
	}
} 
