using UnityEngine;

/// <summary>
/// Base of the tests that run the game as the host starts it: the loader scene, then typed commands.
/// </summary>
public abstract class SceneTest : EngineTest
{
	static bool sectionsAwaited;

	protected SceneTest()
	{
		sectionsAwaited = false;
		Program.Start();
	}

	/// <summary>
	/// Runs host commands, one per line, as a player types them. The first run starts later than the others:
	/// GameManager.LoadSections waits 3 s, then the engine loads the sections in four frames. That time is
	/// waited as soon as the loading menu shows it, so a test's waits count alike on every run.
	/// </summary>
	protected static void Play(params string[] lines)
	{
		foreach (string line in lines)
		{
			Commands.Execute(line);
			if (!sectionsAwaited && !GameManager.IsFullyLoaded && MenuManager.CurrentMenu != null && MenuManager.CurrentMenu.Type == MenuType.MenuLoader)
			{
				sectionsAwaited = true;
				EngineHost.Run(3 + 4 * EngineHost.FrameStep);
			}
		}
	}

	/// <summary>What a player sees now.</summary>
	protected static string Screen
	{
		get { return Commands.Screen(); }
	}
}
