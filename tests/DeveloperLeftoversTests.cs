/*
 * Each test opens the host's DeveloperTools scene in its constructor, then drives it by key,
 * hover, swipe, GUI button and click commands. It checks log lines, GUI texts, labels and object
 * positions. Results are computed from Time values read after the waits, so the checks hold
 * whatever frame they land on.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>D1: the developer leftovers in the host's developer scene, driven as a developer does.</summary>
public class DeveloperLeftoversTests : EngineTest
{
	public DeveloperLeftoversTests()
	{
		Program.Start("DeveloperTools");
	}

	/// <summary>
	/// Counts log lines equal to the whole text, unlike Logged, which matches on any substring.
	/// </summary>
	static int Count(string line)
	{
		return EngineHost.LogLines.Count(l => l == line);
	}

	static Vector3 Position(string name)
	{
		return GameObject.Find(name).transform.position;
	}

	[Fact]
	public void TestScriptsRunOnFramesKeysHoversSwipesAndButtons()
	{
		// Updates logged during start-up are subtracted, so exactly 30 more must come from one
		// second of waiting.
		int updates = Count("upd");
		Commands.Execute("wait 1");
		Assert.Equal(1, Count("hej"));
		Assert.Equal(30, Count("upd") - updates);
		float t = Time.timeSinceLevelLoad, angle = 20 * Mathf.Deg2Rad;
		// Projectile motion at speed 20, elevation 20 degrees and gravity 9.82, timed from level
		// load. At t = 1 s this gives y ≈ 6.84 − 4.91 = 1.93 and z ≈ 18.79.
		Assert.Equal(20 * Mathf.Sin(angle) * t - 9.82f * t * t / 2, Position("JumpDebug").y, 3);
		Assert.Equal(20 * Mathf.Cos(angle) * t, Position("JumpDebug").z, 3);
		Assert.Contains("240", EngineHost.GuiTexts);
		Assert.Null(GameObject.Find("StreamedSound").audio.clip);
		Assert.Contains("DemoProgressBarLabel: 0001", Commands.Screen());
		// The bar empties by 0.05 per second of Time.time, so it is empty at 20 s.
		Assert.Equal(1 - Time.time * 0.05f, GameObject.Find("DemoProgressBar").GetComponent<UIFilledSprite>().fillAmount, 3);

		Commands.Execute("key M");
		Assert.Equal(10f, Position("BatchingTest").x, 3);
		Commands.Execute("hover TooltipTest");
		Assert.Contains("Tooltip: TESTING TOOLTIP!", Commands.Screen());
		Assert.Equal(2, Count("hej"));
		Commands.Execute("hover");
		Assert.DoesNotContain("Tooltip:", Commands.Screen());

		Commands.Execute("swipe up");
		Commands.Execute("wait 0.1");
		Assert.Contains("Up", EngineHost.GuiTexts);
		Assert.Contains(EngineHost.GuiTexts, text => text.StartsWith("Length: ") && text != "Length: 0");
		Commands.Execute("gui Write out XML");
		Assert.True(File.Exists(Path.Combine(DataPath, "InputSettings.xml")));

		Assert.True(PlayerPrefs.HasKey("UniqueDeviceID"));
		// Clearing removes every key, including the device id saved at start.
		Commands.Execute("click ClearPlayerPrefs");
		Assert.False(PlayerPrefs.HasKey("UniqueDeviceID"));
	}

	[Fact]
	public void TrackBendCurvesItsPiecesAndElevatesThem()
	{
		Commands.Execute("click CurveTrack");
		// A step of atan(1/50) is about 1.146 degrees. TrackPiece2 turns two steps, about 2.29
		// degrees, on a circle of radius 50 centred at x = 50, so it sits near x = 0.04 and z =
		// 2.0.
		float step = Mathf.Atan(1 / 50f) * Mathf.Rad2Deg;
		Transform second = GameObject.Find("TrackPiece2").transform;
		Assert.Equal(Vector3.zero, Position("TrackPiece0"));
		Assert.Equal(step * 2, second.eulerAngles.y, 3);
		Assert.Equal(50 - 50 * Mathf.Cos(2 * step * Mathf.Deg2Rad), second.position.x, 3);
		Assert.Equal(50 * Mathf.Sin(2 * step * Mathf.Deg2Rad), second.position.z, 3);

		Commands.Execute("click ElevateTrack");
		// Each elevated piece tilts 0.5 degrees per piece index, so piece 3 tilts 1.5 degrees.
		Assert.Equal(0.5f * 3, GameObject.Find("TrackPiece3").transform.eulerAngles.x, 3);
	}
}
