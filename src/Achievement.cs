/*
 * Describes one achievement: its kind, threshold number or text, optional powerup and a completion
 * flag. Complete sets the flag once and raises Completed only on that first call.
 */
using UnityEngine;
using System;

[Serializable]
public class Achievement {
    public string Name;
    public string Description = "{DESC}";
    public AchievementType Type;
    public PowerupType Powerup = PowerupType.None;
    public int ThresholdValue;
    public string ThresholdData;

    public bool IsCompleted {
        get; set; 
    }

    public delegate void AchievementCompletedHandler(Achievement ach);
    public event AchievementCompletedHandler Completed;

    public void Complete() {
        if (this.IsCompleted) return;
        this.IsCompleted = true;
        if (this.Completed != null) this.Completed(this);
    }

}
