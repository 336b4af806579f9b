/*
 * Draws a debug overlay with the immediate-mode GUI. A downward swipe over more than 60 percent of
 * the screen, or the C key, toggles a bar of restart, reset and speed buttons, and its Conf button
 * opens a scrolling admin panel of sliders. Start caches the speed, camera, vehicle, score and
 * player singletons, and the sliders write into their fields by reference on every drawn frame, so
 * a change takes effect live. Track and section values are saved to prefs as they are drawn; other
 * settings are saved when the admin panel closes.
 */
using UnityEngine;

public class PrototypeConfig : FoxBase
{
    #region Variables

    /// <summary>
    /// Set on the first read of Current and reused after that.
    /// </summary>
    private static PrototypeConfig _Current;

    private SpeedHandler Speed;

    private GameCamera TempCam;

    private VehicleAnimation Vehicle;
    public VehicleSounds SoundFX;

    private ScoreManager Scoring;

    /// <summary>
    /// Static, so the flags hold one state shared across every instance and scene load.
    /// </summary>
    public static bool BasicGUIVisible { get; set; }

    public static bool AdminGUIVisible { get; set; }

    private Vector2 ScrollPos { get; set; }

    private Player Player;

    #endregion

    #region Inspector variables

    public GUISkin AdminSkin;
    public GUISkin AdminSkinWeb;

    #endregion

    #region Properties

    public static PrototypeConfig Current
    {
        get
        {
            if (_Current == null)
            {
                _Current = GetObject<PrototypeConfig>();
            }
            return _Current;
        }
    }

    #endregion

    #region Methods

    private void Start()
    {
        // Each Start hides the bar; AdminGUIVisible is not reset here.
        BasicGUIVisible = false;
        SwipeDetector.Current.MobileInputDetected += this.SwipeDetected;

        // Cached once; OnGUI dereferences these fields on every drawn frame.
        this.Player = global::Player.Current;
        this.Scoring = ScoreManager.Current;
        this.TempCam = GameCamera.Current;
        this.Speed = SpeedHandler.Current;
        this.Vehicle = VehicleAnimation.Current;
    }

    private void SwipeDetected(object sender, MobileInputEvent e)
    {
        // A swipe must cover more than 60 percent of the screen; a swipe of exactly 60 does
        // nothing.
        if (e.Direction == SwipeDetector.Direction.Down && e.ScreenPercentage > 60)
        {
            BasicGUIVisible = !BasicGUIVisible;
        }

        // Runs on every swipe, so while the bar is hidden the admin panel is forced closed and
        // stays closed when the bar opens by swipe.
        if (!BasicGUIVisible)
        {
            AdminGUIVisible = false;
        }
    }

    private void Update()
    {
        // Unlike the swipe, the key leaves AdminGUIVisible unchanged, so an open admin panel comes
        // back together with the bar.
        if (Input.GetKeyDown(KeyCode.C))
        {
            BasicGUIVisible = !BasicGUIVisible;
        }
    }

