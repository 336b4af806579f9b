// Stand-in for the ChartBoost Android plug-in: interstitial ads that are cached and "shown" in the log.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Interstitial ad calls. After init, caching a location reports it cached on a later frame; showing it logs
/// the ad, empties the cache and reports it finished on a later frame.
/// </summary>
public class ChartBoostAndroid
{
	public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		Debug.Log("ChartBoost: init app " + appId);
		PluginCallbacks.Get<ChartBoostAndroidManager>().initialized = true;
	}

	public static void onStart()
	{
		Debug.Log("ChartBoost: start session");
	}

	public static void cacheInterstitial(string location)
	{
		Debug.Log("ChartBoost: cache interstitial " + location);
		ChartBoostAndroidManager ads = PluginCallbacks.Get<ChartBoostAndroidManager>();
		PluginCallbacks.Later(() =>
		{
			if (!ads.initialized)
			{
				ChartBoostAndroidManager.didFailToLoadInterstitial(location);
				return;
			}
			if (!ads.cached.Contains(location))
			{
				ads.cached.Add(location);
			}
			ChartBoostAndroidManager.didCacheInterstitial(location);
		});
	}

	public static bool hasCachedInterstitial(string location)
	{
		return PluginCallbacks.Get<ChartBoostAndroidManager>().cached.Contains(location);
	}

	public static void showInterstitial(string location)
	{
		ChartBoostAndroidManager ads = PluginCallbacks.Get<ChartBoostAndroidManager>();
		if (!ads.cached.Remove(location))
		{
			Debug.Log("ChartBoost: no interstitial cached for " + location);
			PluginCallbacks.Later(() => ChartBoostAndroidManager.didFailToLoadInterstitial(location));
			return;
		}
		Debug.Log("ChartBoost: showing interstitial " + location);
		PluginCallbacks.Later(() => ChartBoostAndroidManager.didFinishInterstitial(location));
	}
}

/// <summary>
/// The ad events the game listens to; its component on the plug-ins' hidden object holds the ad cache.
/// </summary>
public class ChartBoostAndroidManager : MonoBehaviour
{
	public static event Action<string> didCacheInterstitialEvent;
	public static event Action<string> didFailToLoadInterstitialEvent;
	public static event Action<string> didFinishInterstitialEvent;

	internal bool initialized;

	/// <summary>The locations with an interstitial ready.</summary>
	internal readonly List<string> cached = new List<string>();

	internal static void didCacheInterstitial(string location)
	{
		if (didCacheInterstitialEvent != null)
		{
			didCacheInterstitialEvent(location);
		}
	}

	internal static void didFailToLoadInterstitial(string location)
	{
		if (didFailToLoadInterstitialEvent != null)
		{
			didFailToLoadInterstitialEvent(location);
		}
	}

	internal static void didFinishInterstitial(string location)
	{
		if (didFinishInterstitialEvent != null)
		{
			didFinishInterstitialEvent(location);
		}
	}
}
