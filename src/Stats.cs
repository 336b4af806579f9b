/*
 * Stats page showing leaderboards and the player's personal records. Init subscribes to
 * ScoreoidManager events. Loaded leaderboards are queued and handled one per frame in Update,
 * which syncs results, refreshes matching LeaderboardComponent rows and updates the world ranking.
 * Ranking and authentication events set PendingRanking for Update to apply. RefreshContent fills
 * the personal labels and asks for fresh scores, and pages other than the start page wait until
 * conditions are approved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using Scoreoid.Kit;

public class Stats : SlidedPage {

    [Serializable]
    public class LeaderboardComponent {

        public SKLeaderboard Leaderboard {
            get;
            private set;
        }

        public LeaderboardType Type = LeaderboardType.Global;
        public int NumberOfScores = 50;
        public UILabel NamesLabel;
        public UILabel ScoresLabel;

        public void Refresh() {
            if (!NamesLabel || !ScoresLabel) return;
            // A status message is written first; it stays when no leaderboard or no scores are
            // available and is replaced by the rows otherwise.
            if (!ScoreoidManager.HasInternet)
                NamesLabel.text = "No data to display. Unable to \nestablish internet connection.".ToUpper();
            else if ((Type == LeaderboardType.Country || Type == LeaderboardType.CountryRecent) && ScoreoidManager.HasRemotePlayer && !ScoreoidManager.Player.HasCountry) {
                NamesLabel.text = "No data to display. Have you\nenabled location sharing?".ToUpper();
            }
            else
                NamesLabel.text = "LOADING DATA...";
            ScoresLabel.text = string.Empty;
            if (Leaderboard == null) {
                if (ScoreoidManager.Leaderboards != null && ScoreoidManager.Leaderboards.ContainsKey(Type))
                    Leaderboard = ScoreoidManager.Leaderboards[Type];
            }
            if (Leaderboard == null || !Leaderboard.HasScores) return;
            var namesBuilder = new StringBuilder();
            var scoresBuilder = new StringBuilder();
            // Always writes NumberOfScores rows; with 50 rows and 12 scores, rows 13 to 50 show
            // placeholders such as 13. --- and -.
            for (int i = 0; i < NumberOfScores; i++) {
                string rankText = (i + 1).ToString() + ". ";
                if (i < Leaderboard.Scores.Count) {
                    var currScore = Leaderboard.Scores[i];
                    // The local player's own row is tinted by wrapping it in colour tags.
                    string colorOpen = ScoreoidManager.HasRemotePlayer && currScore.Username == ScoreoidManager.Player.Username ? "[FFD800]" : string.Empty;
                    string colorClose = ScoreoidManager.HasRemotePlayer && currScore.Username == ScoreoidManager.Player.Username ? "[-]" : string.Empty;
                    string dispName = currScore.HasDisplayName ? currScore.DisplayName : "Player " + currScore.LeaderboardDefaultID;
                    if (ScoreoidManager.HasRemotePlayer && currScore.Username == ScoreoidManager.Player.Username) {
                        // The player's own row uses the local display name, so a name change shows
                        // on the next refresh without refetching.
                        dispName = ScoreoidManager.Player.HasDisplayName ? ScoreoidManager.Player.DisplayName : "Player " + currScore.LeaderboardDefaultID;
                    }
                    namesBuilder.AppendLine(colorOpen + rankText + dispName + colorClose);
                    scoresBuilder.AppendLine(string.Format("{0}{1:n0}{2}", colorOpen, currScore.Score, colorClose));
                }
                else {
                    namesBuilder.AppendLine(rankText + "---");
                    scoresBuilder.AppendLine("-");
                }
            }
            NamesLabel.text = namesBuilder.ToString().ToUpper();
            ScoresLabel.text = scoresBuilder.ToString().ToUpper();
        }
    }

    public LeaderboardComponent[] Leaderboards;
    public TweenPanelAlpha CountryStatsPanel;

    public UICheckbox LocalStatsCheckbox;

    public UIRoot PanelRoot;
    public UILabel UserBestScoreGlobal;
    public UILabel UserRankingGlobal;
    public UILabel UserBestScoreCountry;
    public UILabel UserCountry;

    public UILabel BestScoreSolo;
    public UILabel MostPowerCells;
    public UILabel BestPowerCellCombo;
    public UILabel BestSpeedPadCombo;
    public UILabel MostNearMisses;
    public UILabel TotalGames;
    public UILabel AchievementsDone;
    public UILabel TotalDistance;
    public UILabel TotalEscapes;
    public UILabel TotalPowerCells;
    public UILabel TotalNearMisses;

    public UISprite SendMailSprite;
    public Collider SendMailCollider;
    public UILabel IDLabel;

    /// <summary>
    /// Subscriptions are made only when a ScoreoidManager exists; without a player yet, the ID
    /// label is filled later by UserAuthenticated.
    /// </summary>
    public override void Init() {
        base.Init();
        if (ScoreoidManager.Current != null) {
            ScoreoidManager.Current.ScoresLoaded += ScoresLoaded;
            ScoreoidManager.Current.UserDisplayNameChanged += DisplayNameChanged;
            ScoreoidManager.Current.RankingUpdated += RankingUpdated;
            if (ScoreoidManager.HasPlayer) {
                IDLabel.text = ScoreoidManager.Player.Username;
            }
            else {
                ScoreoidManager.Current.UserAuthenticated += UserAuthenticated;
            }
        }
        // Update tests this queue for null, since it exists only after Init.
        PendingLeaderboards = new Queue<SKLeaderboard>();
    }

    private void RankingUpdated(object sender, EventArgs e) {
        // Stored as text only to flag that the ranking must be redrawn; Update calls UpdateRanking
        // and then clears it.
        if (ScoreoidManager.Player != null) this.PendingRanking = ScoreoidManager.Player.Ranking.ToString();
    }

    private void UserAuthenticated(object sender, EventArgs e) {
        IDLabel.text = ScoreoidManager.Player.Username;
        if (ScoreoidManager.Player.HasRanking) this.PendingRanking = ScoreoidManager.Player.Ranking.ToString();
    }

    private void DisplayNameChanged(object sender, EventArgs e) {
        // Redraws every leaderboard so rows for the local player pick up the new display name.
        for (int i = 0; i < Leaderboards.Length; i++) {
            Leaderboards[i].Refresh();
        }
    }

    /// <summary>
    /// Refreshes all leaderboards from what is cached and fills the personal labels when a player
    /// exists. It then requests new scores, whose results arrive through ScoresLoaded.
    /// </summary>
    public override void RefreshContent() {
        base.RefreshContent();
        LocalStatsCheckbox.isChecked = true;
        for (int i = 0; i < Leaderboards.Length; i++) {
            Leaderboards[i].Refresh();
        }
        if (ScoreoidManager.HasPlayer) {
            IDLabel.text = ScoreoidManager.Player.Username;
            var player = ScoreoidManager.Player;
            // Labels tested with Unity's implicit bool check are optional; the others must be
            // assigned.
            if (UserBestScoreGlobal) UserBestScoreGlobal.text = string.Format("{0:n0}", player.BestScore);
            UpdateRanking();
            if (UserBestScoreCountry) UserBestScoreCountry.text = string.Format("{0:n0}", player.BestScore);
            if (ScoreoidManager.Player.HasCountry) {
                UserCountry.text = ScoreoidManager.Player.Country.ToUpper();
            }

            BestScoreSolo.text = string.Format("{0:n0}", player.BestScore);
            MostPowerCells.text = player.MostPowerCells.ToString();
            BestPowerCellCombo.text = player.BestPowerCellCombo.ToString();
            MostNearMisses.text = player.MostNearMisses.ToString();
            TotalGames.text = player.TotalGames.ToString();
            TotalDistance.text = string.Format("{0:n0}m", player.TotalDistance);
            TotalEscapes.text = player.TotalEscapes.ToString();
            TotalPowerCells.text = player.TotalPowerCells.ToString();
            TotalNearMisses.text = player.TotalNearMisses.ToString();
            // Completed count over total, for example 7/20.
            AchievementsDone.text = string.Format("{0}/{1}", AchievementManager.NumberOfCompletedAchievements, AchievementManager.Achievements.Count);
            BestSpeedPadCombo.text = player.BestSpeedPadCombo.ToString();
        }
        ScoreoidManager.RefreshScores();
        StoreManager.AskForReview();
        // The mail button is shown and clickable only when the player appears in the leaderboards;
        // Update repeats this as scores arrive.
        SendMailCollider.enabled = SendMailSprite.enabled = ScoreoidManager.PlayerIsInLeaderboards;
    }

    SlidePageComponent PendingPage {
        get; set;
    }

    /// <summary>
    /// Returning false keeps the current page. Without approved conditions the chosen page is
    /// remembered and the approval popup's callback opens it. On the country page, a remote player
    /// without a country triggers a location retry but may still enter.
    /// </summary>
    protected override bool CheckSelected(SlidePageComponent comp) {
        if (comp != StartPage && !ScoreoidManager.HasApprovedConditions) {
            ScoreoidManager.Current.ShowApprovalPopup(ProceedToPendingPage, null);
            this.PendingPage = comp;
            return false;
        }
        if(comp.Panel == CountryStatsPanel && ScoreoidManager.HasRemotePlayer && !ScoreoidManager.Player.HasCountry) {
            ScoreoidManager.Current.RetryLocationTracking();
            return true;
        }
        if (comp != StartPage) {
            if(ScoreoidManager.HasRemotePlayer) {
                if(!ScoreoidManager.Player.HasDisplayName) {
                    ScoreoidManager.Current.ShowDisplayNamePopup(false);
                }
                if (ScoreoidManager.Player.HasCountry) {
                    UserCountry.text = ScoreoidManager.Player.Country.ToUpper();
                }
            }
            return true;
        }
        return true;
    }

    /// <summary>
    /// Opens the page saved by CheckSelected and forgets it.
    /// </summary>
    private void ProceedToPendingPage() {
        ChangePage(PendingPage);
        PendingPage = null;
    }

    Queue<SKLeaderboard> PendingLeaderboards {
        get; set; 
    }

    void ScoresLoaded(SKLeaderboard leaderboard) {
        PendingLeaderboards.Enqueue(leaderboard);
    }

    /// <summary>
    /// Handles at most one queued leaderboard per frame, syncing it into the player before
    /// refreshing the components of the same type and the ranking.
    /// </summary>
    void Update() {
        if (PendingLeaderboards != null && PendingLeaderboards.Count > 0) {
            if(ScoreoidManager.HasRemotePlayer && ScoreoidManager.Player.HasCountry) {
                UserCountry.text = ScoreoidManager.Player.Country.ToUpper();
            }
            SendMailCollider.enabled = SendMailSprite.enabled = ScoreoidManager.PlayerIsInLeaderboards;
            var leaderboard = PendingLeaderboards.Dequeue();
            ScoreoidManager.Current.SyncResultsAndPlayer(leaderboard);
            for (int i = 0; i < Leaderboards.Length; i++) {
                if (leaderboard.Type == Leaderboards[i].Type) Leaderboards[i].Refresh();
            }
            UpdateRanking();
        }
        if (!String.IsNullOrEmpty(PendingRanking)) {
            UpdateRanking();
            PendingRanking = null;
        }
    }

    private string PendingRanking {
        get; set; 
    }

    /// <summary>
    /// Prefers the player's position in the global leaderboard when positive, else the stored
    /// Ranking; position 0 with Ranking 1234 shows World Ranking: #1,234 under comma grouping.
    /// </summary>
    private void UpdateRanking() {
        if (UserRankingGlobal && ScoreoidManager.HasRemotePlayer) {
            if (ScoreoidManager.Player.HasRanking) {
                int globalRank = ScoreoidManager.PlayerRankInGlobalLeaderboard;
                int rank = globalRank > 0 ? globalRank : ScoreoidManager.Player.Ranking;
                UserRankingGlobal.text = string.Format("World Ranking: #{0:n0}", rank);
            }
            else {
                UserRankingGlobal.text = "World Ranking: -";
            }
        }
    }

    /// <summary>
    /// Opens the mail composer with the player's ID and display name; both the subject and whether
    /// the body is filled depend on the Stats menu being open.
    /// </summary>
    private void SendIDAsEmail() {
        string to = MenuManager.IsInMenu(MenuType.Stats) ? "info@studio.example" : "info@studio.example";
        string subject = MenuManager.IsInMenu(MenuType.Stats) ? "Leaderboard" : "Feedback";
        string text = string.Format("Hi!\n\nMy unique ID is {0} and my display name is {1}.\n\nThank you!",
            ScoreoidManager.Player.Username,
            ScoreoidManager.Player.HasDisplayName ? ScoreoidManager.Player.DisplayName : "Player " + ScoreoidManager.Player.LeaderboardDefaultID.ToUpper());
        string body = MenuManager.IsInMenu(MenuType.Stats) ? text : string.Empty;
        if (ScoreoidManager.HasPlayer) EtceteraAndroid.showEmailComposer(to, subject, body, false);
    }

}