    private void OnGUI()
    {
        // Nothing is drawn while a level loads or while the bar is hidden.
        if (Application.isLoadingLevel || !BasicGUIVisible)
        {
            return;
        }

        if (ScoreoidManager.HasPlayer)
        {
            // The text the field returns is discarded, so it only shows the username.
            GUI.TextField(new Rect(0, Screen.height - 80, 300, 25), ScoreoidManager.Player.Username);
        }

        if (GUI.Button(new Rect(0, Screen.height - 40, 60, 40), "Restart"))
        {
            Application.LoadLevel(0);
        }

        // On this build only the username field and Restart are drawn.
        if (GameManager.Current.IsUTBuild)
        {
            return;
        }

        if (GUI.Button(new Rect(65, Screen.height - 40, 60, 40), "Reset prefs"))
        {
            // Clears stored prefs and in-memory settings, then reloads; the return skips drawing
            // the rest of the frame after the load request.
            PlayerPrefs.DeleteAll();
            SettingsBase.ClearAllSettings();

            Application.LoadLevel(0);
            return;
        }

        if (GUI.Button(new Rect(130, Screen.height - 40, 80, 40), "Re-generate"))
        {
            GameManager.Current.EndGame(GameEndStatus.DebugEnd);
        }

        if (GUI.Button(new Rect(215, Screen.height - 40, 80, 40), "Delete player"))
        {
            SKPlayerHandler.DeleteLocalPlayer();
            Application.LoadLevel(0);
        }

        if (GUI.Button(new Rect(Screen.width - 50, Screen.height - 50, 50, 50), "Conf"))
        {
            // AdminGUIVisible still being true means this click closes the panel, so settings are
            // saved on close, not on open.
            if (AdminGUIVisible)
            {
                SettingsBase.SaveAllSettings();
            }
            AdminGUIVisible = !AdminGUIVisible;
        }

        GUI.skin = this.AdminSkin;
        // The web player and the editor use the alternative skin; every other platform keeps
        // AdminSkin.
        if (Application.isWebPlayer || Application.isEditor)
        {
            GUI.skin = this.AdminSkinWeb;
        }

        GUILayout.BeginHorizontal();
        // Each speed button is greyed at its end of the range, for example Increase at max speed;
        // GUI.enabled is set back to true so later controls stay active.
        GUI.enabled = !this.Speed.IsOnDangerSpeed;
        if (GUILayout.Button("Decrease speed"))
        {
            this.Speed.DecreaseSpeedLevel();
        }
        GUI.enabled = !this.Speed.IsOnMaxSpeed;
        if (GUILayout.Button("Increase speed"))
        {
            this.Speed.IncreaseSpeedLevel();
        }
        GUI.enabled = true;
        if (this.Speed.CurrentSpeedLevel != null)
        {
            GUILayout.Label("Current speed level: " + this.Speed.CurrentSpeedLevel.Name);
        }
        GUILayout.EndHorizontal();

        // Everything below needs the admin panel to be open.
        if (!AdminGUIVisible)
        {
            return;
        }
        // The scroll view leaves 100 pixels of the screen free, for example 620 pixels high on a
        // 720-pixel screen.
        this.ScrollPos = GUILayout.BeginScrollView(this.ScrollPos, GUILayout.Height(Screen.height - 100));
        GUILayout.Label(Application.persistentDataPath);
        GUILayout.Label("DPI: " + Screen.dpi);
        GUILayout.Space(15);

        this.Player.Settings.IgnoreDeathColliders = GUILayout.Toggle(this.Player.Settings.IgnoreDeathColliders,
            "Ignore death colliders");

        GameManager.IsDebugMode = GUILayout.Toggle(GameManager.IsDebugMode, "Fast re-load mode");

        GUILayout.Space(10);
        // These sliders edit the current speed level in place, so after a level change they show
        // and edit that level's values.
        this.DrawSlider("Speed", ref this.Speed.CurrentSpeedLevel.Speed, 5, 40);
        this.DrawSlider("Speed change time", ref this.Speed.CurrentSpeedLevel.SpeedChangeTime, 0.5f, 30);
        this.DrawSlider("Engine pitch", ref this.Speed.CurrentSpeedLevel.EnginePitch, 0.1f, 3f);
        this.DrawSlider("Jump height", ref this.Speed.CurrentSpeedLevel.VehicleJump.y, 0f, 5f);
        this.DrawSlider("Jump length", ref this.Speed.CurrentSpeedLevel.VehicleJump.z, 0f, 3f);
        this.DrawSlider("Ramp angle", ref this.Speed.CurrentSpeedLevel.RampAngle, 0f, 40f);
        this.DrawSlider("Ramp boost", ref this.Speed.CurrentSpeedLevel.RampBoost, 0f, 10f);
        this.DrawSlider("Gravity", ref this.Speed.CurrentSpeedLevel.Gravity.y, 0f, 25f);
        this.DrawSlider("Acc multiplier", ref this.Speed.CurrentSpeedLevel.AccelerationMultiplier, 0f, 3f);

        // Scoring
        GUILayout.Space(30);
        GUILayout.Label("Scoring");
        // Precision 0 rounds the scoring multipliers to whole numbers, so 12.6 becomes 13.
        this.DrawSlider("Score multiplier", ref this.Scoring.Settings.SpeedMultiplier, 1, 100, 0);
        this.DrawSlider("Near miss multiplier", ref this.Scoring.Settings.NearMissMultiplier, 1, 100, 0);
        this.DrawSlider("PCell combo multiplier", ref this.Scoring.Settings.PowerCellComboMultiplier, 1, 100, 0);
        this.DrawSlider("Pad combo multiplier", ref this.Scoring.Settings.SpeedPadComboMultiplier, 1, 100, 0);
        this.DrawSlider("Near miss distance", ref this.Player.Settings.NearMissDistance, 0, 10);

        // Camera settings
        GUILayout.Space(30);
        GUILayout.Label("Camera settings per speed");
        this.DrawSlider("Distance", ref this.TempCam.BaseSettings.Distance, 0.5f, 15);
        this.DrawSlider("Height", ref this.TempCam.BaseSettings.Height, 0.5f, 15);
        this.DrawSlider("Tilt", ref this.TempCam.BaseSettings.Tilt, -20, 35);
        this.DrawSlider("FOV", ref this.TempCam.BaseSettings.FOV, 50, 100);
        this.DrawSlider("Offset", ref this.TempCam.BaseSettings.PositionOffset.z, 0, 10);
        this.DrawSlider("Acc multiplier per speed", ref this.TempCam.BaseSettings.AccelerationOffsetMultiplier, 0, 2);
        // Called on every drawn frame so base setting changes reach the camera at once.
        this.TempCam.RefreshSettings();

        // Camera settings
        GUILayout.Space(10);
        GUILayout.Label("Global camera settings");
        this.DrawSlider("Horizonal Offset", ref this.TempCam.Settings.SidewaysOffset, 0, 1);
        this.DrawSlider("Horizontal Offset Speed", ref this.TempCam.Settings.SidewaysOffsetSpeed, 0.1f, 10);
        this.DrawSlider("Five lane offset speed multiplier", ref this.TempCam.Settings.FiveLaneOffsetSpeedMultiplier, 0.1f, 3);
        this.DrawSlider("Acc multiplier", ref this.TempCam.Settings.AccelerationOffsetMultiplier, 0, 2);
        this.DrawSlider("Rotation smoothing", ref this.TempCam.Settings.TargetRotationSmoothing, 0, 3);
        this.DrawSlider("Ground alignment", ref this.TempCam.Settings.GroundAlignmentFactor, 0, 1);

        GUILayout.Space(10);
        GUILayout.Label("Input");
        this.DrawSlider("Tap zone min width", ref SwipeDetector.Current.Settings.TapZoneMinPercentage, 5, 100);

        // Track generation
        GUILayout.Space(30);
        GUILayout.Label("Sections");
        if (TrackBuilder.Current)
        {
            // In Random mode an extra Section count slider appears above the mode buttons.
            if (TrackBuilder.Current.Mode == TrackBuilder.TrackGenerationMode.Random)
            {
                this.DrawSlider("Section count", ref TrackBuilder.Current.WantedSectionCount, 1, 200);
            }

            GUILayout.BeginHorizontal();
            // Each mode button is enabled only while the other mode is active, so the pair acts as
            // a two-way switch.
            GUI.enabled = TrackBuilder.Current.Mode == TrackBuilder.TrackGenerationMode.UniqueAndPrePlaced;
            GUILayout.Label("Generation mode:");
            if (GUILayout.Button("Random"))
            {
                TrackBuilder.Current.Mode = TrackBuilder.TrackGenerationMode.Random;
            }
            GUI.enabled = TrackBuilder.Current.Mode == TrackBuilder.TrackGenerationMode.Random;
            if (GUILayout.Button("Unique"))
            {
                TrackBuilder.Current.Mode = TrackBuilder.TrackGenerationMode.UniqueAndPrePlaced;
            }
            GUI.enabled = true;
            GUILayout.EndHorizontal();
            this.DrawSlider("Section count", ref TrackBuilder.Current.WantedSectionCount, 1, 200);

            foreach (var group in TrackBuilder.Current.SectionGroups)
            {
                // Groups with a positive MaxCount are skipped; only groups at zero or below list
                // their sections.
                if (group.MaxCount > 0)
                {
                    continue;
                }
                foreach (var section in group.Sections)
                {
                    // The section slider runs from -1 to 10, and a section's prefs are saved only
                    // in a frame where its value changed.
                    if (this.DrawSlider(section.Name, ref section.MaxCount, -1, 10))
                    {
                        section.SaveToPrefs();
                    }
                }
            }

            // Saved on every drawn frame while the admin panel is open, changed or not.
            TrackBuilder.Current.SaveToPrefs();
        }

        this.Player.Settings.IgnoreDeathColliders = GUILayout.Toggle(this.Player.Settings.IgnoreDeathColliders,
            "Ignore death colliders");

        // Main vehicle body
        GUILayout.Space(20);
        // These and the vehicle sliders that follow edit the player and vehicle settings objects
        // directly, so a move shows up in the next physics or animation step.
        this.DrawSlider("Vehicle hover height", ref this.Player.Settings.HoverHeight, 0.05f, 0.6f);
        this.DrawSlider("Vehicle acceleration", ref this.Player.Settings.Acceleration, 0.0f, 10f);
        this.DrawSlider("Lane change speed", ref this.Player.Settings.PositionTweenSpeed.x, 0, 15);
        this.DrawSlider("Index delay obstacles", ref this.Player.Settings.LastLaneIndexDelayObstacles, 0, 0.6f);
        this.DrawSlider("Index delay", ref this.Player.Settings.LastLaneIndexDelay, 0, 0.6f);

        // Vehicle sub body
        this.DrawSlider("VehicleNoseDip", ref this.Vehicle.Settings.DefaultLocalRotation.x, -50, 50);
        this.DrawSlider("Vehicle roll", ref this.Vehicle.Settings.LaneChangeAngle.z, -50, 50);
        this.DrawSlider("Vehicle drift", ref this.Vehicle.Settings.LaneChangeAngle.y, -50, 50);
        this.DrawSlider("Vehicle noise level", ref this.Vehicle.Settings.NoiseLevel, 0, 2);
        this.DrawSlider("Vehicle noise interval", ref this.Vehicle.Settings.NoiseInterval, 0, 2);
        this.DrawSlider("Vehicle wobble level", ref this.Vehicle.Settings.WobbleLevel, 0, 25);
        this.DrawSlider("Vehicle wobble interval", ref this.Vehicle.Settings.WobbleInterval, 0, 10);
        this.DrawSlider("Acc level", ref this.Vehicle.Settings.AccelerationMultiplier, 0, 25);
        this.DrawSlider("Acc speed", ref this.Vehicle.Settings.AccelerationSpeed, 0, 10);
        this.DrawSlider("Acc cutoff", ref this.Vehicle.Settings.AccelerationCutoff, 0, 0.2f);
        this.DrawSlider("Jump shock absorber", ref this.Vehicle.Settings.OffsetResetTimes.y, 0.1f, 3);
        this.DrawSlider("Jump pos reset time", ref this.Vehicle.Settings.OffsetResetTimes.z, 0.1f, 3);
        this.DrawSlider("Skid max angle", ref this.Vehicle.Settings.SkidDrift, 1, 25);
        this.DrawSlider("Skit settle time", ref this.Vehicle.Settings.SkidSettleTime, 0.1f, 2);
        this.DrawSlider("Skid speed", ref this.Vehicle.Settings.SkidSpeed, 1, 50);
        this.DrawSlider("Jump rotation multiplier", ref this.Vehicle.Settings.JumpRotationFactor, 1, 25);
        this.DrawSlider("Jump rotation smoothing", ref this.Vehicle.Settings.JumpRotationSmoothing, 0.1f, 3);
        this.DrawSlider("Arc flattening height", ref this.Vehicle.Settings.ArcFlatteningHeight, 0f, 0.6f);

        // Sound volumes
        GUILayout.Space(20);
        GUILayout.Label("Sound volumes");
        foreach (var setting in SoundMixer.VolumeSettings)
        {
            // The float-returning overload is used here; its result is written back and Apply runs
            // on every drawn frame, changed or not.
            setting.Value.Value = this.DrawSlider(setting.Value.Name, setting.Value.Value, 0, 1);
            setting.Value.Apply();
        }

        GUILayout.EndScrollView();
    }

