/*
 * Checks how a finished run's score reaches the record screen, the player's best and the scores
 * table, offline and signed in. end_run starts the game, sets the run's score and ends it with
 * close_death. Later runs in a test just set temp_score and call close_death again, with no frames
 * between, so the state they check is set at once. row reads the table's cloned rows in order.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScoreTests : RunnerScene
{
	game_data gd;

	/// <summary>
	/// Keeps game_data in the field for the asserts, and gives the game 5 frames of start-up before
	/// the run ends with the given score.
	/// </summary>
	void end_run(int score)
	{
		gd = game_data.Instance();
		Host.start();
		frames(5);
		gd.temp_score = score;
		run.close_death(false);
		frames(1);
	}

	/// <summary>
	/// Counts down i over the table's children, skipping any that are not cloned score rows, such
	/// as the clip one test adds. row(0) is the first clone, and an index past the last clone gives
	/// null.
	/// </summary>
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
		// At the 0.1 s frame step of frames, 60 frames are 6 simulated seconds on the record
		// screen before results are expected.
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
		// The second row holds the zero score, ranked below the player's 1234.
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
		// Three runs of 700, 1500 and 300 must leave exactly one local entry marked as the player,
		// holding the best, 1500.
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
		// Rank 0 means the player's 1234 is first on the board.
		Assert.Equal(0, gd.playservice_rank);
		// The board holds one score, so the second row is hidden rather than filled from the local
		// table.
		Assert.False(row(1).gameObject.activeSelf);
	}

	[Fact]
	public void offline_a_face_past_the_atlas_first_row_shows_its_cell_and_a_drag_brings_the_fiftieth_row_into_view()
	{
		Transform table = GameObject.Find("SCORES").transform.FindChild("score_table");
		// A 600-unit-high clip under the table sets the visible height that the drag below must
		// keep the last row within.
		make("clip", table, true).GetComponent<RectTransform>().sizeDelta = new Vector2(0, 600);
		end_run(0);
		// The third argument is the face index 40 that the uvRect check reads back.
		gd.get_hiscores(0)[1].set("Ann", 0, 40, false);
		game.SendMessage("button_click", new[] { (int)GameState.Scores, 0 });
		frames(20);
		// Face 40 is column 8, row 1 of the 32-wide atlas.
		Assert.Equal(new Rect(8 / 32f, 1 / 32f, 1 / 32f, 1 / 32f), row(1).FindChild("icon").GetComponent<RawImage>().uvRect);

		// A long drag up stops with the last row inside the 600 units of the clip.
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		Input.mouse_buttons[0] = true;
		frames(1);
		Input.mousePosition += new Vector3(0, 10000, 0);
		frames(1);
		Input.mouse_buttons[0] = false;
		frames(1);
		// A single 10000-unit drag must stop with row 49's y between -600 and 0, so the scroll is
		// clamped at the end of the list.
		Assert.InRange(row(49).GetComponent<RectTransform>().anchoredPosition.y, -600, 0);
	}

	[Fact]
	public void signed_in_only_the_players_row_is_highlighted_and_the_week_button_leaves_out_older_scores()
	{
		GooglePlayManager gp = SA_Singleton<GooglePlayManager>.instance;
		SA_Singleton<GooglePlayConnection>.instance.account = new GooglePlayerTemplate("p1", "me", "", "", "", "");
		game.GetComponent<ad_play>().connect();
		gp.players.Add(new GooglePlayerTemplate("p2", "ann", "", "", "", ""));
		score_table table = GameObject.Find("SCORES").transform.FindChild("score_table").GetComponent<score_table>();
		// The score_slot is added to the row prefab, so every cloned row carries these two colors.
		score_slot slot = table.score_prefab.gameObject.AddComponent<score_slot>();
		slot.normal = Color.white;
		slot.hi_player = Color.yellow;
		end_run(0);
		GPLeaderBoard board = gp.GetLeaderBoard(gd.get_leaderboard_id(0));
		// Ann's 5000 is 30 days old, so it leads the all-time board but drops out of the week's
		// board.
		board.scores.Add(new GPScore("p2", 5000) { time = System.DateTime.Now.AddDays(-30) });
		board.scores.Add(new GPScore("p1", 1234));
		game.SendMessage("button_click", new[] { (int)GameState.Scores, 0 });
		frames(20);
		Assert.Equal("ann", row(0).FindChild("name").FindChild("txt").GetComponent<Text>().text);
		Assert.Equal(Color.white, row(0).FindChild("scroll").GetComponent<Image>().color);
		Assert.Equal(Color.yellow, row(1).FindChild("scroll").GetComponent<Image>().color);

		// The week's board: Ann's score is a month old.
		table.button_click(new[] { 4 });
		// Only p1's 1234 is left, so "me" moves up to row 0 and row 1 is hidden.
		frames(20);
		Assert.Equal("me", row(0).FindChild("name").FindChild("txt").GetComponent<Text>().text);
		Assert.False(row(1).gameObject.activeSelf);
	}
}
