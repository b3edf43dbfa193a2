/*
 * Forwards game events unchanged to the GameAnalytics SDK, one SDK call per static method, with no
 * checks, buffering or defaults added on the way. The business method uses the Google Play
 * variant, so it takes the purchase receipt and signature along with the price data.
 */
using GameAnalyticsSDK;

/// <summary>
/// Hands the game's analytics events on to GameAnalytics.
/// </summary>
public static class AnalyticsManager
{
	public static void LlamoDesign(string _eventId, float _value)
	{
		GameAnalytics.NewDesignEvent(_eventId, _value);
	}

	public static void LlamoResource(GAResourceFlowType _flow, string _currency, float _amount, string _itemType, string _itemId)
	{
		GameAnalytics.NewResourceEvent(_flow, _currency, _amount, _itemType, _itemId);
	}

	/// <summary>
	/// Only two progression levels are passed, so events logged here never carry a third level.
	/// </summary>
	public static void LlamoProgression(GAProgressionStatus _status, string _progression01, string _progression02, int _score)
	{
		GameAnalytics.NewProgressionEvent(_status, _progression01, _progression02, _score);
	}

	public static void LlamoBussines(string _currency, int _amount, string _itemType, string _itemId, string _cartType, string _receipt, string _signature)
	{
		GameAnalytics.NewBusinessEventGooglePlay(_currency, _amount, _itemType, _itemId, _cartType, _receipt, _signature);
	}

	public static void LlamoCustomDimension2(string _dimension)
	{
		GameAnalytics.SetCustomDimension02(_dimension);
	}
}
