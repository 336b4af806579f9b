/*
 * Tracks achievement completion across games. Start loads the achievement settings from prefs. The
 * load callback subscribes to the Completed event of each listed achievement and raises
 * AchievementsLoaded. The static CheckAchievements compares each unfinished achievement with score
 * and game state and completes those whose condition holds, which adds them to CompletedLastGame
 * through the event. InitializeGame empties that list and ResetGame saves the settings back to
 * prefs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AchievementManager : FoxBase, IResetable {

    public AchievementSettings Settings;

    private static AchievementManager _Current;

    public event EventHandler AchievementsLoaded;

    /// <summary>
    /// Found lazily through GetObject on first access and cached in _Current; static members such
    /// as Achievements go through it.
    /// </summary>
    public static AchievementManager Current {
        get {
            if (_Current == null) {
                _Current = GetObject<AchievementManager>();
            }
            return _Current;
        }
    }

    public static List<Achievement> Achievements {
        get {
            return Current.Settings.Achievements;
        }
    }

    /// <summary>
    /// CompletedLastGame is created here, so AchievementCompleted and InitializeGame need Start to
    /// have run first.
    /// </summary>
    void Start() {
        Settings.LoadFromPrefs(SettingsLoaded);
        CompletedLastGame = new List<Achievement>();
    }

    /// <summary>
    /// On a failed load the serialized Settings stay in use; either way their achievements get the
    /// completion handler.
    /// </summary>
    private void SettingsLoaded(SettingsBase settings, bool loaded) {
        if (loaded) {
            this.Settings = (AchievementSettings)settings;
        }
        foreach(var ach in Achievements) {
            ach.Completed += AchievementCompleted;
        }
        // Raised with null event args whether or not the load succeeded.
        if(this.AchievementsLoaded != null) this.AchievementsLoaded(this, null);
    }

    public static List<Achievement> CompletedLastGame {
        get;
        private set;
    }

    public static int NumberOfCompletedAchievements {
        get {
            int i = 0;
            foreach(var ach in Achievements) {
                if (ach.IsCompleted) i++;
            }
            return i;
        }
    }

    /// <summary>
    /// Completed achievements are skipped. Comparisons differ by type: DistanceSurvived, NearMisses
    /// and PowerCellCombo need strictly more than ThresholdValue, while the other numeric types
    /// also accept equality. For example, NearMisses with threshold 10 needs 11 near misses, but
    /// PowerCellsCollected with 10 needs only 10.
    /// </summary>
    public static void CheckAchievements() {
        foreach (var ach in Current.Settings.Achievements) {
            if (ach.IsCompleted) continue;
            switch (ach.Type) {
                case AchievementType.DistanceSurvived:
                    if (ScoreManager.Current.TotalDistanceTravelled > ach.ThresholdValue) ach.Complete();
                    break;
                case AchievementType.Jump:
                    if (GameManager.DidJumpLastTime) ach.Complete();
                    break;
                case AchievementType.MedalReceived:
                    // Compares the enum name of the last game status as text with ThresholdData,
                    // so the data must spell that name exactly.
                    if (GameManager.LastGameStatus.ToString() == ach.ThresholdData) ach.Complete();
                    break;
                case AchievementType.MissDaisy:
                    // Needs the end reached with zero score at the last normal speed level, whose
                    // index is Count - 1.
                    if (GameManager.ReachedEndLastTime && ScoreManager.Current.GetScoreForSpeedLevel(SpeedHandler.Current.NormalLevels.Count - 1) == 0) ach.Complete();
                    break;
                case AchievementType.MusicTrackEscape:
                    // Needs a jump last game plus an exact text match of the last music track name
                    // with ThresholdData.
                    if (GameManager.DidJumpLastTime &&
                        MusicManager.LastMusicTrackName == ach.ThresholdData) ach.Complete();
                    break;
                case AchievementType.NearMisses:
                    if (ScoreManager.Current.NearMissCount > ach.ThresholdValue) ach.Complete();
                    break;
                case AchievementType.NoPowerCollected:
                    // Counts fewer than ThresholdValue cells, so a threshold of 1 means none
                    // collected; reaching the end is also required.
                    if (GameManager.ReachedEndLastTime && ScoreManager.Current.PowerCellsCollected < ach.ThresholdValue) ach.Complete();
                    break;
                case AchievementType.PowerCellCombo:
                    if (ScoreManager.Current.MaxPowerCellComboCount > ach.ThresholdValue) ach.Complete();
                    break;
                case AchievementType.PowerCellsCollected:
                    if (ScoreManager.Current.PowerCellsCollected >= ach.ThresholdValue) ach.Complete();
                    break;
                case AchievementType.PowerupUsage:
                    if (PowerupManager.GetPowerupUsageState(ach.Powerup)) ach.Complete();
                    break;
                case AchievementType.ScoreMilestone:
                    if (ScoreManager.Current.ScoreWithoutBonus >= ach.ThresholdValue) ach.Complete();
                    break;
                case AchievementType.SpeedPadCombo:
                    if (ScoreManager.Current.MaxSpeedPadsComboCount >= ach.ThresholdValue) ach.Complete();
                    break;
                case AchievementType.SexEscape:
                    if (GameManager.DidJumpLastTime && ach.ThresholdData == GameManager.CurrentSex.ToString()) ach.Complete();
                    break;
                case AchievementType.TotalScoreMilestone:
                    if (ScoreManager.Current.TotalScore >= ach.ThresholdValue) ach.Complete();
                    break;
            }
        }
    }

    /// <summary>
    /// Handler attached in SettingsLoaded; records achievements completed since the last
    /// InitializeGame.
    /// </summary>
    private void AchievementCompleted(Achievement ach) {
        CompletedLastGame.Add(ach);
    }

    public void InitializeGame() {
        CompletedLastGame.Clear();
    }

    /// <summary>
    /// Persists the settings, including the achievement list, back to prefs.
    /// </summary>
    public void ResetGame() {
        this.Settings.SaveToPrefs();
    }
}
