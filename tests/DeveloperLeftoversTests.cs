using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>D1: the developer leftovers run as their code says.</summary>
public class DeveloperLeftoversTests : EngineTest
{
	[Fact]
	public void UnityVSTestLogsAtStartAndEveryFrame()
	{
		EngineHost.Build(() => new GameObject("vs").AddComponent<UnityVSTest>());
		EngineHost.Step();
		EngineHost.Step();
		EngineHost.Step();
		Assert.Equal(1, EngineHost.LogLines.Count(l => l == "hej"));
		Assert.Equal(3, EngineHost.LogLines.Count(l => l == "upd"));
	}

	[Fact]
	public void ClearPlayerPrefsWipesEveryKey()
	{
		PlayerPrefs.SetString("UniqueDeviceID", "x");
		PlayerPrefs.SetInt("TotalCoins", 5);
		GameObject go = null;
		EngineHost.Build(() => go = new GameObject("clear"));
		go.AddComponent<clearPlayerPrefs>();
		go.SendMessage("clearPlayer");
		Assert.False(PlayerPrefs.HasKey("UniqueDeviceID"));
		Assert.False(PlayerPrefs.HasKey("TotalCoins"));
	}

	[Fact]
	public void BatchingTestMovesTenUnitsOnM()
	{
		BatchingTest test = null;
		EngineHost.Build(() => test = new GameObject("batch").AddComponent<BatchingTest>());
		EngineHost.Step();
		EngineHost.PressKey(KeyCode.M);
		EngineHost.Step();
		Assert.Equal(10f, test.transform.position.x, 3);
	}
	[Fact]
	public void JumpDebugFollowsItsArc()
	{
		jumpDebug jump = null;
		EngineHost.Build(() => jump = new GameObject("jump").AddComponent<jumpDebug>());
		EngineHost.Run(1);
		float t = Time.timeSinceLevelLoad;
		float angle = 20 * Mathf.Deg2Rad;
		Assert.Equal(20 * Mathf.Sin(angle) * t - 9.82f * t * t / 2, jump.transform.position.y, 3);
		Assert.Equal(20 * Mathf.Cos(angle) * t, jump.transform.position.z, 3);
	}

	[Fact]
	public void ShowDPIAndTooltipTestShowTheirText()
	{
		UILabel tip = null;
		GameObject go = null;
		EngineHost.Build(() =>
		{
			go = new GameObject("dpi");
			go.AddComponent<ShowDPI>();
			go.AddComponent<tooltiptest>();
			tip = new GameObject("TooltipLabel").AddComponent<UILabel>();
			tip.gameObject.AddComponent<UITooltip>().text = tip;
		});
		EngineHost.Step();
		Assert.Contains("240", EngineHost.GuiTexts);

		go.SendMessage("OnTooltip", true);
		Assert.Equal("TESTING TOOLTIP!", tip.text);
		Assert.True(Logged("hej"));
		go.SendMessage("OnTooltip", false);
		Assert.Equal("", tip.text);
	}

	[Fact]
	public void InputCalibratorShowsTheLastSwipeAndWritesTheInputSettings()
	{
		Program.Start();
		Commands.Execute("wait 7");
		EngineHost.Build(() =>
		{
			GameObject go = new GameObject("InputCalibrator");
			InputCalibrator calibrator = go.AddComponent<InputCalibrator>();
			calibrator.Lines = go.AddComponent<LineRenderer>();
			calibrator.AdminSkin = new GUISkin();
		});
		Commands.Execute("swipe up");
		Commands.Execute("wait 0.1");
		Assert.Contains("Up", EngineHost.GuiTexts);
		Assert.Contains(EngineHost.GuiTexts, text => text.StartsWith("Length: ") && text != "Length: 0");

		Commands.Execute("gui Write out XML");
		Assert.True(File.Exists(Path.Combine(DataPath, "InputSettings.xml")));
	}

	[Fact]
	public void TrackBendCurvesItsPiecesAndElevatesThem()
	{
		TrackBend bend = null;
		Transform[] pieces = new Transform[8];
		EngineHost.Build(() =>
		{
			bend = new GameObject("bend").AddComponent<TrackBend>();
			for (int i = 0; i < pieces.Length; i++)
			{
				pieces[i] = new GameObject("piece" + i).transform;
				pieces[i].parent = bend.transform;
				pieces[i].localPosition = new Vector3(0, 0, 10 * (pieces.Length - i));
			}
		});
		bend.NumberOfStraightDivisions = 0;
		bend.CurveRadius = 0;
		bend.Curve();
		Assert.Equal(new Vector3(0, 0, 0), pieces[7].position);
		Assert.Equal(new Vector3(0, 0, 2), pieces[5].position);

		bend.CurveRadius = 50;
		bend.Curve();
		float step = Mathf.Atan(1 / 50f) * Mathf.Rad2Deg;
		Assert.Equal(0, pieces[7].eulerAngles.y, 3);
		Assert.Equal(step * 2, pieces[5].eulerAngles.y, 3);
		Assert.Equal(50 - 50 * Mathf.Cos(2 * step * Mathf.Deg2Rad), pieces[5].position.x, 3);
		Assert.Equal(50 * Mathf.Sin(2 * step * Mathf.Deg2Rad), pieces[5].position.z, 3);

		bend.Elevate();
		Assert.Equal(bend.ElevationAngle * 3, pieces[4].eulerAngles.x, 3);
	}

	[Fact]
	public void StreamedAudioClipDownloadsNothingWithStreamingOff()
	{
		StreamedAudioClip clip = null;
		EngineHost.Build(() =>
		{
			GameObject go = new GameObject("warning");
			go.AddComponent<AudioSource>();
			clip = go.AddComponent<StreamedAudioClip>();
			clip.Autoplay = true;
		});
		EngineHost.Step();
		EngineHost.Step();
		Assert.Null(clip.DownloadedClip);
		Assert.Null(clip.audio.clip);
		Assert.False(clip.audio.isPlaying);
	}
}
