/*
 * Plays its clip on the chosen UI audio channel on each click.
 */
using UnityEngine;

public class UISound : FoxBase {
    public AudioClip AudioClip;
    public GUIAudioSourceType Type = GUIAudioSourceType.Button;

    private void OnClick()
    {
        UIAudioSource.PlayClip(AudioClip, Type);
    }
}
