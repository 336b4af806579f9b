/*
 * Each test starts the game with Program.Start and drives it with Commands.Execute, then checks
 * PlayerPrefs, the Loader's panels and bar, the log and the loaded settings. EngineTest gives
 * every test an empty data folder and fresh statics, so a test sees only the prefs it sets before
 * starting. The session test restarts the game on the same folder to read back what the first
 * session saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>B1 and B2: the loading screen on a first and a later start, and the session start.</summary>
public class BootTests : EngineTest
{
	/// <summary>
	/// Looks up the Loader right after start, before any frame runs. Later waits destroy it, so the
	/// caller keeps this reference to check that.
	/// </summary>
	static Loader StartLoader()
	{
		Program.Start();
		return (Loader) Object.FindObjectOfType(typeof(Loader));
	}

	[Fact]
	public void FirstStartWipesStrayPrefsShowsTheWelcomePanelAndSavesTheLoadTime()
	{
		// This stray key is the only saved pref, so the boot counts as a first start; the test
		// expects the key deleted.
		PlayerPrefs.SetInt("TotalCoins", 5);
		Loader loader = StartLoader();
		Assert.False(PlayerPrefs.HasKey("TotalCoins"));
		Assert.True(loader.FirstPanel.enabled);
		Assert.DoesNotContain(loader.RotationPanels, panel => panel.enabled);

		// Without a saved load time the bar waits for the level load, started a second in, and fills from it.
		Commands.Execute("wait 0.5");
		Assert.Equal(0, loader.ProgressBar.fillAmount);
		Commands.Execute("wait 0.7");
		// The total wait is 0.5 + 0.7 = 1.2 s, about 0.2 s after the level load began, so the bar
		// has some fill but less than half.
		Assert.InRange(loader.ProgressBar.fillAmount, 0.01f, 0.5f);
		Commands.Execute("wait 6");
		// Assert.False relies on Unity's object truth test: a destroyed Loader counts as false.
		Assert.False(loader);
		Assert.InRange(PlayerPrefs.GetFloat("LastLoadTime"), 0.5f, 7f);
		Assert.Equal(MenuType.Main, MenuManager.CurrentMenu.Type);
	}

	[Fact]
	public void LaterStartShowsARotationPanelFillsFromTheLastTimeAndAveragesIt()
	{
		PlayerPrefs.SetString("UniqueDeviceID", "device");
		PlayerPrefs.SetFloat("LastLoadTime", 10);
		Loader loader = StartLoader();
		Assert.False(loader.FirstPanel.enabled);
		Assert.Equal(1, loader.RotationPanels.Count(panel => panel.enabled));
		Assert.Equal("device", PlayerPrefs.GetString("UniqueDeviceID"));

		Commands.Execute("wait 7");
		Assert.False(loader);
		float saved = PlayerPrefs.GetFloat("LastLoadTime");
		// Averaging the saved 10 s with this start's shorter load time lands strictly between 5
		// and 10 s.
		Assert.InRange(saved, 5.01f, 9.99f);
	}

	[Fact]
	public void SessionStartLoadsOptionsFromTheEncryptedPrefAndLogsWithDeviceFacts()
	{
		Program.Start();
		Commands.Execute("wait 7");
		Assert.Equal(0.8f, GameManager.Settings.MusicVolume);
		Debug.Log("hello");
		// Every log line gets the device model appended after " | Device model: ".
		Assert.True(Logged("hello | Device model: " + SystemInfo.deviceModel));

		GameManager.Settings.MusicVolume = 0.3f;
		GameManager.SaveSettings();
		// Frames are stepped until the options are written. The option name must then be absent
		// from the raw text, because it is stored encrypted.
		StepUntil(() => PlayerPrefs.GetString("GameOptions").Length > 0);
		Assert.DoesNotContain("MusicVolume", PlayerPrefs.GetString("GameOptions"));

		OnlineTests.Restart();
		Commands.Execute("wait 7");
		// After the restart, 0.3 has reached both the settings and the mixer's Music channel.
		Assert.Equal(0.3f, GameManager.Settings.MusicVolume);
		Assert.Equal(0.3f, SoundMixer.GetVolume("Music"));
	}
}
