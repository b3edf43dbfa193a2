// Stand-in for the GameAnalytics SDK: it records the events it gets, in order.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType
	{
		Source = 1,
		Sink = 2
	}

	public enum GAProgressionStatus
	{
		Start = 1,
		Complete = 2,
		Fail = 3
	}

	public static class GameAnalytics
	{
		/// <summary>Each event as "kind:field:field...".</summary>
		public static readonly List<string> events = new List<string>();

		public static void NewDesignEvent(string eventName, float eventValue) { events.Add("design:" + eventName + ":" + eventValue); }
		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) { events.Add("resource:" + flowType + ":" + currency + ":" + amount + ":" + itemType + ":" + itemId); }
		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score) { events.Add("progression:" + status + ":" + progression01 + ":" + progression02 + ":" + score); }
		/// <summary>
		/// The receipt and signature are left out of the record and nothing is validated, unlike
		/// GameAnalytics, which can check the Google Play receipt.
		/// </summary>
		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature) { events.Add("business:" + currency + ":" + amount + ":" + itemType + ":" + itemId + ":" + cartType); }
		public static void SetCustomDimension02(string customDimension) { events.Add("dimension02:" + customDimension); }
	}
}
