// The host's developer scene: the game's test and authoring scripts, opened by name ("DeveloperTools").
using UnityEngine;
using static Wiring;

public static partial class Scenes
{
	/// <summary>
	/// The developers' copy of the game scene with their test and authoring scripts: the log, batching, jump,
	/// DPI and tooltip tests, the demo progress bar, the prefs wiper, the swipe calibrator over the game's swipe
	/// detector, a stretch of track to bend and a streamed sound. Keys, OnGUI buttons, hovers and NGUI buttons drive them.
	/// </summary>
	public static void BuildDeveloperTools()
	{
		// The game scene as the loader leaves it (with its analytics object), so the calibrator has a session.
		Obj("Lumos", null).AddComponent<Lumos>();
		BuildGame();
		Obj("UnityVSTest", null).AddComponent<UnityVSTest>();
		Obj("BatchingTest", null).AddComponent<BatchingTest>();
		Obj("JumpDebug", null).AddComponent<jumpDebug>();
		Obj("ShowDPI", null).AddComponent<ShowDPI>();
		InputCalibrator calibrator = Obj("InputCalibrator", null).AddComponent<InputCalibrator>();
		calibrator.Lines = calibrator.gameObject.AddComponent<LineRenderer>();
		calibrator.AdminSkin = new GUISkin();

		// A stretch of eight one-unit track pieces with its rim directions, bent and raised from buttons.
		TrackBend bend = Obj("TrackBend", null).AddComponent<TrackBend>();
		bend.gameObject.AddComponent<RimCreationHelper>();
		for (int i = 0; i < 8; i++)
		{
			Obj("TrackPiece" + i, bend.gameObject, new Vector3(0, 0, i));
		}

		GameObject ui = Obj("DeveloperUI", null);
		ui.AddComponent<UIRoot>();
		Button(ui, "CurveTrack", "CURVE", bend.gameObject, "Curve");
		Button(ui, "ElevateTrack", "ELEVATE", bend.gameObject, "Elevate");
		GameObject clear = Button(ui, "ClearPlayerPrefs", "CLEAR PREFS", null, "clearPlayer");
		clear.AddComponent<clearPlayerPrefs>();
		clear.GetComponent<UIButtonMessageWithParam>().Target = clear;
		Button(ui, "TooltipTest", "HOVER ME").AddComponent<tooltiptest>();
		UILabel tooltip = Label(ui, "Tooltip", "");
		tooltip.enabled = false;
		tooltip.gameObject.AddComponent<UITooltip>().text = tooltip;
		// The developers' demo bar: it empties over twenty seconds under a label of the seconds.
		GameObject demoBar = Obj("DemoProgressBar", ui);
		demoBar.AddComponent<UIFilledSprite>();
		demoBar.AddComponent<ProgressBar>().label = Label(demoBar, "DemoProgressBarLabel", "");

		GameObject warning = Obj("StreamedSound", null);
		warning.AddComponent<AudioSource>();
		warning.AddComponent<StreamedAudioClip>().Autoplay = true;
	}
}
