/*
 * Sets up ChartBoost interstitial ads once the store has loaded its items, and only when the app
 * is not the pro version. Awake subscribes to the store's ItemsLoaded event, and StoreLoaded
 * initializes the SDK and caches the first ad. OnEnable and OnDisable attach and detach the SDK
 * event handlers. One interstitial is kept cached at the shared Location, and a new one is
 * requested after each ad finishes.
 */
using UnityEngine;
using System;

public class AdsManager : FoxBase {

	/// <summary>
	/// One location key is used for every cache, check and show call, so all of them refer to the
	/// same interstitial slot.
	/// </summary>
	private static string Location = "default";
	
	public AdsSettings Settings;

	public static bool ShouldDisplayAds {
		get {
			return !StoreManager.IsProVersion;
		}
	}

	void Awake(){
		StoreManager.Current.ItemsLoaded += StoreLoaded;
	}

	void StoreLoaded (object sender, EventArgs e)
	{
		if (!ShouldDisplayAds)
			return;

		// Only entries whose Platform equals the running platform call init; onStart and caching
		// still run when no entry matches.
		foreach (ChartBoostIDComponent component in Settings.ChartBoostIDs){
			if (Application.platform == component.Platform){
				ChartBoostAndroid.init(component.AppID, component.AppSignature, true);
			}
		}

		ChartBoostAndroid.onStart();
		CacheAd();
	}
	
	void OnEnable () {
		if (!ShouldDisplayAds)
			return;

		ChartBoostAndroidManager.didCacheInterstitialEvent += didCacheInterstitialEvent;
		ChartBoostAndroidManager.didFailToLoadInterstitialEvent += didFailToLoadInterstitialEvent;
		ChartBoostAndroidManager.didFinishInterstitialEvent += didFinishInterstitialEvent;
	}
	
	
	void OnDisable()
	{
		if (!ShouldDisplayAds)
			return;

		ChartBoostAndroidManager.didCacheInterstitialEvent -= didCacheInterstitialEvent;
		ChartBoostAndroidManager.didFailToLoadInterstitialEvent -= didFailToLoadInterstitialEvent;
		ChartBoostAndroidManager.didFinishInterstitialEvent -= didFinishInterstitialEvent;
	}

	
	/// <summary>
	/// Requests a download only when nothing is cached yet, so repeated calls do not start
	/// duplicate loads.
	/// </summary>
	public static void CacheAd(){
		if (!ChartBoostAndroid.hasCachedInterstitial(Location))
			ChartBoostAndroid.cacheInterstitial(Location);
	}

	
	/// <summary>
	/// Returns false for pro users or after a tutorial run. A cached ad is shown and returns true.
	/// In the editor it logs and returns true without showing anything. Otherwise it starts caching
	/// and returns false, so a later call can succeed.
	/// </summary>
	public static bool TryShowAd (){
		if (!ShouldDisplayAds || GameManager.LastGameWasTutorial)
			return false;

		if (ChartBoostAndroid.hasCachedInterstitial(Location)){
			ChartBoostAndroid.showInterstitial(Location);
			return true;
		}
		else{
			if (Application.isEditor) {
				Debug.Log("Trying to show ad:" + Time.time);
				return true;
			}
			
			ChartBoostAndroid.cacheInterstitial(Location);
			return false;
		}
	}
	
	
	
	//didCacheInterstitial
	void didCacheInterstitialEvent(string location){
	}



	//didFinishInterstitialEvent
	void didFinishInterstitialEvent(string param){
		// Caches the next ad right away so the next TryShowAd call finds one ready.
		CacheAd();
	}
	
	//didFailToLoadInterstitial
	void didFailToLoadInterstitialEvent( string location ){
		GameManager.LogWarning("Failed to load interstitial");
	}
}


[Serializable]
public class AdsSettings : SettingsBase {
	public ChartBoostIDComponent[] ChartBoostIDs;
	public System.Collections.Generic.List<string> ExcludedModels;
}

[Serializable]
public class ChartBoostIDComponent {
	public RuntimePlatform Platform;
	public string AppID;
	public string AppSignature;
}
