// Stand-in for the Heyzap ad SDK (an ad service that can't be had here): no ad is ready unless a
// test's own call says so (set_ready); a shown ad reports its states to the display listener,
// watched to the end unless a test sets `complete` false.
using System.Collections.Generic;

public static class HeyzapAds
{
	public const int FLAG_NO_OPTIONS = 0;
	public static string publisher_id;
	public static int options;
	public static void start(string publisherId, int flags) { publisher_id = publisherId; options = flags; }
}

public static class HZIncentivizedAd
{
	public delegate void AdDisplayListener(string state, string tag);
	static AdDisplayListener listener;
	static HashSet<string> ready = new HashSet<string>();
	public static bool complete = true;
	public static List<string> fetched = new List<string>();
	public static int shown;

	public static void set_ready(string tag, bool value) { if (value) ready.Add(tag); else ready.Remove(tag); }
	public static void setDisplayListener(AdDisplayListener l) { listener = l; }
	public static bool isAvailable(string tag) { return ready.Contains(tag); }
	public static void fetch(string tag)
	{
		fetched.Add(tag);
		report(ready.Contains(tag) ? "available" : "fetched_failed", tag);
	}
	public static void show(string tag)
	{
		if (!ready.Remove(tag)) { report("failed", tag); return; }
		shown++;
		report("show", tag);
		report(complete ? "incentivized_result_complete" : "incentivized_result_incomplete", tag);
		report("hide", tag);
	}
	static void report(string state, string tag) { if (listener != null) listener(state, tag); }
}
