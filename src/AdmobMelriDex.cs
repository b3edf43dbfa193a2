/*
 * Sets up the AdsLib plugin with the AdMob network on a persistent object, caches an interstitial
 * at start and shows it on request. Plugin callbacks arrive in the On methods, which log and track
 * whether a cached interstitial is ready.
 */
using UnityEngine;
using AdsLib;
using System;

public class AdmobMelriDex : MonoBehaviour {

	public static string Admob = "AdMob";
	
	bool cachedInterstitialAvailable = false;

	public static Boolean vengoSplash;
	

	void Awake ()
	{
		// Init runs before the network is initialised and before Start requests the first
		// interstitial.
		Init();
		AdsLibManager.InitAdNetwork(Admob);
		// The object is kept across scene loads, so the same instance stays in place after the
		// first scene.
		DontDestroyOnLoad(gameObject);
	}
	
	void Start()
	{
		CacheInterstitial();
		vengoSplash = true;
	}

	void Destroy()
	{
		
	}
	
	public void Init()
	{		
		AdsLibManager.Init(name);
	}
	
	public void CacheInterstitial()
	{
		AdsLibManager.CacheInterstitial(name);
	}
	
	public void CacheInterstitialWithPlacement()
	{
		AdsLibManager.CacheInterstitialWithPlacement(name, "Splash");
	}
	
	public void ShowCachedInterstitial()
	{
		// Readiness comes from the plugin's own check, not from cachedInterstitialAvailable; if
		// nothing is cached, the only result is a log line.
		if(AdsLibManager.IsInterstitialCached())
			AdsLibManager.ShowCachedInterstitial(name);
		else
			Debug.Log("el cacheo del intersticial fallo y no se pudo mostrar");
	}

	public void ShowCachedInterstitialWithPlacement()
	{
		AdsLibManager.ShowCachedInterstitialWithPlacement(name, "Splash");
	}

	public void OnCacheInterstitialSucceeded(string message)
	{
		Debug.Log(" *** [AdsLib/AdsLibTest] OnCacheInterstitialSucceeded: " + message);
		
		cachedInterstitialAvailable = true;
	}

	public void OnCacheInterstitialFailed(string message)
	{
		Debug.Log(" *** [AdsLib/AdsLibTest] OnCacheInterstitialFailed: " + message);
		
		cachedInterstitialAvailable = false;
	}

	public void OnInterstitialDisplayed(string message)
	{
		Debug.Log(" *** [AdsLib/AdsLibTest] OnInterstitialDisplayed: " + message);
		
		cachedInterstitialAvailable = false;
	}
	
	public void OnInterstitialDismissed(string message)
	{
		Debug.Log(" *** [AdsLib/AdsLibTest] OnInterstitialDismissed: " + message);
		
		cachedInterstitialAvailable = false;
	}

	public void OnInterstitialLeftApp(string message)
	{
		Debug.Log(" *** [AdsLib/AdsLibTest] OnInterstitialLeftApp: " + message);
		
		cachedInterstitialAvailable = false;
	}
}