    public bool DrawSlider(string label, ref float valueToChange, float min, float max)
    {
        // Uses a precision of three decimal places.
        return this.DrawSlider(label, ref valueToChange, min, max, 3);
    }

    public bool DrawSlider(string label, ref float valueToChange, float min, float max, int precision)
    {
        var oldValue = valueToChange;
        GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true));
        GUILayout.Label(label, GUILayout.Width(150));
        // The slider output is rounded before it is stored; at precision 3, 12.34567 becomes
        // 12.346.
        valueToChange = (float)System.Math.Round(
            GUILayout.HorizontalSlider(valueToChange, min, max, GUILayout.Width(Screen.width - 250)), precision);
        GUILayout.Label(valueToChange.ToString(), GUILayout.Width(80));
        GUILayout.EndHorizontal();
        // Rounding alone can change a stored value: 1.23456 becomes 1.235 and the call reports
        // true on its first draw with no input.
        return valueToChange != oldValue;
    }

    /// <summary>
    /// For a value that cannot be passed by reference; the caller assigns the result, and no change
    /// flag comes back.
    /// </summary>
    public float DrawSlider(string label, float valueToChange, float min, float max)
    {
        GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true));
        GUILayout.Label(label, GUILayout.Width(150));
        valueToChange = (float)System.Math.Round(
            GUILayout.HorizontalSlider(valueToChange, min, max, GUILayout.Width(Screen.width - 250)), 3);
        GUILayout.Label(valueToChange.ToString(), GUILayout.Width(80));
        GUILayout.EndHorizontal();

        return valueToChange;
    }

    public bool DrawSlider(string label, ref int valueToChange, int min, int max)
    {
        var oldValue = valueToChange;
        GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true));
        GUILayout.Label(label, GUILayout.Width(150));
        // Its slider is 20 pixels wider than in the float versions, and the value is rounded to
        // the nearest integer, so 3.6 becomes 4.
        valueToChange = Mathf.RoundToInt(GUILayout.HorizontalSlider(valueToChange, (float)min, (float)max,
            GUILayout.Width(Screen.width - 230)));
        GUILayout.Label(valueToChange.ToString(), GUILayout.Width(80));
        GUILayout.EndHorizontal();

        // True only when the rounded integer differs from the value before the draw.
        return oldValue != valueToChange;
    }

    private void OnDisable()
    {
    }

    #endregion
}
