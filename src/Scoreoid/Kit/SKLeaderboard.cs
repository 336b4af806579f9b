using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Scoreoid.Kit
{
	/// <summary>
	/// The boards the game shows: all countries or the player's, of all time or recent days.
	/// </summary>
	public enum LeaderboardType
	{
		Global,
		GlobalRecent,
		Country,
		CountryRecent
	}

	/// <summary>
	/// A leaderboard loaded from the web service: each player's best score, best first, at most
	/// ScoreCount of them, from one country (all when empty) and between FromDate and ToDate when set.
	/// </summary>
	public class SKLeaderboard
	{
		private const string DateFormat = "yyyy-MM-dd";

		public SKLeaderboard(string country, LeaderboardType type, int scoreCount)
		{
			Country = country;
			Type = type;
			ScoreCount = scoreCount;
			Scores = new List<SKScore>();
		}

		private string Country { get; set; }

		public LeaderboardType Type { get; private set; }

		private int ScoreCount { get; set; }

		/// <summary>
		/// The first day of the board; unset (default) means no limit.
		/// </summary>
		public DateTime FromDate { get; set; }

		/// <summary>
		/// The last day of the board, included; unset (default) means no limit.
		/// </summary>
		public DateTime ToDate { get; set; }

		public List<SKScore> Scores { get; private set; }

		public bool HasScores
		{
			get { return Scores.Count > 0; }
		}

		/// <summary>
		/// Asks the service for the board (getBestScores) and replaces Scores with its answer.
		/// </summary>
		public void LoadScores(Action<SKLeaderboard> loaded, Action<SKError> failed)
		{
			var query = new
			{
				order_by = "score",
				limit = ScoreCount,
				platform = string.IsNullOrEmpty(Country) ? null : Country,
				start_date = FromDate == default(DateTime) ? null : FromDate.ToString(DateFormat, CultureInfo.InvariantCulture),
				end_date = ToDate == default(DateTime) ? null : ToDate.ToString(DateFormat, CultureInfo.InvariantCulture)
			};

			SKWebHelper.SubmitRequest("getBestScores", query, false, delegate(XmlDocument xml)
			{
				if (xml.DocumentElement.Name == "error")
				{
					failed(new SKError(xml.DocumentElement.InnerText));
					return;
				}

				List<SKScore> scores = new List<SKScore>();
				try
				{
					foreach (XmlNode node in xml.DocumentElement.ChildNodes)
					{
						if (node.Name == "score")
						{
							SKScore score = new SKScore();
							SKWebHelper.LoadProperties(node, ref score, PropertyValueOrigin.Remote);
							scores.Add(score);
						}
					}
				}
				catch (Exception ex)
				{
					failed(new SKError(ex));
					return;
				}

				Scores = scores;
				loaded(this);
			},
			delegate(string error)
			{
				failed(new SKError(error));
			});
		}

		public bool ContainsPlayer(SKPlayer player)
		{
			return IndexOfPlayer(player) >= 0;
		}

		/// <summary>
		/// Whether the board holds the player with this score.
		/// </summary>
		public bool ContainsPlayerResult(SKPlayer player, int score)
		{
			return Scores.Exists(entry => entry.Username == player.Username && entry.Score == score);
		}

		/// <summary>
		/// The player's place on the board from 0, or -1.
		/// </summary>
		public int IndexOfPlayer(SKPlayer player)
		{
			return Scores.FindIndex(entry => entry.Username == player.Username);
		}

		/// <summary>
		/// Whether the score would be on the board: the board has room, or the score beats its lowest.
		/// </summary>
		public bool ShouldContainScore(int score)
		{
			return Scores.Count < ScoreCount || score > Scores[Scores.Count - 1].Score;
		}
	}
}
