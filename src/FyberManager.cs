/*
 * Wraps the Fyber SDK: it starts the SDK once on a persistent object, requests offer wall,
 * interstitial and rewarded video ads, and holds each ad the SDK reports as available until it is
 * shown. Rewarded video is driven by LoadVideoReward, which adds success and failure callbacks and
 * requests a video; the SDK's availability callback then starts that video at once. When the video
 * finishes or any request fails, the matching callbacks run and all subscriptions are cleared, so
 * each added callback fires at most once. The SDK events are hooked in OnEnable and unhooked in
 * OnDisable.
 */
using UnityEngine;
using System.Collections;
using FyberPlugin;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.CodeDom;
using ex2D;

/// <summary>
/// Fyber manager.
/// </summary>
public class FyberManager: Singleton<FyberManager> {
	public static int counterHaTerminado = 0;

	[SerializeField]
	private string androidAppID;
	[SerializeField]
	private string androidSecurityToken;

	[SerializeField]
	private string IOSAppID;
	[SerializeField]
	private string IOSSecurityToken;

	/// <summary>
	/// Each slot holds the last ad reported available for its format, and it is set to null once
	/// that ad is started or reported unavailable.
	/// </summary>
	private Ad videoAd;
	private Ad interstitialAd;
	private Ad ofwAd;
	private Settings settings;
	public static bool abortoVideo;

	private List<EventHandler> listEventHandler; 
	
	public delegate void VideoEvent ();
	/// <summary>
	/// These are multicast: every LoadVideoReward call adds a handler, and ClearAllSubscriptions
	/// drops all of them together.
	/// </summary>
	public event VideoEvent onVideoFinish;
	public event VideoEvent onVideoFail;
	
	void Awake () {
		string appId = "YOUR_FYBER_APP_ID"; 
		string secToken = "YOUR_FYBER_SECURITY_TOKEN";

		// The settings returned by Start are kept so the notification toggles below apply to the
		// same session.
		settings = Fyber.With (appId)
			.WithSecurityToken (secToken)
			.Start ();

		FyberLogger.EnableLogging (true);

		settings.NotifyUserOnReward (false);
		settings.NotifyUserOnCompletion (false);
		DontDestroyOnLoad (this);
		
		// This will test your Fyber integration
		if (Debug.isDebugBuild) {
			IntegrationAnalyzer.ShowTestSuite ();
		}
	}
	
	void OnEnable () {
		//Ad Format Request Events, for example if an Ad is Availble
		FyberCallback.AdAvailable += OnAdAvailable;
		FyberCallback.AdNotAvailable += OnAdNotAvailable;

		//Request Error
		FyberCallback.RequestFail += OnRequestFail;
		// An unavailable ad of any format also runs the failure path, so a request with no fill
		// runs onVideoFail and clears the callbacks, besides setting the slot to null.
		FyberCallback.AdNotAvailable += OnRequestFail;
		
		//Native Error
		FyberCallback.NativeError +=  OnNativeExceptionReceivedFromSDK;
		
		// Reward by Virtual currency Error
		FyberCallback.VirtualCurrencyError += OnRequestFail;
		
		// What is happening to the Ad Format
		
		// Ad e.g. Fyber Marketplace Video or Offerwall was started
		FyberCallback.AdStarted += OnAdStarted;
		
		// Ad e.g. Fyber Marketplace Video or Offerwall has finished
		FyberCallback.AdFinished += OnAdFinished;
		
		// Virtual Currency callbacks:

		// When a VCS response is received.
		FyberCallback.VirtualCurrencySuccess += OnCurrencyResponse;

		// When a VCS request fails.
		FyberCallback.VirtualCurrencyError += OnCurrencyErrorResponse;

		// Native exceptions are signaled using the following event.
		FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;

	}

