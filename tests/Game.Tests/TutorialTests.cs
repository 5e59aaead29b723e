using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The runner's tutorial area (map "tutorial": an opening pattern, the roll lesson, the exit),
/// its lessons under the tutorial prefab and the popup that shows their text.
/// </summary>
public class TutorialTests : TrackScene
{
	public TutorialTests()
	{
		area_descriptor tut = prefab("area_tutorial").AddComponent<area_descriptor>();
		tut.tutorial_area = true;
		tut.blocks = area.blocks;
		tut.env_blocks = area.env_blocks;
		tut.ambient = area.ambient;
		tut.game_speed_max = area.game_speed_max;
		tut.game_speed_transition_time = area.game_speed_transition_time;
		napsmap map = prefab("tutorial_map").AddComponent<napsmap>();
		map.map_file = "tutorial";
		map.tilemapWidth = 60;
		map.tilemapHeight = 12;
		tut.patterns.runner_map = map.transform;
		run.prefab_area_tutorial = tut;
		// The lesson "roll": its block starts lesson 1, which a roll ends.
		area.blocks.tutorial = new[] { block("tut_roll", 10) };
		area.blocks.tutorial[0].GetComponent<run_object>().sub_type = 1;
		Transform lessons = run.prefab_tutorial, popup = lessons.FindChild("tut_popup");
		for (int i = 1; i <= 12; i++) make("tut_finger", make("tut_" + i, lessons).transform).AddComponent<MeshRenderer>();
		popup.SetAsLastSibling();
		GameObject panel = make("Panel", popup, true);
		panel.AddComponent<Image>();
		make("txt", panel.transform, true).AddComponent<Text>();
	}

	Transform find(string name) { return System.Array.Find(run.get_blocks(), b => b != null && b.name == name + "(Clone)"); }

	void hit(Transform block)
	{
		run.get_player().SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = block.GetComponent<Collider>(), normal = new Vector3(0, 0, -1) });
	}

	void roll()
	{
		run.get_player().GetComponent<CharacterController>().isGrounded = true;
		Input.keys_down.Add(KeyCode.DownArrow);
		frames(1);
	}

	[Fact]
	public void the_first_play_is_the_tutorial_whose_lesson_waits_for_its_action_and_whose_exit_marks_it_done()
	{
		Host.start();
		frames(20);
		game.SendMessage("button_click", new[] { (int)GameState.Play, 0 });
		frames(40);
		Assert.True(gd.tutorial_play);
		Assert.Equal(GameState.Play, run.get_state());
		player_run plr = run.get_player_run();
		// The opening pattern allows no action; the lesson's pattern is the first step, the roll.
		Assert.Equal(384, plr.get_actions_mask());
		while (run.get_player().position.z < 45) frames(1);
		Assert.Equal(TutorialStep.RollObstacleJar, run.tutorial_step);
		roll();
		Assert.NotEqual("Dash", run.get_player().FindChild("_man_").GetComponent<Animator>().playing);

		hit(find("tut_roll"));
		Assert.Equal(GameState.Tutorial, run.get_state());
		Assert.Equal(386, plr.get_actions_mask());
		Transform popup = run.get_player().FindChild("tutorial(Clone)").FindChild("tut_popup");
		Assert.True(popup.gameObject.activeSelf && popup.parent.FindChild("tut_1").gameObject.activeSelf);
		Assert.Equal(gd.get_string("str_tut_roll"), popup.FindChild("Panel").FindChild("txt").GetComponent<Text>().text);
		// While the popup fades in the roll does not count; the run waits.
		float z = run.get_player().position.z;
		roll();
		Assert.Equal(GameState.Tutorial, run.get_state());
		frames(5);
		Assert.Equal(z, run.get_player().position.z);
		roll();
		Assert.Equal(GameState.Play, run.get_state());
		Assert.False(popup.gameObject.activeSelf);

		// The exit leads to the "tutorial done" tip, closed to the map; the area stays the first,
		// and the tutorial is not forced again.
		while (find("exit") == null || find("exit").position.z - run.get_player().position.z > 2) frames(1);
		hit(find("exit"));
		frames(60);
		Assert.Equal(GameState.Tip, run.get_state());
		Transform tip = GameObject.Find("TIP").transform;
		Assert.Equal(gd.get_string("str_tutorial_done"), tip.FindChild("canvas").FindChild("tip").FindChild("text").GetComponent<Text>().text);
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial_done", 0));
		Assert.Equal(0, (int)gd.plr_data.current_area);
		tip.SendMessage("button_click", new[] { 1 });
		frames(30);
		Assert.Equal(GameState.Map, run.get_state());
	}

	[Fact]
	public void in_the_first_area_a_jar_met_without_rolling_starts_the_roll_lesson_instead_of_a_death()
	{
		start_run(0, 1);
		while (run.get_player().position.z < 50) frames(1);
		Transform jar = find("jar");
		hit(jar);
		player_run plr = run.get_player_run();
		Assert.False(plr.get_dead());
		Assert.Equal(GameState.Tutorial, run.get_state());
		Assert.Equal(TutorialStep.StartDash, run.tutorial_step);
		Assert.Equal(2, plr.get_actions_mask());
		Assert.Equal(gd.get_string("str_tut_roll"), run.get_player().FindChild("tutorial(Clone)").FindChild("tut_popup").FindChild("Panel").FindChild("txt").GetComponent<Text>().text);
		roll();
		Assert.Equal(GameState.Play, run.get_state());
		Assert.Equal(-1, plr.get_actions_mask());
		// Rolling, the player breaks the jar.
		hit(jar);
		frames(1);
		Assert.True(jar == null);
		Assert.False(plr.get_dead());
	}
}
