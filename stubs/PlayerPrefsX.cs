// Stand-in for PlayerPrefsX, a community utility: int arrays kept in PlayerPrefs, here as one
// string of comma-separated numbers under the key.
using System;
using UnityEngine;

public static class PlayerPrefsX
{
	public static int[] GetIntArray(string key)
	{
		string value = PlayerPrefs.GetString(key);
		return value == string.Empty ? new int[0] : Array.ConvertAll(value.Split(','), int.Parse);
	}

	public static bool SetIntArray(string key, int[] intArray)
	{
		PlayerPrefs.SetString(key, string.Join(",", intArray));
		return true;
	}
}
