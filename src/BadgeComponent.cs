/*
 * Shows an achievement's upper-cased name and description and picks the badge sprite from its
 * completion state.
 */
using System;
using UnityEngine;

public class BadgeComponent : FoxBase {
	
	public UILabel Title;
	public UILabel Description;
	public UISprite BadgeImage;
	public string CompletedSpriteName = "BadgesOn";
	public string UncompletedSpriteName = "BadgesOff";
	private Achievement AttachedAchievement { get; set; }
	
	public void Init ( Achievement ach ) {
		Title.text = ach.Name.ToUpper( );
		Description.text = ach.Description.ToUpper( );
		AttachedAchievement = ach;
	}

	/// <summary>
	/// Needs Init first; re-reads IsCompleted on each call.
	/// </summary>
	public void Refresh( ) {
		BadgeImage.spriteName = AttachedAchievement.IsCompleted ? CompletedSpriteName : UncompletedSpriteName;
	}
}
