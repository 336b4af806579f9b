// Stand-in for the Etcetera Android plug-in: the review prompt and the e-mail composer, shown in the log.
using UnityEngine;

/// <summary>Device helpers: what the prompt and the composer would show is logged.</summary>
public class EtceteraAndroid
{
	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore)
	{
		Debug.Log("Review prompt (after " + launchesUntilPrompt + " launches, " + hoursUntilFirstPrompt + " h, then every " + hoursBetweenPrompts + " h): " + title + ": " + message);
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		Debug.Log("E-mail composer to " + toAddress + ", subject " + subject + ": " + text);
	}
}
