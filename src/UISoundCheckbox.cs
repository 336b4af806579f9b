/*
 * Plays OnClip or OffClip whenever the checkbox on the same object changes state.
 */
using System;
using UnityEngine;

public class UISoundCheckbox : FoxBase
{
    public AudioClip OnClip;
    public AudioClip OffClip;
    public GUIAudioSourceType Type = GUIAudioSourceType.Button;

    private UICheckbox Checkbox { get; set; }

	private void Start () {
        // A UICheckbox must sit on this object, since the handler is attached right away.
        Checkbox = GetComponent<UICheckbox>();

        Checkbox.onStateChange += new UICheckbox.OnStateChange(CheckboxChanged);
	}

    private void CheckboxChanged(bool state) {
        AudioClip clip = null;

        if (state)
        {
            clip = OnClip;
        }
        else {
            clip = OffClip;
        }

        if (clip != null)
        {
            UIAudioSource.PlayClip(clip, Type);
        }
        else {
            // With no clip for the new state, the channel is stopped instead.
            UIAudioSource.Stop(Type);
        }
    }
}
