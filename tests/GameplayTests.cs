using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// G1-G18, E1-E4, E6, B5: runs on the host's placeholder course (Street1, Rest, Street2, Rest, Street3, Rest, End; 60 units
/// each, the End 160), from the main menu as a player starts them.
/// </summary>
public class GameplayTests : SceneTest
{
	/// <summary>From the loader to the moment input is on; the vehicle is near z 38 on Street1, lane 2.</summary>
	static void StartRun(params string[] powerupClicks)
	{
		Play("wait 7", "click ApproveConditionsCancel", "click PlayButton", "click HelpProceed", "click CharacterNext");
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
		Assert.Equal(new[] { 1f, 3f }, Object.FindObjectsOfType(typeof(TrackSection)).Cast<TrackSection>().Where(s => s.IsBetweenSection && s.transform.position.x == 0).Select(s => s.transform.position.z / Scenes.SectionLength).OrderBy(z => z));
		Assert.Equal(2 * Scenes.SectionLength, GameObject.Find("Street2").transform.position.z, 3);
		Assert.Equal(4 * Scenes.SectionLength, GameObject.Find("Street3").transform.position.z, 3);
		Assert.Equal(6 * Scenes.SectionLength, GameObject.Find("End").transform.position.z, 3);
		// Game sections but the End count, and rest sections in full, the one drawn for after the End section too.
		Assert.Equal(7 * Scenes.SectionLength, builder.TotalTrackLength);
		Assert.Equal(10, PowerCellManager.TotalPowerCellsAvailable);
	}

	[Fact]
	public void RandomModePlacesTwoGameSectionsAheadAndExtendsOnEntry()
	{
		// Random chosen in the developer overlay; the overlay's Re-generate ends the run for the next one.
		StartRun();
		Play("key C", "gui Conf", "gui Random", "gui Re-generate", "key C", "wait 3", "click FinalMenuButton", "wait 2",
			"click PlayButton", "click HelpProceed", "click CharacterNext", "click StartButton", "wait 5");
		Assert.Equal(TrackBuilder.TrackGenerationMode.Random, TrackBuilder.Current.Mode);
		Assert.Equal(2 * Scenes.SectionLength, GameObject.Find("Street2").transform.position.z, 3);
		Assert.Equal(400, GameObject.Find("End").transform.position.z, 3);
		Play("wait 7");
		Assert.Equal(4 * Scenes.SectionLength, GameObject.Find("Street3").transform.position.z, 3);
		// Round the obstacle to the End: the course runs out of sections to place without an error.
		Play("key RightArrow", "wait 8");
		Assert.Equal(6 * Scenes.SectionLength, GameObject.Find("End").transform.position.z, 3);
		Play("wait 25");
		Assert.Equal(GameEndStatus.BarrierFail, GameManager.LastGameStatus);
		Assert.False(Logged("Exception"));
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
		Assert.DoesNotContain("DANGER!", Screen);
		Play("key UpArrow");
		Assert.Equal(2, SpeedHandler.Current.CurrentSpeedLevelIndex);
		Play("key DownArrow", "key DownArrow");
		Assert.Equal(0, SpeedHandler.Current.CurrentSpeedLevelIndex);
		Assert.Contains("SpeedWarningSignLabel: DANGER!", Screen);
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
		// Street 2's left lane has a gap: the vehicle drops into it and crashes.
		StartRun();
		Play("key LeftArrow", "wait 6");
		Assert.Equal(GameEndStatus.Gap, RescueManager.PendingStatus);
	}

	[Fact]
	public void RaisedStretchIsJumpedOntoLeftByAFallOrHitAsAnObstacle()
	{
		// Street 3's left lane, past Street 2's obstacle: a jump lands on the raised stretch, its end drops the vehicle.
		StartRun();
		Play("wait 8.1", "key LeftArrow", "wait 7.3", "key Space", "wait 1.5");
		Assert.Equal(0.5f, PathFinder.Current.transform.position.y, 3);
		Assert.Equal(Player.PlayerState.Normal, Player.Current.State);
		Play("wait 0.6");
		Assert.Equal(0, PathFinder.Current.transform.position.y, 3);
		Assert.True(VehicleAnimation.Current.IsJumping);
		Assert.True(VehicleAnimation.Current.transform.localPosition.y > 0.3f);
		Assert.Equal(GameState.Running, GameManager.State);

		// Ridden into on the ground, its front is an obstacle.
		Play("wait 20", "click FinalMenuButton", "wait 2", "click PlayButton", "click HelpProceed", "click CharacterNext", "click StartButton");
		Play("wait 12.5", "key LeftArrow", "wait 8");
		Assert.Equal(GameEndStatus.ObstacleHit, RescueManager.PendingStatus);
		Assert.InRange(Z, 4 * Scenes.SectionLength + 20, 4 * Scenes.SectionLength + 21);
	}

