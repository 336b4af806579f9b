/*
 * Holds the speed levels, the starting level index and the drop below the danger level.
 */
using System;

[Serializable]
public class SpeedSettings : SettingsBase
{
	public SpeedLevel[] SpeedLevels;

	public int InitialSpeedLevelIndex = 1;

	public float DangerLevelSpeedDrop = 1f;
}
