/*
 * Links a rewarded-video button to the Fyber SDK. Awake starts the SDK, while OnEnable and
 * OnDisable attach and detach the SDK callbacks and the button handler as a matching pair. The
 * callbacks keep at most one rewarded ad in rewardedVideoAd, and starting an ad or hearing that
 * none is available drops it. Any path that reaches ShowVideo plays the stored ad once and then
 * clears it.
 */
using UnityEngine;
using FyberPlugin;

public class ManagerFyber : MonoBehaviour {
	private Ad rewardedVideoAd = null;
	private RewardedVideoRequester rewardedVideoRequester;

	public SpriteButton buttonVideo;
	
	private void Awake() {
		Fyber.With("YOUR_FYBER_APP_ID").WithSecurityToken("YOUR_FYBER_SECURITY_TOKEN").Start();
		Fyber.With("YOUR_FYBER_APP_ID").WithSecurityToken("YOUR_FYBER_SECURITY_TOKEN").WithManualPrecaching().Start();
	}

	void Start () {
		rewardedVideoRequester = RewardedVideoRequester.Create();
	}

	void OnEnable()
	{
		FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable += OnAdAvailable;
		FyberCallback.AdNotAvailable += OnAdNotAvailable;
		FyberCallback.RequestFail += OnRequestFail;
		
		FyberCallback.AdStarted += OnAdStarted;	
		FyberCallback.AdFinished += OnAdFinished;

		if (buttonVideo != null) {
			buttonVideo.onTouch += ButtonVideo_onTouch;
		}
	}

	void OnDisable()
	{
		FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable -= OnAdAvailable;
		FyberCallback.AdNotAvailable -= OnAdNotAvailable;
		FyberCallback.RequestFail -= OnRequestFail;
		
		FyberCallback.AdStarted -= OnAdStarted;	
		FyberCallback.AdFinished -= OnAdFinished;

		if (buttonVideo != null) {
			buttonVideo.onTouch -= ButtonVideo_onTouch;
		}
	}

	void ButtonVideo_onTouch (DeviceInput _touchInfo, GameObject _sender)	{
		// Routes the stored ad, if any, through OnAdAvailable, which plays it via ShowVideo.
		OnAdAvailable(rewardedVideoAd);
		Debug.Log("deberiamos mostras video");
	}
	

	public void ShowVideo(){
		// Clearing right after Start keeps the same ad object from being started twice; with no
		// stored ad, the call does nothing.
		if (rewardedVideoAd != null)
		{
			rewardedVideoAd.Start();
			rewardedVideoAd = null;
		}
	}
	
	private void OnAdStarted(Ad ad)
	{
		// Only rewarded-video events touch the stored ad; events for other formats leave it as it
		// is.
		if (ad.AdFormat == AdFormat.REWARDED_VIDEO)
		{
			rewardedVideoAd = null;
		}
	}
	
	private void OnAdFinished(AdResult result)
	{
		if (result.AdFormat == AdFormat.REWARDED_VIDEO) 
		{
			Debug.Log ("Rewarded video closed with result: " + result.Status + " and message: " + result.Message);
		}
	}

	void OnAdAvailable(Ad ad)
	{
		// The new ad is kept, then played.
		if (ad != null && ad.AdFormat == AdFormat.REWARDED_VIDEO)
		{
			rewardedVideoAd = ad;
		}	
		// ShowVideo runs even when the argument was null or of another format, so a rewarded ad
		// stored earlier still gets played.
		ShowVideo();
	}
	
	private void OnAdNotAvailable(AdFormat adFormat)
	{
		if (adFormat == AdFormat.REWARDED_VIDEO)
		{
			rewardedVideoAd = null;
		}
	}
	
	
	private void OnRequestFail(RequestError error)
	{
		Debug.Log ("OnRequestError: " + error.Description);
	}
	
	public void OnNativeExceptionReceivedFromSDK(string message)
	{
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
