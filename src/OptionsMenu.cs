/*
 * Options screen that mirrors the shared game settings in its sliders, toggle animations and
 * display-name labels, and writes the user's changes back into those settings. Init wires the
 * slider events and the ScoreoidManager events. RefreshContent samples the toggles to the current
 * settings and subscribes their finish events, and OnMenuHidden removes those subscriptions again,
 * so each visible period has one subscription. Every change sets a pending flag, and the settings
 * are saved once on hide rather than after each change. Volume changes also go straight to the
 * mixer, so they are heard while dragging.
 */
using System;
using UnityEngine;

public class OptionsMenu : MenuBase
{
    public UISlider MusicVolumeSlider;
    public UISlider SFXVolumeSlider;
    public UISlider SwipeSensitivitySlider;
    public UIButtonPlayAnimation IntroToggle;
    public UIButtonPlayAnimation TutorialToggle;
    public UIButtonPlayAnimation QualityToggle;
    public UILabel DisplayNameLabel;
    public UILabel DisplayNameButtonLabel;

    private bool HasPendingChanges { get; set; }
    private bool HasDoneInit { get; set; }

    public GameOptions Settings
    {
        get { return GameManager.Settings; }
    }

    public override void Init()
    {
        base.Init();

        // Without a current GameManager the handlers are not attached; base.Init has already
        // gathered the tweens, so Show and Hide still work.
        if (GameManager.Current == null)
        {
            return;
        }

        MusicVolumeSlider.onValueChange += MusicVolumeChanged;
        SFXVolumeSlider.onValueChange += SFXVolumeChanged;
        // The sensitivity slider is optional; this Unity object test skips it when it is
        // unassigned.
        if (SwipeSensitivitySlider)
        {
            SwipeSensitivitySlider.onValueChange += SwipeSensitivityChanged;
        }

        if (ScoreoidManager.Current != null)
        {
            ScoreoidManager.Current.UserDisplayNameChanged += DisplayNameChanged;
            ScoreoidManager.Current.UserAuthenticated += UserCreated;
        }
    }

    private void DisplayNameChanged(object sender, EventArgs e)
    {
        // The name is shown upper-cased, matching UpdateDisplayName.
        DisplayNameLabel.text = ScoreoidManager.Player.DisplayName.ToUpper();
    }

    public override void RefreshContent()
    {
        if (Settings != null)
        {
            // Set values according to current settings
            if (Settings.TutorialState != TutorialEnabledState.Disabled)
            {
                TutorialToggle.Sample(1);
            }
            else
            {
                TutorialToggle.Sample(0);
            }

            if (Settings.IntroState != IntroEnabledState.Disabled)
            {
                IntroToggle.Sample(1);
            }
            else
            {
                IntroToggle.Sample(0);
            }

            if (Settings.Performance != DevicePerformance.Low)
            {
                QualityToggle.Sample(1);
            }
            else
            {
                QualityToggle.Sample(0);
            }

            // Subscribe to events
            IntroToggle.onFinished += IntroToggleChanged;
            // These subscriptions are undone in OnMenuHidden. RefreshContent runs on every Show,
            // so without that removal the handlers would stack and flip the setting several times
            // per tap.
            TutorialToggle.onFinished += TutorialToggleChanged;
            QualityToggle.onFinished += QualityToggleChanged;

            MusicVolumeSlider.sliderValue = Settings.MusicVolume;
            SFXVolumeSlider.sliderValue = Settings.SoundFXVolume;
            if (SwipeSensitivitySlider)
            {
                SwipeSensitivitySlider.sliderValue = Settings.SwipeSensitivity;
            }
        }

        UpdateDisplayName();

        base.RefreshContent();
    }

    private void UpdateDisplayName()
    {
        // The labels are left untouched when ScoreoidManager has no current instance.
        if (ScoreoidManager.Current)
        {
            if (ScoreoidManager.HasRemotePlayer)
            {
                // A remote player without a name shows NOT SET with a CHANGE button; no remote
                // player shows NOT REGISTERED with an ENABLE button.
                DisplayNameLabel.text = ScoreoidManager.Player.HasDisplayName ? ScoreoidManager.Player.DisplayName.ToUpper() : "NOT SET";
                DisplayNameButtonLabel.text = "CHANGE";
            }
            else
            {
                DisplayNameLabel.text = "NOT REGISTERED";
                DisplayNameButtonLabel.text = "ENABLE";
            }
        }
    }

