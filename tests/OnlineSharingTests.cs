/*
 * Plays the game through typed commands and checks score sharing, the ad on leaving the end
 * screen, and the link buttons, mostly by the lines the engine host logged. PlayToEndScreen is the
 * route to the end screen for the first three tests. Where a share or an ad must happen only once,
 * the test counts matching lines in EngineHost.LogLines instead of only asking whether such a line
 * exists.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>O9-O12: sharing the score from the end screen, ads unless pro, and the link buttons, through their stand-ins.</summary>
public class OnlineSharingTests : SceneTest
{
	/// <summary>
	/// Declines consent, starts a run with the default choices and waits until it ends; the menu
	/// check makes a run that fails to end show up here rather than as a missing share.
	/// </summary>
	static void PlayToEndScreen()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click PlayButton", "click HelpProceed", "click CharacterNext", "click StartButton",
			"wait 1", "click SkipIntro", "wait 36");
		Assert.Equal(MenuType.Final, MenuManager.CurrentMenu.Type);
	}

	[Fact]
	public void FacebookPostsTheScoreMessageAfterLoginAndPublishPermission()
	{
		PlayToEndScreen();
		Play("click FacebookButton");
		// The read permissions are asked at login, and publishing is asked by a second
		// reauthorization; the caption carries the total score of the run just played.
		Assert.True(Logged("Facebook: login with read permissions user_games_activity, email"));
		Assert.True(Logged("Facebook: reauthorize with publish permissions publish_actions, publish_stream"));
		Assert.True(Logged("caption=I scored " + ScoreManager.Current.TotalScore + " points escaping the city!"));

		// After a restart the session is still open while the game starts its login state anew.
		Play("key C", "wait 1", "gui Restart", "wait 7", "click PlayButton", "click HelpProceed", "click CharacterNext", "click StartButton",
			"wait 48", "click FacebookButton", "wait 1");
		// Exactly two posts means one per end screen: the session left open by the first run
		// neither blocks the second post nor repeats the first.
		Assert.Equal(2, EngineHost.LogLines.Count(l => l.EndsWith(" points escaping the city!}")));
	}

	[Fact]
	public void TwitterPostsTheMessageWithAScreenshotAfterLogin()
	{
		PlayToEndScreen();
		Play("click TwitterButton", "wait 1");
		Assert.True(Logged("Twitter: login dialog"));
		Assert.Contains("PopupTwitterText: I SCORED", Screen);
		Play("click TwitterProceed");
		Assert.True(Logged("Twitter post with image"));
		Assert.True(Logged("bytes: I scored " + ScoreManager.Current.TotalScore + " points"));
	}

	[Fact]
	public void AdIsShownBackFromTheEndScreenUnlessPro()
	{
		PlayToEndScreen();
		Play("click FinalMenuButton");
		Assert.Equal(1, EngineHost.LogLines.Count(l => l == "ChartBoost: showing interstitial default"));

		// Billing's success callback is called directly to make the game pro; then the end screen
		// is shown again without playing another run.
		GoogleIABManager.purchaseSucceeded(new GooglePurchase { productId = "thejump.gopro" });
		Assert.True(StoreManager.IsProVersion);
		MenuManager.SwitchMenu(MenuType.Final);
		Play("wait 1", "click FinalMenuButton");
		Assert.Equal(MenuType.Main, MenuManager.CurrentMenu.Type);
		// The button still leads to the main menu, but the ad count stays at one, so no
		// interstitial is shown for a pro player.
		Assert.Equal(1, EngineHost.LogLines.Count(l => l == "ChartBoost: showing interstitial default"));
	}

	[Fact]
	public void LinkButtonsOpenThePlatformsUrl()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click AboutButton", "click WebsiteButton", "click FacebookPageButton");
		Assert.True(Logged("OpenURL: http://play.game.example/details"));
		Assert.True(Logged("OpenURL: http://facebook.game.example"));
	}
}
