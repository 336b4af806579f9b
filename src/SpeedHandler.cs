/*
 * Manages the player's forward speed as a ladder of speed levels built from SpeedSettings in
 * Awake. Each frame, Update drifts CurrentSpeed toward the neighbouring level picked by the
 * current level's ChangeMode, and steps the level once it reaches that target. Pads, boost and
 * resurrection jump straight to a level through SetSpeedLevel, which raises SpeedChanged. Trying
 * to drop below the lowest level (the danger level) uses up a shield or raises
 * WarningSpeedTimedOut.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpeedHandler : FoxBase, IAdvancedResetable, IResetable
{
	public delegate void SpeedChangedEventHandler(SpeedLevel newLevel, SpeedChangeMode mode);

	public delegate void SpeedPadEnteredEventHandler(SpeedPad pad);

	private static SpeedHandler _Current;

	public SpeedSettings Settings;

	public float CurrentSpeed { get; private set; }

	public SpeedLevel CurrentSpeedLevel => AllLevels[CurrentSpeedLevelIndex];

	public List<SpeedLevel> NormalLevels { get; set; }

	public List<SpeedLevel> AllLevels { get; set; }

	/// <summary>
	/// Position in AllLevels, since SetSpeedLevel assigns it through AllLevels.IndexOf.
	/// </summary>
	public int CurrentSpeedLevelIndex { get; set; }

	/// <summary>
	/// Normal speeds 10, 20 and 30 give a range of 20, so a CurrentSpeed of 20 yields 1.5, running
	/// from 1 at the lowest level to 2 at the top.
	/// </summary>
	public float CurrentSpeedFactor => 1f + (CurrentSpeed - NormalLevels[0].Speed) / SpeedRange;

	/// <summary>
	/// With 4 normal levels, index 1 and a level factor of 0.5, this gives 0.25 + 0.5 * 0.25 =
	/// 0.375.
	/// </summary>
	public float CurrentSpeedFactorNormalized
	{
		get
		{
			float slice = 1f / NormalLevels.Count;
			float sliceEnd = (float)(CurrentSpeedLevelIndex + 1) / NormalLevels.Count;
			return sliceEnd - slice + CurrentSpeedLevelFactor * slice;
		}
	}

	public static SpeedHandler Current
	{
		get
		{
			// Found once through GetObject and cached for later calls.
			if (_Current == null)
			{
				_Current = GetObject<SpeedHandler>();
			}
			return _Current;
		}
	}

	/// <summary>
	/// Covers the gap between levels in SpeedChangeTime seconds. With level speed 30, target 20 and
	/// time 5, the rate is -2 per second; a ChangeMode whose numeric value is 0 gives no drift.
	/// </summary>
	private float SpeedChangePerSecond => 1f / CurrentSpeedLevel.SpeedChangeTime * SpeedChange * Mathf.Abs((int)CurrentSpeedLevel.ChangeMode);

	private float SpeedChange
	{
		get
		{
			if (IsOnDangerSpeed)
			{
				// The danger level has no level below it, so the target lies DangerLevelSpeedDrop
				// under the danger speed.
				return -Settings.DangerLevelSpeedDrop;
			}
			return TargetSpeedLevel.Speed - CurrentSpeedLevel.Speed;
		}
	}

	/// <summary>
	/// This is 1 at the current level's speed and 0 at the target, so for 30 drifting toward 20 a
	/// speed of 25 gives 0.5.
	/// </summary>
	private float CurrentSpeedLevelFactor => (CurrentSpeed - TargetSpeed) / (CurrentSpeedLevel.Speed - TargetSpeed);

	private SpeedLevel TargetSpeedLevel
	{
		get
		{
			// The numeric value of ChangeMode is used as the step, clamped to the normal levels.
			int index = Mathf.Clamp(CurrentSpeedLevelIndex + (int)CurrentSpeedLevel.ChangeMode, 0, NormalLevels.Count - 1);
			return NormalLevels[index];
		}
	}

	private float TargetSpeed
	{
		get
		{
			if (IsOnDangerSpeed)
			{
				return DangerLevel.Speed + SpeedChange;
			}
			return TargetSpeedLevel.Speed;
		}
	}

	private float SpeedRange => NormalLevels[NormalLevels.Count - 1].Speed - NormalLevels[0].Speed;

	public bool IsOnMaxSpeed => CurrentSpeedLevelIndex == NormalLevels.Count - 1;

	public bool IsOnDangerSpeed => CurrentSpeedLevelIndex == 0;

	public bool IsOnBoostLevel => CurrentSpeedLevel == BoostLevel;

	private SpeedLevel DangerLevel => NormalLevels[0];

	private SpeedLevel MaxNormalLevel => NormalLevels[NormalLevels.Count - 1];

	private SpeedLevel BoostLevel { get; set; }

	public event SpeedChangedEventHandler SpeedChanged;

	public event SpeedPadEnteredEventHandler SpeedPadHit;

	public event SpeedPadEnteredEventHandler SpeedPadPassed;

	public event System.EventHandler WarningSpeedTimedOut;

	private void Awake()
	{
		// The lists are built from the serialized Settings before Load replaces it.
		AllLevels = new List<SpeedLevel>(Settings.SpeedLevels);
		NormalLevels = new List<SpeedLevel>();
		foreach (SpeedLevel speedLevel in Settings.SpeedLevels)
		{
			if (speedLevel.Type == SpeedLevelType.Normal)
			{
				NormalLevels.Add(speedLevel);
			}
			else if (speedLevel.Type == SpeedLevelType.Boost)
			{
				BoostLevel = speedLevel;
			}
		}
		Settings = Settings.Load(Settings);
		CurrentSpeedLevelIndex = Settings.InitialSpeedLevelIndex;
		CurrentSpeed = CurrentSpeedLevel.Speed;
	}

	private void Update()
	{
		// This check runs before the state check, so the key triggers boost even outside a running
		// game.
		if (Input.GetKeyDown(KeyCode.B))
		{
			SetSpeedLevel(BoostLevel, padTriggered: false);
		}
		if (GameManager.State != GameState.Running || PrototypeConfig.AdminGUIVisible)
		{
			return;
		}
		// Once the drift has reached its target, the level steps in the same direction.
		if (SpeedChange > 0f && CurrentSpeed >= TargetSpeed)
		{
			IncreaseSpeedLevel();
		}
		else if (SpeedChange < 0f && CurrentSpeed <= TargetSpeed)
		{
			DecreaseSpeedLevel();
		}
		// During the tutorial, speed only drifts from level index 2 upward.
		if (!TutorialManager.IsActive || CurrentSpeedLevelIndex >= 2)
		{
			CurrentSpeed += SpeedChangePerSecond * Time.deltaTime;
		}
	}

	public bool IncreaseSpeedLevel()
	{
		return ChangeSpeedLevel(1);
	}

	public bool DecreaseSpeedLevel()
	{
		return ChangeSpeedLevel(-1);
	}

	private bool ChangeSpeedLevel(int steps)
	{
		return ChangeSpeedLevel(steps, triggered: false);
	}

	public bool ChangeSpeedLevel(int steps, bool triggered)
	{
		// There is no lower level, so this times out the warning level instead of moving.
		if (IsOnDangerSpeed && steps < 0)
		{
			TimeOutWarningLevel();
			return false;
		}
		int newIndex = Mathf.Clamp(CurrentSpeedLevelIndex + steps, 0, NormalLevels.Count - 1);
		// At the top level, speed snaps to the exact level speed before switching.
		if (IsOnMaxSpeed)
		{
			CurrentSpeed = CurrentSpeedLevel.Speed;
		}
		return SetSpeedLevel(NormalLevels[newIndex], triggered);
	}

	public void SetSpeedLevel(int levelIndex)
	{
		SetSpeedLevel(NormalLevels[levelIndex], padTriggered: false);
	}

	public bool SetSpeedLevel(SpeedLevel newLevel, bool padTriggered)
	{
		// A request for the same level raises no event and returns false.
		if (CurrentSpeedLevel == newLevel)
		{
			return false;
		}
		int newIndex = AllLevels.IndexOf(newLevel);
		SpeedChangeMode mode = SpeedChangeMode.Decrease;
		if (newLevel.Speed > CurrentSpeedLevel.Speed)
		{
			mode = SpeedChangeMode.Increase;
		}
		float speed = 0f;
		// Pad changes keep the relative progress within the band. With levels 10, 20 and 30, a
		// decrease from 30 at a speed of 25 (factor 0.5) to index 1 gives 10 + 10 * 0.5 = 15.
		if (padTriggered && !IsOnMaxSpeed)
		{
			if (mode == SpeedChangeMode.Decrease)
			{
				float lowerSpeed = ((newIndex < 1) ? (DangerLevel.Speed - Settings.DangerLevelSpeedDrop) : NormalLevels[newIndex - 1].Speed);
				float span = NormalLevels[newIndex].Speed - lowerSpeed;
				speed = lowerSpeed + span * CurrentSpeedLevelFactor;
			}
			else
			{
				float lowerSpeed = CurrentSpeedLevel.Speed;
				float span = NormalLevels[newIndex].Speed - lowerSpeed;
				speed = lowerSpeed + span * CurrentSpeedLevelFactor;
			}
			CurrentSpeed = speed;
		}
		else
		{
			CurrentSpeed = newLevel.Speed;
		}
		// The index is set only after the speed is computed, because CurrentSpeedLevelFactor reads
		// the old level.
		CurrentSpeedLevelIndex = newIndex;
		if (this.SpeedChanged != null)
		{
			this.SpeedChanged(newLevel, mode);
		}
		return true;
	}

	public void MaximizeSpeed()
	{
		SetSpeedLevel(MaxNormalLevel, padTriggered: false);
	}

	private void TimeOutWarningLevel()
	{
		// An active shield is used up in place of the timeout event.
		if (PowerupManager.HasShieldActive)
		{
			PowerupManager.UseShield();
		}
		else if (this.WarningSpeedTimedOut != null)
		{
			this.WarningSpeedTimedOut(this, null);
		}
	}

	private void SpeedPadEntered(SpeedPad pad)
	{
		if (this.SpeedPadHit != null)
		{
			this.SpeedPadHit(pad);
		}
		if (IsOnBoostLevel)
		{
			return;
		}
		// A slowing pad, one whose mode has a negative value, does nothing on the danger level.
		if (IsOnDangerSpeed && (int)pad.Mode < 0)
		{
			return;
		}
		// During the tutorial, slowing pads cannot push the speed below index 2.
		if ((int)pad.Mode < 0 && TutorialManager.IsActive && CurrentSpeedLevelIndex <= 1)
		{
			return;
		}
		if (!PrototypeConfig.AdminGUIVisible)
		{
			if (PowerupManager.PlayerIsInvincible)
			{
				if (pad.Mode == SpeedPad.SpeedPadMode.Minimize)
				{
					return;
				}
				if (pad.Mode == SpeedPad.SpeedPadMode.SlowDown && CurrentSpeedLevelIndex == 1)
				{
					return;
				}
			}
			// The numeric value of the pad's mode is used as the number of level steps.
			ChangeSpeedLevel((int)pad.Mode, triggered: true);
		}
	}

	private void SpeedPadMissed(SpeedPad pad)
	{
		if (this.SpeedPadPassed != null)
		{
			this.SpeedPadPassed(pad);
		}
	}

	public void ActivateBoost()
	{
		SetSpeedLevel(BoostLevel, padTriggered: false);
	}

	public void InitResurrection(Vector3 position)
	{
		// Resurrection restarts one level above the initial level, and the component stays
		// disabled until EndResurrection.
		CurrentSpeedLevelIndex = Settings.InitialSpeedLevelIndex + 1;
		CurrentSpeed = CurrentSpeedLevel.Speed;
		this.SpeedChanged(CurrentSpeedLevel, SpeedChangeMode.Stable);
		base.enabled = false;
	}

	public void EndResurrection()
	{
		base.enabled = true;
	}

	public void PreInit()
	{
	}

	public void InitializeGame()
	{
		CurrentSpeedLevelIndex = Settings.InitialSpeedLevelIndex;
		CurrentSpeed = CurrentSpeedLevel.Speed;
		base.enabled = true;
	}

	public void PostInit()
	{
	}

	public void PreReset()
	{
		// Cancels pending Invoke calls and stops Update until InitializeGame runs again.
		CancelInvoke();
		base.enabled = false;
	}

	public void ResetGame()
	{
	}

	public void PostReset()
	{
	}
}
