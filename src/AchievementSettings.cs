/*
 * Serializable settings holding the achievement list AchievementManager loads, checks and saves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class AchievementSettings : SettingsBase {
    public List<Achievement> Achievements;
}
