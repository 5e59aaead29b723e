// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service that can't be had here:
// no ad is ready unless a test's own call says so (set_ready); a shown ad reports its result
// (result_to_give, Finished by default) through the caller's callback.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }
	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
		public bool pause;
		public string gamerSid;
	}
	public static class Advertisement
	{
		[Flags] public enum DebugLevel { NONE = 0, ERROR = 1, WARNING = 2, INFO = 4, DEBUG = 8 }
		public static DebugLevel debugLevel;
		public static bool isSupported = true;
		public static bool isInitialized;
		public static bool isShowing;
		public static string gameId;
		public static bool testMode;
		static HashSet<string> ready = new HashSet<string>();
		public static ShowResult result_to_give = ShowResult.Finished;
		public static int shown;

		public static void set_ready(string zone, bool value) { if (value) ready.Add(zone ?? ""); else ready.Remove(zone ?? ""); }
		public static void Initialize(string id, bool test) { gameId = id; testMode = test; isInitialized = true; }
		public static bool isReady() { return isReady(null); }
		public static bool isReady(string zone) { return isInitialized && ready.Contains(zone ?? ""); }
		public static void Show() { Show(null, null); }
		public static void Show(string zone) { Show(zone, null); }
		public static void Show(string zone, ShowOptions options)
		{
			ShowResult r = isReady(zone) ? result_to_give : ShowResult.Failed;
			shown++;
			if (options != null && options.resultCallback != null) options.resultCallback(r);
		}
	}
}