    /// <summary>
    /// Runs when the toggle animation ends. The setting flips, and playDirection is set so the next
    /// tap plays the other way: from Disabled, the setting becomes ManualOn and the next play runs
    /// in reverse.
    /// </summary>
    private void IntroToggleChanged(ActiveAnimation anim)
    {
        if (Settings.IntroState == IntroEnabledState.Disabled)
        {
            IntroToggle.playDirection = AnimationOrTween.Direction.Reverse;
            Settings.IntroState = IntroEnabledState.ManualOn;
        }
        else
        {
            IntroToggle.playDirection = AnimationOrTween.Direction.Forward;
            Settings.IntroState = IntroEnabledState.Disabled;
        }

        HasPendingChanges = true;
    }

    /// <summary>
    /// Same flip as the intro toggle; turning the tutorial on always yields ManualOn.
    /// </summary>
    private void TutorialToggleChanged(ActiveAnimation anim)
    {
        if (Settings.TutorialState == TutorialEnabledState.Disabled)
        {
            TutorialToggle.playDirection = AnimationOrTween.Direction.Reverse;
            Settings.TutorialState = TutorialEnabledState.ManualOn;
        }
        else
        {
            Settings.TutorialState = TutorialEnabledState.Disabled;
            TutorialToggle.playDirection = AnimationOrTween.Direction.Forward;
        }

        HasPendingChanges = true;
    }

    /// <summary>
    /// Quality switches only between Low and High: any value that is not Low becomes Low, and Low
    /// becomes High.
    /// </summary>
    private void QualityToggleChanged(ActiveAnimation anim)
    {
        if (Settings.Performance == DevicePerformance.Low)
        {
            QualityToggle.playDirection = AnimationOrTween.Direction.Reverse;
            Settings.Performance = DevicePerformance.High;
        }
        else
        {
            Settings.Performance = DevicePerformance.Low;
            QualityToggle.playDirection = AnimationOrTween.Direction.Forward;
        }

        HasPendingChanges = true;
    }

    private void MusicVolumeChanged(float newVal)
    {
        // The mixer multiplier is updated at once so the change is audible; saving waits until the
        // menu is hidden.
        Settings.MusicVolume = newVal;
        SoundMixer.UpdateMultiplier("Music", Settings.MusicVolume);
        HasPendingChanges = true;
    }

    private void SFXVolumeChanged(float newVal)
    {
        Settings.SoundFXVolume = newVal;
        SoundMixer.UpdateMultiplier("SoundFX", Settings.SoundFXVolume);
        HasPendingChanges = true;
    }

    private void SwipeSensitivityChanged(float newVal)
    {
        Settings.SwipeSensitivity = newVal;
        HasPendingChanges = true;
    }

    protected override void OnMenuHidden(UITweener tween)
    {
        // Saving and unsubscribing happen after the base hide, which may already have deactivated
        // the menu's objects.
        base.OnMenuHidden(tween);

        OnDisable();

        IntroToggle.onFinished -= IntroToggleChanged;
        TutorialToggle.onFinished -= TutorialToggleChanged;
        QualityToggle.onFinished -= QualityToggleChanged;
    }

    private void OnDisable()
    {
        // The flag makes repeated calls save at most once per batch of changes.
        if (HasPendingChanges)
        {
            GameManager.SaveSettings();
            HasPendingChanges = false;
        }
    }

    /// <summary>
    /// Players with a remote account get the name popup. Otherwise the approval popup appears only
    /// while the conditions are unapproved; if they are approved but there is no remote player,
    /// nothing happens.
    /// </summary>
    private void ChangeDisplayName()
    {
        if (ScoreoidManager.HasRemotePlayer)
        {
            ScoreoidManager.Current.ShowDisplayNamePopup(true);
        }
        else if (!ScoreoidManager.HasApprovedConditions)
        {
            ScoreoidManager.Current.ShowApprovalPopup();
        }
    }

    private void UserCreated(object sender, EventArgs e)
    {
        // After authentication the labels refresh, and the name popup opens only if MenuManager
        // reports this menu as current.
        UpdateDisplayName();

        if (MenuManager.IsInMenu(this))
        {
            ScoreoidManager.Current.ShowDisplayNamePopup(true);
        }
    }
}
