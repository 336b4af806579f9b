/*
 * Pause screen that shows the remaining distance, the score, the power cells left and a restart
 * label, plus volume and sensitivity sliders bound to the shared settings. Init looks up the HUD
 * menu, which RefreshContent reads for the distance text, so the HUD must be registered with
 * MenuManager by then. Each slider change is applied and saved at once rather than batched until
 * hide.
 */
using UnityEngine;

public class PauseScreen : MenuBase
{
    public UILabel DistancePassedLabel;
    public UILabel CurrentScoreLabel;
    public UILabel PowerCellsToCollectLabel;
    public UISlider MusicVolumeSlider;
    public UISlider SFXVolumeSlider;
    public UISlider SwipeSensitivitySlider;
    public UILabel RestartLabel;

    private GameHUD HUD { get; set; }

    public GameOptions Settings
    {
        get { return GameManager.Settings; }
    }

    public override void Init()
    {
        base.Init();

        HUD = MenuManager.GetMenuByType<GameHUD>(MenuType.HUD);

        MusicVolumeSlider.onValueChange += MusicVolumeChanged;
        SFXVolumeSlider.onValueChange += SFXVolumeChanged;
        if (SwipeSensitivitySlider)
        {
            SwipeSensitivitySlider.onValueChange += SwipeSensitivityChanged;
        }
    }

    public override void RefreshContent()
    {
        MusicVolumeSlider.sliderValue = Settings.MusicVolume;
        SFXVolumeSlider.sliderValue = Settings.SoundFXVolume;
        if (SwipeSensitivitySlider)
        {
            SwipeSensitivitySlider.sliderValue = Settings.SwipeSensitivity;
        }
        DistancePassedLabel.text = HUD.DisplayedRemaingDistance;
        CurrentScoreLabel.text = ScoreManager.Current.TotalScore.ToString();
        PowerCellsToCollectLabel.text = PowerCellManager.PowerCellsRemaining + " TO COLLECT";
        // During the tutorial the button reads RESTART; otherwise it reads NEW GAME.
        if (TutorialManager.IsActive)
        {
            RestartLabel.text = "RESTART";
        }
        else
        {
            RestartLabel.text = "NEW GAME";
        }
    }

    private void MusicVolumeChanged(float newVal)
    {
        Settings.MusicVolume = newVal;
        SoundMixer.UpdateMultiplier("Music", Settings.MusicVolume);
        GameManager.SaveSettings();
    }

    private void SFXVolumeChanged(float newVal)
    {
        Settings.SoundFXVolume = newVal;
        SoundMixer.UpdateMultiplier("SoundFX", Settings.SoundFXVolume);
        GameManager.SaveSettings();
    }

    private void SwipeSensitivityChanged(float newVal)
    {
        Settings.SwipeSensitivity = newVal;
        GameManager.SaveSettings();
    }

    private void LeaveGame()
    {
        // The game is resumed before it is ended with the Quit status.
        GameManager.Resume();
        GameManager.Current.EndGame(GameEndStatus.Quit, true);
    }
}
