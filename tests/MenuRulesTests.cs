/*
 * Each test drives the host's scene with command strings (wait, key, click, drag) through Play and
 * Commands.Execute, then checks the current menu and pop-up, saved PlayerPrefs, label texts and
 * the Screen listing. Every test opens with a 7 s wait so the start-up menus have settled before
 * the first input.
 */
using UnityEngine;
using Xunit;

/// <summary>M13, M17, M18: the rules of pop-ups, the loading menu and the small UI parts, on the host's scene.</summary>
public class MenuRulesTests : SceneTest
{
	static MenuType Popup
	{
		// Gives MenuType.None when there is no current pop-up, so assertions compare enum values
		// instead of checking for null.
		get { return MenuManager.CurrentPopup ? MenuManager.CurrentPopup.Type : MenuType.None; }
	}

	[Fact]
	public void PopupRunsTheClickedButtonsActionOnlyAndATriggerOpensIt()
	{
		Play("wait 7", "key Escape");
		// Closed with Back, not with a button: neither answer is saved.
		Assert.Equal(MenuType.None, Popup);
		Assert.False(PlayerPrefs.HasKey("HasApprovedConditions"));
		Play("click OptionsButton", "click DisplayNameButton");
		Assert.Equal(MenuType.PopupApproveConditions, Popup);
		Play("click ApproveConditionsCancel");
		Assert.Equal(MenuType.None, Popup);
		// Cancel stores the refusal as the string "False", so the key exists now, unlike after the
		// Escape above.
		Assert.Equal("False", PlayerPrefs.GetString("HasApprovedConditions"));

		// Escape leaves the options for the main menu, and the route continues to the power-up
		// shop. The 2.5 s wait lets the shop's info pop-up appear, and it is dismissed before
		// PowerupsHelp opens it again.
		Play("key Escape", "click PlayButton", "click HelpProceed", "click CharacterNext", "wait 2.5", "click PowerupInfoProceed", "click PowerupsHelp");
		Assert.Equal(MenuType.PopupPowerupInfo, Popup);
		Play("click PowerupInfoProceed");
		Assert.Equal(MenuType.None, Popup);
		// Closing the pop-up leaves the shop underneath as the current menu.
		Assert.Equal(MenuType.Powerups, MenuManager.CurrentMenu.Type);
	}

	[Fact]
	public void LoadingMenuRotatesUppercasedTipsUntilLoadedThenSaysGo()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click PlayButton", "click HelpProceed", "click CharacterNext", "click StartButton");
		// Typed without the base's wait for the sections, so the tips are seen while they load.
		Commands.Execute("click SkipIntro");
		LoadingMenu loading = MenuManager.GetMenuByType<LoadingMenu>(MenuType.MenuLoader);
		string first = loading.MessageLabel.text;
		Commands.Execute("wait 2");
		Assert.NotEqual(first, loading.MessageLabel.text);
		// The shown tip must be one of Messages, upper-cased with "..." added, so a message "tip"
		// would read "TIP...".
		Assert.Contains(loading.Messages, m => loading.MessageLabel.text == m.ToUpper() + "...");
		Commands.Execute("wait 3");
		Assert.Equal(MenuType.HUD, MenuManager.CurrentMenu.Type);
		Assert.Equal("GO!", loading.MessageLabel.text);
		// After 5 s in all, the loader has handed over to the HUD, and its not-fully-loaded panel
		// has been switched off.
		Assert.False(loading.NotFullyLoadedPanel.gameObject.activeSelf);
	}

	[Fact]
	public void HelpPageFaqOpensScrollsFoldsAndClosesFromItsButtons()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click AboutButton", "wait 1", "click HelpTab", "wait 1");
		Assert.Contains("FaqButton: FAQ", Screen);
		// Screen lists visible labels as "Name: TEXT". The questions stay hidden until FaqButton
		// is clicked.
		Assert.DoesNotContain("FaqQuestion0", Screen);
		Play("click FaqButton");
		Assert.Contains("FaqAnswer0: SWIPE UP.", Screen);
		Transform faq = GameObject.Find("FaqPanel").transform;
		Vector3 top = faq.localPosition;

		Play("drag FaqContents 0 100");
		// A 100-unit drag moves the panel by the same 100 units, compared to 3 decimal places.
		Assert.Equal(top.y + 100, faq.localPosition.y, 3);
		Assert.DoesNotContain("FaqMore", Screen);
		Play("wait 4.1");
		Assert.Contains("FaqMore: MORE", Screen);

		// Clicking a question folds its answer. After FaqClose and reopening, the panel is back at
		// its first position and answer 0 is unfolded again.
		Play("click FaqQuestion0");
		Assert.DoesNotContain("FaqAnswer0", Screen);
		Play("click FaqClose");
		Assert.DoesNotContain("FaqQuestion0", Screen);
		Play("click FaqButton");
		Assert.Equal(top, faq.localPosition);
		Assert.Contains("FaqAnswer0: SWIPE UP.", Screen);
	}
}