	[Fact]
	public void SecondRunStartsClean()
	{
		StartRun();
		Play("wait 20", "click FinalMenuButton", "wait 2", "click PlayButton", "click HelpProceed", "click CharacterNext", "click StartButton", "wait 1");
		Assert.Equal(GameState.Running, GameManager.State);
		Assert.Equal(MenuType.HUD, MenuManager.CurrentMenu.Type);
		Assert.InRange(Z, 1, 30);
		Assert.InRange(ScoreManager.Current.TotalScore, 0, 5);
		Assert.Equal(0, PowerCellManager.PowerCellsCollected);
		Assert.Empty(TrackBuilder.Current.EnteredSections);
		// The cells the first run took on Street1 are taken again.
		Play("wait 4");
		Assert.Equal(5, PowerCellManager.PowerCellsCollected);
	}

	/// <summary>O14: the reload loads the track sections again.</summary>
	[Fact]
	public void RestartFromThePrototypeOverlayAfterARunPlays()
	{
		StartRun();
		Play("key C", "wait 1", "gui Restart", "wait 7", "click PlayButton", "click HelpProceed", "click CharacterNext", "click StartButton", "wait 9");
		Assert.Equal(3, PathFinder.Current.CurrentLaneCount);
		Assert.True(Z > 30);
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
	public void CameraTriggerMultipliesTheViewForItsDuration()
	{
		// Street 2's trigger widens the preset's 63 degrees by a fifth for a second.
		StartRun();
		Play("wait 7.25");
		Assert.True(GameCamera.Current.AttachedCamera.fieldOfView > 68);
		Play("wait 1.25");
		Assert.True(GameCamera.Current.AttachedCamera.fieldOfView < 66);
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
	public void MenuCameraDriftsAtItsSpeedAndEffectCamerasFollowTheGameCamera()
	{
		Play("wait 7");
		AnimationState drift = GameObject.FindWithTag("IntroCam").animation["MenuCameraLoop"];
		float time = drift.time;
		Play("wait 2");
		Assert.Equal(time + 1, drift.time, 1);
		StartRun();
		Play("wait 2");
		Assert.InRange(Vector3.Distance(GameObject.Find("MagnetCamera").transform.position, Camera.main.transform.position), 0, 1.5f);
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
	public void PoliceCarOfARunLeftEarlyDoesNotChaseTheNext()
	{
		StartRun();
		Play("click PauseButton", "click LeaveButton", "click LeaveGameProceed", "click PlayButton", "click HelpProceed", "click CharacterNext", "click StartButton", "wait 7");
		// Left 4 s in, before the car tracks: in the next run it keeps its gap behind the vehicle.
		Assert.True(Vector3.Distance(PoliceCar.Current.transform.position, VehicleAnimation.Current.transform.position) > 0.5f);
	}

	[Fact]
	public void RescueOfferOutlastsAVisitToTheQuickStore()
	{
		// All coins spent on power-ups: the resurrection takes the first crash, the rescue offer comes with the second.
		StartRun("click ResurrectionCheckbox", "click InvincibleCheckbox", "click MagnetCheckbox");
		Play("wait 18.5", "click RescueProceed");
		Assert.Contains("QuickStoreCancel: CLOSE", Screen);
		Play("click QuickStoreCancel", "wait 0.5");
		Assert.True(RescueManager.IsOfferingRescue);
		Assert.True(Commands.FindActive("RescueProceed").collider.enabled);
		GoogleIABManager.purchaseSucceeded(new GooglePurchase { productId = "thejump.coins_small" });
		Play("click RescueProceed", "wait 6");
		Assert.Equal(9000, CurrencyManager.CurrentAmount);
		Assert.Equal(GameState.Running, GameManager.State);
	}

	[Fact]
	public void RescueOfferRenewedByClosingTheQuickStoreRunsOutAndEndsTheRun()
	{
		StartRun("click ResurrectionCheckbox", "click InvincibleCheckbox", "click MagnetCheckbox");
		Play("wait 18.5", "click RescueProceed", "click QuickStoreCancel", "wait 6");
		Assert.Equal(MenuType.Final, MenuManager.CurrentMenu.Type);
		Assert.Equal(GameState.Idle, GameManager.State);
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
		// Street 2's checkpoint, with the distance ridden up to it.
		Assert.Equal(2 * Scenes.SectionLength + 2, Z, 0);
		Assert.InRange(PathFinder.Current.TotalDistance, Z - 5, Z);
		// A pause in the countdown stops it: the vehicle waits out the countdown restarted by the last resume.
		Play("click PauseButton", "click ResumeButton", "wait 2", "click PauseButton", "click ResumeButton", "wait 1.5");
		Assert.Equal(Player.PlayerState.Idle, Player.Current.State);
		Play("wait 2");
		Assert.Equal(GameState.Running, GameManager.State);
		Assert.NotEqual(Player.PlayerState.Dead, Player.Current.State);
		Assert.Equal(MenuType.HUD, MenuManager.CurrentMenu.Type);
	}

	[Fact]
	public void PauseInTheResurrectionResumesIdleAfterAnEarlierPause()
	{
		StartRun("click ResurrectionCheckbox");
		Play("click PauseButton", "click ResumeButton", "wait 13", "click PauseButton", "click ResumeButton");
		Assert.True(PowerupManager.IsResurrecting);
		Assert.Equal(Player.PlayerState.Idle, Player.Current.State);
	}

	[Fact]
	public void EnoughPowerCellsEarnAMedalThroughTheOutro()
	{
		StartRun();
		Play("wait 4", "key RightArrow", "wait 21");
		Assert.Equal(Player.PlayerState.Autopilot, Player.Current.State);
		Assert.Equal(10, PowerCellManager.PowerCellsCollected);
		// The vehicle's 4 s end jump flight is played over 8 s.
		Play("wait 10");
		Assert.True(GameObject.Find("EndJump").animation.isPlaying);
		Play("wait 12");
		Assert.Equal(MenuType.EndScreen, MenuManager.CurrentMenu.Type);
		// The outro song starts once the run's music has faded out, and plays on.
		Assert.Equal("Track1Outro", MusicManager.Current.Music.clip.name);
		Assert.Equal(0.8f, MusicManager.Current.Music.volume, 3);
		// Back on the end screen only asks to quit; the outro goes on to Final with the medal.
		Play("key Escape", "click QuitGameCancel", "wait 1.7");
		// The end jump's cameras are back on, the game camera too, until the reset.
		Assert.True(GameCamera.Current.AttachedCamera.enabled);
		Play("wait 4.3");
		Assert.Equal(GameEndStatus.Silver, GameManager.LastGameStatus);
		Assert.Equal(1, ScoreManager.Current.JumpBonus);
		Assert.Equal(2, ScoreManager.Current.ExcessBoostScore);
		Assert.Contains("SILVER", Screen);
	}

	[Fact]
	public void TooFewPowerCellsFailAtTheBarrier()
	{
		// Street1's five cells only: past Street2's cells, the left lane leads round its obstacle, then back to the middle.
		StartRun();
		Play("wait 8.1", "key LeftArrow", "wait 1.5", "key RightArrow", "wait 30");
		Assert.Equal(5, PowerCellManager.PowerCellsCollected);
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
		// The practise section's checkpoint, before its power cells.
		Assert.Equal(TrackBuilder.Current.CurrentGameSection.transform.position.z + 2, Z, 0);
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
		// Round Street 2's obstacle into the rest section after Street 3: Street 3's lamps are back in the pool, hidden.
		Play("wait 1", "key RightArrow", "wait 18");
		Assert.DoesNotContain(lamps, l => l.CachedRenderers[0].enabled && l.transform.position.z < 5 * Scenes.SectionLength);
		Play("click PauseButton", "click LeaveButton", "click LeaveGameProceed", "wait 2");
		Assert.DoesNotContain(lamps, l => l.CachedRenderers[0].enabled);
	}

	[Fact]
	public void RunLogLineIsSentInReleaseBuilds()
	{
		System.Environment.SetEnvironmentVariable("GAME_BUILD", "release");
		try
		{
			StartRun();
			Play("wait 12");
			Assert.Contains(EngineHost.LogLines, l => l.StartsWith("ObstacleHit|" + GameManager.UniqueID + "|Street2|"));
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("GAME_BUILD", null);
		}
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
	public void SpeedEffectsShowTheLevelsEffectAndTheLightsFollowTheSpeed()
	{
		StartRun();
		SpeedEffects effects = (SpeedEffects) Object.FindObjectOfType(typeof(SpeedEffects));
		Assert.Equal(new[] { "Cruise" }, effects.Effects.Where(e => e.Objects[0].activeInHierarchy).Select(e => e.Name));
		float alpha = effects.LightsMaterial.GetColor("_TintColor").a;
		Play("key LeftArrow", "wait 1.5");
		Assert.Equal(new[] { "Faster" }, effects.Effects.Where(e => e.Objects[0].activeInHierarchy).Select(e => e.Name));
		float expected = (7 + SpeedHandler.Current.CurrentSpeedFactorNormalized * 63) / 255;
		Assert.InRange(effects.LightsMaterial.GetColor("_TintColor").a, expected - 0.002f, expected + 0.002f);
		Assert.True(expected > alpha + 0.05f);
	}

	[Fact]
	public void BoostFillsThePowerCellsAtTheStartAndInvincibilityRidesThroughTheObstacle()
	{
		StartRun("click BoostCheckbox", "click InvincibleCheckbox");
		Play("wait 1");
		Assert.Equal(20 + 5, PowerCellManager.PowerCellsCollected);
		Play("swipe down", "click InvincibleButton", "wait 6");
		Assert.True(Z > 2 * Scenes.SectionLength + 40);
		Assert.False(RescueManager.IsOfferingRescue);
		Assert.Equal(GameState.Running, GameManager.State);
	}

	[Fact]
	public void MagnetBoughtBeforeTheRunIsSelectedInSlowMotionAndPullsCells()
	{
		StartRun("click MagnetCheckbox");
		Play("wait 3", "swipe down");
		Assert.True(PowerupManager.IsInSelectionMode);
		// A pause in the selection: the resume points at the bought Magnet only.
		Play("click PauseButton", "click ResumeButton");
		GameHUD hud = (GameHUD)Object.FindObjectOfType(typeof(GameHUD));
		Assert.True(hud.MagnetPointer.enabled);
		Assert.False(hud.InvinciblePointer.enabled);
		Play("click MagnetButton", "wait 3");
		Assert.Equal(PowerupBase.PowerupState.Running, PowerupManager.Current.Magnet.State);
		Assert.Equal(1, Time.timeScale, 1);
		// The pressed button is lit, and goes off five seconds later.
		Assert.NotNull(GameObject.Find("MagnetOn"));
		Play("wait 6");
		Assert.True(PowerCellManager.PowerCellsCollected > 5);
		// Collected cells take their visual back.
		Assert.All(Object.FindObjectsOfType(typeof(PowerCell)).Cast<PowerCell>(), c => Assert.Same(c.transform, c.VisualTransform.parent));
		Assert.Null(GameObject.Find("MagnetOn"));
		Assert.NotNull(GameObject.Find("MagnetOff"));
	}

	/// <summary>The host runs at 30 frames a second: a threshold above that makes it a slow device.</summary>
	[Theory]
	[InlineData(25, DevicePerformance.High)]
	[InlineData(40, DevicePerformance.Low)]
	public void FirstRunMeasuresThePerformance(float threshold, DevicePerformance expected)
	{
		Play("wait 7", "click ApproveConditionsCancel", "click PlayButton", "click HelpProceed", "click CharacterNext");
		((PerformanceManager)Object.FindObjectOfType(typeof(PerformanceManager))).Threshold = threshold;
		Play("click StartButton", "wait 1", "click SkipIntro", "wait 6");
		Assert.Equal(expected, GameManager.Settings.Performance);
		Assert.True(GameManager.Settings.HaveTestedPerfInGameMode);
		Assert.Equal(expected == DevicePerformance.Low, PerformanceManager.IsOptimized);
		Assert.Equal(expected == DevicePerformance.High, GameObject.Find("SkyboxCamera") != null);
	}

}
