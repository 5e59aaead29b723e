/*
 * Drives the map screen through quests and roaming on a built area_0 map. The constructor lays out
 * the area's path, its quest and roam spots, and the button prefabs. It adds one sidequest that
 * shares the test's quest descriptor, and marks the tutorial and first checkpoint as done. Helpers
 * go from the front end to the map, click its cloned quest button, and for a Collect quest play on
 * the runner's own track until the run is on. The tests cover the prize and multipliers, picking
 * up quest collectibles, paying a mission step, and roaming a completed area.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : TrackScene
{
	map map_screen;
	/// <summary>
	/// One descriptor is shared by the sidequest prefab and the tests. Changes a test makes reach
	/// the quest the map shows, and gd.quest can be checked against it with Assert.Same.
	/// </summary>
	quest_descriptor quest = new quest_descriptor { type = QuestType.Run, action_count = 100, prize_type = QuestPrizeType.Coins, prize_count = 50 };

	public MapTests()
	{
		map_screen = GameObject.Find("MAP").GetComponent<map>();
		// The area's path (start to end), its quest spot and roam spot; the buttons that pop on them.
		Transform a = map_screen.prefab_map.FindChild("area_0");
		make("start", a);
		// End sits 10 units ahead of start along z, so the path has a length.
		make("end", a).transform.localPosition = new Vector3(0, 0, 10);
		make("quest_0", a);
		make("roam", a);
		map_screen.prefab_quest_button = button("quest_button");
		map_screen.prefab_roam_button = button("roam_button");
		GameObject q = prefab("quest");
		q.AddComponent<sidequest>().quest = quest;
		map_screen.quests = new[] { q.transform };
		gd.tutorial_done = true;
		gd.plr_data.first_checkpoint = true;
	}

	Transform button(string name)
	{
		// Made under the prefabs holder with a canvas_button, whose function_id and data the tests
		// read back from the map's clone.
		GameObject b = make(name, prefabs, true);
		b.AddComponent<canvas_button>();
		b.AddComponent<link_to_node>();
		return b.transform;
	}

	/// <summary>Starts a Collect quest of 3 on the area's track, up to the run.</summary>
	void start_collect_quest()
	{
		quest.type = QuestType.Collect;
		quest.action_count = 3;
		// The quest's run uses the runner's map, so the quest plays on the same track as a normal
		// run.
		area.patterns.side_quests_map = area.patterns.runner_map;
		Host.start();
		frames(5);
		open_quest();
		// Button 1000 starts the opened quest, and the loop then waits as many frames as the run
		// needs to reach Play.
		map_screen.button_click(new[] { 1000, 0 });
		while (run.get_state() != GameState.Play) frames(1);
	}

	void open_map()
	{
		game.SendMessage("button_click", new[] { (int)GameState.Map, 0 });
		frames(20);
		Assert.Equal(GameState.Map, run.get_state());
	}

	/// <summary>The map's quest button opens its panel on the next frame.</summary>
	void open_quest()
	{
		open_map();
		// The map clones the quest button into canvas_quests; its function_id and data are passed
		// back as a click would pass them.
		canvas_button qb = map_screen.transform.FindChild("canvas_quests").FindChild("quest_button(Clone)").GetComponent<canvas_button>();
		map_screen.button_click(new[] { qb.function_id, qb.data });
		frames(1);
	}

	[Fact]
	public void a_quest_is_opened_played_and_its_prize_raises_the_score_multiplier()
	{
		gd.plr_data.quest_mission = 2;
		Host.start();
		frames(5);
		open_quest();
		Transform panel = map_screen.transform.FindChild("canvas").FindChild("quest_panel");
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal("Run 100mt", panel.FindChild("panel").FindChild("description").FindChild("action").GetComponent<Text>().text);
		// The opened quest becomes gd.quest, and the screen leaves the map for the quest's run.
		map_screen.button_click(new[] { 1000, 0 });
		Assert.Same(quest, gd.quest);
		Assert.NotEqual(GameState.Map, run.get_state());

		// The quest's run reached its target: back on the map the prize is given and the third
		// mission raises the multiplier.
		gd.quest_count = 100;
		int coins = gd.plr_data.coins;
		// Going back to the map with quest_count at the 100 target pays the 50 coins. With
		// quest_mission at 2, the score multiplier steps to 2 and the mission count resets to 0.
		// The quest's target reads 300 afterwards.
		run.action(GameState.Map, GameState.FrontEnd);
		frames(30);
		Assert.Equal(coins + 50, (int)gd.plr_data.coins);
		Assert.Equal(1, (int)gd.plr_data.current_quest_multiplier[0]);
		Assert.Equal(2, (int)gd.plr_data.current_score_multiplier);
		Assert.Equal(0, (int)gd.plr_data.quest_mission);
		Assert.Equal(300, quest.get_target());
	}

	[Fact]
	public void a_collect_quest_run_picks_up_the_quest_collectibles_of_the_map_markers_and_ends_done_with_its_prize()
	{
		start_collect_quest();
		int coins = gd.plr_data.coins;
		// The markers' bonuses wait on the left lane.
		Input.keys_down.Add(KeyCode.LeftArrow);
		// This runs at most 600 frames and stops as soon as the run has returned to the map.
		for (int i = 0; i < 600 && run.get_state() != GameState.Map; i++) frames(1);
		// Three pickups match action_count 3, so the panel reads DONE and the 50-coin prize is
		// paid.
		Assert.Equal(3, gd.quest_count);
		Assert.Equal(GameState.Map, run.get_state());
		Assert.Equal("DONE !", map_screen.transform.FindChild("canvas").FindChild("quest_panel").FindChild("panel").FindChild("results").FindChild("txt").GetComponent<Text>().text);
		Assert.Equal(coins + 50, (int)gd.plr_data.coins);
	}

	[Fact]
	public void a_mission_step_is_paid_with_coins_and_a_completed_area_is_roamed_again()
	{
		// A second area, the player's; the first is completed.
		area_descriptor a1 = prefab("area_1").AddComponent<area_descriptor>();
		a1.transform.SetParent(run.prefab_areas, false);
		Transform m1 = make("area_1", map_screen.prefab_map).transform;
		m1.gameObject.AddComponent<areainfo>().area_prefab = a1.transform;
		make("start", m1);
		make("end", m1);
		gd.plr_data.current_area = 1;
		gd.plr_data.complete_area(0);
		gd.plr_data.coins = 1500;
		Host.start();
		frames(5);
		open_map();
		// Button 9002 pays a mission step: 1500 coins drop to 500, a cost of 1000, and
		// quest_mission goes to 1.
		map_screen.button_click(new[] { 9002, 0 });
		Assert.Equal(500, (int)gd.plr_data.coins);
		Assert.Equal(1, (int)gd.plr_data.quest_mission);

		canvas_button rb = map_screen.transform.FindChild("canvas_quests").FindChild("roam_button(Clone)").GetComponent<canvas_button>();
		// The roam button's data is 0, the completed area, not the player's current area 1.
		Assert.Equal(0, rb.data);
		map_screen.button_click(new[] { rb.function_id, rb.data });
		// Back closes the panel first.
		Transform area_panel = map_screen.transform.FindChild("canvas").FindChild("area_panel");
		Input.keys_down.Add(KeyCode.Escape);
		frames(5);
		Assert.False(area_panel.gameObject.activeSelf);
		Assert.Equal(GameState.Map, run.get_state());
		map_screen.button_click(new[] { rb.function_id, rb.data });
		Assert.Equal("area_0", map_screen.transform.FindChild("canvas").FindChild("area_panel").FindChild("txt").GetComponent<Text>().text);
		// Button 1001 roams the shown area: current_area becomes 0 and the run leaves the map.
		map_screen.button_click(new[] { 1001, 0 });
		Assert.Equal(0, (int)gd.plr_data.current_area);
		Assert.NotEqual(GameState.Map, run.get_state());
	}

	[Fact]
	public void space_in_a_quest_run_completes_the_quest_only_with_cheats_on()
	{
		start_collect_quest();
		Input.keys_down.Add(KeyCode.Space);
		frames(1);
		// Without cheats, Space leaves the count at 0; with gd.cheats at 1, it jumps to the
		// quest's target of 3.
		Assert.Equal(0, gd.quest_count);
		gd.cheats = 1;
		Input.keys_down.Add(KeyCode.Space);
		frames(1);
		Assert.Equal(3, gd.quest_count);
	}
}
