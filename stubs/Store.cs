// Stand-in for the app store's in-app purchases, a payment service behind InAppPurchaseManager:
// each purchase is answered at once, and unpaid. Only a test's own call (internal, seen by the
// tests alone) makes it answer paid, until the next Driver.Reset.
using System;
using UnityEngine;

public static class Store
{
	static bool paying;

	static Store() { Driver.OnReset += () => { paying = false; }; }

	internal static void PayForTests() { paying = true; }

	// paid runs only when the store answers paid.
	public static void Buy(string productId, Action paid)
	{
		Debug.Log("Store " + productId + (paying ? " paid" : " unpaid"));
		if (paying) paid();
	}
}
