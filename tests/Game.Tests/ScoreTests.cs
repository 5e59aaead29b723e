using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScoreTests : RunnerScene
{
	game_data gd;

	void end_run(int score)
	{
		gd = game_data.Instance();
		Host.start();
		frames(5);
		gd.temp_score = score;
		run.close_death(false);
		frames(1);
	}

	Transform row(int i)
	{
		Transform t = GameObject.Find("SCORES").transform.FindChild("score_table");
		foreach (Transform r in t) if (r.name == "score_prefab(Clone)" && i-- == 0) return r;
		return null;
	}

	[Fact]
	public void a_new_record_shows_its_screen_then_results_and_heads_the_local_table()
	{
		end_run(1234);
		Assert.Equal(GameState.Record, run.get_state());
		Transform record = GameObject.Find("RECORD").transform.FindChild("Canvas");
		Assert.Equal("1234", record.FindChild("panel_score").FindChild("text").GetComponent<Text>().text);
		Assert.False(record.FindChild("panel_distance").gameObject.activeSelf);
		Assert.Equal(1234, (int)gd.plr_data.hi_score);
		frames(60);
		Assert.Equal(GameState.Results, run.get_state());

		// No score is no record: straight to the results.
		gd.temp_score = 0;
		run.close_death(false);
		Assert.Equal(GameState.Results, run.get_state());
		game.SendMessage("button_click", new[] { (int)GameState.Scores, 0 });
		frames(20);
		Assert.Equal(GameState.Scores, run.get_state());
		Assert.Equal("Me", row(0).FindChild("name").FindChild("txt").GetComponent<Text>().text);
		Assert.Equal("1234", row(0).FindChild("score").FindChild("txt").GetComponent<Text>().text);
		Assert.Equal("0", row(1).FindChild("score").FindChild("txt").GetComponent<Text>().text);
	}

	[Fact]
	public void offline_only_a_score_above_the_players_best_is_a_record_and_the_player_keeps_one_row()
	{
		end_run(700);
		Assert.Equal(GameState.Record, run.get_state());
		gd.temp_score = 1500;
		run.close_death(false);
		Assert.Equal(GameState.Record, run.get_state());
		gd.temp_score = 300;
		run.close_death(false);
		Assert.Equal(GameState.Results, run.get_state());
		Assert.Equal(1500, (int)gd.plr_data.hi_score);
		Assert.Single(gd.get_hiscores(0), h => h.player);
		Assert.Equal(1500, gd.get_hiscores(0)[0].score);
	}

	[Fact]
	public void signed_in_the_score_goes_to_the_leaderboard_that_the_table_shows()
	{
		SA_Singleton<GooglePlayConnection>.instance.account = new GooglePlayerTemplate("p1", "me", "", "", "", "");
		game.GetComponent<ad_play>().connect();
		end_run(0);
		Assert.True(gd.playservice_connected);
		gd.temp_score = 1234;
		run.close_death(false);
		Assert.Equal(GameState.Record, run.get_state());
		game.SendMessage("button_click", new[] { (int)GameState.Scores, 0 });
		frames(20);
		Assert.Equal(GameState.Scores, run.get_state());
		Assert.True(gd.leaderboard_loaded);
		Assert.Equal("me", row(0).FindChild("name").FindChild("txt").GetComponent<Text>().text);
		Assert.Equal("1234", row(0).FindChild("score").FindChild("txt").GetComponent<Text>().text);
		Assert.Equal(0, gd.playservice_rank);
		Assert.False(row(1).gameObject.activeSelf);
	}
}
