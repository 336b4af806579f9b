/*
 * Loads the sound settings, indexes each volume setting by name in a static dictionary, and
 * answers volume queries from other scripts. Until Awake has run, GetVolume returns 0. Settings
 * are applied only when GameManager raises SettingsLoaded. Sound effect volumes are scaled by the
 * "SoundFX" entry, and UpdateMultiplier re-applies every setting after changing one value.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Initializes sound settings from file and provides tools to query volume settings in other scripts
/// </summary>
public class SoundMixer : FoxBase
{
    public SoundSettings Settings;
    public static Dictionary<string, VolumeSetting> VolumeSettings { get; set; }
    public static float SoundFXMultiplier {
        get { return GetVolume("SoundFX"); }
    }

    private static SoundMixer _Current;

    public static SoundMixer Current
    {
        get {
            if (_Current == null) {
                // Looked up on first access and cached in the static field.
                _Current = FoxBase.GetObject<SoundMixer>();
            }

            return _Current;
        }
    }

    private void Awake()
    {
        LoadSettings();

        VolumeSettings = new Dictionary<string, VolumeSetting>();

        foreach (var s in Settings.VolumeSettings)
        {
            // Add throws on a duplicate key, so every volume setting needs a unique Name.
            VolumeSettings.Add(s.Name, s);
        }

        GameManager.Current.SettingsLoaded += SettingsLoaded;
    }

    public void LoadSettings()
    {
        List<AudioSource> sources = new List<AudioSource>();
        List<VolumeSetting.VolumeSettingType> types = new List<VolumeSetting.VolumeSettingType>();

        // Save stuff that can't be serialized
        foreach (var s in Settings.VolumeSettings)
        {
            sources.Add(s.Source); 
            types.Add(s.Type);
        }

        Settings = Settings.Load<SoundSettings>(Settings);

        // Load them back in
        foreach (var s in Settings.VolumeSettings)
        {
            // Source and Type are restored by list position, which pairs the loaded entries with
            // the editor entries in order.
            s.Source = sources[Settings.VolumeSettings.IndexOf(s)];
            s.Type = types[Settings.VolumeSettings.IndexOf(s)];
        }
    }

    private void SettingsLoaded(object sender, System.EventArgs e)
    {
        // The stored player volumes for Music and SoundFX are set first, then every setting is
        // applied with its current value.
        VolumeSettings["Music"].Apply(GameManager.Settings.MusicVolume);
        VolumeSettings["SoundFX"].Apply(GameManager.Settings.SoundFXVolume);

        foreach (var vs in Current.Settings.VolumeSettings)
        {
            vs.Apply();
        }
    }

    public static float GetVolume(string name)
    {
        if (VolumeSettings == null) { return 0; }

        if (VolumeSettings.ContainsKey(name))
        {
            var setting = VolumeSettings[name];
            return setting.Value;
        }
        else
        {
            Debug.LogWarning("No sound setting matching the name provided: " + name);
            return 0;
        }
    }

    public static float GetSoundEffectVolume(string name)
    {
        // For example, a setting of 0.5 with SoundFX at 0.8 gives 0.4.
        return GetVolume(name) * SoundFXMultiplier;
    }

    internal static void UpdateMultiplier(string name, float value)
    {
        // Set new value first
        foreach (var item in VolumeSettings.Values)
        {
            // Only the first setting with a matching name is changed.
            if (item.Name == name)
            {
                item.Value = value;
                break;
            }
        }
        
        // Then apply volume settings to all that use the multiplier
        foreach (var v in VolumeSettings.Values)
        {
            v.Apply();
        }
    }
}
