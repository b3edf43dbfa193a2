// Stand-ins for the ad services (Fyber, AdsLib, Burstly, Offers): plain; they record the calls.
// A requested Fyber ad is available on the next frame and a started rewarded video finishes
// (CLOSE_FINISHED) on the frame after; Fyber.NoFill makes requests fail with no ad.
using System;
using System.Collections.Generic;

namespace FyberPlugin
{
	public enum AdFormat
	{
		OFFER_WALL,
		REWARDED_VIDEO,
		INTERSTITIAL
	}

	public enum AdStatus
	{
		OK,
		Error
	}

	public enum ErrorType
	{
		ERROR_NO_INTERNET_CONNECTION,
		ERROR_INVALID_RESPONSE,
		SERVER_RETURNED_ERROR
	}

	public class RequestError
	{
		public string Description { get; internal set; }
		public override string ToString() { return Description; }
	}

	public class VirtualCurrencyResponse
	{
		public double DeltaOfCoins { get; internal set; }
		public string CurrencyId { get; internal set; }
		public string CurrencyName { get; internal set; }
		public string LatestTransactionId { get; internal set; }
	}

	public class VirtualCurrencyErrorResponse
	{
		public ErrorType Type { get; internal set; }
		public string Code { get; internal set; }
		public string Message { get; internal set; }
	}

	public class AdResult
	{
		public AdFormat AdFormat { get; internal set; }
		public AdStatus Status { get; internal set; }
		public string Message { get; internal set; }
	}

	public class Ad
	{
		public AdFormat AdFormat { get; internal set; }

		public void Start()
		{
			Fyber.calls.Add("Start " + AdFormat);
			FyberCallback.Show(this);
		}
	}

	public static class FyberCallback
	{
		public static event Action<Ad> AdAvailable;
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<RequestError> RequestFail;
		public static event Action<string> NativeError;
		public static event Action<Ad> AdStarted;
		public static event Action<AdResult> AdFinished;
		public static event Action<VirtualCurrencyResponse> VirtualCurrencySuccess;
		public static event Action<VirtualCurrencyErrorResponse> VirtualCurrencyError;

		internal static void Raise<T>(Action<T> handlers, T value)
		{
			if (handlers != null)
				handlers(value);
		}

		internal static void Answer(AdFormat format)
		{
			UnityEngine.Host.Later(() =>
			{
				if (Fyber.NoFill)
					Raise(AdNotAvailable, format);
				else
					Raise(AdAvailable, new Ad { AdFormat = format });
			});
		}

		internal static void Show(Ad ad)
		{
			Raise(AdStarted, ad);
			// Every video here ends watched to the end with status OK. Fyber can also report a
			// video that was closed early or that ended in an error.
			UnityEngine.Host.Later(() => Raise(AdFinished, new AdResult { AdFormat = ad.AdFormat, Status = AdStatus.OK, Message = "CLOSE_FINISHED" }));
		}

		internal static void AnswerCurrency()
		{
			// DeltaOfCoins is left at 0 here, whereas Fyber's server reports the coins earned
			// since the last request.
			UnityEngine.Host.Later(() => Raise(VirtualCurrencySuccess, new VirtualCurrencyResponse { CurrencyId = "coins", CurrencyName = "coins", LatestTransactionId = "" }));
		}
	}

	public class Settings
	{
		public bool notifyOnReward { get; private set; } = true;
		public bool notifyOnCompletion { get; private set; } = true;

		public void NotifyUserOnReward(bool notify) { notifyOnReward = notify; }
		public void NotifyUserOnCompletion(bool notify) { notifyOnCompletion = notify; }
	}

	public class Fyber
	{
		/// <summary>Every call the game made, in order.</summary>
		public static readonly List<string> calls = new List<string>();

		/// <summary>Set to make every ad request come back with no ad.</summary>
		public static bool NoFill;

		public string appId { get; private set; }

		public static Fyber With(string appId)
		{
			calls.Add("With " + appId);
			return new Fyber { appId = appId };
		}

		/// <summary>
		/// Both calls change nothing here, whereas the Fyber SDK keeps the security token and
		/// switches to manual precaching.
		/// </summary>
		public Fyber WithSecurityToken(string securityToken) { return this; }
		public Fyber WithManualPrecaching() { return this; }
		public Settings Start() { calls.Add("Start"); return new Settings(); }
	}

