using System.Xml.Serialization;
using UnityEngine;

namespace Scoreoid.Kit
{
    /// <summary>
    /// Profile exchanged with Scoreoid and stored through XML serialization; members marked
    /// XmlIgnore are left out of the XML.
    /// </summary>
    [System.Serializable]
    public class SKPlayer
    {
        /// <summary>
        ///   Creates a new player from the current instance.
        /// </summary>
        /// <returns>A new player.</returns>
        public static SKPlayer CreateNew()
        {
            // Substring(0, 8) throws if UniqueIdentifier is shorter than 8 characters.
            return new SKPlayer()
                   {
                       Username = ScoreoidManager.UniqueIdentifier,
                       Money = CurrencyManager.CurrentAmount,
                       Platform = ScoreoidManager.Platform,
                       LeaderboardDefaultID = ScoreoidManager.UniqueIdentifier.Substring(0, 8),
                   };
        }

        /// <summary>
        ///   Creates a new test player with a random username.
        /// </summary>
        /// <returns>A new player.</returns>
        public static SKPlayer CreateNew(string testName)
        {
            SKPlayer r = new SKPlayer();

            // A GUID string has 36 characters, so the 8-character leaderboard ID below is its
            // first block before a hyphen.
            r.Username = System.Guid.NewGuid().ToString();
            r.Money = 0;
            r.Platform = "DatabaseFiller";
            r.DisplayName = testName;
            r.LeaderboardDefaultID = r.Username.Substring(0, 8);

            return r;
        }

        [WebProperty]
        public string Username { get; set; }

        [WebProperty]
        public string Password { get; set; }

        [WebProperty]
        public string Email { get; set; }

        /// <summary>
        /// The string given to WebProperty names the remote field, and many differ from the
        /// property's meaning: statistics travel in fields such as "lives" or "xp". Changing a
        /// string moves the value into another remote field.
        /// </summary>
        [WebProperty("first_name")]
        public string DisplayName { get; set; }

        [WebProperty("last_name")]
        public string LeaderboardDefaultID { get; set; }

        [WebProperty]
        public float Latitude { get; set; }

        [WebProperty]
        public float Longitude { get; set; }

        /// <summary>
        /// Holds the same value as Longitude; SetPosition writes both.
        /// </summary>
        [WebProperty]
        public float Longtitude { get; set; }

        [WebProperty]
        public int Money { get; set; }

        [WebProperty]
        public string Platform { get; set; }

        /// <summary>
        ///   Country Code.
        /// </summary>
        [WebProperty("last_level")]
        public string Country { get; set; }

        /// <summary>
        ///   Traveled Distance.
        /// </summary>
        [WebProperty("current_unlocked_levels")]
        public int TotalDistance { get; set; }

        /// <summary>
        ///   Number of powerups received in-game
        /// </summary>
        [WebProperty("boost")]
        public int TotalPowerCells { get; set; }

        /// <summary>
        ///   Total number of games played
        /// </summary>
        [WebProperty("lives")]
        public int TotalGames { get; set; }

        /// <summary>
        ///   Total round-corner jumps performed
        /// </summary>
        [WebProperty("unlocked_levels")]
        public int TotalEscapes { get; set; }

        /// <summary>
        ///   Total 'close-calls' a.k.a near-misses
        /// </summary>
        [WebProperty("current_gold")]
        public int TotalNearMisses { get; set; }

        /// <summary>
        ///   The best score.
        /// </summary>
        [WebProperty(null, true, PropertyValueOrigin.Remote, false)]
        public int BestScore { get; set; }

        /// <summary>
        ///   The power cell combo for the best score.
        /// </summary>
        [WebProperty("energy")]
        public int BestPowerCellCombo { get; set; }

        /// <summary>
        ///   The speed pad combo for the best score.
        /// </summary>
        [WebProperty("current_bonus")]
        public int BestSpeedPadCombo { get; set; }

        /// <summary>
        ///   Maximum number of PowerCells received in one round
        /// </summary>
        [WebProperty("current_kills")]
        public int MostPowerCells { get; set; }

        /// <summary>
        ///   Maximum number of NearMisses collected before round-end
        /// </summary>
        [WebProperty("xp")]
        public int MostNearMisses { get; set; }

        /// <summary>
        ///   The unlocked achievements.
        /// </summary>
        [WebProperty("current_achievements")]
        public int AchievementsCompleted { get; set; }

