// Stand-in for the Chartboost ad SDK (an ad service that can't be had here): no interstitial is
// ready unless a test says so (`ready`); results go to the one listener of each kind.
using System;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		string name;
		CBLocation(string n) { name = n; }
		public override string ToString() { return name; }
	}

	public static class Chartboost
	{
		public static Action<CBLocation> didCacheInterstitial, didFailToLoadInterstitial, didCloseInterstitial;
		public static bool ready;
		public static int shown;

		public static void cacheInterstitial(CBLocation location) { report(ready ? didCacheInterstitial : didFailToLoadInterstitial, location); }
		public static void showInterstitial(CBLocation location)
		{
			if (!ready) { report(didFailToLoadInterstitial, location); return; }
			ready = false;
			shown++;
			report(didCloseInterstitial, location);
		}
		static void report(Action<CBLocation> a, CBLocation l) { if (a != null) a(l); }
	}
}
