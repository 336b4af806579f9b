/*
 * Runs the game's online leaderboard flow. Once the player approves the conditions, it loads or
 * creates a player profile, finds the player's country from GPS or from the external IP, builds
 * the global and country leaderboards, and posts scores. Start reads the stored approval answer
 * and picks full tracking, local-only tracking, or nothing until the popup is answered. Full
 * tracking runs a half-second polling coroutine that moves LoadState from WaitingForPlayer through
 * WaitingForLocation to Waiting. Callbacks from SKPlayerHandler, SKLeaderboard and SKScore set
 * flags and fill a queue that this poll then consumes. Scores made offline wait as the player's
 * PendingScore and are resent when a second coroutine sees the connection return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.IO;
using System.Threading;
using Scoreoid.Kit;
using UnityEngine;

public class ScoreoidManager : FoxBase 
{
    /// <summary>
    /// Raised once for each leaderboard whose load succeeded, just before that leaderboard is
    /// queued for syncing the player's best score.
    /// </summary>
    public event ScoresLoadedEventHandler ScoresLoaded;
    public ScoreoidSettings Settings;
    public ScoreoidSettings DevSettings;
    /// <summary>
    /// Honoured only in the editor, where it makes HasInternet report false so the offline paths
    /// can be exercised.
    /// </summary>
    public bool FakeNoConnection;


    /// <summary>
    /// Lazily filled cache behind Current; the static members that need instance data (settings,
    /// callbacks, coroutines) reach it through Current.
    /// </summary>
    private static ScoreoidManager _Current;
    public static string UniqueIdentifier { get; private set; }
    public static string Platform { get; set; }
    public static LocationInfo Location { get; set; }
    public static SKLeaderboard Leaderboard { get; set; }
    /// <summary>
    /// Read from PlayerPrefs in InitPlayerHandling and set by the popup callbacks; it gates the
    /// remote player, score refreshing and score posting.
    /// </summary>
    public static bool HasApprovedConditions { get; set; }

    // How many to download for each leaderboard
    public int LeaderboardScoreCount = 50;
    /// <summary>
    /// LeaderboardScoreCount sizes the global and country boards; this count sizes the two recent
    /// boards.
    /// </summary>
    public int RecentLeaderboardScoreCount = 3;

    // How precise the location of the player should be
    public float DefaultGPSPrecision = 10f;
    /// <summary>
    /// Each StartLocation attempt starts GPS at CurrentPrecision and then adds this step. From 10
    /// with a step of 1000, attempts run at 10, 1010, … 9010, and the eleventh call sees 10010 ≥
    /// MaxPrecision and gives up.
    /// </summary>
    public float GPSPrecisionIncrement = 1000f;
    /// <summary>
    /// Passed to Input.location.Start as the update distance in metres.
    /// </summary>
    public int GPSUpdatePrecision = 50;
    public float MaxPrecision = 10000f;
    /// <summary>
    /// Seconds to wait before calling StartLocation again while the location service is still
    /// initializing, which also coarsens the precision.
    /// </summary>
    public float PrecisionChangeInterval = 10f;

    /// <summary>
    /// Recent boards cover the window from this many days before creation up to the moment the
    /// board is created; the window is not moved later.
    /// </summary>
    public int RecentDayCount = 7;

    public SKPlayer Temp;

    /// <summary>
    /// Found once through FoxBase.GetObject and cached, so the lookup cost is paid only on first
    /// use.
    /// </summary>
    public static ScoreoidManager Current
    {
        get
        {
            if (_Current == null)
            {
                _Current = FoxBase.GetObject<ScoreoidManager>();
            }
            return _Current;
        }
    }

    /// <summary>
    /// Checks only whether the device reports a network, not whether the score server answers; in
    /// the editor FakeNoConnection overrides it.
    /// </summary>
    public static bool HasInternet
    {
        get
        {
            if (UnityEngine.Application.isEditor && Current.FakeNoConnection)
            {
                return false;
            }
            return UnityEngine.Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
    public static bool HasPlayer
    {
        get
        {
            return SKPlayerHandler.HasPlayer;
        }
    }
    public static bool IsAuthenticated
    {
        get
        {
            return SKPlayerHandler.HasPlayer && Player.IsVerifiedByScoreoid;
        }
    }
    /// <summary>
    /// A local profile plus approved conditions; nearly every online action, including posting,
    /// syncing and country updates, requires this.
    /// </summary>
    public static bool HasRemotePlayer
    {
        get
        {
            return HasPlayer && HasApprovedConditions;
        }
    }
    /// <summary>
    /// True when any loaded leaderboard contains the player. A player without a positive best score
    /// is never reported as listed.
    /// </summary>
    public static bool PlayerIsInLeaderboards
    {
        get
        {
            if (!HasRemotePlayer)
            {
                return false;
            }

            if (Player.BestScore <= 0)
            {
                return false;
            }

            foreach (var leaderboard in Leaderboards.Values)
            {
                if (leaderboard.ContainsPlayer(Player))
                {
                    return true;
                }
            }
            return false;
        }
    }
    /// <summary>
    /// One-based position: an IndexOfPlayer result of 0 gives rank 1. Returns -1 when there is no
    /// remote player, no positive best score, or no loaded global scores.
    /// </summary>
    public static int PlayerRankInGlobalLeaderboard
    {
        get
        {
            if (!HasRemotePlayer)
            {
                return -1;
            }
            if (Player.BestScore <= 0)
            {
                return -1;
            }
            if (GlobalLeaderboard == null || !GlobalLeaderboard.HasScores)
            {
                return -1;
            }            
			return GlobalLeaderboard.IndexOfPlayer(Player) + 1;
        }
    }
    public static SKPlayer Player
    {
        get
        {
           return SKPlayerHandler.LocalPlayer;
        }
    }
    public static bool HasCountryDetected
    {        
        get
        {
            return !String.IsNullOrEmpty(DetectedCountry);
        }
    }
    /// <summary>
    /// Keyed by board type. The global boards are added in StartUserTracking, and the country
    /// boards are added or replaced in CountryDataReceived; RefreshScores loads every entry.
    /// </summary>
    public static Dictionary<LeaderboardType, SKLeaderboard> Leaderboards
    {
        get;
        set;
    }
    public static SKLeaderboard GlobalLeaderboard { get; set; }
    public static SKLeaderboard GlobalRecentLeaderboard { get; set; }
    public static SKLeaderboard CountryLeaderboard { get; set; }
    public static SKLeaderboard CountryRecentLeaderboard { get; set; }
    /// <summary>
    /// Holds the last non-empty country received, even when there is no remote player to store it
    /// on.
    /// </summary>
    public static string DetectedCountry { get; private set; }
    /// <summary>
    /// True as soon as either popup answer has been stored, because both ConditionsApproved and
    /// ConditionsRejected write this key.
    /// </summary>
    public static bool HasAskedForLeaderboardsOnce
    {
        get
        {
            return PlayerPrefs.HasKey(Current.ApprovedConditionsKey);
        }
    }

    private PopupBase ApproveConditionsPopup { get; set; }
    private PopupBase DisplayNamePopup { get; set; }
    private string ApprovedConditionsKey
    {
        get
        {
            return "HasApprovedConditions";
        }
    }
    private ScoreoidLoadState LoadState { get; set; }
    /// <summary>
    /// The score currently being posted, as opposed to Player.PendingScore, which is the saved
    /// score still waiting for a connection. The two are compared by reference to avoid sending the
    /// same object twice.
    /// </summary>
    private static ScoreData PendingScore { get; set; }
    /// <summary>
    /// Set after a player load or a successful post; the next CheckWaitingState call consumes it.
    /// </summary>
    private bool CheckForScoreRefresh { get; set; }
    /// <summary>
    /// Filled by ScoreLoadingSucceeded; CheckWaitingState takes out at most one board per call.
    /// </summary>
    private Queue<SKLeaderboard> LastLoadedLeaderboards;

    /// <summary>
    /// Stops CheckWaitingState from restarting location more than once; RetryLocationTracking can
    /// still call StartLocation.
    /// </summary>
    private bool TriedLocationOnce { get; set; }
    private float CurrentPrecision { get; set; }
    private PositioningStatus IPPositioningStatus { get; set; }
    private PositioningStatus GPSPositioningStatus { get; set; }
    /// <summary>
    /// Set in AddScore and read when the post succeeds, to decide whether the rank must be fetched
    /// again.
    /// </summary>
    private static bool LastScoreWasPersonalBest { get; set; }

    /// <summary>
    /// Development settings are used whenever the build is not marked as a release build.
    /// </summary>
    private ScoreoidSettings CurrentSettings
    {
        get
        {
			if(!GameManager.Current.IsReleaseBuild)
			{
				return DevSettings;
			}
			
			return Settings;
        }
    }
	/// <summary>
	/// The connection state from the previous check, so that only a change from offline to online
	/// triggers InternetReturned.
	/// </summary>
	private bool HadInternetLastCheck { get; set; }

    // Use this for initialization
    void Start ()
    {
        UniqueIdentifier = GameManager.UniqueID;
        Platform = Application.platform.ToString();
        this.CurrentPrecision = this.DefaultGPSPrecision;
        this.IPPositioningStatus = PositioningStatus.Unknown;
        this.GPSPositioningStatus = PositioningStatus.Unknown;

        // The dictionary and queue must exist before InitPlayerHandling, because StartUserTracking
        // writes leaderboards into them straight away.
        Leaderboards = new Dictionary<LeaderboardType, SKLeaderboard>();
		LastLoadedLeaderboards = new Queue<SKLeaderboard>();
		// Seeded with the current state so that a connection present at startup is not treated as
		// a returned one.
		HadInternetLastCheck = HasInternet;

        StartCoroutine(CheckInternetConnection());

        if (!Application.isEditor)
        {
            // Error, log and warning recording is switched on only outside the editor.
            Lumos.instance.recordErrors = Lumos.instance.recordLogs = Lumos.instance.recordWarnings = true;
        }
        InitPlayerHandling();
    }

    private void InitPlayerHandling()
    {
        // Without a unique ID the old local profile is deleted before any profile is loaded.
        if (!GameManager.HasUniqueID)
        {
            GameManager.Log("Deleting local player to clean up for new ID system");
            SKPlayerHandler.DeleteLocalPlayer();
        }

        if (PlayerPrefs.HasKey(ApprovedConditionsKey))
        {
            // The value was written with bool.ToString, so it reads back as "True" or "False";
            // when the key is missing the flag keeps its false default.
            HasApprovedConditions = Boolean.Parse(PlayerPrefs.GetString(ApprovedConditionsKey));
        }
        
        if (HasApprovedConditions)
        {
            StartUserTracking();
        }
        else if (HasAskedForLeaderboardsOnce)
        {
            // When neither branch runs, no profile is loaded until the approval popup is answered.
            StartLocalUserTracking();
        }
    }

    /// <summary>
    /// Loads the stored profile without contacting Scoreoid; if none exists, NoLocalPlayerExisted
    /// creates a local one.
    /// </summary>
    private void StartLocalUserTracking()
    {
        SKPlayerHandler.LoadProfile(LocalPlayerLoadSucceeded, LocalPlayerLoadFailed, NoLocalPlayerExisted);
    }

    private void StartUserTracking()
    {
        // The poll is started in WaitingForPlayer, so it does nothing until LoadProfile or a
        // create callback provides a remote player.
        LoadState = ScoreoidLoadState.WaitingForPlayer;
        StartCoroutine(PollForChanges());

        // Set up the connection to Scoreoid
        SKWebHelper.Init(this.CurrentSettings);

        // Subscribed before LoadProfile so that an authentication during the load reaches
        // UserWasAuthenticated, which then starts location tracking.
        SKPlayerHandler.UserAuthenticated += UserWasAuthenticated;
        SKPlayerHandler.LoadProfile(LoadPlayerSucceeded, PlayerAuthenticationFailed, NoPlayerExisted);

        GlobalLeaderboard = new SKLeaderboard(String.Empty, LeaderboardType.Global, LeaderboardScoreCount);
        Leaderboards[LeaderboardType.Global] = GlobalLeaderboard;

        GlobalRecentLeaderboard = new SKLeaderboard(String.Empty, LeaderboardType.GlobalRecent, RecentLeaderboardScoreCount);
        // The recent window is fixed now, for example the last 7 days up to this moment.
        GlobalRecentLeaderboard.FromDate = DateTime.Now.Subtract(new TimeSpan(this.RecentDayCount, 0, 0, 0));
        GlobalRecentLeaderboard.ToDate = DateTime.Now;
        Leaderboards[LeaderboardType.GlobalRecent] = GlobalRecentLeaderboard;
    }

    public void ShowApprovalPopup()
    {
        this.ShowApprovalPopup(null, null);
    }

    /// <summary>
    /// The internal handler is added first, so the approval flag is stored and tracking started
    /// before the caller's action runs.
    /// </summary>
    public void ShowApprovalPopup(Action approvalAction, Action rejectionAction)
    {
        System.Action accept = ConditionsApproved;
        if (approvalAction != null)
        {
            accept += approvalAction;
        }

        System.Action reject = ConditionsRejected;
        if (rejectionAction != null)
        {
            reject += rejectionAction;
        }

        ApproveConditionsPopup = MenuManager.GetMenuByType<PopupBase>(MenuType.PopupApproveConditions);
        ApproveConditionsPopup.Show(accept, reject);
    }

    /// <summary>
    /// The popup is looked up once and reused; without force it appears only if it has never been
    /// displayed.
    /// </summary>
    public void ShowDisplayNamePopup(bool force)
    {
        if (this.DisplayNamePopup == null)
        {
            this.DisplayNamePopup = MenuManager.GetMenuByType<PopupBase>(MenuType.PopupEnterDisplayName);
        }
        if (force || !this.DisplayNamePopup.HasBeenDisplayed)
        {
            this.DisplayNamePopup.Show(this.DisplayNameChanged, null);
        }
    }

    /// <summary>
    /// Advances LoadState every half second. No code in this class sets Done, so the loop keeps
    /// polling and keeps calling CheckWaitingState in the Waiting state.
    /// </summary>
    private IEnumerator PollForChanges()
    {
        while (LoadState != ScoreoidLoadState.Done)
        {
            switch (LoadState)
            {
                case ScoreoidLoadState.WaitingForPlayer:
                    {
                        if (HasRemotePlayer)
                        {
                            LoadState = ScoreoidLoadState.WaitingForLocation;
                            // A score saved while offline is posted as soon as both the player and
                            // the connection exist.
                            if (Player.PendingScore != null && HasInternet)
                            {
                                AddScore(Player.PendingScore);
                            }

                            if (Player.HasCountry)
                            {
                                // A country stored on the profile is used at once, which creates
                                // the country leaderboards without waiting for a location.
                                CountryDataReceived(Player.Country);
                            }
                        }
                    }
                    break;
                    
                case ScoreoidLoadState.WaitingForLocation:
                    {
                        // Tracking location and waiting for a result
                        if (!Input.location.isEnabledByUser)
                        {
                            // Remember that we only use either GPS or IP
                            LoadState = ScoreoidLoadState.Waiting;
                        }
                        else if (Application.isEditor)
                        {
                            // Use a fixed location when we are testing in editor.
                            StartCoroutine(GetCountryData(11.9869f, 57.6967f));
                            // A fixed longitude/latitude pair stands in for a GPS fix in the
                            // editor.
                            LoadState = ScoreoidLoadState.Waiting;
                            // Marking GPS as succeeded makes GetCountry give up, so the IP lookup
                            // cannot override the editor location.
                            this.GPSPositioningStatus = PositioningStatus.Succeeded;
                        }
                        else if (Input.location.status == LocationServiceStatus.Running)
                        {
                            // Got GPS info
                            Input.location.Stop();
                            // Once stored, the fix has a non-zero timestamp, which makes later
                            // StartLocation calls return early.
                            Location = Input.location.lastData;

                            // Longitude comes first to match the parameter order of
                            // GetCountryData.
                            StartCoroutine(GetCountryData(Location.longitude, Location.latitude));
                            LoadState = ScoreoidLoadState.Waiting;
                        }
                        else if (Input.location.status == LocationServiceStatus.Failed)
                        {
                            // This can happend hwne asking for a new position too many times within the update time
                            LoadState = ScoreoidLoadState.Waiting;
                        }
                        else if (Input.location.status == LocationServiceStatus.Initializing && !IsInvoking("StartLocation"))
                        {
                            // The IsInvoking guard keeps just one delayed retry pending, and each
                            // retry starts GPS with a coarser precision.
                            Invoke("StartLocation", PrecisionChangeInterval);
                        }
                        else
                        {
                            // Covers the Stopped status and anything else not handled above, so
                            // refreshes and syncing still happen while location is idle.
                            CheckWaitingState();
                        }
                    }
                    break;

                case ScoreoidLoadState.Waiting:
                    {
                        CheckWaitingState();
                    }
                    break;
            }
            yield return new WaitForSeconds(0.5f);
        }
        yield break;
    }

    /// <summary>
    /// Does at most one action per call, in priority order: a pending score refresh, a first
    /// location attempt for a player without a country, then syncing against one loaded
    /// leaderboard.
    /// </summary>
    private void CheckWaitingState()
    {
        if (CheckForScoreRefresh)
        {
            if (MenuManager.IsInMenu(MenuType.Stats))
            {
                RefreshScores();
            }
            // The flag is cleared even when the stats menu is closed, so that refresh is skipped
            // rather than deferred.
            CheckForScoreRefresh = false;
        }
        else if (HasRemotePlayer && !Player.HasCountry 
            && Input.location.isEnabledByUser && Input.location.status == LocationServiceStatus.Stopped 
            && !TriedLocationOnce)
        {
            StartLocation();
        }
        else if (LastLoadedLeaderboards.Count > 0 && HasRemotePlayer
            && LastLoadedLeaderboards.Dequeue() == GlobalLeaderboard) // Only on global, as it's the only one containing the player best
        {
            // Syncing cause the online score could have been DQ on the server
            // or we havne't entered a potentially new highscore online
            // Should we add a too low score to the list?
            if (Player.HasBestScore && GlobalLeaderboard.ShouldContainScore(Player.BestScoreData.Score))
            {
                if (!GlobalLeaderboard.ContainsPlayer(Player))
                {
                    AddScore(Player.BestScoreData);
                }
            }
            else if (Player.BestScore > 0 && GlobalLeaderboard.ShouldContainScore(Player.BestScore))
            {
                // We didn't load or post it, so this score isn't on DQ
                if (!GlobalLeaderboard.ContainsPlayerResult(Player, Player.BestScore))
                {
                    AddScore(new ScoreData() { Score = Player.BestScore });
                }
            }
        }
    }

	/// <summary>
	/// While the game is running, the check just sleeps in one-second steps; otherwise it checks
	/// every five seconds. A change during play is therefore seen at the first check after play
	/// stops.
	/// </summary>
	private IEnumerator CheckInternetConnection()
	{
		while(true)
		{
		if(GameManager.State == GameState.Running)
		{
			yield return new WaitForSeconds(1.0f);
			continue;
		}
		
		if(HasInternet && !HadInternetLastCheck)
		{
			InternetReturned();
		}
		HadInternetLastCheck = HasInternet;
		yield return new WaitForSeconds(5.0f);
		}
	}

	private void InternetReturned()
	{
		if(InternetConnectionReturned != null)
		{
			InternetConnectionReturned(this, null);
		}
		
		// The saved score is resent only when it is not the same object already in flight.
		if(HasPlayer && Player.PendingScore != null && PendingScore != Player.PendingScore)
		{
			AddScore(Player.PendingScore);
		}
	}

    /// <summary>
    /// Starts or restarts GPS with the current precision and coarsens the precision for the next
    /// try, giving up and leaving WaitingForLocation once MaxPrecision is reached.
    /// </summary>
    private void StartLocation()
    {
        // User have location tracking off
        if (!Input.location.isEnabledByUser)
        {
            GPSPositioningStatus = PositioningStatus.Failed;
            return;
        }

        // We already have a GPS fix
        if (Location.timestamp > 0)
        {
            return;
        }

        // Precision has become too coarse, give up
        if (this.CurrentPrecision >= MaxPrecision)
        {
            GPSPositioningStatus = PositioningStatus.Failed;
            Input.location.Stop();

            if (this.LoadState == ScoreoidLoadState.WaitingForLocation)
            {
                LoadState = ScoreoidLoadState.Waiting;
            }

            return;
        }

        GPSPositioningStatus = PositioningStatus.Fetching;
        if (Input.location.status != LocationServiceStatus.Stopped)
        {
            // The service is stopped first so the new precision takes effect when it is started
            // again.
            Input.location.Stop();
        }
        
        Input.location.Start(this.CurrentPrecision, this.GPSUpdatePrecision);
        TriedLocationOnce = true;
        this.CurrentPrecision += GPSPrecisionIncrement;
        // The WaitingForPlayer state is left in place so the player step still runs first.
        if (this.LoadState != ScoreoidLoadState.WaitingForPlayer)
        {
            LoadState = ScoreoidLoadState.WaitingForLocation;
        }
    }

    /// <summary>
    /// IP-based fallback for the country. It waits offline in 60-second steps, gives up once GPS
    /// has succeeded, fetches the external IP as text, then asks a country service for that IP.
    /// </summary>
    private IEnumerator GetCountry()
    {
        // Wait untill we have internet
        while (!HasInternet)
        {
            if (GPSPositioningStatus == PositioningStatus.Succeeded)
            {
                yield break;
            }
            yield return new WaitForSeconds(60f);
        }

        IPPositioningStatus = PositioningStatus.Fetching;

        WWW ipCall = new WWW("http://checkip.dyndns.org");
        if (ipCall == null)
        {
            yield break;
        }
        yield return ipCall;

        if (ipCall.error != null)
        {
            GameManager.LogError("Failed to get country from IP: " + ipCall.error);
            IPPositioningStatus = PositioningStatus.Failed;
            yield break;
        }

        // Both markers are required; the IP is taken from after the first ':' up to the next '<',
        // so "a: value</b>" yields "value".
        string extIP = ipCall.text;
        if (!extIP.Contains(":") || !extIP.Contains("<"))
        {
            yield break;
        }

        // Extract external IP
        extIP = extIP.Substring(extIP.IndexOf(":") + 1);
        extIP = extIP.Substring(0, extIP.IndexOf("<")).Trim();

        WWW countryCall = new WWW("http://api.ipinfodb.com/v3/ip-country/?key=YOUR_IPINFODB_API_KEY&ip=" + extIP);

        yield return countryCall;

        // Somehow we've set the location already before this call ended
        if (GPSPositioningStatus == PositioningStatus.Succeeded)
        {
            IPPositioningStatus = PositioningStatus.Ignored;
            yield break;
        }

        if (countryCall.error != null)
        {
            IPPositioningStatus = PositioningStatus.Failed;
            GameManager.LogError("Failed to get country from IP: " + countryCall.error);
            yield break;
        }

        // The service reports some failures in the response body, detected here
        // case-insensitively.
        if (countryCall.text.ToLower().Contains("error"))
        {
            IPPositioningStatus = PositioningStatus.Failed;
            GameManager.LogError("Failed to get country from IP: " + countryCall.text);
            yield break;
        }

        // Parse the country name from the format OK;IP;HOSTNAMENAME;COUNTRY
        string[] data = countryCall.text.Split(';');
        if (data.Length > 1)
        {
            // The last field is lowercased and then title-cased with the current culture, so
            // "UNITED STATES" becomes "United States"; at least two fields are required.
            string country = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(data[data.Length - 1].ToLower());
            CountryDataReceived(country);
            IPPositioningStatus = PositioningStatus.Succeeded;
        }
        else
        {
            IPPositioningStatus = PositioningStatus.Failed;
        }
    }

    /// <summary>
    /// Reverse-geocodes a coordinate into a country name. The coordinates are posted in
    /// invariant-culture format so the decimal separator is a dot whatever the device locale; the
    /// reply is XML with a country element holding countryName.
    /// </summary>
    private IEnumerator GetCountryData(float longitude, float latitude)
    {
        // Wait untill we have internet
        while (!HasInternet)
        {
            yield return new WaitForSeconds(60f);
        }

        WWWForm form = new WWWForm();
        form.AddField("type", "xml");
        form.AddField("lng", longitude.ToString(CultureInfo.InvariantCulture));
        form.AddField("lat", latitude.ToString(CultureInfo.InvariantCulture));

        WWW call = new WWW("http://ws.geonames.org/countryCode", form);

        yield return call;

        if (call.error != null)
        {
            GameManager.LogWarning("Failed to download country from geonames: " + call.error);
            yield break;
        }

        try
        {
            // Parse xml

            XmlDocument xml = new XmlDocument();
            // Without a resolver, no external DTDs or entities are fetched while loading the
            // response.
            xml.XmlResolver = null;

            MemoryStream ms = new MemoryStream(call.bytes);
            xml.Load(ms);

            XmlNodeList countryNodes = xml.DocumentElement.GetElementsByTagName("country");

            if (countryNodes.Count == 0)
            {
                // A response without a country element leaves the GPS status unchanged.
                yield break;
            }

            XmlNode countryNode = countryNodes[0];

            XmlNode countryNameNode = countryNode.SelectSingleNode("countryName");
            if (countryNameNode != null && countryNameNode.InnerText != null)
            {
                CountryDataReceived(countryNameNode.InnerText);
                this.GPSPositioningStatus = PositioningStatus.Succeeded;
            }
        }
        catch (Exception ex)
        {
            GameManager.LogError("Country loading failed: " + ex.Message);
            this.GPSPositioningStatus = PositioningStatus.Failed;
        }
    }

    /// <summary>
    /// Does nothing without approval or a connection. Each successful load goes to
    /// ScoreLoadingSucceeded, which queues the board for CheckWaitingState.
    /// </summary>
    public static void RefreshScores()
    {
        if (!HasApprovedConditions || !HasInternet)
        {
            return;
        }
        foreach (SKLeaderboard leaderboard in Leaderboards.Values)
        {
            leaderboard.LoadScores(Current.ScoreLoadingSucceeded, Current.ScoreLoadingFailed);            
        }
    }

    /// <summary>
    /// Reports the score locally and then posts the best known candidate. A saved pending score of
    /// 120 replaces a new 100. Offline, a new 120 is ignored when 120 is already pending; otherwise
    /// it becomes the saved pending score.
    /// </summary>
    public static void AddScore(ScoreData score)
    {
		if(score == null)
		{
			GameManager.LogWarning("Skipping empty score result");
			return;
		}
		
        // Will only be stored and sent on the client
        if (SKPlayerHandler.HasPlayer)
        {
            // Compared with the best score before this score is reported locally.
            LastScoreWasPersonalBest = score.Score > Player.BestScore;

            // Record offline data
            if (!score.HasBeenReportedLocally)
            {
                Player.ReportLocalScore(score);
            }

            // Fix if any of our scores got screwed up
            if (Player.PendingScore != null && Player.PendingScore.Score > score.Score)
            {
                GameManager.Log("Replacing the posting score with a better, local result");                
                score = Player.PendingScore;
            }

            // Not connected to the internet, so save and wait
            if (!HasInternet)
            {
                // The score we have stored is better, so ignore this one
                if (Player.PendingScore != null && Player.PendingScore.Score >= score.Score)
                {
                    GameManager.Log("Ignoring local result lower or same as the pending");
                    return;
                }

                Player.PendingScore = score;
                SKPlayerHandler.SaveEncryptedProfile();
                return;
            }

            // Marked as in flight and saved before submitting, so ScorePostingFailed can move it
            // back to the saved pending slot.
            PendingScore = score;
            SKPlayerHandler.SaveEncryptedProfile();

            // Without approval the score stays only in the local profile.
            if (HasApprovedConditions)
            {
                // If GPS is on, we would already have updated this, and this call wont hurt
                SKPlayerHandler.UpdatePlayer(Current.UpdateSucceded, Current.UpdatePlayerFailed);

                if (Player.HasCountry)
                {
                    SKScore newScore = SKScore.Create(SKPlayerHandler.LocalPlayer.Username, score.Score, Player.Country);
                    newScore.Submit(Current.ScorePostingSucceded, Current.ScorePostingFailed);
                }
                else
                {
                    SKScore newScore = SKScore.Create(SKPlayerHandler.LocalPlayer.Username, score.Score);
                    newScore.Submit(Current.ScorePostingSucceded, Current.ScorePostingFailed);
                }
            }
        }
    }

    /// <summary>
    /// Bypasses the TriedLocationOnce guard and continues from the precision reached by earlier
    /// attempts.
    /// </summary>
    public void RetryLocationTracking()
    {
        StartLocation();
    }

    /// <summary>
    /// Reconciles the profile with one loaded board and acts on the first of the player's entries
    /// that differs. A higher server score overwrites the local best; a higher local best that was
    /// never reported and is not in flight is posted.
    /// </summary>
    public void SyncResultsAndPlayer(SKLeaderboard leaderboard)
    {
        // Make sure to sync the players score from the leaderboard, to the online profile
        if (!HasRemotePlayer)
        {
            return;
        }

        foreach (SKScore score in leaderboard.Scores)
        {
            // The server is out of sync with the player, so overwrite the profile data
            if (score.Username == Player.Username && score.Score > Player.BestScore)
            {
                Player.ReportBestScore(new ScoreData()
                    {
                        Score = score.Score
                    });
                SKPlayerHandler.SaveEncryptedProfile();
                SKPlayerHandler.UpdatePlayer(UpdateSucceded, UpdatePlayerFailed);
                GameManager.Log("Updating player best score, cause it was out of sync: offline was lower");
                break;
            }
            else if (!Player.HasBestScoreReported
                && PendingScore != Player.BestScoreData
                && score.Username == Player.Username && Player.BestScore > score.Score)
            {
                AddScore(Player.BestScoreData);
                GameManager.Log("Updating player best score, cause it was out of sync: offline was higher");
                break;
            }
        }        
    }

    private void UpdateUserRank()
    {
        // Asks Scoreoid for the player's "rank" field; the result arrives in GetRankSucceeded.
        SKPlayerHandler.GetPlayerField(Player, "rank", GetRankSucceeded, GetFieldFailed);
    }

    private void ConditionsApproved()
    {
        // Stored as "True" so InitPlayerHandling can parse it on the next start.
        PlayerPrefs.SetString(ApprovedConditionsKey, true.ToString());
        HasApprovedConditions = true;
        StartUserTracking();
    }

    private void ConditionsRejected()
    {
        PlayerPrefs.SetString(ApprovedConditionsKey, false.ToString());
        HasApprovedConditions = false;
        // An existing profile is kept as it is; only a missing one leads to creating a local
        // player.
        if (!SKPlayerHandler.HasPlayer)
        {
            StartLocalUserTracking();
        }
    }

    /// <summary>
    /// Ignores an empty entry. Otherwise it pushes the new name, notifies listeners and reloads
    /// every loaded board that holds the player's username, so its rows show the new name.
    /// </summary>
    private void DisplayNameChanged()
    {
        if (!String.IsNullOrEmpty(this.DisplayNamePopup.TextValue))
        {
            Player.DisplayName = this.DisplayNamePopup.TextValue;
            SKPlayerHandler.UpdatePlayer(UpdateSucceded, UpdatePlayerFailed);
            if (UserDisplayNameChanged != null)
            {
                UserDisplayNameChanged(this, null);
            }
            // Refresh all loaded scores which holds my username
            foreach (SKLeaderboard leaderboard in Leaderboards.Values)
            {
                if (!leaderboard.HasScores)
                {
                    continue;
                }

                foreach (SKScore score in leaderboard.Scores)
                {                    
                    if (score.Username == Player.Username)
                    {
                        leaderboard.LoadScores(ScoreLoadingSucceeded, ScoreLoadingFailed);
                        break;
                    }                    
                }
            }
        }
    }

    /// <summary>
    /// Starts GPS and the IP lookup together once authenticated; GetCountry checks the GPS status
    /// so a GPS result takes precedence.
    /// </summary>
    private void UserWasAuthenticated(object sender, EventArgs e)
    {
        if (UserAuthenticated != null)
        {
            UserAuthenticated(this, null);
        }

        if (HasApprovedConditions)
        {
            StartLocation();
            StartCoroutine(GetCountry());
        }
    }

    public event EventHandler UserDisplayNameChanged;
    public event EventHandler UserAuthenticated;
    public event EventHandler RankingUpdated;
	public event EventHandler InternetConnectionReturned;

    /// <summary>
    /// Records the country. For a remote player it pushes a changed country, then rebuilds both
    /// country boards, replacing any earlier ones, and refreshes them if the stats menu is open.
    /// </summary>
    private void CountryDataReceived(string country)
    {
        if (String.IsNullOrEmpty(country))
        {
            return;
        }

        DetectedCountry = country;

        if (!HasRemotePlayer)
        {
            return;
        }

        try
        {
            if (country != Player.Country)
            {
                // Location holds no fix when the country came from IP or the editor path.
                Player.SetPosition(Location, country);
                SKPlayerHandler.UpdatePlayer(UpdateSucceded, UpdatePlayerFailed);
            }

            // Adding new local leaderboards
            CountryLeaderboard = new SKLeaderboard(country, LeaderboardType.Country, LeaderboardScoreCount);
            Leaderboards[LeaderboardType.Country] = CountryLeaderboard;

            CountryRecentLeaderboard = new SKLeaderboard(country, LeaderboardType.CountryRecent, RecentLeaderboardScoreCount);
            CountryRecentLeaderboard.FromDate = DateTime.Now.Subtract(new TimeSpan(this.RecentDayCount, 0, 0, 0));
            CountryRecentLeaderboard.ToDate = DateTime.Now;
            Leaderboards[LeaderboardType.CountryRecent] = CountryRecentLeaderboard;

            if (MenuManager.IsInMenu(MenuType.Stats))
            {
                RefreshScores();
            }

        }
        catch (Exception ex)
        {
            GameManager.LogWarning("Failed to use country data: " + ex.Message);
        }
    }

    /// <summary>
    /// Shared by load, create and re-insert paths; it schedules a score refresh and lets listeners
    /// redraw the ranking.
    /// </summary>
    private void LoadPlayerSucceeded(SKPlayer player, SKPlayerHandler.LoadMode loadMode)
    {
        CheckForScoreRefresh = true;

        if (RankingUpdated != null)
        {
            RankingUpdated(this, null);
        }

    }
    private void PlayerAuthenticationFailed(SKError msg)
    {
        // Matches the exact message text; only then is the local profile inserted again as a new
        // Scoreoid player.
        if (msg.Message == "Player not found" && HasRemotePlayer)
        {
            SKPlayerHandler.InsertNewPlayer(Player, LoadPlayerSucceeded, CreateRemotePlayerFailed);
            GameManager.LogWarning("Authentication of player failed, player was not found on Scoreoid. Inserting player again.");
        }
        else
        {
            GameManager.LogWarning("Player authentication failed: " + msg.Message);
        }
    }

    private void LocalPlayerLoadSucceeded(SKPlayer player, SKPlayerHandler.LoadMode loadMode)
    {
    }
    private void LocalPlayerLoadFailed(SKError msg)
    {
        GameManager.LogError("Loading of local player failed: " + msg.Message);
    }
    /// <summary>
    /// Creates a remote player when online, otherwise a local one; both paths report back to
    /// LoadPlayerSucceeded, so the poll continues.
    /// </summary>
    private void NoPlayerExisted()
    {
        if (HasInternet)
        {
            SKPlayerHandler.CreatePlayer(LoadPlayerSucceeded, CreateRemotePlayerFailed);
        }
        else
        {
            SKPlayerHandler.CreateLocalPlayer(LoadPlayerSucceeded);
        }
    }

    /// <summary>
    /// If a person have already rejected the consent, they dont need
    /// a remote profile, although they may want to access the leaderboards
    /// in the future. So create a local one
    /// </summary>
    private void NoLocalPlayerExisted()
    {
        GameManager.Log("Creating a new local player as user have rejected conditions");
        SKPlayerHandler.CreateLocalPlayer();
    }

    private void CreateRemotePlayerFailed(SKError msg)
    {
        GameManager.Log("Creating remote player failed: " + msg.Message + "\n" + msg.StackTrace);

        // Falls back to a local profile with the same success callback, so loading continues
        // without a server record.
        SKPlayerHandler.CreateLocalPlayer(LoadPlayerSucceeded);
    }

    private void ScoreLoadingSucceeded(SKLeaderboard leaderboard)
    {
        if (ScoresLoaded != null)
        {
            ScoresLoaded(leaderboard);
        }
        // Queued after listeners run; CheckWaitingState later uses the global board to resend a
        // missing best score.
        LastLoadedLeaderboards.Enqueue(leaderboard);
    }

    private void ScoreLoadingFailed(SKError error)
    {
        if (error != null)
        {
            GameManager.LogError("Score loading failed: " + error.Message + "\n" + error.StackTrace);
        }
    }

    /// <summary>
    /// Fetches the rank again only for a personal best. It marks the in-flight score as reported,
    /// marks the best score too when their timestamps match, then clears both pending slots and
    /// schedules a refresh.
    /// </summary>
    private void ScorePostingSucceded(SKScore score)
    {
        if (LastScoreWasPersonalBest)
        {
            UpdateUserRank();
        }
        // An earlier answer of two postings in flight has already marked and cleared PendingScore.
        if (PendingScore != null)
        {
            PendingScore.HasBeenReportedOnScoreoid = true;
            if (Player.HasBestScore && PendingScore.TimeStamp == Player.BestScoreData.TimeStamp)
            {
                Player.BestScoreData.HasBeenReportedOnScoreoid = true;
            }
        }
        LastScoreWasPersonalBest = false;
        PendingScore = Player.PendingScore = null;        
        SKPlayerHandler.SaveEncryptedProfile();
        CheckForScoreRefresh = true;   
    }

    private void ScorePostingFailed(SKError error)
    {
        // The in-flight score goes back into the saved slot so it can be resent later.
        Player.PendingScore = PendingScore;
        SKPlayerHandler.SaveEncryptedProfile();
        if (error != null)
        {
            GameManager.LogError("Score posting failed: " + error.Message + "\n" + error.StackTrace);
        }
    }

    private void UpdateSucceded(SKPlayer player)
    {
    }

    private void UpdatePlayerFailed(SKError error)
    {
        if (error != null)
        {
            GameManager.LogError(error.Message + "\n" + error.StackTrace);
        }
    }

    /// <summary>
    /// Listeners are notified even when the text does not parse; Ranking then keeps its old value.
    /// </summary>
    private void GetRankSucceeded(string rankAsString)
    {
        int rank = 0;
        if (Int32.TryParse(rankAsString, out rank))
        {
            Player.Ranking = rank;
        }
        if (RankingUpdated != null)
        {
            RankingUpdated(this, null);
        }
    }

    private void GetFieldFailed(SKError error)
    {
        GameManager.LogError("Failed to get user field: " + error.Message);
    }

    public delegate void ScoresLoadedEventHandler(SKLeaderboard leaderboard);

    /// <summary>
    /// Phases of PollForChanges: waiting for a remote player, waiting for a location result, then
    /// idle syncing.
    /// </summary>
    private enum ScoreoidLoadState
    {
        WaitingForPlayer,
        WaitingForLocation,
        Waiting,
        Done
    }
    /// <summary>
    /// Progress of the GPS and IP country lookups; Ignored marks an IP result discarded because GPS
    /// finished first.
    /// </summary>
    private enum PositioningStatus
    {
        Unknown,
        Fetching,
        Succeeded,
        Ignored,
        Failed
    }
}
