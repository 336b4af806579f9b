// SKELETON (generated; to be replaced): stand-in for a plug-in.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EtceteraAndroid
{
	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore) { throw new NotImplementedException(); }
	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML) { throw new NotImplementedException(); }
}
