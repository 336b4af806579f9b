/*
 * Checks that settings survive saving and loading, both as XML files in DataPath and as encrypted
 * strings in PlayerPrefs. Loads from PlayerPrefs report back through a callback: Loaded stores its
 * arguments in the fields, and the tests poll called with StepUntil.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>B3: settings kept as XML files and as encrypted prefs handed back through ThreadedDataHandler.</summary>
public class SettingsStorageTests : EngineTest
{
	SettingsBase loaded;
	bool existed;
	/// <summary>
	/// Volatile, so the polling loop sees the write made by the callback, which may run on another
	/// thread.
	/// </summary>
	volatile bool called;

	void Loaded(SettingsBase settings, bool prefsExisted)
	{
		loaded = settings;
		existed = prefsExisted;
		called = true;
	}

	[Fact]
	public void SettingsRoundTripThroughXmlFileAndEncryptedPrefs()
	{
		var sound = new SoundSettings { VolumeSettings = new List<VolumeSetting> { new VolumeSetting { Name = "Music", Value = 0.3f } } };
		sound.Save();
		Assert.Equal(0.3f, new SoundSettings().Load<SoundSettings>().VolumeSettings[0].Value);

		EngineHost.Build(() => new GameObject("GameManager").AddComponent<ThreadedDataHandler>());
		new GameOptions { MusicVolume = 0.25f, HelpPopupShown = true }.SaveToPrefs();
		// Saving to prefs finishes later, so frames are stepped until the key exists; the stored
		// string must then not show a field name in plain text.
		StepUntil(() => PlayerPrefs.HasKey("GameOptions"));
		Assert.DoesNotContain("MusicVolume", PlayerPrefs.GetString("GameOptions"));

		new GameOptions().LoadFromPrefs(Loaded);
		StepUntil(() => called);
		Assert.True(existed);
		Assert.Equal(0.25f, ((GameOptions)loaded).MusicVolume);
		Assert.True(((GameOptions)loaded).HelpPopupShown);
	}

	[Fact]
	public void MissingOrCorruptPrefReportsNullAndFalse()
	{
		// With no handler built and no pref saved, the callback has already run with null and
		// false before any frame is stepped.
		new GameOptions().LoadFromPrefs(Loaded);
		Assert.True(called);
		Assert.Null(loaded);
		Assert.False(existed);

		called = false;
		// Set to true first, so a false value afterwards proves that the callback reported it.
		existed = true;
		EngineHost.Build(() => new GameObject("GameManager").AddComponent<ThreadedDataHandler>());
		// Plain XML where encrypted text is expected is reported exactly like a missing pref.
		PlayerPrefs.SetString("GameOptions", "<GameOptions>not encrypted</GameOptions>");
		new GameOptions().LoadFromPrefs(Loaded);
		StepUntil(() => called);
		Assert.Null(loaded);
		Assert.False(existed);
	}

	[Fact]
	public void SaveAllSettingsWritesLoadedSettingsAndClearRemovesThem()
	{
		SettingsBase.ClearAllSettings();
		var sound = new SoundSettings().Load<SoundSettings>();
		new InputSettings().Load<InputSettings>();
		SettingsBase.SaveAllSettings();
		Assert.True(File.Exists(sound.Path));
		Assert.True(File.Exists(new InputSettings().Path));

		// Clear removes only this type's file; the input settings file stays.
		sound.Clear();
		Assert.False(File.Exists(sound.Path));
		Assert.True(File.Exists(new InputSettings().Path));

		SettingsBase.ClearAllSettings();
		SettingsBase.SaveAllSettings();
		Assert.Empty(Directory.GetFiles(DataPath, "*.xml"));
	}

	[Fact]
	public void SaveAllSettingsWritesTheLatestLoadOfAType()
	{
		new SoundSettings { VolumeSettings = new List<VolumeSetting> { new VolumeSetting { Name = "Music", Value = 0.3f } } }.Save();
		new SoundSettings().Load<SoundSettings>();
		var second = new SoundSettings().Load<SoundSettings>();
		second.VolumeSettings[0].Value = 0.8f;
		second.Save();
		// Two loads of one type: reading back 0.8 shows that SaveAllSettings wrote the second,
		// changed instance and not the first one, which holds 0.3.
		SettingsBase.SaveAllSettings();
		Assert.Equal(0.8f, new SoundSettings().Load<SoundSettings>().VolumeSettings[0].Value);
	}
}
