// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in and events service: app events are
// written to the log (standard error) instead of being sent, and the sign-in signs in the account
// that the setting PUCK_FACEBOOK names as "id:name"; with the setting empty or unset it is cancelled.
using System;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		public static void LogAppEvent(string logEvent) { Debug.Log("Facebook event " + logEvent); }

		// signedIn gets the account's id and name; a cancelled sign-in calls nothing.
		public static void LogIn(Action<string, string> signedIn)
		{
			string account = Environment.GetEnvironmentVariable("PUCK_FACEBOOK");
			if (string.IsNullOrEmpty(account)) { Debug.Log("Facebook sign-in cancelled"); return; }
			string[] parts = account.Split(':', 2);
			Debug.Log("Facebook signed in " + parts[0]);
			signedIn(parts[0], parts[parts.Length - 1]);
		}
	}
}
