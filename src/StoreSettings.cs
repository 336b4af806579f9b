/*
 * Store configuration kept for serialization: the review-prompt thresholds and text used by
 * AskForReviewDelayed, and the item list that StoreManager indexes by ID.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StoreSettings : SettingsBase
{
	public int LaunchesUntilPrompt;
	public int HoursUntilFirstPrompt;
	public int HoursBetweenPrompts;
	public string ReviewTitle;
	public string ReviewMessage;

	public string iTunesURL;

	public List<StoreItem> Items;
}