	public static class FyberLogger
	{
		/// <summary>
		/// The body is empty, so logging stays off whatever is passed, unlike the Fyber SDK, which
		/// turns its log output on.
		/// </summary>
		public static void EnableLogging(bool enable) { }
	}

	public static class IntegrationAnalyzer
	{
		/// <summary>
		/// The call is only recorded; no test suite screen opens, as it would in the Fyber SDK.
		/// </summary>
		public static void ShowTestSuite() { Fyber.calls.Add("ShowTestSuite"); }
	}

	public abstract class Requester<T> where T : Requester<T>
	{
		protected abstract AdFormat Format { get; }

		public void Request()
		{
			Fyber.calls.Add("Request " + GetType().Name);
			Send();
		}

		internal virtual void Send() { FyberCallback.Answer(Format); }
	}

	public class RewardedVideoRequester : Requester<RewardedVideoRequester>
	{
		protected override AdFormat Format { get { return AdFormat.REWARDED_VIDEO; } }
		public static RewardedVideoRequester Create() { return new RewardedVideoRequester(); }
		public RewardedVideoRequester WithVirtualCurrencyRequester(VirtualCurrencyRequester r) { return this; }
	}

	public class InterstitialRequester : Requester<InterstitialRequester>
	{
		protected override AdFormat Format { get { return AdFormat.INTERSTITIAL; } }
		public static InterstitialRequester Create() { return new InterstitialRequester(); }
	}

	public class OfferWallRequester : Requester<OfferWallRequester>
	{
		protected override AdFormat Format { get { return AdFormat.OFFER_WALL; } }
		public static OfferWallRequester Create() { return new OfferWallRequester(); }
	}

	public class VirtualCurrencyRequester : Requester<VirtualCurrencyRequester>
	{
		protected override AdFormat Format { get { return AdFormat.REWARDED_VIDEO; } }
		public static VirtualCurrencyRequester Create() { return new VirtualCurrencyRequester(); }
		internal override void Send() { FyberCallback.AnswerCurrency(); }
	}
}

namespace AdsLib
{
	/// <summary>AdMob through AdsLib: a cached interstitial is ready once cached, and shown once.</summary>
	public static class AdsLibManager
	{
		public static readonly List<string> calls = new List<string>();
		static bool cached;

		public static void Init(string gameObjectName) { calls.Add("Init " + gameObjectName); }
		public static void InitAdNetwork(string network) { calls.Add("InitAdNetwork " + network); }

		public static void CacheInterstitial(string gameObjectName)
		{
			calls.Add("CacheInterstitial");
			cached = true;
		}

		public static void CacheInterstitialWithPlacement(string gameObjectName, string placement)
		{
			calls.Add("CacheInterstitialWithPlacement " + placement);
			cached = true;
		}

		public static bool IsInterstitialCached() { return cached; }

		public static void ShowCachedInterstitial(string gameObjectName)
		{
			calls.Add("ShowCachedInterstitial");
			cached = false;
		}

		public static void ShowCachedInterstitialWithPlacement(string gameObjectName, string placement)
		{
			calls.Add("ShowCachedInterstitialWithPlacement " + placement);
			cached = false;
		}

		internal static void Reset()
		{
			calls.Clear();
			cached = false;
		}
	}
}

/// <summary>Burstly banners, fullscreen ads and offerwall: records the calls; the offerwall is cached once started.</summary>
public static class BurstlyBinding
{
	public static readonly List<string> calls = new List<string>();
	public static bool bannersShown { get; private set; }
	static bool offerwallStarted;

	public static void Start() { calls.Add("Start"); }
	public static void StartOfferwall() { calls.Add("StartOfferwall"); offerwallStarted = true; }
	public static bool GetOfferwallCached() { return offerwallStarted; }
	public static void ShowOfferwall(bool b) { calls.Add("ShowOfferwall"); }
	public static void ShowBanners() { calls.Add("ShowBanners"); bannersShown = true; }
	public static void ShowBannersPostCloseOfferwall() { calls.Add("ShowBannersPostCloseOfferwall"); bannersShown = true; }
	public static void HideBanners() { calls.Add("HideBanners"); bannersShown = false; }
	public static void ShowFullscreen() { calls.Add("ShowFullscreen"); }

	internal static void Reset()
	{
		calls.Clear();
		bannersShown = false;
		offerwallStarted = false;
	}
}

public static class OffersBinding
{
	public static readonly List<string> calls = new List<string>();

	public static void Close() { calls.Add("Close"); }
}
