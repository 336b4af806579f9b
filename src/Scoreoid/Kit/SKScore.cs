/*
 * Holds one leaderboard score whose properties are tagged with WebProperty field names, and sends
 * it with SKWebHelper.SubmitRequest under the "createScore" action. Create fills a new score with
 * leaderboard "0" and the current local time. Submit reports success with this same instance, or
 * failure as an SKError built from either the reply text or the transport error.
 */
using System;
using Scoreoid.Kit;
using UnityEngine;

namespace Scoreoid.Kit {
	public class SKScore {

		[WebProperty("difficulty")]
		public string LeaderboardID { get ; private set ; }

		[WebProperty]
		public string Username { get ; private set ; }

		/// <summary>
		/// Returns the username, so UniqueID always matches Username.
		/// </summary>
		[WebProperty("unique_id")]
		public string UniqueID {
			get { return Username; }
		}

		[WebProperty]
		public int Score { get ; private set ; }

		[WebProperty("created")]
		public DateTime? CreationDate { get ; private set ; }

		[WebProperty("platform")]
		public string Country { get ; private set ; }

		[WebProperty("first_name")]
		public string DisplayName { get ; private set ; }

		[WebProperty("last_name")]
		public string LeaderboardDefaultID { get ; private set ; }

		public bool HasDisplayName {
			get { return !string.IsNullOrEmpty(DisplayName); }
		}

		public SKScore ()
		{
		}

		public static SKScore Create(string username, int value)
		{
			// The country defaults to an empty string.
			return Create(username, value, string.Empty);
		}

		public static SKScore Create(string username, int value, string country)
		{
			return new SKScore () {
				LeaderboardID = "0",
				Username = username,
				Score = value,
				CreationDate = DateTime.Now,
				Country = country,
			};
		}

		public void Submit(Action<SKScore> submitSucceded, Action<SKError> submitFailed)
		{
            SKWebHelper.SubmitRequest(
				"createScore",
				this,
				(xml) =>
			{
				// Any root element not named success counts as failure, and its inner text becomes
				// the SKError message.
				if(xml.DocumentElement.Name != "success")
				{
					submitFailed(new SKError(xml.DocumentElement.InnerText));
				}
				else
				{
					submitSucceded(this);
				}		
			},
				(error) =>
			{
				submitFailed(new SKError(error));
			});

		}
	}
}
