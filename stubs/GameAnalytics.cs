// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK), an analytics service: events are written
// to the log (standard error) instead of being sent.
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType { Source = 1, Sink = 2 }

	public static class GameAnalytics
	{
		public static void NewDesignEvent(string eventName) { Debug.Log("GameAnalytics design " + eventName); }

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Debug.Log("GameAnalytics resource " + flowType + " " + amount + " " + currency + " " + itemType + " " + itemId);
		}

		public static void SetCustomDimension01(string dimension) { Debug.Log("GameAnalytics dimension01 " + dimension); }
	}
}
