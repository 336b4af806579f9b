/*
 * End-of-run results menu. It fills the score and breakdown labels by substituting ScoreManager
 * values for named placeholders in template text, counts the earned coins up on screen, and
 * reveals the proceed buttons once the game has reset. Init caches the template texts so each
 * RefreshContent can start again from them, because substitution overwrites the labels. Other
 * helpers show a popup or switch menus, post the score, and capture a downscaled screenshot for a
 * Twitter post.
 */
using System;
using System.Collections;
using UnityEngine;

public class FinalScreen : MenuBase
{
    #region Nested classes

    /// <summary>
    /// Pairs a game-end status with an icon panel that is enabled only when the last game ended
    /// with that status.
    /// </summary>
    [Serializable]
    public class DeathScreenComponent
    {
        public GameEndStatus Type;
        public UIPanel IconPanel;
    }

	#endregion

	#region Initialization

	public UILabel Score;

    public UILabel Distance;
    
	public UILabel ScoreBreakdownHeadings;

	public UILabel ScoreBreakdown;

	public UILabel Earned;
    public AudioClip EarnedMoneyClip;

	/// <summary>
	/// Seconds the coin count-up lasts, and the wait before it starts.
	/// </summary>
	public float EarnedAnimationDuration = 1f;
    public float EarnedAnimationDelay = 2f;

    public GameObject ScorePanelObj;

    public UITweener[] ProceedButtons;

    public DeathScreenComponent[] DeathScreens;

    /// <summary>
    /// Menu handed to the popup manager, and opened directly when no popup is shown.
    /// </summary>
    public MenuType PlayAgainProceedMenu = MenuType.Powerups;

    public UILabel TwitterDialogMessage;

    /// <summary>
    /// Untouched template texts of the two breakdown labels, cached in Init.
    /// </summary>
    private string StoredScoreText;
    private string StoredHeadingsText;

    private Texture2D ScreenShotTexture;
	#endregion

	/// <summary>
	/// Must run before RefreshContent, which restores the labels from these cached templates.
	/// </summary>
	public override void Init ()
	{
		base.Init();
        StoredHeadingsText = ScoreBreakdownHeadings.text;
		StoredScoreText = ScoreBreakdown.text;
	}

    public override void Show()
    {
        // Shows the menu after 0.2 seconds. Invoke finds ShowDelayed by name, so renaming that
        // method silently breaks this.
        Invoke("ShowDelayed", 0.2F);
    }

    private void ShowDelayed()
    {
        base.Show();
    }

