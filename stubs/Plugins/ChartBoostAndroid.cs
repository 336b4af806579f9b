// SKELETON (generated; to be replaced): stand-in for a plug-in.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChartBoostAndroid
{
	public static void cacheInterstitial(string location) { throw new NotImplementedException(); }
	public static bool hasCachedInterstitial(string location) { throw new NotImplementedException(); }
	public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession) { throw new NotImplementedException(); }
	public static void onStart() { throw new NotImplementedException(); }
	public static void showInterstitial(string location) { throw new NotImplementedException(); }
}
