/*
 * Checks that progress survives a restart. The test takes the daily reward, ends a run with a
 * record of 1234, signs in, and keeps the coin count. It then copies the prefs file, builds a new
 * scene, writes the file back and makes game_data read it again. Finally it expects the coins, the
 * record, the hidden daily button, the local table and a sign-in that happens again by itself.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : RunnerScene
{
	class next_scene : RunnerScene { }

	[Fact]
	public void the_days_coins_and_a_record_are_there_on_the_next_start()
	{
		game_data gd = game_data.Instance();
		gd.plr_data.current_crystal = 3;
		Host.start();
		frames(5);
		game.SendMessage("button_click", new[] { (int)GameState.Daily, 0 });
		frames(20);
		GameObject.Find("DAILY").GetComponent<daily>().button_click(new[] { 1 });
		gd.temp_score = 1234;
		run.close_death(false);
		SA_Singleton<GooglePlayConnection>.instance.account = new GooglePlayerTemplate("p1", "me", "", "", "", "");
		game.GetComponent<ad_play>().connect();
		frames(1);
		// The count is taken after the daily click and the run, so the restarted game must give
		// back exactly this value.
		int coins = gd.plr_data.coins;

		// The game is closed and started again: a new scene, a new game_data reading the saved prefs.
		string saved = File.ReadAllText(PlayerPrefs.file);
		// Building a second scene runs Scene's constructor, which deletes the prefs file. The text
		// read just before is then the only copy, so it is written back before new_start reloads
		// it.
		new next_scene();
		File.WriteAllText(PlayerPrefs.file, saved);
		new_start();
		// new_start cleared the cached instance, so this builds a fresh game_data from the
		// reloaded prefs.
		gd = game_data.Instance();
		Assert.True(gd.use_playservice);
		SA_Singleton<GooglePlayConnection>.instance.account = new GooglePlayerTemplate("p1", "me", "", "", "", "");
		Host.start();
		frames(5);
		Assert.Equal(coins, (int)gd.plr_data.coins);
		Assert.Equal(1234, (int)gd.plr_data.hi_score);
		GameObject.Find("game").SendMessage("button_click", new[] { (int)GameState.Daily, 0 });
		frames(20);
		Assert.False(GameObject.Find("DAILY").transform.FindChild("canvas_days").FindChild("time_left").FindChild("btn_deploy").gameObject.activeSelf);
		Assert.Equal("Me", gd.get_hiscores(0)[0].name);
		Assert.Equal(1234, gd.get_hiscores(0)[0].score);

		// Signed in before: the Scores screen connects again by itself.
		Input.keys_down.Add(KeyCode.Escape);
		frames(20);
		GameObject.Find("game").SendMessage("button_click", new[] { (int)GameState.Scores, 0 });
		frames(20);
		Assert.True(gd.playservice_connected);
	}
}
