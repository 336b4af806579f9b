/*
 * Keeps this object's AudioSource volume in step with one named SoundMixer setting, optionally
 * scaled by the SoundFX multiplier, by subscribing to VolumeChanged events in Start.
 */
using UnityEngine;

/// <summary>
/// Update reference on this Component to fetch
/// value from a given volume setting in the SoundMixer
/// </summary>
public class SoundVolumeUpdater : FoxBase {

    public string VolumeSettingName = "UISounds";
    public bool UseGlobalSFXMultiplier = true;
	
	private AudioSource CachedSource { get; set; }

    private void Start()
    {
        CachedSource = audio;

        if (SoundMixer.Current == null) { return; }

        CachedSource.volume = SoundMixer.GetVolume(VolumeSettingName);
        // The indexer throws if the name is absent, whereas GetVolume above only logs a warning.
        SoundMixer.VolumeSettings[VolumeSettingName].VolumeChanged += VolumeChanged;

        if (UseGlobalSFXMultiplier)
        {
            SoundMixer.VolumeSettings["SoundFX"].VolumeChanged += MultiplierChanged;
        }
    }

    private void MultiplierChanged(string name, float newValue)
    {
        // The multiplier's own value is not used; the named setting's value is read again, and
        // VolumeChanged scales it by SoundFXMultiplier.
        VolumeChanged(name, SoundMixer.GetVolume(VolumeSettingName));
    }

    private void VolumeChanged(string name, float newValue)
    {
        CachedSource.volume = newValue;

        if (UseGlobalSFXMultiplier)
        {
            CachedSource.volume *= SoundMixer.SoundFXMultiplier;
        }
    }
}