	void OnDisable () {
		FyberCallback.AdAvailable -= OnAdAvailable;
		FyberCallback.AdNotAvailable -= OnAdNotAvailable;
		FyberCallback.RequestFail -= OnRequestFail;
		FyberCallback.AdNotAvailable -= OnRequestFail;
		FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
		FyberCallback.VirtualCurrencyError -= OnRequestFail;
		FyberCallback.AdStarted -= OnAdStarted;
		FyberCallback.AdFinished -= OnAdFinished;
		FyberCallback.VirtualCurrencySuccess -= OnCurrencyResponse;
		FyberCallback.VirtualCurrencyError -= OnCurrencyErrorResponse;
		FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
	}

	/*
	 * Request ads
	 */
	public void OfferWallRequest()
	{
		OfferWallRequester.Create ()
			.Request ();
	}

    public void LoadVideoReward(Action videoFinished, Action videoFail)
    {
        // The actions are wrapped in lambdas, so they cannot be removed one by one; the only
        // removal is ClearAllSubscriptions after a finish or failure.
        onVideoFinish += () => { videoFinished(); };
        onVideoFail += () => { videoFail(); };
		Debug.Log("Added subscriptions: " + videoFinished.Method.Name + " " + videoFail.Method.Name);
        // The video is shown from OnAdAvailable as soon as the SDK reports it, with no separate
        // show call.
        RewardedVideoRequest();
    }
    
	void ClearAllSubscriptions()
	{
		Debug.Log ("Clearing subscriptions");
		onVideoFinish = null;
		onVideoFail = null;
	}

	private void RewardedVideoRequest()
	{
		RewardedVideoRequester.Create ()
            .Request ();
	}
	public void RewardedVideoRequest(VirtualCurrencyRequester virtualCurrencyRequester)
	{
		RewardedVideoRequester.Create ()
			.WithVirtualCurrencyRequester (virtualCurrencyRequester)
			.Request ();
	}

	public void InterstitialRequest()
	{
		InterstitialRequester.Create ()
			.Request ();
	}

	public void VirtualCurrencyRequest()
	{
		VirtualCurrencyRequester.Create ()
			.Request ();
	}
	
	/*
	 * Show ads
	 */
	public void ShowOfferWall()
	{
		if (null != ofwAd) {
			ofwAd.Start ();
			// Setting the slot to null after Start means a second show call does nothing until a
			// new ad is requested and reported.
			ofwAd = null;
		}
	}

	private void ShowVideo()
	{
		if (null != videoAd) {
			videoAd.Start ();
			videoAd = null;
		} else {
			Debug.LogError ("Null Reference, no hay video que valga...");
		}
	}

	public void ShowInterstitial()
	{		
		if (null != interstitialAd) {
			interstitialAd.Start ();
			interstitialAd = null;
		}
	}

	/*
	 * Response managers
	 */
	private void OnAdAvailable (Ad ad)
	{
		// A rewarded video starts as soon as it arrives; interstitial and offer wall ads are only
		// stored for a later Show call.
		switch ((FyberPlugin.AdFormat)ad.AdFormat) {
		case FyberPlugin.AdFormat.REWARDED_VIDEO:
			videoAd = ad;
			ShowVideo();
			break;
		case FyberPlugin.AdFormat.INTERSTITIAL:
			interstitialAd = ad;
			break;
		case FyberPlugin.AdFormat.OFFER_WALL:
			ofwAd = ad;
			break;
		default:
			break;
		}
	}

