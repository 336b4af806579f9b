/*
 * Tests play scripted command lists through SceneTest's Play and read results from named UILabels.
 * Saved values are checked both raw, where they must not appear as plain text, and decrypted
 * through StoreTests.SavedShows. Online tests wrap the whole ride in an OnlineServer using block;
 * values read after it closes are those that the run left behind. A fresh profile starts with
 * 15000 coins, and buying the magnet lowers that to 12500, so balances are checked as these
 * amounts plus CurrencyManager.LastEarnings.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Scoreoid.Kit;
using UnityEngine;
using Xunit;

/// <summary>
/// E5, E8, E9, E10: coins earned, refunded, migrated and saved; the review prompt and the e-mailed id;
/// achievements and badges; the Stats screen.
/// </summary>
public class EconomyTests : SceneTest
{
	/// <summary>
	/// Declines the conditions prompt and walks the menus to the power-up screen, where tests tick
	/// checkboxes before starting.
	/// </summary>
	static readonly string[] ToPowerups = { "wait 7", "click ApproveConditionsCancel", "click PlayButton", "click HelpProceed", "click CharacterNext" };

	/// <summary>Starts the run, skips the intro, steers clear of the obstacle and rides to the end of the short track.</summary>
	static readonly string[] RideToEnd = { "click StartButton", "wait 1", "click SkipIntro", "wait 4", "key RightArrow", "wait 48" };

	static string Label(string name)
	{
		return Commands.FindActive(name).GetComponent<UILabel>().text;
	}

	/// <summary>Approves the leaderboards, rides one run to the end with the online stand-in, and opens the Stats screen.</summary>
	static void RunOnlineThenOpenStats()
	{
		// Unlike ToPowerups, this accepts the conditions prompt. The online boards and the mail
		// button need that.
		Play("wait 7", "click ApproveConditionsProceed", "wait 3", "click PlayButton", "click HelpProceed", "click CharacterNext");
		Play(RideToEnd);
		Play("click FinalMenuButton", "wait 2", "click LeaderboardsButton", "wait 3");
	}

	[Fact]
	public void RunEarnsCoinsFromItsScoreShownAndSavedEncrypted()
	{
		Play(ToPowerups);
		Play(RideToEnd);
		// The extra wait lets the final screen fill in its earnings labels.
		Play("wait 4");

		int earned = CurrencyManager.LastEarnings;
		Assert.True(earned > 0);
		Assert.Equal(earned.ToString(), Label("FinalEarned"));
		Assert.Equal((15000 + earned).ToString(), Label("FinalBalance"));
		// The balance must not show in the raw pref, yet must show once decrypted.
		Assert.DoesNotContain((15000 + earned).ToString(), PlayerPrefs.GetString("CurrencySettings"));
		Assert.True(StoreTests.SavedShows<CurrencySettings>(c => c.CurrentAmount == 15000 + earned));
	}

	[Fact]
	public void ShortRunRefundsUnusedPowerupWhenThePopupClosesAndAFinishedRunDoesNot()
	{
		Play(ToPowerups);
		// Without steering, the 25 s wait ends in an obstacle hit shortly after start, so the
		// magnet goes unused.
		Play("click MagnetCheckbox", "click StartButton", "wait 1", "click SkipIntro", "wait 25");

		Assert.Equal(GameEndStatus.ObstacleHit, GameManager.LastGameStatus);
		int earned = CurrencyManager.LastEarnings;
		Assert.Equal((12500 + earned).ToString(), Label("FinalBalance"));
		Play("click CoinRefundProceed", "wait 1");
		// Closing the refund popup returns the magnet's 2500 coins.
		Assert.Equal((15000 + earned).ToString(), Label("FinalBalance"));

		// A run to the end of the course passes more than two sections: no refund.
		Play("click FinalMenuButton", "click PlayButton", "click HelpProceed", "click CharacterNext", "click MagnetCheckbox");
		Play(RideToEnd);
		Assert.DoesNotContain("YOUR COINS WERE REFUNDED", Commands.Screen());
		// The first run leaves 15000 + earned. The second magnet brings that down to 12500 +
		// earned, and no refund comes, so only the second run's earnings are added.
		Assert.Equal((12500 + earned + CurrencyManager.LastEarnings).ToString(), Label("FinalBalance"));
	}

	[Fact]
	public void QuitRightAfterAPurchaseKeepsTheBalance()
	{
		Play(ToPowerups);
		Play("click MagnetCheckbox", "click StartButton", "wait 1", "click SkipIntro");
		// Waits for the deduction to be applied, so the quit comes just after it.
		StepUntil(() => CurrencyManager.CurrentAmount == 12500);
		Play("quit");
		OnlineTests.Restart();
		Play("wait 7");
		Assert.Equal("12500", Label("MainMenuBalance"));
	}

	/// <summary>The old "TotalCoins" balance replaces a missing or a saved one and is then deleted; an implausible one gives the start amount.</summary>
	[Theory]
	[InlineData(false, 5000, 5000)]
	[InlineData(false, 9400001, 15000)]
	[InlineData(true, 5000, 5000)]
	[InlineData(true, -1, 700)]
	public void OldBalanceIsMigratedOnce(bool saved, int oldBalance, int expected)
	{
		// The cases run as follows. With no saved settings, 5000 → 5000, while 9400001 is
		// implausible and gives 15000. With 700 saved, 5000 replaces it; with no old key, 700
		// stays.
		if (saved)
		{
			MemoryStream xml = new MemoryStream();
			new XmlSerializer(typeof(CurrencySettings)).Serialize(xml, new CurrencySettings { CurrentAmount = 700 });
			// Writes settings as the game stores them: XmlSerializer output encrypted to a string
			// by SimpleAES.
			PlayerPrefs.SetString("CurrencySettings", new SimpleAES().EncryptToString(Encoding.UTF8.GetString(xml.ToArray())));
		}
		if (oldBalance >= 0)
		{
			PlayerPrefs.SetInt("TotalCoins", oldBalance);
		}
		Play("wait 7");

		Assert.Equal(expected.ToString(), Label("MainMenuBalance"));
		// The old key is gone in every case, including the one where none was set.
		Assert.False(PlayerPrefs.HasKey("TotalCoins"));
		Assert.True(StoreTests.SavedShows<CurrencySettings>(c => c.CurrentAmount == expected));
	}

	[Fact]
	public void RunCompletesAchievementsOnceThatAreSavedAndShownAsBadges()
	{
		Play(ToPowerups);
		Play(RideToEnd);

		Assert.Contains("ACHIEVEMENTS UNLOCKED: | + FIRST STEPS | + COLLECTOR", Commands.Screen());
		// Of the three saved achievements, the first two are completed and the third is not.
		Assert.True(StoreTests.SavedShows<AchievementSettings>(s => string.Join(" ", s.Achievements.ConvertAll(a => a.IsCompleted)) == "True True False"));

		Play("click FinalMenuButton", "click PlayButton", "click HelpProceed", "click CharacterNext");
		Play(RideToEnd);
		Assert.DoesNotContain("ACHIEVEMENTS UNLOCKED", Commands.Screen());
		// Achievements are completed once, so the second run unlocks nothing new.
		Assert.Empty(AchievementManager.CompletedLastGame);

		Play("click FinalMenuButton", "click BadgesButton", "wait 1");
		var badges = Commands.FindActive("BadgesTarget").GetComponentsInChildren<BadgeComponent>();
		// Badge sprites follow the saved completion flags in the same order: on, on, off.
		Assert.Equal(new[] { "BadgesOn", "BadgesOn", "BadgesOff" }, System.Array.ConvertAll(badges, b => b.BadgeImage.spriteName));
		Assert.True(Badges.BadgesShown);
	}

	[Fact]
	public void StatsShowPersonalStatsTheFourBoardsAndTheRank()
	{
		using (new OnlineServer())
		{
			RunOnlineThenOpenStats();
		}
		string score = ScoreoidManager.Player.BestScore.ToString();
		Assert.True(ScoreoidManager.Player.BestScore > 0);
		Assert.Equal(score, Label("BestScoreSolo"));
		Assert.Equal("1", Label("TotalGames"));
		Assert.Equal("2/3", Label("AchievementsDone"));
		Assert.Equal("SWEDEN", Label("UserCountry"));
		Assert.Equal("World Ranking: #1", Label("UserRankingGlobal"));
		// Each of the four boards shows the player first with their score, wrapped in NGUI colour
		// tags: [FFD800] opens the highlight and [-] closes it.
		foreach (LeaderboardType board in new[] { LeaderboardType.Global, LeaderboardType.GlobalRecent, LeaderboardType.Country, LeaderboardType.CountryRecent })
		{
			Assert.StartsWith("[FFD800]1. PLAYER ", Label(board + "Names"));
			Assert.StartsWith("[FFD800]" + score + "[-]", Label(board + "Scores"));
		}
	}

	[Fact]
	public void ReviewIsAskedFromStatsAndTheIdMailedOnceInTheBoards()
	{
		using (new OnlineServer())
		{
			RunOnlineThenOpenStats();
		}
		Assert.True(Logged("Review prompt (after 3 launches, 24 h, then every 72 h): ENJOYING THE CHASE?"));
		Assert.True(Commands.FindActive("SendMailButton").collider.enabled);
		Play("click SendMailButton");
		// The mail text carries the player's Username as the unique id.
		Assert.True(Logged("subject Leaderboard: Hi!\n\nMy unique ID is " + ScoreoidManager.Player.Username));
	}

	[Fact]
	public void StatsWithoutConsentShowLocalStatsAndNoMailButton()
	{
		Play(ToPowerups);
		Play(RideToEnd);
		Play("click FinalMenuButton", "wait 2", "click LeaderboardsButton", "wait 3");

		Assert.Equal(ScoreoidManager.Player.BestScore.ToString(), Label("BestScoreSolo"));
		// Without consent, the boards stay at their loading text, the rank stays empty, and the
		// mail button logs nothing.
		Assert.Equal("LOADING DATA...", Label("GlobalNames"));
		Assert.Equal("", Label("UserRankingGlobal"));
		Play("click SendMailButton");
		Assert.False(Logged("subject Leaderboard"));
	}

	[Fact]
	public void CountryBoardsAskForLocationWhenThePlayerHasNoCountry()
	{
		string noCountries = Path.Combine(DataPath, "countries.txt");
		// An empty countries file given to the server leaves the player without a country.
		File.WriteAllText(noCountries, "");
		using (new OnlineServer("--countries", noCountries))
		{
			Play("wait 7", "click ApproveConditionsProceed", "wait 5", "click LeaderboardsButton", "wait 3");
		}
		Assert.False(ScoreoidManager.Player.HasCountry);
		Assert.StartsWith("NO DATA TO DISPLAY. HAVE YOU", Label("CountryNames"));
		Assert.StartsWith("NO DATA TO DISPLAY. HAVE YOU", Label("CountryRecentNames"));
		// Only the country boards ask for a location; the global board does not.
		Assert.DoesNotContain("LOCATION", Label("GlobalNames"));
	}
}
