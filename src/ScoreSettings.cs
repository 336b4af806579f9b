/*
 * Holds the tunable score multipliers and medal thresholds, plus the doubler flags ScoreManager
 * sets when purchases are confirmed. Each Current multiplier property returns its base value, or
 * twice that when the matching doubler is owned. ScoreData is the record of one run's results,
 * stamped when it is created.
 */
using System;

[Serializable]
public class ScoreSettings : SettingsBase
{
    /// <summary>
    /// GetLastMedal checks every entry and keeps the lowest status whose threshold the score meets.
    /// </summary>
    public MedalMapComponent[] MedalThresholds;

    public float SpeedMultiplier = 1;
    public float PowerCellComboMultiplier = 1;
    public float NearMissMultiplier = 1;
    public float SpeedPadComboMultiplier = 1;
    public float ExcessBoostBonusMultiplier = 1;
    public float JumpMegaBonus = 1;

    /// <summary>
    /// For example, a base of 1.5 becomes 3 while the power cell doubler is owned.
    /// </summary>
    public float CurrentPowerCellComboMultiplier { get { return HasPowerCellDoubler ? PowerCellComboMultiplier * 2 : PowerCellComboMultiplier; } }
    public float CurrentNearMissMultiplier { get { return HasNearMissDoubler ? NearMissMultiplier * 2 : NearMissMultiplier; } }
    public float CurrentSpeedPadComboMultiplier { get { return HasSpeedPadDoubler ? SpeedPadComboMultiplier * 2 : SpeedPadComboMultiplier; } }

    public bool HasSpeedPadDoubler { get; set; }
    public bool HasPowerCellDoubler { get; set; }
    public bool HasNearMissDoubler { get; set; }

    [Serializable]
    public class MedalMapComponent
    {
        public GameEndStatus Status;
        public int Threshold;
    }    
}

[Serializable]
public class ScoreData
{
    public ScoreData()
    {
        // Uses local time, taken when the record is built, such as when ScoreManager.CurrentScore
        // is read.
        TimeStamp = DateTime.Now;
    }

    public int Score { get; set; }
    public int Distance { get; set; }
    public int PowerCells { get; set; }

    public int NearMisses { get; set; }
    public int PowerCellCombo { get; set; }
    public int SpeedPadCombo { get; set; }
    public DateTime TimeStamp { get; set; }
    /// <summary>
    /// Both reporting flags start false on a new record.
    /// </summary>
    public bool HasBeenReportedLocally { get; set; }
    public bool HasBeenReportedOnScoreoid { get; set; }
}
