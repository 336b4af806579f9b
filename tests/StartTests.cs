using Xunit;

/// <summary>B1, M1, G1, G3, G4, G7, G8: the host's scene from the loader to a run and back to a menu.</summary>
public class StartTests : SceneTest
{
	[Fact]
	public void LoaderHandsOverToMainMenu()
	{
		Play("wait 7");
		Assert.Equal(MenuType.Main, MenuManager.CurrentMenu.Type);
	}

	[Fact]
	public void RunStartsRidesChangesLaneAndEndsOnFinalScreen()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click PlayButton", "click HelpProceed", "click CharacterNext", "click StartButton",
			"wait 1", "click SkipIntro", "wait 4");
		Assert.Equal(GameState.Running, GameManager.State);
		int lane = PathFinder.Current.CurrentLaneIndex;
		Play("key RightArrow", "wait 1");
		Assert.Equal(lane + 1, PathFinder.Current.CurrentLaneIndex);
		Play("wait 47");
		Assert.Equal(MenuType.Final, MenuManager.CurrentMenu.Type);
		Assert.Equal(GameState.Idle, GameManager.State);
	}
}
