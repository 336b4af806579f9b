/*
 * Builds a run's score from a per-second speed score, power cell and speed pad combos, near
 * misses, and end-of-run bonuses. StartCounting uses InvokeRepeating to call IncrementBaseScore
 * once a second. Pausing, PreReset and ResetGame stop it with CancelInvoke, and resuming or
 * InitializeGame starts it again. Events from the speed handler, the player and the power cell
 * manager feed the combo and near-miss totals, using multipliers from ScoreSettings that purchased
 * doublers can double. CurrentScore packs the totals into a ScoreData record, and GetLastMedal
 * maps the total score to a medal status.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ScoreManager : FoxBase, IAdvancedResetable, IPurchasableContent, IResetable
{
    public ScoreSettings Settings;

    private static ScoreManager _Current;

    #region Product IDs

    public string PowerCellDoublerStoreItemID = "thejump.powercell_doubler";
    public string NearMissDoublerStoreItemID = "thejump.nearmiss_doubler";
    public string SpeedPadDoublerStoreItemID = "speedpad.powercell_doubler";

    #endregion

    #region Temp data

    public GUIStyle TempStyle;

    #endregion

    public static ScoreManager Current
    {
        get
        {
            if (_Current == null)
            {
                _Current = GetObject<ScoreManager>();
            }

            return _Current;
        }
    }
    
    public float TotalSpeedScore { get; set; }
    /// <summary>
    /// Speed score summed per speed level, recreated empty by InitializeGame. GetTimeForSpeedLevel
    /// turns these sums back into seconds spent at each level.
    /// </summary>
    public Dictionary<SpeedLevel, float> ScoresPerSpeedLevel { get; set; }
    public float TotalPowerCellScore { get; set; }
    public float TotalNearMissScore { get; set; }
    public int NearMissCount { get; set; }
    public float TotalSpeedPadComboScore { get; set; }

    public float ExcessBoostScore { get; private set; }
    public float JumpBonus { get; private set; }

    /// <summary>
    /// For example, a base score of 1000 with a JumpBonus of 200 and an excess boost score of 50
    /// gives 1250. Both bonuses stay 0 until ApplyBonuses runs.
    /// </summary>
    public int TotalScore { get { return Mathf.RoundToInt(ScoreWithoutBonus + JumpBonus + ExcessBoostScore); } }
    public int ScoreWithoutBonus { get { return Mathf.RoundToInt(TotalSpeedScore + TotalPowerCellScore + TotalNearMissScore + TotalSpeedPadComboScore); } }
    public int DisplayedTotalScore { get { return Mathf.RoundToInt(TotalSpeedScore + TotalPowerCellScore + TotalNearMissScore + TotalSpeedPadComboScore); } }

    public event ComboOccurredHandler PowerCellComboOccurred;
    public event ComboOccurredHandler SpeedPadComboOccurred;

    /// <summary>
    /// Starts at -1 after InitializeGame, so a first pad at index 0 counts as a continuation with a
    /// difference of 1.
    /// </summary>
    private int LastSpeedPadIndex { get; set; }
    public int CurrentSpeedPadsComboCount { get; private set; }
    public int MaxSpeedPadsComboCount { get; private set; }

    private int LastPowerCellIndex { get; set; }
    public int CurrentPowerCellComboCount { get; private set; }
    public int MaxPowerCellComboCount { get; private set; }

    public int PowerCellsCollected { get { return PowerCellManager.ActualPowerCellsCollected; } }
    public int TotalDistanceTravelled { get { return Mathf.RoundToInt(PathFinder.Current.TotalDistance * GameManager.Current.UnitMultiplier); } }
    /// <summary>
    /// Distance travelled as a share of track length, clamped to the range 0 to 100.
    /// </summary>
    public int DistancePercentage { get { return Mathf.RoundToInt(Mathf.Clamp01(TotalDistanceTravelled / (TrackBuilder.Current.TotalTrackLength * GameManager.Current.UnitMultiplier)) * 100f); } }

    public ScoreData CurrentScore
    {
        get
        {
            return new ScoreData()
                            {
                                Score = TotalScore,
                                Distance = TotalDistanceTravelled,
                                PowerCells = PowerCellsCollected,
                                NearMisses = NearMissCount,
                                PowerCellCombo = MaxPowerCellComboCount,
                                SpeedPadCombo = MaxSpeedPadsComboCount
                            };
        }
    }

    // Build-ins
    private void Start()
    {
        // The hit events are only subscribed when a player exists, while the pause and resume
        // events are always subscribed.
        if (Player.Current != null)
        {
            SpeedHandler.Current.SpeedPadHit += SpeedPadHit;
            Player.Current.NearMissedObstacle += NearMissOccurred;

            PowerCellManager.Current.PowerCellCollected += PowerCellCollected;
        }

        GameManager.Current.GamePaused += GamePaused;
        GameManager.Current.GameResumed += GameResumed;

        Settings = Settings.Load(Settings);
    }

    // Event implementation
    private void GamePaused(object sender, EventArgs e)
    {
        // CancelInvoke stops every Invoke on this behaviour, which stops the per-second speed
        // scoring.
        CancelInvoke();
    }

    private void GameResumed(object sender, EventArgs e)
    {
        StartCounting();
    }

    private void NearMissOccurred(object sender, EventArgs e)
    {
        // The multiplier is scaled by the current speed level. A multiplier of 2 at level index 3
        // adds 6.
        TotalNearMissScore += Settings.CurrentNearMissMultiplier * SpeedHandler.Current.CurrentSpeedLevelIndex;
        ++NearMissCount;
    }

    private void PowerCellCollected(AreaBase powerCell)
    {
        // A cell at the same index as the last one, or the next index, extends the combo. For
        // example, after a cell at index 4, a cell at 5 raises the count, while a cell at 7 resets
        // it to 1.
        var diff = powerCell.IndexInTrack - LastPowerCellIndex;

        if (diff >= 0 && diff <= 1)
        {
            ++CurrentPowerCellComboCount;

            // The event only fires for a combo of at least two, and it fires before the score is
            // added.
            if (CurrentPowerCellComboCount > 1 && PowerCellComboOccurred != null)
            {
                PowerCellComboOccurred.Invoke(Settings.CurrentPowerCellComboMultiplier, CurrentPowerCellComboCount);
            }
        }
        else
        {
            CurrentPowerCellComboCount = 1;
        }

        LastPowerCellIndex = powerCell.IndexInTrack;

        // Each cell adds the multiplier times the current combo count. A chain of three cells with
        // multiplier 1 adds 1 + 2 + 3 = 6.
        TotalPowerCellScore += Settings.CurrentPowerCellComboMultiplier * CurrentPowerCellComboCount;
        MaxPowerCellComboCount = Mathf.Max(MaxPowerCellComboCount, CurrentPowerCellComboCount);
    }

    private void SpeedPadHit(SpeedPad pad)
    {
        // A pad that isn't a speed-up breaks the combo without updating LastSpeedPadIndex, so the
        // next speed-up pad starts again from 1.
        if (pad.Mode != SpeedPad.SpeedPadMode.SpeedUp)
        {
            CurrentSpeedPadsComboCount = 0;
            return;
        }

        var diff = pad.IndexInTrack - LastSpeedPadIndex;

        if (diff >= 0 && diff <= 1)
        {
            ++CurrentSpeedPadsComboCount;

            if (CurrentSpeedPadsComboCount > 1 && SpeedPadComboOccurred != null)
            {
                SpeedPadComboOccurred.Invoke(Settings.CurrentSpeedPadComboMultiplier, CurrentSpeedPadsComboCount);
            }
        }
        else
        {
            CurrentSpeedPadsComboCount = 1;
        }

        LastSpeedPadIndex = pad.IndexInTrack;

        TotalSpeedPadComboScore += Settings.CurrentSpeedPadComboMultiplier * CurrentSpeedPadsComboCount;
        MaxSpeedPadsComboCount = Mathf.Max(MaxSpeedPadsComboCount, CurrentSpeedPadsComboCount);
    }

    private void StartCounting()
    {
        // The first call comes after one second, then one every second. Both intervals are scaled
        // time, so slow motion stretches them.
        InvokeRepeating("IncrementBaseScore", 1f, 1f);
    }

    public void StopCounting()
    {
        CancelInvoke();
    }

    private void IncrementBaseScore()
    {
        // No speed score is added while the player is resurrecting.
        if (Player.Current.IsResurrecting)
        {
            return;
        }

        // For example, speed level index 3 with SpeedMultiplier 10 adds 30 per call.
        float thisScore = SpeedHandler.Current.CurrentSpeedLevelIndex * Settings.SpeedMultiplier;
        SpeedLevel currLevel = SpeedHandler.Current.CurrentSpeedLevel;

        if (!ScoresPerSpeedLevel.ContainsKey(currLevel))
        {
            ScoresPerSpeedLevel.Add(currLevel, 0);
        }

        ScoresPerSpeedLevel[currLevel] += thisScore;

        TotalSpeedScore += thisScore;
    }

    /// <summary>
    /// Reverses the per-second formula, because each second adds index times multiplier. A score of
    /// 300 at index 3 with multiplier 10 gives 10 seconds. A level that was never reached returns
    /// 0.
    /// </summary>
    private float GetTimeForSpeedLevel(SpeedLevel level)
    {
        if (!ScoresPerSpeedLevel.ContainsKey(level))
        {
            return 0;
        }

        int idx = SpeedHandler.Current.NormalLevels.IndexOf(level); // SpeedLevelIndex starts at 1
        float score = ScoresPerSpeedLevel[level];
        float time = score / (idx * Settings.SpeedMultiplier);

        return time;
    }

    /// <summary>
    /// levelIndex is parsed as an int index into NormalLevels. For example, 75 seconds is formatted
    /// as "1m15s", and 40 seconds as "40s".
    /// </summary>
    public string GetTimeStampForSpeedLevel(string levelIndex)
    {
        var level = SpeedHandler.Current.NormalLevels[int.Parse(levelIndex)];

        var time = Mathf.RoundToInt(GetTimeForSpeedLevel(level));
        var span = new TimeSpan(0, 0, time);

        if (span.Minutes > 0)
        {
            return string.Format("{0}m{1}s", span.Minutes, span.Seconds);
        }

        return string.Format("{0}s", span.Seconds);
    }

    public float GetScoreForSpeedLevel(string levelIndex)
    {
        return GetScoreForSpeedLevel(int.Parse(levelIndex));
    }

    public float GetScoreForSpeedLevel(int levelIndex)
    {
        var level = SpeedHandler.Current.NormalLevels[levelIndex];

        if (!ScoresPerSpeedLevel.ContainsKey(level))
        {
            return 0;
        }

        // The score is rounded to a whole number but returned as a float.
        return Mathf.RoundToInt(ScoresPerSpeedLevel[level]);
    }

    /// <summary>
    /// Assigns rather than adds, so calling it twice gives the same bonuses.
    /// </summary>
    public void ApplyBonuses()
    {
        JumpBonus = Settings.JumpMegaBonus;
        ExcessBoostScore = Settings.ExcessBoostBonusMultiplier * PowerCellManager.PowerCellExcessCount;
    }

    /// <summary>
    /// Among the thresholds the total score meets, picks the status with the lowest integer value.
    /// status is left unchanged when no threshold is met.
    /// </summary>
    public void GetLastMedal(ref GameEndStatus status)
    {
        int currentStatus = int.MaxValue;

        foreach (var map in Settings.MedalThresholds)
        {
            if (TotalScore >= map.Threshold && (int)map.Status < currentStatus)
            {
                currentStatus = (int)map.Status;
                status = map.Status;
            }
        }
    }

    #region IResetable member

    /// <summary>
    /// Only the current combos restart. The maximum combos and the last track indices are kept.
    /// </summary>
    public void InitResurrection(Vector3 position)
    {
        CurrentPowerCellComboCount = CurrentSpeedPadsComboCount = 0; // Reset the combos
    }

    public void EndResurrection()
    {   
    }

    #endregion

    #region IResetable Members

    public void PreInit()
    {
    }

    public void InitializeGame()
    {
        // Int
        LastSpeedPadIndex = -1;
        LastPowerCellIndex = -1;
        
        MaxSpeedPadsComboCount = 0;
        MaxPowerCellComboCount = 0;

        CurrentPowerCellComboCount = 0;
        CurrentSpeedPadsComboCount = 0;

        // Float
        JumpBonus = 0f;
        ExcessBoostScore = 0f;

        NearMissCount = 0;

        ScoresPerSpeedLevel = new Dictionary<SpeedLevel, float>();

        TotalSpeedScore = 0f;
        TotalSpeedPadComboScore = 0f;

        TotalPowerCellScore = 0f;
        TotalNearMissScore = 0f;

        StartCounting();
    }

    public void PostInit()
    {
    }

    public void PreReset()
    {
        CancelInvoke();
    }

    public void ResetGame()
    {
        CancelInvoke();
    }

    public void PostReset()
    {
    }

    #endregion

    /// <summary>
    /// Subscribes only for the store item IDs that StoreManager.Items contains. Missing items are
    /// skipped.
    /// </summary>
    public void BindToItem()
    {
        if (StoreManager.Items.ContainsKey(PowerCellDoublerStoreItemID))
        {
            StoreManager.Items[PowerCellDoublerStoreItemID].PurchaseConfirmed += new StoreItem.PurchaseConfirmedHandler(PowerCellDoublerBought);
        }

        if (StoreManager.Items.ContainsKey(NearMissDoublerStoreItemID))
        {
            StoreManager.Items[NearMissDoublerStoreItemID].PurchaseConfirmed += new StoreItem.PurchaseConfirmedHandler(NearMissDoublerBought);
        }

        if (StoreManager.Items.ContainsKey(SpeedPadDoublerStoreItemID))
        {
            StoreManager.Items[SpeedPadDoublerStoreItemID].PurchaseConfirmed += new StoreItem.PurchaseConfirmedHandler(SpeedPadDoublerBought);
        }
    }

    /// <summary>
    /// The flag makes CurrentPowerCellComboMultiplier return double the base multiplier from then
    /// on.
    /// </summary>
    private void PowerCellDoublerBought(StoreItem item, bool isVerified)
    {
        Settings.HasPowerCellDoubler = true;
    }

    private void NearMissDoublerBought(StoreItem item, bool isVerified)
    {
        Settings.HasNearMissDoubler = true;
    }

    private void SpeedPadDoublerBought(StoreItem item, bool isVerified)
    {
        Settings.HasSpeedPadDoubler = true;
    }

    #region Delegates and Events

    /// <summary>
    /// The combo count is passed as a float even though the counters are ints.
    /// </summary>
    public delegate void ComboOccurredHandler(float multiplier, float comboCount);

    #endregion
}