	public override void RefreshContent()
	{
        // With no score manager, or a run that scored zero, nothing is updated and the previous
        // contents stay.
        if (!ScoreManager.Current || ScoreManager.Current.TotalScore == 0) { return; }

		ScoreBreakdown.text = StoredScoreText;

        ScoreBreakdownHeadings.text = StoredHeadingsText;

        Score.text = ScoreManager.Current.TotalScore.ToString();

        // A negative remaining distance shows as 0, and a run that ended in a jump always shows
        // 0m.
        float displayedDistance = Mathf.Clamp(TrackBuilder.Current.RemainingDistance, 0, float.MaxValue); 

        if(GameManager.DidJumpLastTime) { displayedDistance = 0; }

        Distance.text = displayedDistance.ToString() + "m";
        
        StartCoroutine(AnimateEarnedCoins());

		StartCoroutine(CheckResetStatus());

        int offset = 0;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        // Unlocked achievements take a heading line, one line each and a blank line, hence Count +
        // 2; two achievements give an offset of 4.
        if (AchievementManager.CompletedLastGame.Count > 0) {
            offset = AchievementManager.CompletedLastGame.Count + 2;

            builder.AppendLine("ACHIEVEMENTS UNLOCKED:");

            foreach (Achievement achievement in AchievementManager.CompletedLastGame) {
                builder.AppendLine("+ " + achievement.Name.ToUpper());
            }

            builder.AppendLine(String.Empty);
        }

        // The headings template goes after the achievement block; its speed-level timestamp
        // placeholders are replaced, then the leftover braces are stripped.
        builder = builder.Append(ScoreBreakdownHeadings.text);
        builder.Replace("GetTimeStampForSpeedLevel(1)", ScoreManager.Current.GetTimeStampForSpeedLevel("1").ToString());
        builder.Replace("GetTimeStampForSpeedLevel(2)", ScoreManager.Current.GetTimeStampForSpeedLevel("2").ToString());
        builder.Replace("GetTimeStampForSpeedLevel(3)", ScoreManager.Current.GetTimeStampForSpeedLevel("3").ToString());
        builder.Replace("GetTimeStampForSpeedLevel(4)", ScoreManager.Current.GetTimeStampForSpeedLevel("4").ToString());
        builder.Replace("{", String.Empty);
        builder.Replace("}", String.Empty);

        ScoreBreakdownHeadings.text = builder.ToString();



        string scoreText = ScoreBreakdown.text;

        // Prepends one newline per achievement-block line so the score column stays aligned with
        // the headings; an offset of 4 moves the first value down four lines.
        for (int i = 0; i < offset; i++)
		{
            scoreText = scoreText.Insert(0, "\n");
		}

        scoreText = scoreText.Replace("TotalDistanceTravelled", ScoreManager.Current.TotalDistanceTravelled.ToString());
        scoreText = scoreText.Replace("DistancePercentage", ScoreManager.Current.DistancePercentage.ToString());
        scoreText = scoreText.Replace("PowerCellsCollected", ScoreManager.Current.PowerCellsCollected.ToString());
        scoreText = scoreText.Replace("MaxPowerCellComboCount", ScoreManager.Current.MaxPowerCellComboCount.ToString());
        scoreText = scoreText.Replace("TotalPowerCellScore", ScoreManager.Current.TotalPowerCellScore.ToString());
        scoreText = scoreText.Replace("MaxSpeedPadsComboCount", ScoreManager.Current.MaxSpeedPadsComboCount.ToString());
        scoreText = scoreText.Replace("TotalSpeedPadComboScore", ScoreManager.Current.TotalSpeedPadComboScore.ToString());
        scoreText = scoreText.Replace("NearMissCount", ScoreManager.Current.NearMissCount.ToString());
        scoreText = scoreText.Replace("TotalNearMissScore", ScoreManager.Current.TotalNearMissScore.ToString());
        scoreText = scoreText.Replace("GetScoreForSpeedLevel(1)", ScoreManager.Current.GetScoreForSpeedLevel("1").ToString());
        scoreText = scoreText.Replace("GetScoreForSpeedLevel(2)", ScoreManager.Current.GetScoreForSpeedLevel("2").ToString());
        scoreText = scoreText.Replace("GetScoreForSpeedLevel(3)", ScoreManager.Current.GetScoreForSpeedLevel("3").ToString());
        scoreText = scoreText.Replace("GetScoreForSpeedLevel(4)", ScoreManager.Current.GetScoreForSpeedLevel("4").ToString());
        scoreText = scoreText.Replace("TotalSpeedScore", ScoreManager.Current.TotalSpeedScore.ToString());
        // The BarrierDestructionScore placeholder receives ExcessBoostScore, and JumpMegaBonus
        // receives JumpBonus.
        scoreText = scoreText.Replace("BarrierDestructionScore", ScoreManager.Current.ExcessBoostScore.ToString());
        scoreText = scoreText.Replace("JumpMegaBonus", ScoreManager.Current.JumpBonus.ToString());
        scoreText = scoreText.Replace("{", String.Empty);
        scoreText = scoreText.Replace("}", String.Empty);

        ScoreBreakdown.text = scoreText;

        // Enables only the icon panels whose Type matches LastGameStatus and disables all others.
        foreach (DeathScreenComponent comp in DeathScreens) {
            comp.IconPanel.enabled = comp.Type == GameManager.LastGameStatus;
        }
	}

