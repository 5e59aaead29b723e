/*
 * Checks video_jukebox with two ad networks. A ready Heyzap video watched to the end reports
 * completed, with its context, to the caller. With no video ready, nothing plays and Heyzap is
 * asked to fetch one. A skipped Unity Ads video reports failed. Played videos leave Time.timeScale
 * at 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class PluginTests : Scene
{
	/// <summary>The object that asked for a video: it hears back video_completed or video_failed.</summary>
	public class video_caller : MonoBehaviour
	{
		/// <summary>
		/// Each reply is kept as its message name followed by the context it carried.
		/// </summary>
		public List<string> heard = new List<string>();
		void video_completed(int ctx) { heard.Add("completed " + ctx); }
		void video_failed(int ctx) { heard.Add("failed " + ctx); }
	}

	video_jukebox jukebox;
	video_caller caller;

	public PluginTests()
	{
		// Neither network starts ready. Heyzap videos complete and Unity Ads videos finish unless
		// a test changes this.
		HZIncentivizedAd.set_ready("default", false);
		HZIncentivizedAd.complete = true;
		Advertisement.set_ready("", false);
		Advertisement.result_to_give = ShowResult.Finished;
		jukebox = make("game").AddComponent<video_jukebox>();
		jukebox.heyzap = new video_network_heyzap();
		jukebox.unityads = new video_network_unityads();
		caller = make("death").AddComponent<video_caller>();
		Host.start();
	}

	[Fact]
	public void a_ready_video_watched_to_the_end_reaches_the_caller_with_its_context()
	{
		HZIncentivizedAd.set_ready("default", true);

		// The third argument is the context passed back to the caller.
		jukebox.play_video(caller.gameObject, -1, 3);

		Assert.Equal(new[] { "completed 3" }, caller.heard);
		Assert.Equal(1f, Time.timeScale);
		// The watched video is used up, so Heyzap reports none available.
		Assert.False(HZIncentivizedAd.isAvailable("default"));
	}

	[Fact]
	public void with_no_video_ready_nothing_plays_and_heyzap_is_asked_to_fetch_one()
	{
		int fetches = HZIncentivizedAd.fetched.Count;

		jukebox.play_video(caller.gameObject, -1, 2);

		Assert.Empty(caller.heard);
		Assert.False(jukebox.get_video_available());
		Assert.Equal(fetches + 1, HZIncentivizedAd.fetched.Count);
	}

	[Fact]
	public void a_skipped_unity_ads_video_reports_failed_and_resumes_the_game()
	{
		Advertisement.set_ready("", true);
		Advertisement.result_to_give = ShowResult.Skipped;

		jukebox.play_video(caller.gameObject, -1, 1);

		Assert.Equal(new[] { "failed 1" }, caller.heard);
		Assert.Equal(1f, Time.timeScale);
	}
}
