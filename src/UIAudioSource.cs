using System.Collections.Generic;
using FoxUnityCore;
using UnityEngine;

public class UIAudioSource : FoxBase
{
    /// <summary>
    /// The kind of UI sound this source plays
    /// </summary>
    public GUIAudioSourceType Type;

    #region Properties

    /// <summary>
    /// Get/set the audio source to play a sound clip on
    /// </summary>
    AudioSource Source { get; set; }

    /// <summary>
    /// ALl possible sources with their corresponding types
    /// </summary>
    static Dictionary<GUIAudioSourceType, UIAudioSource> Sources { get; set; }

    #endregion

    #region Methods
    private void Start()
    {
        Source = audio;

        // Only the first source to start fills the registry, and it does so for every
        // UIAudioSource found at that moment.
        if (Sources == null)
        {
            Sources = new Dictionary<GUIAudioSourceType, UIAudioSource>();

            foreach (UIAudioSource source in GetObjects<UIAudioSource>())
            {
                // Throws on a duplicate Type, so every enabled UIAudioSource in the scene needs
                // its own type.
                Sources.Add(source.Type, source);
            }
        }
    }

    public static void PlayClip(GUIAudioSourceType type)
    {
        // Throws rather than failing silently when no source of this type is registered; if no
        // Start has run yet, Sources is null and the lookup itself throws.
        if (!Sources.ContainsKey(type))
        {
            throw new System.Exception("No UI audio source found for the provided type: " + type);
        }

        AudioSource sauce = Sources[type].Source;
        PlayClip(sauce.clip, type);
    }

    public static void PlayClip(AudioClip clip, GUIAudioSourceType type)
    {
        if (!Sources.ContainsKey(type))
        {
            throw new System.Exception("No UI audio source found for the provided type: " + type);
        }

        AudioSource sauce = Sources[type].Source;

        // Play sound effects within the player's desired range
        //
        if (SoundMixer.Current != null)
        {
            sauce.volume = SoundMixer.GetVolume("UISounds");
            // The mixer's UI volume is scaled by the sound-effects multiplier; for example, 0.8 *
            // 0.5 gives a volume of 0.4.
            sauce.volume *= SoundMixer.SoundFXMultiplier;
        }

        // Stops whatever this source was playing, so one type never overlaps its own sounds.
        sauce.Stop();
        sauce.PlayOneShot(clip);
    }

    public static void Stop(GUIAudioSourceType type)
    {
        if (!Sources.ContainsKey(type))
        {
            throw new System.Exception("No UI audio source found for the provided type: " + type);
        }

        AudioSource sauce = Sources[type].Source;
        sauce.Stop();
    }

    /// <summary>
    /// Destroying any one source (as a scene change does) drops the whole shared registry.
    /// </summary>
    void OnDestroy()
    {
        // Clear the registry so that it is rebuilt on the next start
        //
        Sources = null;
    }
    #endregion
}
