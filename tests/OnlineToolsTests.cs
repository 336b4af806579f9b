/*
 * Tests the leaderboard filler scene and the overlay opened with C, each against its own freshly
 * started server. Unlike SceneTest, each test starts the program itself, and the local Play only
 * executes commands, without waiting for the sections to load.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>O13 and O14: the developers' leaderboard filler and the prototype overlay.</summary>
public class OnlineToolsTests : EngineTest, IDisposable
{
	readonly OnlineServer server = new OnlineServer();

	void IDisposable.Dispose()
	{
		Dispose();
		server.Dispose();
	}

	[Fact]
	public void PopulateDatabaseAddsPlayersAndScoresButDeletesNobody()
	{
		Program.Start("PopulateDatabase");
		Play("wait 1");
		Assert.Contains("[Delete all players]", EngineHost.GuiTexts);
		Play("gui Add default players", "wait 7");
		Assert.True(Logged("Added player: ALICE"));
		Assert.True(Logged("Added player: CAROL"));

		Play("gui Add scores", "wait 4");
		Assert.True(Logged("Adding scores for: CAROL"));
		// Counts the served requests ending in api/createScore: nine for the default players.
		Assert.Equal(9, server.Requests.Count(r => r.EndsWith("api/createScore")));

		Play("gui Delete all players", "wait 2");
		// The delete button only logs a refusal; no deletePlayer request reaches the server.
		Assert.True(Logged("NO!"));
		Assert.False(server.Requests.Exists(r => r.EndsWith("api/deletePlayer")));

		Play("quit");
		Assert.Equal(3, new FillupPlayerSettings().Load<FillupPlayerSettings>().Players.Count);
	}

	[Fact]
	public void PrototypeOverlayOpensOnCSavesSettingsAndDeletesThePlayer()
	{
		Program.Start();
		Play("wait 7", "click ApproveConditionsCancel", "wait 1", "key C", "wait 1");
		Assert.Contains("[Delete player]", EngineHost.GuiTexts);
		Assert.True(ScoreoidManager.HasPlayer);

		// Conf is clicked once to open the settings and again after the slide, after which
		// SpeedSettings.xml holds Speed 20.
		Play("gui Conf", "wait 1", "slide Speed 20", "gui Conf", "wait 1");
		Assert.Contains("<Speed>20</Speed>", File.ReadAllText(Path.Combine(DataPath, "SpeedSettings.xml")));

		// Waits for the local player pref to exist, so that the later check that it is gone shows
		// the deletion.
		StepUntil(() => PlayerPrefs.HasKey("LocalPlayer"));
		Play("gui Delete player");
		Assert.False(PlayerPrefs.HasKey("LocalPlayer"));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(Loader)));
	}

	static void Play(params string[] lines)
	{
		foreach (string line in lines)
		{
			Commands.Execute(line);
		}
	}
}
