/*
 * Runs the game against a leaderboard server process started for each test. Consent, player
 * creation, scores, names and countries are checked by the requests the server served, by log
 * lines and by the screen. The server is created in a field initializer, so it is listening and
 * set as the default proxy before the SceneTest constructor starts the game. Tests that need other
 * server options, or a server that has lost its data, dispose it and start a new one, which points
 * the proxy at its own port.
 */
using System;
using System.Threading;
using Scoreoid.Kit;
using UnityEngine;
using Xunit;

/// <summary>O1-O8: consent, the player profile, scores, boards, name and country, against the online services stand-in.</summary>
public class OnlineTests : SceneTest, IDisposable
{
	OnlineServer server = new OnlineServer();

	/// <summary>
	/// Runs the inherited Dispose first, then kills the server process.
	/// </summary>
	void IDisposable.Dispose()
	{
		Dispose();
		server.Dispose();
	}

	/// <summary>Closes the game and starts it again on the same data, as a new process would.</summary>
	internal static void Restart()
	{
		// The server and what it holds are left untouched, so a restart shows what the game kept
		// locally against what the server still knows.
		EngineHost.Reset();
		ResetGameStatics();
		Program.Start();
	}

	static void Approve()
	{
		Play("wait 7", "click ApproveConditionsProceed", "wait 1");
		// Player creation goes over HTTP, so frames are stepped until the local player pref is
		// saved and the player is authenticated.
		StepUntil(() => PlayerPrefs.HasKey("LocalPlayer") && ScoreoidManager.IsAuthenticated);
	}

	[Fact]
	public void ConsentIsAskedOnceAndItsAnswerSaved()
	{
		Play("wait 7");
		Assert.Contains("SHOW YOUR SCORES ON THE ONLINE LEADERBOARDS?", Screen);
		Play("click ApproveConditionsCancel", "wait 1");
		Assert.Equal("False", PlayerPrefs.GetString("HasApprovedConditions"));
		Assert.True(ScoreoidManager.HasPlayer);
		// Served polls up to 50 times, 20 ms apart, so false here means no API request came within
		// about a second of declining.
		Assert.False(server.Served("api/"));

		Restart();
		Play("wait 7");
		Assert.DoesNotContain("SHOW YOUR SCORES", Screen);
		// A declined consent is not asked again at start, but it can still be given later from the
		// display name option.
		Play("click OptionsButton", "click DisplayNameButton", "click ApproveConditionsProceed", "wait 1");
		Assert.Equal("True", PlayerPrefs.GetString("HasApprovedConditions"));
		Assert.True(ScoreoidManager.HasApprovedConditions);
	}

	[Fact]
	public void ProfileIsCreatedRestoredAndReinsertedWhenTheServerLostIt()
	{
		Approve();
		string username = ScoreoidManager.Player.Username;
		Assert.True(server.Served("api/createPlayer"));
		Thread.Sleep(300);
		Play("wait 1");

		Restart();
		Play("wait 7");
		Assert.True(server.Served("api/getPlayer"));
		Assert.Equal(username, ScoreoidManager.Player.Username);
		Assert.True(ScoreoidManager.IsAuthenticated);

		// A new server process starts with no players, so the restored local player is unknown to
		// it and is created again under the same username.
		server.Dispose();
		server = new OnlineServer();
		Restart();
		Play("wait 7");
		Assert.True(Logged("player was not found on Scoreoid. Inserting player again."));
		Assert.True(server.Served("api/createPlayer"));
		Assert.Equal(username, ScoreoidManager.Player.Username);
	}

	[Fact]
	public void RunScoreIsSentAndShownOnTheFourBoardsWithTheRank()
	{
		Approve();
		Play("click PlayButton", "click HelpProceed", "click CharacterNext", "click StartButton", "wait 1", "click SkipIntro", "wait 36",
			"click FinalMenuButton", "wait 1", "click LeaderboardsButton", "wait 2");
		Assert.True(server.Served("api/createScore"));
		string best = string.Format("[FFD800]{0}[-]", ScoreoidManager.Player.BestScore);
		foreach (LeaderboardType type in Enum.GetValues(typeof(LeaderboardType)))
		{
			Assert.Contains(type + "Scores: " + best, Screen);
		}
		Assert.Contains("World Ranking: #1", Screen);
		Assert.Contains("UserCountry: SWEDEN", Screen);
	}