	private void OnAdNotAvailable (AdFormat adFormat)
	{
		switch ((FyberPlugin.AdFormat)adFormat) {
		case FyberPlugin.AdFormat.OFFER_WALL:
			ofwAd = null;
			break;
		case FyberPlugin.AdFormat.REWARDED_VIDEO:
			videoAd = null;
			break;
		case FyberPlugin.AdFormat.INTERSTITIAL:
			interstitialAd = null;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// This handler is generic so it can take the SDK's differing error payloads; only their text
	/// form is used.
	/// </summary>
	private void OnRequestFail<T> (T error)
	{
		Debug.Log ("OnRequestError: " + error);
		if (onVideoFail != null)
			onVideoFail();
		ClearAllSubscriptions();
	}

	private void OnAdStarted (Ad ad)
	{
		
		Debug.Log ("onAdStarted() - " + ((null != ad) ? ad.AdFormat.ToString() : "null"));
		switch ((FyberPlugin.AdFormat)ad.AdFormat) {
		case FyberPlugin.AdFormat.OFFER_WALL:
			ofwAd = null;
			break;
		case FyberPlugin.AdFormat.REWARDED_VIDEO:
			videoAd = null;
			// The loading popup is hidden once video playback has begun.
			if(Hud.popUpLoadingVideo != null)
				Hud.popUpLoadingVideo.SetActive(false);
			break;
		case FyberPlugin.AdFormat.INTERSTITIAL:
			interstitialAd = null;
			break;
		default:
			break;
		}
		
	}

	IEnumerator   OnAdFinishedInEditor()
	{
		yield return new WaitForSeconds(3);
		if (onVideoFinish != null)
			onVideoFinish();
		ClearAllSubscriptions();
	}

	private void OnAdFinished (AdResult result)
	{
		Debug.Log ("OnAdFinished. Ad " + result.AdFormat + 
		                " finished with status: " + result.Status + " and message: " + result.Message);
		switch ((FyberPlugin.AdFormat)result.AdFormat) {
		case FyberPlugin.AdFormat.OFFER_WALL:
			Debug.Log ("Ofw closed with result: " + result.Status + "and message: "
			                + result.Message);
			break;
		case FyberPlugin.AdFormat.REWARDED_VIDEO:
			Debug.Log ("video closed with result: " + result.Status + "and message: "
			                + result.Message);
			// The outcome is told apart by the message string: only CLOSE_FINISHED fires the
			// reward, and any other message the failure.
			if (result.Message == "CLOSE_FINISHED")
			{
				// The completion analytics event is sent only when ReviveMenu.pulsoButtonVideo is
				// false; the reward callbacks run either way.
				if(!ReviveMenu.pulsoButtonVideo)
				AnalyticsManager.LlamoDesign("ads:video:complete:Status_OK",0);

				if (onVideoFinish != null)
					onVideoFinish();
			}
			else
			{
					// On any other message the abort flag is set, a failure event is logged,
					// StatsMenu's continue button collider is enabled again and the failure
					// callbacks run.
					abortoVideo = true;
					AnalyticsManager.LlamoDesign("ads:video:fail:Status_FAIL:no_complete",0);
					StatsMenu.continueButton.GetComponent<BoxCollider>().enabled = true;
					if (onVideoFail != null)
						onVideoFail();
			}
			// Subscriptions are cleared after both outcomes, so a later video request starts with
			// no leftover callbacks.
			ClearAllSubscriptions();
			break;
		case FyberPlugin.AdFormat.INTERSTITIAL:
			Debug.Log ("interstitial closed with result: " + result.Status + "and message: "
			                + result.Message);
			break;
		}
		
	}


	/// <summary>
	/// Only logs the VCS result; no balance is changed here.
	/// </summary>
	public void OnCurrencyResponse (VirtualCurrencyResponse response) {
		Debug.Log ("Delta of coins: " + response.DeltaOfCoins + ". Transaction ID: " + response.LatestTransactionId + 
		       ".\nCurreny ID: " + response.CurrencyId + ". Currency Name: " + response.CurrencyName);
	}

	public void OnCurrencyErrorResponse (VirtualCurrencyErrorResponse vcsError) {
		Debug.Log (String.Format ("Delta of coins request failed.\nError Type: {0}\nError Code: {1}\nError Message: {2}", 
		                               vcsError.Type, vcsError.Code, vcsError.Message));
	}

	public void OnNativeExceptionReceivedFromSDK (String message) {
		Debug.LogError (message);
	}
}
