/*
 * Holds per-network post templates for serialization: the outer GetMessage finds the component for
 * a network, and that component picks a special message or its default and puts the score into it.
 */
using System;

[Serializable]
public class SocialMediaSettings : SettingsBase
{
	[Serializable]
	public class PostMessageComponent
	{

		public SocialMediaNetwork Network;

		public string DefaultMessage;

		public StatusToMessageComponent[] SpecialMessages;

		/// <summary>
		/// The first SpecialMessages entry whose Status matches and whose MinimumScore the score
		/// strictly exceeds wins, so the array order matters. With MinimumScore 100, a score of 100
		/// gives the default and 101 gives the special text. The chosen text goes through
		/// String.Format, so {0} becomes the score.
		/// </summary>
		public string GetMessage(GameEndStatus status, int score)
		{
			string message = DefaultMessage;

			foreach (var stmc in SpecialMessages)
			{
				if (stmc.Status == status && score > stmc.MinimumScore)
				{
					message = stmc.Message;
					break;
				}
			}

			return String.Format(message, score);
		}

		[Serializable]
		public class StatusToMessageComponent
		{
			public string Message;

			public GameEndStatus Status;

			/// <summary>
			/// The default of -1 lets any score of 0 or more match this entry's status.
			/// </summary>
			public Int32 MinimumScore = -1;
		}
	}

	public PostMessageComponent[] Messages;

	public string FacebookLinkURL = "http://www.game.example";
	public string FacebookThumbURL = "http://cdn.game.example/unity/tj.png";
	public string FacebookLinkText = "Play the Jump";

	/// <summary>
	/// Returns the message from the first component whose Network matches, and throws if there is
	/// none, so each network that posts needs an entry in Messages.
	/// </summary>
	public string GetMessage(SocialMediaNetwork network, GameEndStatus status, int score)
	{
		foreach (var message in Messages)
		{
			if (message.Network == network)
			{
				return message.GetMessage(status, score);
			}
		}

		throw new Exception("Could not find a message component for the social network provided: " + network);
	}
}
