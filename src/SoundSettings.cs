using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Holds an array of volume settings to be loaded by the SoundMixer on Awake
/// Loads its settings from file on initialization, otherwise uses the ones set in the editor
/// </summary>

[Serializable]
public class SoundSettings : SettingsBase
{
    public List<VolumeSetting> VolumeSettings;
}

/// <summary>
/// Anything we don't want serialized in VolumeSetting needs to be tagged with "XmlIgnore"
/// The SoundMixer keeps these in a Dictionary when setting/querying volumes
/// </summary>
[Serializable]
public class VolumeSetting
{
    [Serializable]
    public enum VolumeSettingType { SingleEffect, MultiEffect, Music, Multiplier }

    public delegate void VolumeChangedHandler(string name, float newValue);
    public event VolumeChangedHandler VolumeChanged;

    public string Name = string.Empty;
    public float Value = 1;
	
	[XmlIgnore] public AudioSource Source;
	[XmlIgnore] public VolumeSettingType Type;

    /// <summary>
    /// Value is stored before the event fires, so listeners that query the mixer already see the
    /// new value. The event fires even when there is no source.
    /// </summary>
    public void Apply(float value)
    {
        Value = value;

        if (VolumeChanged != null)
        {
            VolumeChanged(Name, value);
        }

		// Single effects and music need their own source; multipliers and multi-effects are left
		// to listeners.
		if (Source == null && (Type == VolumeSettingType.SingleEffect || Type == VolumeSettingType.Music))
        {
			Debug.LogWarning("No audiosource connected to effect: " + Name);
			return;
		}
		
		switch (Type)
		{
			case VolumeSettingType.Multiplier:
			case VolumeSettingType.MultiEffect: break;
			// Scaled by the SoundFX multiplier; music (default) is not.
			case VolumeSettingType.SingleEffect: Source.volume = SoundMixer.GetSoundEffectVolume(Name); break;
			default: Source.volume = SoundMixer.GetVolume(Name); break;
		}
		
    }

    public void Apply()
    {
        Apply(Value);
    }
}
