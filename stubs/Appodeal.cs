// Stand-in for the Appodeal ad SDK (AppodealAds.Unity.Api.Appodeal and IInterstitialAdListener):
// no network. After initialize an interstitial counts as loaded; show prints a line, marked when
// initialize had no consent, and tells the listener it was shown and closed; show before
// initialize throws, as an SDK never started would.
using System;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
	using AppodealAds.Unity.Common;

	public class Appodeal
	{
		public const int INTERSTITIAL = 3;
		internal static bool initialized, consent;
		static IInterstitialAdListener listener;

		public static void disableLocationPermissionCheck() { }
		public static void setTesting(bool test) { }
		public static void initialize(string appKey, int adTypes, bool hasConsent) { initialized = true; consent = hasConsent; }
		public static void setInterstitialCallbacks(IInterstitialAdListener adListener) => listener = adListener;
		public static bool isLoaded(int adTypes) => initialized;

		public static bool show(int adTypes)
		{
			if (!initialized) throw new InvalidOperationException("Appodeal is not initialized");
			Debug.Log("Appodeal: interstitial shown" + (consent ? "" : ", not personalised"));
			listener?.onInterstitialShown();
			listener?.onInterstitialClosed();
			return true;
		}
	}
}

namespace AppodealAds.Unity.Common
{
	public interface IInterstitialAdListener
	{
		void onInterstitialLoaded(bool isPrecache);
		void onInterstitialFailedToLoad();
		void onInterstitialShown();
		void onInterstitialClosed();
		void onInterstitialClicked();
	}
}
