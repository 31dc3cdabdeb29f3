// Stand-in for the Heyzap ads SDK (Heyzap), an ad service: no ads are shown. A fetched rewarded
// video is ready at once, and showing it reports that it was watched to the end.
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;
		public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1 << 0;

		public static void Start(string publisherId, int options) { Debug.Log("Heyzap started"); }
	}

	public static class HZInterstitialAd
	{
		public static void Show() { Debug.Log("Heyzap interstitial shown"); }
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static AdDisplayListener listener;
		static bool available;

		static HZIncentivizedAd() { Driver.OnReset += () => { listener = null; available = false; }; }

		public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
		public static void Fetch() { available = true; }
		public static bool IsAvailable() { return available; }

		public static void Show()
		{
			if (!available) return;
			available = false;
			listener?.Invoke("incentivized_result_complete", "default");
		}
	}
}