        /// <summary>
        ///   The amount of times the store has been visited.
        /// </summary>
        [WebProperty("unlocked_items")]
        public int NumberOfVisitsInStore { get; set; }

        /// <summary>
        ///   Whether the player has finished the tutorial
        /// </summary>
        [WebProperty("kills")]
        public bool DidFinishTutorial { get; set; }

        /// <summary>
        ///   The version of the game.
        /// </summary>
        [WebProperty("inventory")]
        public string GameVersion { get; set; }

        /// <summary>
        ///   The scoreoid ranking.
        /// </summary>
        [XmlIgnore]
        [WebProperty("rank")]
        public int Ranking { get; set; }

        /// <summary>
        ///   Whether this player is active in the current session.
        /// </summary>
        [XmlIgnore]
        public bool IsAuthorizedInSession { get; set; }

        /// <summary>
        ///   Whether this player has been verified by Scoreoid.
        /// </summary>
        public bool IsVerifiedByScoreoid { get; set; }

        /// <summary>
        ///   The scoreoid score pending for upload.
        /// </summary>
        public ScoreData PendingScore { get; set; }

        /// <summary>
        ///   The best score for this player.
        /// </summary>
        public ScoreData BestScoreData { get; set; }

        /// <summary>
        ///   Whether the best score has been reported on Scoreoid.
        /// </summary>
        public bool HasBestScoreReported
        {
            get { return BestScoreData != null && BestScoreData.HasBeenReportedOnScoreoid; }
        }

        /// <summary>
        ///   Whether the player has a best score.
        /// </summary>
        public bool HasBestScore
        {
            // Turns true as soon as ReportBestScore stores any score, including a score of 0.
            get { return BestScoreData != null; }
        }

        /// <summary>
        ///   Whether the player has a country.
        /// </summary>
        public bool HasCountry
        {
            get { return !string.IsNullOrEmpty(Country); }
        }

        /// <summary>
        ///   Whether the player has a name.
        /// </summary>
        public bool HasDisplayName
        {
            get { return !string.IsNullOrEmpty(DisplayName); }
        }

        /// <summary>
        ///   Whether the player has a ranking.
        /// </summary>
        public bool HasRanking
        {
            // A ranking counts only together with a positive best score.
            get { return Ranking > 0 && BestScore > 0; }
        }

        /// <summary>
        ///   Sets the position.
        /// </summary>
        /// <param name="Location">GPS location.</param>
        /// <param name="country">The country.</param>
        public void SetPosition(LocationInfo Location, string country)
        {
            // A timestamp of 0 means no fix was obtained, so the previous coordinates are kept.
            // Country is overwritten either way, even with null or empty.
            if (Location.timestamp > 0)
            {
                Latitude = Location.latitude;
                Longitude = Longtitude = Location.longitude;
            }

            this.Country = country;
        }

        /// <summary>
        ///   Reports a local score.
        /// </summary>
        public void ReportLocalScore(ScoreData score)
        {
            // Nothing here checks this flag, so reporting the same score twice counts it twice in
            // the totals.
            score.HasBeenReportedLocally = true;

            TotalPowerCells += score.PowerCells;
            TotalGames += 1;
            // Escapes come from GameManager.DidJumpLastTime, not from the score.
            if (GameManager.DidJumpLastTime)
            {
                TotalEscapes += 1;
            }
            TotalDistance += score.Distance;
            TotalNearMisses += score.NearMisses;

            ReportBestScore(score);

            // These maxima are kept per field over all runs, not taken from the best-scoring run.
            // For example, combos of 7 then 3 leave 7.
            BestPowerCellCombo = Mathf.Max(score.PowerCellCombo, BestPowerCellCombo);
            BestSpeedPadCombo = Mathf.Max(score.SpeedPadCombo, BestSpeedPadCombo);
            MostNearMisses = Mathf.Max(score.NearMisses, MostNearMisses);
            MostPowerCells = Mathf.Max(score.PowerCells, MostPowerCells);

            // Overwritten with the current count, not added to.
            AchievementsCompleted = AchievementManager.NumberOfCompletedAchievements;
        }

        public void RefreshCoins(int CurrentAmount)
        {
            Money = CurrentAmount;
        }

        public void ReportBestScore(ScoreData score)
        {
            // Using >= lets a tie replace BestScoreData with the newer score. While BestScore is
            // 0, even a zero score is stored and HasBestScore turns true.
            if (score.Score >= BestScore)
            {
                BestScore = score.Score;
                BestScoreData = score;
            }
        }
    }
}
