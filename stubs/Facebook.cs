// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in and events service: app events are
// written to the log (standard error) instead of being sent.
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		public static void LogAppEvent(string logEvent) { Debug.Log("Facebook event " + logEvent); }
	}
}