    IEnumerator AnimateEarnedCoins()
	{
        Earned.text = "0";

        yield return new WaitForSeconds(EarnedAnimationDelay);

        // The coin sound is skipped while a refund is pending, but the count-up still runs.
        if (!CurrencyManager.HasPendingRefund)
        {
            UIAudioSource.PlayClip(EarnedMoneyClip, GUIAudioSourceType.Other);
        }

        var startTime = Time.time;
        // The per-tick increment is earnings divided by the number of fixed steps in the duration;
        // 500 coins over 1 second with a 0.02 s fixed step gives 500 / 50 = 10 per tick.
        var step = Mathf.RoundToInt(CurrencyManager.LastEarnings / (EarnedAnimationDuration / Time.fixedDeltaTime));

        var currentValue = 0;

		while(Time.time - startTime < EarnedAnimationDuration)
		{
            currentValue += step;

            // Clamping stops the shown value from overshooting the total after the step was
            // rounded up.
            Earned.text = Mathf.Clamp(currentValue, 0, CurrencyManager.LastEarnings).ToString();
            
			yield return new WaitForFixedUpdate();
		}

		// Always ends on the exact total, whatever rounding or tick timing left.
		Earned.text = CurrencyManager.LastEarnings.ToString();
    }

	/// <summary>
	/// Polls once per frame until the game has reset, waits half a second, then plays every proceed
	/// button tween forward.
	/// </summary>
	IEnumerator CheckResetStatus()
	{
		while(!GameManager.HasReset)
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(.5f);

		foreach(var tween in ProceedButtons)
		{
			tween.Play(true);
		}
	}

	public override void Hide(bool force)
	{
		base.Hide(force);

		foreach(var tween in ProceedButtons)
		{
			tween.Play(false);
		}
	}

    void CheckForPopup()
    {
        // Switches straight to PlayAgainProceedMenu only when the popup manager declines to show a
        // popup.
        if (!PopupManager.Current.TryShowPopup(GameManager.LastGameStatus, PlayAgainProceedMenu))
        {
            MenuManager.SwitchMenu(PlayAgainProceedMenu);
        }
    }

    private void PostToFacebook()
    {
        int score = UnityEngine.Random.Range(1, 1000);

        if (ScoreManager.Current != null) {
            score = ScoreManager.Current.TotalScore;
        }

        SocialMediaManager.PostToFacebook(score);
    }

    /// <summary>
    /// Screenshot capture starts only after the game has reset; before that the call does nothing.
    /// </summary>
    void PrepareTwitterDialog(GameObject caller)
    {
        if (GameManager.HasReset)
        {
            StartCoroutine(TakeScreenShotAndInitTwitter());
        }
    }

    IEnumerator TakeScreenShotAndInitTwitter()
    {
        // ReadPixels needs a fully rendered frame, so the capture waits for the end of the frame.
        yield return new WaitForEndOfFrame();

        this.ScreenShotTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        this.ScreenShotTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        this.ScreenShotTexture.Apply();

        int maxHeight = 800;
        
        // Shrinks tall captures to 800 pixels high at the same aspect ratio; a 1920x1080 screen
        // gives a factor of 800/1080 ≈ 0.741 and a width of 1422.
        if (Screen.height > maxHeight) {
            float factor = (float)maxHeight / (float)Screen.height;
            int width = Mathf.RoundToInt(Screen.width * factor);
            this.ScreenShotTexture = ScaleTexture(ScreenShotTexture, width, maxHeight);
        }

        int score = 0;

        if (ScoreManager.Current != null) {
            score = ScoreManager.Current.TotalScore;
        }

        string msg = SocialMediaManager.InitTwitterPost(ScreenShotTexture, score);
        
        if (!String.IsNullOrEmpty(msg)) {
            this.TwitterDialogMessage.text = msg.ToUpper();
        }
    }

    /// <summary>
    /// Resamples source to the target size with bilinear filtering, writing mip level 0 of a new
    /// mipmapped texture.
    /// </summary>
    private Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
        
        Color[] rpixels = result.GetPixels(0);
        // Both expressions reduce to 1/targetWidth and 1/targetHeight, the UV spacing between
        // target pixels.
        float incX = (1.0f / (float)source.width) * ((float)source.width / (float)targetWidth);
        float incY = (1.0f / (float)source.height) * ((float)source.height / (float)targetHeight);
        
        for (int px = 0; px < rpixels.Length; px++) {
            // Index px maps to column px % targetWidth and row px / targetWidth (integer
            // division); with a width of 450 and a height of 800, px 900 samples UV (0, 2/800).
            rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth), incY * (Mathf.Floor(px / targetWidth)));
        }

        result.SetPixels(rpixels, 0);
        result.Apply();

        return result;
    }
}
