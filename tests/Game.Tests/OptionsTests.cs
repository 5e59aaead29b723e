/*
 * Walks the options screen. Toggles are clicked, sharing and the play-services connection are
 * tried, and a fresh start shows the settings were saved.
 */
using UnityEngine;
using Xunit;

public class OptionsTests : RunnerScene
{
	[Fact]
	public void the_toggles_are_saved_share_is_asked_and_play_services_connect()
	{
		game_data gd = game_data.Instance();
		AudioSource sfx = make("sfx").AddComponent<AudioSource>();
		sfx.gameObject.AddComponent<sound_opt_check>();
		Host.start();
		frames(5);
		gd.set_music(new AudioClip(), true);
		gd.schedule_remindme_notification();
		game.SendMessage("button_click", new[] { (int)GameState.Options, 0 });
		frames(20);
		Assert.Equal(GameState.Options, run.get_state());
		options opt = GameObject.Find("OPTIONS").GetComponent<options>();
		// These four clicks together turn off sound, music and notifications and turn cheats on,
		// as the reloaded values show.
		foreach (int b in new[] { 1, 2, 3, 6 }) opt.button_click(new[] { b, 0 });
		frames(1);
		Assert.False(sfx.enabled);
		Assert.False(GameObject.Find("GameMusic").GetComponent<AudioSource>().isPlaying);
		// With notifications off, the reminder scheduled above is dropped.
		Assert.Empty(SA_Singleton<AndroidNotificationManager>.instance.notifications);
		Assert.True(gd.plr_data.check_area_completed(15));

		int shared = AndroidSocialGate.shared.Count;
		opt.button_click(new[] { 4, 0 });
		// The share button asks the social gate once.
		Assert.Equal(shared + 1, AndroidSocialGate.shared.Count);
		SA_Singleton<GooglePlayConnection>.instance.account = new GooglePlayerTemplate("p1", "me", "", "", "", "");
		opt.button_click(new[] { 5, 0 });
		frames(2);
		Assert.True(gd.playservice_connected);

		// new_start reloads the game data, so the values read after it are the saved ones.
		new_start();
		gd = game_data.Instance();
		Assert.Equal(new[] { 0, 0, 0, 1 }, new[] { gd.sounds, gd.music, gd.notifies, gd.cheats });
	}
}
