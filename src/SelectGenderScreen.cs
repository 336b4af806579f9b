/*
 * Applies the gender and music choices when the player proceeds. The last checked music option
 * sets the track, or null if none is checked, and the male checkbox decides the sex, with
 * unchecked meaning female.
 */
using System;
using UnityEngine;

public class SelectGenderScreen : MenuBase
{
    [Serializable]
    public class MusicChoiceComponent
    {
        public UICheckbox Checkbox;
        public AudioClip Track;
    }

    public MusicChoiceComponent[] MusicChoices;
    public UICheckbox MaleCheckbox;

    private void Proceed()
    {
        AudioClip newTrack = null;
        foreach (MusicChoiceComponent musicChoice in MusicChoices)
        {
            if (musicChoice.Checkbox.isChecked)
            {
                newTrack = musicChoice.Track;
            }
        }

        MusicManager.SetTrack(newTrack);

        if (MaleCheckbox.isChecked)
        {
            GameManager.CurrentSex = PlayerSex.Male;
        }
        else
        {
            GameManager.CurrentSex = PlayerSex.Female;
        }
    }
}
