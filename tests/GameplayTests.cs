using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// G1-G18, E1-E4, E6, B5: runs on the host's placeholder course (Street1, Rest, Street2, Rest, End; 60 units
/// each), from the main menu as a player starts them.
/// </summary>
public class GameplayTests : SceneTest
{
	/// <summary>From the loader to the moment input is on; the vehicle is near z 38 on Street1, lane 2.</summary>
	static void StartRun(params string[] powerupClicks)
	{
		Play("wait 7", "click ApproveConditionsCancel", "click PlayButton", "click CharacterNext");
		Play(powerupClicks);
		Play("click StartButton", "wait 1", "click SkipIntro", "wait 4");
	}

	static float Z
	{
		get { return PathFinder.Current.transform.position.z; }
	}

	[Fact]
	public void CourseIsPlacedEndToEndAndCounted()
	{
		StartRun();
		TrackBuilder builder = TrackBuilder.Current;
		Assert.Equal(0, GameObject.Find("Street1").transform.position.z, 3);
		Assert.Contains(Object.FindObjectsOfType(typeof(TrackSection)).Cast<TrackSection>(), s => s.IsBetweenSection && s.transform.position.z == Scenes.SectionLength);
		Assert.Equal(2 * Scenes.SectionLength, GameObject.Find("Street2").transform.position.z, 3);
		Assert.Equal(3 * Scenes.SectionLength, GameObject.Find("End").transform.position.z, 3);
		Assert.Equal(3 * Scenes.SectionLength, builder.TotalTrackLength);
		Assert.Equal(10, PowerCellManager.TotalPowerCellsAvailable);
	}

