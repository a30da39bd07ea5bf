// Stand-in for the app store that PurchaseManager asks: there is no store or billing here, so every
// purchase answers unpaid. Only a test may set it to answer paid.
using System;
using UnityEngine;

public static class AppStore
{
	internal static bool paid;

	public static void Purchase(string productId, Action<bool> onResult)
	{
		Debug.Log("AppStore: " + productId + (paid ? " paid" : " unpaid"));
		onResult(paid);
	}
}
