using UnityEngine;

/// <summary>
/// Base of the tests that run the game as the host starts it: the loader scene, then typed commands.
/// </summary>
public abstract class SceneTest : EngineTest
{
	protected SceneTest()
	{
		Program.Start();
	}

	/// <summary>Runs host commands, one per line, as a player types them.</summary>
	protected static void Play(params string[] lines)
	{
		foreach (string line in lines)
			Commands.Execute(line);
	}

	/// <summary>What a player sees now.</summary>
	protected static string Screen
	{
		get { return Commands.Screen(); }
	}
}