	[Fact]
	public void RandomModePlacesTwoGameSectionsAheadAndExtendsOnEntry()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click PlayButton", "click CharacterNext");
		// The sections scene's generation modes, set as it loads.
		GameManager.Current.SectionsLoaded += (sender, e) =>
		{
			TrackBuilder.Current.Mode = TrackBuilder.TrackGenerationMode.Random;
			TrackBuilder.Current.RestSectionMode = TrackBuilder.TrackGenerationMode.Random;
		};
		Play("click StartButton", "wait 1", "click SkipIntro", "wait 4");
		Assert.Equal(2 * Scenes.SectionLength, GameObject.Find("Street2").transform.position.z, 3);
		Assert.Equal(400, GameObject.Find("End").transform.position.z, 3);
		Play("wait 7");
		Assert.Equal(4 * Scenes.SectionLength, GameObject.Find("End").transform.position.z, 3);
	}

	[Fact]
	public void RidingEntersEachSectionAndSnapsTheDistance()
	{
		StartRun();
		Assert.Empty(TrackBuilder.Current.EnteredSections);
		Play("wait 6");
		Assert.Equal("Street2", TrackBuilder.Current.CurrentGameSection.Name);
		Assert.Single(TrackBuilder.Current.EnteredRestSections);
		Assert.InRange(PathFinder.Current.TotalDistance, 2 * Scenes.SectionLength, Z);
	}

	[Fact]
	public void SwipeUpJumpsAndTapsChangeLane()
	{
		StartRun();
		Play("swipe up");
		Assert.Equal(Player.PlayerState.BoostJump, Player.Current.State);
		Assert.True(VehicleAnimation.Current.transform.localPosition.y > 0);
		Play("wait 2");
		Assert.Equal(Player.PlayerState.Normal, Player.Current.State);
		Play("tap 50 300", "wait 1");
		Assert.Equal(1, PathFinder.Current.CurrentLaneIndex);
		Vector3 vehicle = Camera.main.WorldToScreenPoint(Player.Current.transform.position);
		Play("tap " + (vehicle.x + 200) + " 300", "wait 1");
		Assert.Equal(2, PathFinder.Current.CurrentLaneIndex);
	}

	[Fact]
	public void SpeedLevelsFollowKeysAndTheDangerLevelTimesOut()
	{
		StartRun();
		Play("key UpArrow");
		Assert.Equal(2, SpeedHandler.Current.CurrentSpeedLevelIndex);
		Play("key DownArrow", "key DownArrow");
		Assert.Equal(0, SpeedHandler.Current.CurrentSpeedLevelIndex);
		Play("wait 9");
		Assert.Equal(GameEndStatus.GotCaught, RescueManager.PendingStatus);
	}

	[Fact]
	public void ObstacleEndsTheRunOnceTheRescueOfferRunsOut()
	{
		StartRun();
		Play("wait 9");
		Assert.True(RescueManager.IsOfferingRescue);
		Assert.Equal(GameEndStatus.ObstacleHit, RescueManager.PendingStatus);
		Play("wait 3");
		Assert.Equal(GameEndStatus.ObstacleHit, GameManager.LastGameStatus);
		Assert.Equal(MenuType.Final, MenuManager.CurrentMenu.Type);
		// The reset moves the vehicle out of the obstacle: that starts no second death.
		Play("wait 4");
		Assert.False(RescueManager.IsOfferingRescue);
		Assert.Equal(MenuType.Final, MenuManager.CurrentMenu.Type);
	}

	[Fact]
	public void GapInTheGroundEndsTheRunAsAFall()
	{
		StartRun();
		// The rest section is drawn at random from two: the one on the course loses its ground.
		TrackSection rest = Object.FindObjectsOfType(typeof(TrackSection)).Cast<TrackSection>().Single(t => t.IsBetweenSection && t.transform.position.z == Scenes.SectionLength);
		rest.transform.Find("Ground").GetComponent<Collider>().enabled = false;
		Play("wait 3");
		Assert.Equal(GameEndStatus.Gap, RescueManager.PendingStatus);
	}

	[Fact]
	public void SecondRunStartsClean()
	{
		StartRun();
		Play("wait 20", "click FinalMenuButton", "wait 2", "click PlayButton", "click CharacterNext", "click StartButton", "wait 1");
		Assert.Equal(GameState.Running, GameManager.State);
		Assert.Equal(MenuType.HUD, MenuManager.CurrentMenu.Type);
		Assert.InRange(Z, 1, 30);
		Assert.InRange(ScoreManager.Current.TotalScore, 0, 5);
		Assert.Equal(0, PowerCellManager.PowerCellsCollected);
		Assert.Empty(TrackBuilder.Current.EnteredSections);
	}

	[Fact]
	public void PauseStopsTimeAndScoreAndResumeGoesOn()
	{
		StartRun();
		Play("click PauseButton");
		Assert.Equal(GameState.Paused, GameManager.State);
		Assert.Equal(0, Time.timeScale);
		float z = Z;
		int score = ScoreManager.Current.TotalScore;
		Play("wait 3");
		Assert.Equal(z, Z);
		Assert.Equal(score, ScoreManager.Current.TotalScore);
		Play("click ResumeButton", "wait 4");
		Assert.Equal(GameState.Running, GameManager.State);
		Assert.True(Z > z + 10);
	}

	[Fact]
	public void CameraTakesThePresetOfTheSpeedLevel()
	{
		StartRun();
		Assert.Equal(63, GameCamera.Current.AttachedCamera.fieldOfView, 0);
		Play("key UpArrow", "wait 3");
		Assert.Equal(66, GameCamera.Current.AttachedCamera.fieldOfView, 0);
	}

	[Fact]
	public void ChasersFollowTheVehicle()
	{
		StartRun();
		Play("wait 6");
		Transform heli = GameObject.Find("Helicopter").transform;
		Assert.True(heli.gameObject.activeInHierarchy);
		Assert.InRange(heli.position.z, Z - 40, Z + 40);
	}

	[Fact]
	public void RescueForCoinsContinuesTheRun()
	{
		StartRun();
		int balance = CurrencyManager.CurrentAmount;
		Play("wait 9", "click RescueProceed", "wait 6");
		Assert.Equal(balance - 1000, CurrencyManager.CurrentAmount);
		Assert.Equal(GameState.Running, GameManager.State);
		Assert.Equal(Player.PlayerState.Normal, Player.Current.State);
	}

	[Fact]
	public void ResurrectionRespawnsAtTheCheckpoint()
	{
		StartRun("click ResurrectionCheckbox");
		Play("wait 9");
		Assert.True(PowerupManager.IsResurrecting);
		Play("wait 6");
		Assert.Equal(GameState.Running, GameManager.State);
		Assert.NotEqual(Player.PlayerState.Dead, Player.Current.State);
		Assert.Equal(MenuType.HUD, MenuManager.CurrentMenu.Type);
	}

	[Fact]
	public void EnoughPowerCellsEarnAMedalThroughTheOutro()
	{
		StartRun();
		Play("wait 4", "key RightArrow", "wait 9");
		Assert.Equal(Player.PlayerState.Autopilot, Player.Current.State);
		Assert.Equal(10, PowerCellManager.PowerCellsCollected);
		Play("wait 13");
		Assert.Equal(MenuType.EndScreen, MenuManager.CurrentMenu.Type);
		Play("wait 5");
		Assert.Equal(GameEndStatus.Silver, GameManager.LastGameStatus);
		Assert.Equal(1, ScoreManager.Current.JumpBonus);
		Assert.Equal(2, ScoreManager.Current.ExcessBoostScore);
		Assert.Contains("SILVER", Screen);
	}

	[Fact]
	public void TooFewPowerCellsFailAtTheBarrier()
	{
		StartRun();
		PowerCellManager.Current.NormalThreshold = 20;
		Play("key RightArrow", "wait 16");
		Assert.Equal(GameEndStatus.BarrierFail, GameManager.LastGameStatus);
		Assert.Equal(0, ScoreManager.Current.JumpBonus);
		// The reset moves the vehicle out of the barrier trigger: the run is not ended and paid twice.
		int balance = CurrencyManager.CurrentAmount;
		Play("wait 4");
		Assert.Equal(balance, CurrencyManager.CurrentAmount);
	}

	[Fact]
	public void TutorialWalksThroughItsPractisesAndEnds()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click TutorialButton", "wait 3", "click FirstRunProceed", "wait 12");
		Assert.Contains("TutorialMessageLabel: COLLECT THE POWER CELLS", Screen);
		Play("wait 4");
		Assert.Equal(TutorialPractise.PowerCell, TrackBuilder.Current.CurrentGameSection.Tutorial);
		Assert.Equal(TutorialEnabledState.Disabled, TutorialManager.State);
		Play("wait 4");
		Assert.Equal(GameEndStatus.Tutorial, GameManager.LastGameStatus);
		Assert.Equal(MenuType.Powerups, MenuManager.CurrentMenu.Type);
	}

	[Fact]
	public void MissedCellFailsThePractiseAndRespawns()
	{
		Play("wait 7", "click ApproveConditionsCancel", "click TutorialButton", "wait 3", "click FirstRunProceed", "wait 10", "key LeftArrow", "wait 2");
		Assert.True(PowerupManager.IsResurrecting);
		Play("wait 2");
		Assert.Contains("TutorialMessageLabel: TRY AGAIN", Screen);
	}

	[Fact]
	public void TutorialAfterAGameRidesOnlyItsOwnSections()
	{
		StartRun();
		Play("wait 16");
		Assert.Equal(-100, GameObject.Find("Street2").transform.position.x);
		Play("click FinalMenuButton", "wait 2", "click TutorialButton", "wait 3", "click FirstRunProceed", "wait 20");
		Assert.False(Logged("NullReferenceException"));
		Assert.Equal(GameEndStatus.Tutorial, GameManager.LastGameStatus);
	}

	[Fact]
	public void SectionContentIsTakenFromThePoolAndGivenBack()
	{
		StartRun();
		Play("wait 3");
		PoolObjectData[] lamps = Object.FindObjectsOfType(typeof(PoolObjectData)).Cast<PoolObjectData>().Where(d => d.name.StartsWith("StreetLamp_pooled_")).ToArray();
		Assert.Contains(lamps, l => l.CachedRenderers[0].enabled && l.transform.position.z == 2 * Scenes.SectionLength + 10);
		Play("wait 12");
		Assert.DoesNotContain(lamps, l => l.CachedRenderers[0].enabled);
	}

	[Fact]
	public void RunLogLineIsSentInReleaseBuilds()
	{
		StartRun();
		GameManager.Current.IsReleaseBuild = true;
		Play("wait 12");
		Assert.Contains(EngineHost.LogLines, l => l.StartsWith("ObstacleHit|" + GameManager.UniqueID + "|Street2|"));
	}

	[Fact]
	public void ScoreCountsSpeedComboAndNearMiss()
	{
		StartRun();
		Play("wait 8.4");
		Assert.Equal(5, ScoreManager.Current.MaxPowerCellComboCount);
		Play("key RightArrow");
		Assert.Equal(1, ScoreManager.Current.NearMissCount);
		Assert.Contains("hud Text: NEAR MISS", Screen);
	}

	[Fact]
	public void SpeedPadsInARowSpeedUpAndMakeACombo()
	{
		StartRun();
		Play("key LeftArrow", "wait 1.5");
		Assert.Equal(3, SpeedHandler.Current.CurrentSpeedLevelIndex);
		Assert.Equal(2, ScoreManager.Current.MaxSpeedPadsComboCount);
		Assert.Equal(3, ScoreManager.Current.TotalSpeedPadComboScore);
	}

	[Fact]
	public void MagnetBoughtBeforeTheRunIsSelectedInSlowMotionAndPullsCells()
	{
		StartRun("click MagnetCheckbox");
		Play("wait 3", "swipe down");
		Assert.True(PowerupManager.IsInSelectionMode);
		Play("click MagnetButton", "wait 3");
		Assert.Equal(PowerupBase.PowerupState.Running, PowerupManager.Current.Magnet.State);
		Assert.Equal(1, Time.timeScale, 1);
		Play("wait 6");
		Assert.True(PowerCellManager.PowerCellsCollected > 5);
	}

	/// <summary>The host runs at 30 frames a second: a threshold above that makes it a slow device.</summary>
	[Theory]
	[InlineData(25, DevicePerformance.High)]
	[InlineData(40, DevicePerformance.Low)]
	public void FirstRunMeasuresThePerformance(float threshold, DevicePerformance expected)
	{
		Play("wait 7", "click ApproveConditionsCancel", "click PlayButton", "click CharacterNext");
		((PerformanceManager)Object.FindObjectOfType(typeof(PerformanceManager))).Threshold = threshold;
		Play("click StartButton", "wait 1", "click SkipIntro", "wait 6");
		Assert.Equal(expected, GameManager.Settings.Performance);
		Assert.True(GameManager.Settings.HaveTestedPerfInGameMode);
		Assert.Equal(expected == DevicePerformance.Low, PerformanceManager.IsOptimized);
		Assert.Equal(expected == DevicePerformance.High, GameObject.Find("SkyboxCamera") != null);
	}

}