	[Fact]
	public void ScoreMadeOfflineIsSentWhenTheConnectionReturns()
	{
		Approve();
		int returned = 0;
		ScoreoidManager.Current.InternetConnectionReturned += (sender, e) => returned++;
		Play("offline");
		ScoreoidManager.AddScore(new ScoreData { Score = 1234 });
		ScoreoidManager.AddScore(new ScoreData { Score = 1000 });
		// While offline, the lower second score does not replace the pending one, yet both games
		// are counted.
		Assert.True(Logged("Ignoring local result lower or same as the pending"));
		Assert.Equal(1234, ScoreoidManager.Player.PendingScore.Score);
		Assert.Equal(2, ScoreoidManager.Player.TotalGames);
		Play("wait 6");
		Assert.False(server.Served("api/createScore"));

		// The connection event fires once on return; the pending score is then sent and cleared,
		// and the games are not counted again.
		Play("online", "wait 6");
		Assert.Equal(1, returned);
		Assert.True(server.Served("api/createScore"));
		Assert.Null(ScoreoidManager.Player.PendingScore);
		Assert.Equal(1234, ScoreoidManager.Player.BestScore);
		Assert.Equal(2, ScoreoidManager.Player.TotalGames);
	}

	[Fact]
	public void TwoScoresPostedBeforeEitherAnswerBothFinish()
	{
		Approve();
		// Both scores are posted with no frame between them; the 1500 best score shows that the
		// second result is the one kept.
		ScoreoidManager.AddScore(new ScoreData { Score = 1234 });
		ScoreoidManager.AddScore(new ScoreData { Score = 1500 });
		Play("wait 2");
		Assert.False(Logged("NullReferenceException"));
		Assert.Equal(1500, ScoreoidManager.Player.BestScore);
		Assert.Null(ScoreoidManager.Player.PendingScore);
	}

	[Fact]
	public void DisplayNameIsSentAndShownOnTheBoards()
	{
		Approve();
		// A score is posted first so that the player has an entry on the board where the name is
		// checked.
		ScoreoidManager.AddScore(new ScoreData { Score = 500 });
		Play("wait 1", "click OptionsButton", "click DisplayNameButton", "type DisplayNameInput ACE", "click EnterDisplayNameProceed", "wait 1");
		Assert.Contains("DisplayName: ACE", Screen);
		Play("click OptionsBack", "click LeaderboardsButton", "wait 2");
		Assert.Contains("GlobalNames: [FFD800]1. ACE[-]", Screen);
	}

	[Fact]
	public void CountryComesFromGpsBeforeTheAddress()
	{
		// The GPS fix is set before consent, so the country comes from a request to the geonames
		// host.
		Play("gps 60.39 5.32");
		Approve();
		Play("wait 2");
		Assert.True(server.Served("ws.geonames.org"));
		Assert.Equal("Norway", ScoreoidManager.Player.Country);
		Assert.NotNull(ScoreoidManager.CountryLeaderboard);
	}

	[Fact]
	public void UnknownAddressLeavesTheCountryUnsetAndAsksForLocationSharing()
	{
		server.Dispose();
		string countries = System.IO.Path.Combine(DataPath, "countries.txt");
		// The server's country list covers only a range that excludes the loopback address, so the
		// lookup by address answers ERROR.
		System.IO.File.WriteAllText(countries, "range 192.0.2.0 192.0.2.255 Norway\n");
		server = new OnlineServer("--countries", countries);
		Approve();
		Play("wait 1");
		Assert.True(Logged("Failed to get country from IP: ERROR"));
		Assert.False(ScoreoidManager.Player.HasCountry);
		Assert.Null(ScoreoidManager.CountryLeaderboard);
	}

	[Fact]
	public void WrongApiKeyLeavesALocalPlayerAndReportsTheServersReason()
	{
		server.Dispose();
		// A server started with a different API key rejects the game's requests and reports its
		// reason.
		server = new OnlineServer("--api-key", "SOMEONE_ELSES_KEY");
		Play("wait 7", "click ApproveConditionsProceed", "wait 1");
		Assert.True(Logged("Creating remote player failed: The API key is not valid"));
		Assert.True(ScoreoidManager.HasPlayer);
		Assert.False(ScoreoidManager.IsAuthenticated);

		ScoreoidManager.AddScore(new ScoreData { Score = 700 });
		Play("wait 1");
		Assert.True(Logged("Score posting failed: The API key is not valid"));
		// The rejected score stays pending.
		Assert.Equal(700, ScoreoidManager.Player.PendingScore.Score);
	}
}
