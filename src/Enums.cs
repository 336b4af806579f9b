/// <summary>
/// Why a run ended. The numbers are read as ranges: 0 to 2 count as a jump, 1 to 3 as reaching the
/// end (GameManager), and the lower medal wins (ScoreManager.GetLastMedal). None is an escape that
/// reached no medal threshold.
/// </summary>
public enum GameEndStatus
{
	None,
	Gold,
	Silver,
	BarrierFail,
	ObstacleHit,
	Gap,
	GotCaught,
	Tutorial,
	Quit,
	DebugEnd
}

/// <summary>
/// The session state kept in GameManager.State.
/// </summary>
public enum GameState
{
	Idle,
	Running,
	Paused,
	GameOver
}

/// <summary>
/// Identifies each menu and pop-up; MenuManager registers every menu whose type is not None.
/// </summary>
public enum MenuType
{
	None,
	Main,
	Options,
	Store,
	About,
	Badges,
	GoPro,
	Stats,
	Comics,
	CharacterMusicChoice,
	Powerups,
	MenuLoader,
	HUD,
	Pause,
	Final,
	EndScreen,
	PopupApproveConditions,
	PopupCoinRefund,
	PopupEnterDisplayName,
	PopupExitTutorial,
	PopupFirstRun,
	PopupHelp,
	PopupNoInternet,
	PopupNotEnoughCoins,
	PopupPowerupInfo,
	PopupQuickStore,
	PopupQuitGame,
	PopupRescue,
	PopupTwitter
}

/// <summary>
/// Which callback a popup button fires.
/// </summary>
public enum PopupEventType
{
	Proceed,
	Cancel
}

/// <summary>
/// Product names of the store: each is the suffix of a store id, as PopupManager looks them up; None is no product.
/// </summary>
public enum StoreItemName
{
	None,
	gopro,
	powercell_doubler,
	nearmiss_doubler
}

/// <summary>
/// How a store item is bought.
/// </summary>
public enum StoreItemType
{
	Consumable,
	NonConsumable,
	FreeItem
}

/// <summary>
/// The power-up kinds.
/// </summary>
public enum PowerupType
{
	None,
	Resurrection,
	Rescue,
	Boost,
	Shield,
	Invincible,
	Magnet
}

/// <summary>
/// What an achievement counts.
/// </summary>
public enum AchievementType
{
	DistanceSurvived,
	Jump,
	MedalReceived,
	MissDaisy,
	MusicTrackEscape,
	NearMisses,
	NoPowerCollected,
	PowerCellCombo,
	PowerCellsCollected,
	PowerupUsage,
	ScoreMilestone,
	SexEscape,
	SpeedPadCombo,
	TotalScoreMilestone
}

/// <summary>
/// The driver the player chose.
/// </summary>
public enum PlayerSex
{
	Male,
	Female
}

/// <summary>
/// The measured quality level of the device; an untested device is Unknown, also named Unitialized.
/// </summary>
public enum DevicePerformance
{
	Unknown,
	Unitialized = Unknown,
	Low,
	High
}

/// <summary>
/// Whether the intro comic is shown.
/// </summary>
public enum IntroEnabledState
{
	AutomaticOn,
	ManualOn,
	Disabled
}

/// <summary>
/// Whether the tutorial is shown; Running while it is played.
/// </summary>
public enum TutorialEnabledState
{
	AutomaticOn,
	ManualOn,
	Disabled,
	Running
}

/// <summary>
/// The lesson a tutorial section teaches.
/// </summary>
public enum TutorialPractise
{
	None,
	PowerCell,
	Magnet,
	Invincible
}

/// <summary>
/// The gesture overlay shown with a tutorial message.
/// </summary>
public enum TutorialOverlayType
{
	None,
	TapLeft,
	TapRight,
	SwipeUp,
	SwipeDown
}

/// <summary>
/// The category of a UI sound source.
/// </summary>
public enum GUIAudioSourceType
{
	Button,
	Menu,
	Other
}

/// <summary>
/// Which side wins when web values and local values of a [WebProperty] meet.
/// </summary>
public enum PropertyValueOrigin
{
	Local,
	Remote
}

/// <summary>
/// The network a score is shared on.
/// </summary>
public enum SocialMediaNetwork
{
	Facebook,
	Twitter
}

/// <summary>
/// The direction a speed level drifts in; the number is the level step.
/// </summary>
public enum SpeedChangeMode
{
	Decrease = -1,
	Stable = 0,
	Increase = 1
}

/// <summary>
/// Normal speed levels and the boost level.
/// </summary>
public enum SpeedLevelType
{
	Normal,
	Boost
}

/// <summary>
/// How a camera change trigger combines its settings with the base settings.
/// </summary>
public enum CameraSettingsBlendMode
{
	Replace,
	Multiply
}

/// <summary>
/// The outro camera views; each OutroCam has its own, none is no view.
/// </summary>
public enum OutroCamView
{
	none,
	view1,
	view2,
	view3
}

/// <summary>
/// A lane side; the number is the sign of the side along the right axis.
/// </summary>
public enum TrackLaneSide
{
	Left = -1,
	Right = 1
}

/// <summary>
/// Which pool of sections a section group belongs to.
/// </summary>
public enum TrackSectionGroupType
{
	Default,
	RestSections,
	TutorialSections,
	TutorialRestSections
}

/// <summary>
/// The turn of a track section.
/// </summary>
public enum TrackSectionHorizontalDirection
{
	Straight,
	Left,
	Right
}

/// <summary>
/// The slope of a track section.
/// </summary>
public enum TrackSectionVerticalDirection
{
	Flat,
	Up,
	Down
}

/// <summary>
/// A track direction used by the rim authoring helper.
/// </summary>
public enum TrackDirection
{
	Straight,
	Left,
	Right,
	Up,
	Down
}
