using System.IO;
using UnityEngine;
using UnityEngine.UI;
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
		int coins = gd.plr_data.coins;

		// The game is closed and started again: a new scene, a new game_data reading the saved prefs.
		string saved = File.ReadAllText(PlayerPrefs.file);
		new next_scene();
		File.WriteAllText(PlayerPrefs.file, saved);
		new_start();
		gd = game_data.Instance();
		Host.start();
		frames(5);
		Assert.Equal(coins, (int)gd.plr_data.coins);
		Assert.Equal(1234, (int)gd.plr_data.hi_score);
		GameObject.Find("game").SendMessage("button_click", new[] { (int)GameState.Daily, 0 });
		frames(20);
		Assert.False(GameObject.Find("DAILY").transform.FindChild("canvas_days").FindChild("time_left").FindChild("btn_deploy").gameObject.activeSelf);
		Input.keys_down.Add(KeyCode.Escape);
		frames(20);
		GameObject.Find("game").SendMessage("button_click", new[] { (int)GameState.Scores, 0 });
		frames(20);
		Transform row = GameObject.Find("SCORES").transform.FindChild("score_table").FindChild("score_prefab(Clone)");
		Assert.Equal("Me", row.FindChild("name").FindChild("txt").GetComponent<Text>().text);
		Assert.Equal("1234", row.FindChild("score").FindChild("txt").GetComponent<Text>().text);
	}
}
