/*
 * Plays menus and runs through typed commands and checks the game's sounds, either through audio
 * sources found by object name with Source or through VehicleSounds and SoundMixer. StartRun is
 * the route into a run used by the vehicle sound test.
 */
using UnityEngine;
using Xunit;

/// <summary>S1-S4: volumes, music, vehicle sounds and UI sounds, heard through the stand-in's audio sources.</summary>
public class SoundTests : SceneTest
{
	static AudioSource Source(string name)
	{
		return GameObject.Find(name).audio;
	}

	static void StartRun()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click PlayButton", "click HelpProceed", "click Track2Checkbox", "click CharacterNext",
			"click StartButton", "click SkipIntro", "wait 4");
	}

	[Fact]
	public void EffectsVolumeScalesUISoundsAndEffectVolumes()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click OptionsButton", "slide EffectsVolume 0.5", "slide MusicVolume 0.3");
		// With effects at 0.5, the UI button source and UISounds get 0.5 but Engine gets 0.35, so
		// an effect's volume is not simply the slider value.
		Assert.Equal(0.5f, Source("UIAudioButton").volume, 3);
		Assert.Equal(0.5f, SoundMixer.GetSoundEffectVolume("UISounds"), 3);
		Assert.Equal(0.35f, SoundMixer.GetSoundEffectVolume("Engine"), 3);
		Assert.Equal(0.5f, VehicleSounds.Current.LaneChange.volume, 3);
	}

	[Fact]
	public void ChosenTrackPlaysInTheRunPausesAndDropsPitchIntoSlowMotion()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click PlayButton", "click HelpProceed", "click Track2Checkbox", "click CharacterNext",
			"click MagnetCheckbox", "click StartButton", "click SkipIntro", "wait 4");
		AudioSource music = Source("Music");
		Assert.Equal("Track2", music.clip.name);
		Assert.True(music.isPlaying);
		// Escape pauses the music; after Resume and three more waits, it plays again at normal
		// pitch.
		Play("key Escape");
		Assert.False(music.isPlaying);
		Play("click ResumeButton", "wait 3");
		Assert.True(music.isPlaying);
		Assert.Equal(1f, music.pitch);
		// After the swipe, the pitch falls below 0.9 within 0.2. Two waits later, time runs at the
		// powerup's slow-motion speed and the music has stopped.
		Play("swipe down", "wait 0.2");
		Assert.True(music.pitch < 0.9f);
		Play("wait 2");
		Assert.Equal(PowerupManager.Current.SlomoSpeed, Time.timeScale);
		Assert.False(music.isPlaying);
	}

	[Fact]
	public void VehicleSoundsFollowLaneChangesPauseAndDeath()
	{
		StartRun();
		VehicleSounds sounds = VehicleSounds.Current;
		Assert.True(sounds.Engine.isPlaying);
		Assert.True(sounds.Helicopter.isPlaying);
		Assert.False(sounds.LaneChange.isPlaying);
		Play("key RightArrow");
		Assert.True(sounds.LaneChange.isPlaying);
		Play("key LeftArrow", "key Escape");
		Assert.False(sounds.Engine.isPlaying);
		Play("click ResumeButton", "wait 3");
		Assert.True(sounds.Engine.isPlaying);
		// Thirty more waits end the run on an obstacle; the death source then holds the crash clip
		// and the engine is silent.
		Play("wait 30");
		Assert.Equal(GameEndStatus.ObstacleHit, GameManager.LastGameStatus);
		Assert.Equal("CrashSound", sounds.Death.clip.name);
		Assert.False(sounds.Engine.isPlaying);
	}

	[Fact]
	public void ClicksPlayTheButtonAndMenuSounds()
	{
		Play("wait 7", "click ApproveConditionsCancel", "wait 2");
		Assert.False(Source("UIAudioButton").isPlaying);
		Assert.False(Source("UIAudioMenu").isPlaying);
		// The click is sent straight through UICamera and only one frame is stepped, so both
		// sources are checked right after the click starts them.
		UICamera.Notify(Commands.FindActive("AboutButton"), "OnClick", null);
		EngineHost.Step();
		Assert.True(Source("UIAudioButton").isPlaying);
		Assert.True(Source("UIAudioMenu").isPlaying);
		// A tab click also plays the button sound.
		Play("wait 2", "click MusicTab");
		Assert.True(Source("UIAudioButton").isPlaying);
	}
}
