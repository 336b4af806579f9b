/*
 * Drives the in-game heads-up display. Start subscribes handlers to player, score, power cell,
 * speed, powerup and camera events, and those handlers push numbers, messages and short animations
 * into NGUI widgets. While the game is Running, Update polls the speed bar, score, power cell bar
 * and count, remaining distance and powerup timers each frame. It also dequeues distance
 * milestones to announce, so InitializeGame must build DistanceToGoQueue before that point. Pause
 * and Resume share the PauseTime stamp, so that only the newest three-second resume countdown
 * actually resumes the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a score pop-up and a text pop-up that share one color; AddScore shows both, each for its
/// own stay duration.
/// </summary>
[Serializable]
public class HUDTextComponent
{
    public HUDText Score;
    public HUDText Text;
    public Color Color;
    public Single StayDurationText;
    /// <summary>
    /// Seconds the score number stays up; StayDurationText has no default, so it is 0 unless set in
    /// the inspector.
    /// </summary>
    public Single StayDurationScore = 0.55f;

    public void AddScore(Single score, String message) {
        Score.Add(score, Color, StayDurationScore);
        Text.Add(message, Color, StayDurationText);
    }
}

/// <summary>
/// Mirrors one powerup's availability on a checkbox; Init must run before UpdateStatus, because it
/// looks up the powerup that UpdateStatus reads.
/// </summary>
[Serializable]
public class HUDPowerupComponent
{
    public UICheckbox Checkbox;
    public PowerupType Type;

    private PowerupBase Powerup { get; set; }

    public void Init() {
        Powerup = PowerupManager.GetPowerupByType<PowerupBase>(Type);
    }

    public void UpdateStatus() {
        // Checked in every state except Disabled, including Running and Ended.
        Checkbox.isChecked = (Powerup.State != PowerupBase.PowerupState.Disabled);
    }
}

public class GameHUD : MenuBase, IAdvancedResetable
{
    public UIPanel DefaultPausePanel;
    public UIPanel TutorialPausePanel;

    #region ScoreHUD

    public UILabel TotalScoreLabel;
    public UILabel RemainingDistanceLabel;
    public UILabel MessageLabel;
    public UIPanelAlpha MessagePanel;
    public Counter CountdownSprite;

    /// <summary>
    /// Milestones in meters, copied into DistanceToGoQueue by InitializeGame. Update compares only
    /// the head of the queue, so descending order lets each one fire at its own distance. For
    /// example, with 9500 m left, 10000 is announced and dequeued; the next frame 9000 is at the
    /// head and waits until less than 9000 m remain.
    /// </summary>
    public Int32[] DistanceToGoValues = new Int32[] { 10000, 9000, 8000, 7000, 6000, 5000, 4000, 3000, 2000, 1000, 500 };

    public HUDTextComponent NearMissHUD;

    public UIPanelAlpha WhiteBoxPanel;
    public UIPanelAlpha ResurrectionWingsPanel;

    public ParticleSystem BonusParticleSystem;

    public UITweener Boost;

    #endregion

    #region PowerCells

    public UIPanelAlpha PowerCellOverlay;
    public Animation PowerCellScale;
    public HUDTextComponent PowerCellHUD;
    public UIFilledSprite PowerCellsCollectedBar;
    public UILabel PowerCellsCollectedLabel;

    #endregion

    #region SpeedPads

    public UIFilledSprite SpeedBarHUD;
    public UIPanelAlpha SpeedWarningBar;
    public UIPanelAlpha SpeedWarningSign;
    public Animation SpeedWarningScale;
    public HUDTextComponent SpeedPadHUD;

    #endregion

    #region Powerups

    public PowerupButtonComponent[] PowerupButtons;
    public HUDPowerupComponent[] Powerups;

    public ParticleSystem PowerupParticleSystem;
    public PowerupContentConnection[] PowerupContent;
    public UISprite PowerupSprite;
    public UIPanelAlpha PowerupPanel;
    public Animation PowerUpScale;

    public UIPanel InvinciblePointer;
    public UIPanel MagnetPointer;

    private InvinciblePowerup Invincible { get; set; }
    private UISprite Wings { get; set; }
    private MagnetPowerup Magnet { get; set; }

    #endregion

    private PopupBase TutorialExitPopup { get; set; }

    public String DisplayedRemaingDistance {
        get {

            if (PathFinder.Current == null) {
                return "DEBUG";
            }
            else if (TrackBuilder.Current.CurrentSection != null && TrackBuilder.Current.CurrentSection.Level == TrackSection.TrackSectionLevel.End) {
                // During the End section each read returns a new random number from 0 to 9999, and
                // Update reads it once per frame.
                return UnityEngine.Random.Range(0, 10000).ToString();
            }

            // A negative remaining distance is shown as 0; there is no upper bound.
            return Mathf.Clamp(TrackBuilder.Current.RemainingDistance, 0, Single.MaxValue).ToString();
        }
    }

    public Boolean CloseMenu { get; set; }
    /// <summary>
    /// Seconds DrainPowerBar spends emptying the power cell bar, after its half-second wait.
    /// </summary>
    public Single BoostDrainDuration = 1.0f;
    private Queue<Int32> DistanceToGoQueue { get; set; }
    /// <summary>
    /// Snapshot of TutorialManager.IsActive, taken in RefreshContent. The combo, near-miss, score
    /// and milestone code use this snapshot, while other handlers read TutorialManager.IsActive
    /// live.
    /// </summary>
    private Boolean IsTutorial { get; set; }

    #region PauseResume

    /// <summary>
    /// Real-time stamp of the latest Pause or Resume; a ResumeGame coroutine resumes the game only
    /// if this still equals the stamp it was started with.
    /// </summary>
    private Single PauseTime;

    #endregion

    #region Init and Unity

    /// <summary>
    /// Without a GameManager this returns early, so no handler is subscribed and the powerups,
    /// widget and popup looked up below stay null.
    /// </summary>
    protected void Start() {
        if (GameManager.Current == null) {
            return;
        }

        // The player is null-checked here, unlike the score, power cell, speed and camera
        // subscriptions below.
        if (Player.Current != null) {
            Player.Current.NearMissedObstacle += NearMissOccurred;
        }

        ScoreManager.Current.SpeedPadComboOccurred += SpeedPadCombo;
        ScoreManager.Current.PowerCellComboOccurred += PowerCellCombo;

        Magnet = PowerupManager.GetPowerupByType<MagnetPowerup>(PowerupType.Magnet);
        Invincible = PowerupManager.GetPowerupByType<InvinciblePowerup>(PowerupType.Invincible);
        // Cached so ShowPowerupIconDelayed can tint the powerup icon without a lookup.
        PowerupWidget = PowerupSprite.GetComponent<UIWidget>();

        TutorialExitPopup = MenuManager.GetMenuByType<PopupBase>(MenuType.PopupExitTutorial);

        PowerCellManager.Current.PowerCellCollected += PowerCellCollected;

        SpeedHandler.Current.SpeedChanged += SpeedChanged;

        // Each HUD checkbox and button resolves its powerup here; the UpdateStatus calls in Update
        // depend on it.
        foreach (HUDPowerupComponent powerupStatus in Powerups) {
            powerupStatus.Init();
        }

        foreach (PowerupButtonComponent buttonComponent in PowerupButtons) {
            buttonComponent.Init();
        }

        // Every powerup object, not only those shown on buttons, reports its state changes to
        // PowerupChanged.
        foreach (PowerupBase powerup in FoxBase.GetObjects<PowerupBase>()) {
            powerup.StateChanged += PowerupChanged;
        }

        // Showing the HUD waits until the main game camera is activated; see GameCamActivated.
        GameCamera.Current.MainCamActivated += GameCamActivated;

        if (PowerupManager.Current != null) {
            PowerupManager.Current.PowerupSelectionModeActivated += PowerupSelectionMode;
        }
    }

    /// <summary>
    /// Shows a pointer only for powerups that are not Disabled; Update hides both pointers again
    /// once selection mode ends.
    /// </summary>
    private void PowerupSelectionMode(object sender, EventArgs e) {
        ShowMessage("SELECT POWERUP");

        if (Magnet.State != PowerupBase.PowerupState.Disabled) {
            MagnetPointer.enabled = true;
        }

        if (Invincible.State != PowerupBase.PowerupState.Disabled) {
            InvinciblePointer.enabled = true;
        }
    }

    private void GameCamActivated(object sender, EventArgs e) {
        // Calls the base Show directly, because this class's Show override does nothing while a
        // GameManager exists.
        base.Show();

        if(TutorialManager.IsActive == false)
        {
            ShowMessage("ESCAPE THE CITY!");
        }
        
        
        
        CharacterAnimation.Current.InitializeGame();
    }
    #endregion

    #region Menu IAdvancedResetable

    /// <summary>
    /// Ignores outside show requests during a game; then only GameCamActivated and Resume show the
    /// HUD, through base.Show.
    /// </summary>
    public override void Show() {
        if (GameManager.Current == null) {
            base.Show();
        }
    }

    public void PreInit() { }

    /// <summary>
    /// Enables the component for a new run and rebuilds the milestone queue from
    /// DistanceToGoValues, so every milestone can be announced again.
    /// </summary>
    public void InitializeGame() {
        this.enabled = true;
        DistanceToGoQueue = new Queue<Int32>(DistanceToGoValues);
        ResurrectionWingsPanel.alpha = WhiteBoxPanel.alpha = 0.0f;

        NGUITools.SetActive(ResurrectionWingsPanel.gameObject, false);
    }

    public void PostInit() { }

    public void InitResurrection(Vector3 position) {
    }

    public void EndResurrection() { }

    public void PreReset() {
        CountdownSprite.ResetCounter();
    }

    /// <summary>
    /// Returns the speed warning, powerup icon and message to their idle look; the warning bar is
    /// left at alpha 1 with its animation stopped, matching the non-danger branch of SpeedChanged.
    /// </summary>
    public void ResetGame() {
        CharacterAnimation.Current.ResetGame();

        SpeedWarningBar.animation.Stop();
        SpeedWarningBar.alpha = 1.0f;
        SpeedWarningSign.alpha = 0.0f;
        SpeedWarningScale.Stop();

        PowerupPanel.alpha = 0.0f;

        MessagePanel.animation.Stop();
        MessagePanel.animation.Rewind();

        MessageLabel.text = String.Empty;
    }

    public void PostReset() { }

    /// <summary>
    /// In the tutorial, resurrection changes show no icon. When a user-activated powerup starts
    /// running, both selection pointers are hidden. Each PowerupContent entry for the powerup's
    /// type starts its own delayed coroutine.
    /// </summary>
    private void PowerupChanged(PowerupBase powerup, PowerupBase.PowerupState newState) {
        if (TutorialManager.IsActive && powerup.Type == PowerupType.Resurrection) {
            return;
        }

        if (newState == PowerupBase.PowerupState.Running && powerup.Activation == PowerupBase.PowerupActivationMode.OnUserAction) {
            MagnetPointer.enabled = InvinciblePointer.enabled = false;
        }

        foreach (PowerupContentConnection content in PowerupContent) {
            if (powerup.Type == content.Powerup) {
                StartCoroutine(ShowPowerupIconDelayed(powerup, newState, content));
            }
        }
    }

    /// <summary>
    /// Waits the entry's Delay, then acts on the state captured when the change happened, without
    /// checking it again. Running shows the icon with a white tint. FinisingUp replays it with a
    /// red tint, but only for user-activated powerups outside the tutorial. Other states do
    /// nothing.
    /// </summary>
    private System.Collections.IEnumerator ShowPowerupIconDelayed(PowerupBase powerup, PowerupBase.PowerupState newState, PowerupContentConnection content) {
        if (content.Delay > 0.0f) {
            yield return new WaitForSeconds(content.Delay);
        }

        switch (newState) {
            case PowerupBase.PowerupState.Running:
                PowerupSprite.spriteName = content.Content;
                PowerupWidget.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                PowerupSprite.MakePixelPerfect();
                PowerupParticleSystem.Play();
                PowerupPanel.animation.Play();
                break;
            case PowerupBase.PowerupState.FinisingUp:
                if (!TutorialManager.IsActive && powerup.Activation == PowerupBase.PowerupActivationMode.OnUserAction) {
                    PowerupPanel.alpha = 0.001f;
                    PowerupWidget.color = new Color(1.0f, 0.0f, 0.0f, 0.0f);

                    PowerupSprite.spriteName = content.Content;
                    PowerupSprite.MakePixelPerfect();
                    PowerupPanel.animation.Play();
                }
                break;
        }
    }

    private UIWidget PowerupWidget { get; set; }

    #endregion

    #region PowerCellStuff

    private void PowerCellCollected(AreaBase powerCell) {
        PowerCellOverlay.alpha = 0.001f;
        PowerCellOverlay.animation.Play();
        PowerCellScale.Play();
    }

    #endregion

    #region Countdown

    /// <summary>
    /// Resetting first makes the count start from the beginning even if a countdown is already
    /// running.
    /// </summary>
    public void ShowCountdown() {
        CountdownSprite.ResetCounter();
        CountdownSprite.startCounter();
    }

    #endregion

    #region WhiteBox

    /// <summary>
    /// Flashes the white overlay; in the tutorial it also makes sure the resurrection wings are
    /// hidden.
    /// </summary>
    public void ShowWhitebox() {
        WhiteBoxPanel.alpha = 1.0f;
        WhiteBoxPanel.animation.Play();

        if (TutorialManager.IsActive) {
            ResurrectionWingsPanel.alpha = 0.0f;
            NGUITools.SetActive(ResurrectionWingsPanel.gameObject, false);
        }
    }

    #endregion


    #region Resurrection

    public void ShowResurrection() {
    }

    #endregion

    #region Boost
    /// <summary>
    /// Activates the boost button and plays its tween forward; BoostActivated plays it in reverse.
    /// </summary>
    public void ShowBoostButton() {
        NGUITools.SetActive(Boost.gameObject, true);
        Boost.Play(true);
    }
    #endregion
    /// <summary>
    /// On each refresh this hides the boost button and tutorial UI, takes the IsTutorial snapshot
    /// and enables only the pause panel that matches tutorial mode.
    /// </summary>
    public override void RefreshContent() {
        NGUITools.SetActive(Boost.gameObject, false);
		
	
        TutorialUI.Current.HideAll();

        IsTutorial = TutorialManager.IsActive;

        MagnetPointer.enabled = InvinciblePointer.enabled = false;

        TutorialPausePanel.enabled = TutorialManager.IsActive;
        DefaultPausePanel.enabled = !TutorialManager.IsActive;
    }

    /// <summary>
    /// The shown score is multiplier times combo count; for example, multiplier 50 and count 3
    /// shows 150 with "3 x POWER COMBO". The bonus particles play one second later, unless Hide
    /// cancels the invoke first.
    /// </summary>
    private void PowerCellCombo(Single multiplier, Single comboCount) {
        if (IsTutorial) {
            return;
        }

        PowerCellHUD.AddScore(multiplier * comboCount, comboCount.ToString() + " x POWER\nCOMBO");
        Invoke("PlayParticles", 1.0f);
    }

    private void SpeedPadCombo(Single multiplier, Single comboCount) {
        if (IsTutorial) {
            return;
        }

        SpeedPadHUD.AddScore(multiplier * comboCount, comboCount.ToString() + " x SPEED PAD\nCOMBO");
        Invoke("PlayParticles", 1.0f);
    }

    /// <summary>
    /// Score is the near-miss multiplier times the current speed level index, so at speed level
    /// index 0 it shows 0.
    /// </summary>
    private void NearMissOccurred(System.Object sender, EventArgs e) {
        if (IsTutorial) {
            return;
        }

        NearMissHUD.AddScore(ScoreManager.Current.Settings.CurrentNearMissMultiplier * SpeedHandler.Current.CurrentSpeedLevelIndex, "NEAR MISS");
        Invoke("PlayParticles", 1.0f);
    }

    private void SpeedChanged(SpeedLevel newLevel, SpeedChangeMode mode) {
        // Reads the danger flag from SpeedHandler instead of using the level passed in.
        if (SpeedHandler.Current.IsOnDangerSpeed) {
            SpeedWarningBar.alpha = 1.0f;
            SpeedWarningBar.animation.Play();
            SpeedWarningSign.alpha = 1.0f;

            SpeedWarningScale.Play();
        }
        else {
            SpeedWarningBar.animation.Stop();
            SpeedWarningBar.alpha = 1.0f;
            SpeedWarningSign.alpha = 0.0f;

            SpeedWarningScale.Stop();
        }
    }
    #region Methods
    private void PlayParticles()
    {
        BonusParticleSystem.Play();
    }
    #endregion
    #region Update

    /// <summary>
    /// Pointers are cleared every frame outside selection mode, even when the game is not Running;
    /// everything after the state check runs only while Running.
    /// </summary>
    private void Update() {
        if (!PowerupManager.IsInSelectionMode) {
            MagnetPointer.enabled = InvinciblePointer.enabled = false;
        }

        if (GameManager.State != GameState.Running) {
            return;
        }

        SpeedBarHUD.fillAmount = SpeedHandler.Current.CurrentSpeedFactorNormalized;
        // The tutorial always displays a score of "0".
        String score = IsTutorial ? "0" : ScoreManager.Current.DisplayedTotalScore.ToString();
        TotalScoreLabel.text = score;

        // During boost the bar is left alone so DrainPowerBar can animate it.
        if (!SpeedHandler.Current.IsOnBoostLevel) {
            PowerCellsCollectedBar.fillAmount = PowerCellManager.PowerCellsCollectedPercentage;
        }

        PowerCellsCollectedLabel.text = PowerCellManager.PowerCellsRemaining.ToString();

        RemainingDistanceLabel.text = DisplayedRemaingDistance.ToString();

        foreach (HUDPowerupComponent powerupUI in Powerups) {
            powerupUI.UpdateStatus();
        }

        foreach (PowerupButtonComponent powerupButton in PowerupButtons) {
            // A button's countdown circle is updated only while its powerup reports IsActive.
            if (powerupButton.Powerup.IsActive) {
                powerupButton.UpdateStatus();
            }
        }

        if (!IsTutorial) {
            // At most one milestone is announced per frame, and only outside the tutorial.
            if (DistanceToGoQueue.Count > 0 && TrackBuilder.Current.RemainingDistance < DistanceToGoQueue.Peek()) {
                Int32 distanceToGo = DistanceToGoQueue.Dequeue();

                ShowMessage(distanceToGo.ToString() + "m TO GO!");

                VehicleSounds.Current.DistanceToGoChanged(distanceToGo);
            }
        }

        if (Input.GetKeyDown(KeyCode.D)) {
            StartCoroutine(DrainPowerBar());
        }
    }
    #endregion
    #region Powerups

    /// <summary>
    /// Activation is refused during resurrection or when the powerup is Disabled;
    /// ActivateInvincible below follows the same rule.
    /// </summary>
    public void ActivateMagnet() {
        if (!PowerupManager.IsResurrecting && Magnet.State != PowerupBase.PowerupState.Disabled) {
            Magnet.Activate();
        }
    }

    public void ActivateInvincible() {
        if (!PowerupManager.IsResurrecting && Invincible.State != PowerupBase.PowerupState.Disabled) {
            Invincible.Activate();
        }
    }

    #endregion

    /// <summary>
    /// Hides the boost button, starts the boost, drains the bar, hides the selection pointers and
    /// plays the boost clip.
    /// </summary>
    public void BoostActivated() {
        Boost.Play(false);
        
        SpeedHandler.Current.ActivateBoost();
        StartCoroutine(DrainPowerBar());
        
        MagnetPointer.enabled = InvinciblePointer.enabled = false;
        
        OutroManager.Current.PlayBoostClip();
    }

    /// <summary>
    /// Empties the power cell bar linearly, one step per fixed update. For example, 0.8 collected,
    /// a duration of 1 s and a fixedDeltaTime of 0.02 give 50 steps of 0.016. The loop is timed
    /// with Time.time, and the final line forces the bar to 0 however many steps ran.
    /// </summary>
    private System.Collections.IEnumerator DrainPowerBar() {
        yield return new WaitForSeconds(0.5f);

        Single startTime = Time.time;
        Single step = PowerCellManager.PowerCellsCollectedPercentage/(BoostDrainDuration/Time.fixedDeltaTime);
        Single currentValue = PowerCellManager.PowerCellsCollectedPercentage;

        while(Time.time - startTime < BoostDrainDuration) {
            currentValue -= step;
            PowerCellsCollectedBar.fillAmount = Mathf.Clamp01(currentValue);
            yield return new WaitForFixedUpdate();
        }

        PowerCellsCollectedBar.fillAmount = 0.0f;  
    }

    #region Pause/Resume

    /// <summary>
    /// The tutorial asks through a popup whether to exit; otherwise the Pause menu opens. In both
    /// cases the overlays and messages are cleared, and a fresh PauseTime stamp keeps any waiting
    /// ResumeGame coroutine from resuming the game.
    /// </summary>
    public void Pause() {
        if (IsTutorial) {
            TutorialExitPopup.Show(TutorialPopupConfirmed, TutorialPopupDismissed);
        }
        else {
            MenuManager.SwitchMenu(MenuType.Pause);
        }

        NGUITools.SetActive(WhiteBoxPanel.gameObject, false);
        NGUITools.SetActive(ResurrectionWingsPanel.gameObject, false);

        WhiteBoxPanel.alpha = ResurrectionWingsPanel.alpha = 0.0f;

        MessagePanel.animation.Stop();
        MessagePanel.alpha = 0.0f;
        TutorialUI.Current.HideAll();

        PowerupPanel.animation.Stop();
        PowerupPanel.alpha = 0.0f;

        MagnetPointer.enabled = InvinciblePointer.enabled = false;

        CountdownSprite.ResetCounter();
        StopCoroutine("ResumeGame");

        PauseTime = Time.realtimeSinceStartup;
        GameManager.Pause();
    }

    /// <summary>
    /// Resumes the game, ends it with Quit status, then opens the Powerups menu.
    /// </summary>
    private void TutorialPopupConfirmed() {
        GameManager.Resume();
        GameManager.Current.EndGame(GameEndStatus.Quit, true);

        MenuManager.SwitchMenu(MenuType.Powerups);
    }

    private void TutorialPopupDismissed() {
        Resume();
    }

    /// <summary>
    /// During resurrection the game resumes at once. Otherwise time slows to 0.05 while the
    /// countdown shows, and ResumeGame restores it after three real seconds. Pointers come back if
    /// selection mode is still on.
    /// </summary>
    public void Resume() {
        base.Show();

        if (PowerupManager.IsResurrecting) {
            GameManager.Resume();
        }
        else {
            Time.timeScale = 0.05f;
            ShowCountdown();

            StopCoroutine("ResumeGame");
            // A new stamp also invalidates a countdown started by an earlier Resume.
            PauseTime = Time.realtimeSinceStartup;
            StartCoroutine(ResumeGame(PauseTime));
        }
        if (PowerupManager.IsInSelectionMode) {
            if (Magnet.State != PowerupBase.PowerupState.Disabled) {
                MagnetPointer.enabled = true;
            }

            if (Invincible.State != PowerupBase.PowerupState.Disabled) {
                InvinciblePointer.enabled = true;
            }
        }
    }

    /// <summary>
    /// Counts real time, because timeScale is 0.05 meanwhile. For example, Resume at 10 s stamps 10
    /// and Pause at 11 s stamps 11; at 13 s this coroutine sees 11, not 10, and does not resume.
    /// </summary>
    private System.Collections.IEnumerator ResumeGame(Single pauseTime) {
        Single start = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup - start < 3.0f) {
            yield return new WaitForEndOfFrame();
        }

        if (PauseTime == pauseTime) {
            GameManager.Resume();
        }
    }

    #endregion

    /// <summary>
    /// Sets the message animation speed to 1 divided by timeScale, so it plays at normal real-time
    /// speed while time is slowed; at a timeScale of 0.05 the speed is 20.
    /// </summary>
    public void ShowMessage(String message) {
        foreach (AnimationState state in MessagePanel.animation) {
            state.speed = 1.0f / Time.timeScale;
        }

        MessagePanel.animation.Play();

        MessageLabel.text = message;
    }

    #region Menu overrides

    protected override void OnMenuHidden(UITweener tween) {
        base.OnMenuHidden(tween);
        BonusParticleSystem.Stop(true);
    }

    /// <summary>
    /// Also cancels pending PlayParticles invokes, so no bonus particles fire after the HUD is
    /// hidden.
    /// </summary>
    public override void Hide(Boolean force) {
        base.Hide(force);
        this.CancelInvoke();
    }

    /// <summary>
    /// Back always pauses the game and reports that it was handled.
    /// </summary>
    public override bool TryGoBack(Stack<MenuBase> hierarchy) {
        Pause();
        return true;
    }
    #endregion

    /// <summary>
    /// Links a powerup type to the sprite name and delay that PowerupChanged uses to show its icon.
    /// </summary>
    [Serializable]
    public class PowerupContentConnection
    {
        public PowerupType Powerup;
        public String Content;
        public PowerupConnectionType Type;
        public Single Delay;

        public enum PowerupConnectionType
        {
            SpriteImage,
            LabelText
        }
    }

    /// <summary>
    /// Keeps one powerup's button in step with its state. It is clickable at full alpha while
    /// Waiting, dimmed and unclickable when Disabled, and unclickable while Running. When Ended it
    /// is dimmed and clickable again only for multiple-use powerups.
    /// </summary>
    [Serializable]
    public class PowerupButtonComponent
    {
        public UISprite Sprite;
        public PowerupType Type;
        public UIPanelAlpha Panel;
        public UIFilledSprite CountdownCircle;
        public TweenColor RedOverlay;

        private UIPanel MainPanel{ get; set; }

        public PowerupBase Powerup { get; private set; }
        private Collider ButtonCollider { get; set; }
        private Animation AlphaAnimation { get; set; }

        public void Init() {
            ButtonCollider = Sprite.collider;
            AlphaAnimation = Sprite.transform.parent.animation;
            Powerup = PowerupManager.GetPowerupByType<PowerupBase>(Type);
            Powerup.StateChanged += StateChanged;
            MainPanel = Panel.GetComponent<UIPanel>();

            ButtonCollider.enabled = true;
            CountdownCircle.fillAmount = 0.0f;
        }

        private void StateChanged(PowerupBase powerup, PowerupBase.PowerupState newState) {
            switch (newState) {
                case PowerupBase.PowerupState.Waiting:
                    ButtonCollider.enabled = true;
                    CountdownCircle.fillAmount = 0.0f;
                    Panel.alpha = 1.0f;
                    break;
                case PowerupBase.PowerupState.Disabled:
                    Panel.alpha = 0.2f;
                    ButtonCollider.enabled = false;
                    CountdownCircle.fillAmount = 0.0f;
                    MainPanel.widgetsAreStatic = true;
                    break;
                // Static widgets are switched off only while Running, the state in which
                // UpdateStatus moves the countdown circle.
                case PowerupBase.PowerupState.Running:
                    ButtonCollider.enabled = false;
                    MainPanel.widgetsAreStatic = false;
                    break;
                case PowerupBase.PowerupState.FinisingUp:
                    // FinisingUp keeps the button as Running left it.
                    break;
                case PowerupBase.PowerupState.Ended:
                    Panel.alpha = 0.2f;
                    CountdownCircle.fillAmount = 0.0f;
                    MainPanel.widgetsAreStatic = true;
                    ButtonCollider.enabled = (Powerup.Usage == PowerupBase.PowerupUsageMode.MultipleUse);
                    break;
            }
        }

        public void UpdateStatus() {
            CountdownCircle.fillAmount = Powerup.ElapsedTimeNormalized;
        }
    }
}
