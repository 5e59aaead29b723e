using UnityEngine;
using Xunit;

/// <summary>
/// A run's track: the area's blocks, ground, door, exit and chest, the coin and the bonus
/// prefabs, as the designer sets them on the area and the runner.
/// </summary>
public abstract class TrackScene : RunnerScene
{
	protected game_data gd;

	/// <summary>The area after this one, on the same track.</summary>
	protected area_descriptor add_next_area()
	{
		area_descriptor next = prefab("area_1").AddComponent<area_descriptor>();
		next.transform.SetParent(run.prefab_areas, false);
		next.blocks = area.blocks;
		next.env_blocks = area.env_blocks;
		next.patterns = area.patterns;
		next.game_speed_max = area.game_speed_max;
		next.game_speed_transition_time = area.game_speed_transition_time;
		return next;
	}

	protected TrackScene()
	{
		gd = game_data.Instance();
		// The track's map is 60 tiles wide, as the patterns read it.
		napsmap map = area.patterns.runner_map.GetComponent<napsmap>();
		map.tilemapWidth = 60;
		map.tilemapHeight = 16;
		area.game_speed_max = 1.5f;
		area.game_speed_transition_time = 10f;
		// No physics: the player is not pulled through a floor that is not there.
		run.prefab_parameters.GetComponent<parameters_run>().player_gravity = 0;
		area.blocks.half = new[] { block("half", 1) };
		// The chest and the jar break at one hit: the chest lets its coins go, the jar a bonus.
		area.blocks.generic = new[] { block("chest", 30), block("exit", 20), block("jar", 30) };
		run_object jar = area.blocks.generic[2].GetComponent<run_object>();
		jar.life = 1;
		jar.release_bonus = true;
		run_object chest = area.blocks.generic[0].GetComponent<run_object>();
		chest.sub_type = chest.life = 1;
		chest.release_bonus = true;
		area.patterns.door.gameObject.AddComponent<run_object>();
		Transform ground = prefab("ground").transform;
		ground.gameObject.AddComponent<BoxCollider>();
		ground.localScale = new Vector3(100, 1, 100);
		area.env_blocks.ground = new[] { ground };
		// The checkpoint halo's glow.
		make("glow", GameObject.Find("HUD").transform.FindChild("hud_canvas").FindChild("checkpoint").FindChild("halo_big"));
		player_run plr = GameObject.Find("player").GetComponent<player_run>();
		plr.gameObject.AddComponent<CharacterController>();
		plr.gameObject.AddComponent<AudioSource>();
		plr.gameObject.AddComponent<input>();
		// What the player wears is put on by the run, not by the designer.
		plr.attached_sword = plr.attached_shield = plr.attached_wings = plr.attached_horse = plr.attached_boat = null;
		run.prefab_coin.gameObject.AddComponent<run_object>().type = 100;
		bonus_list bl = run.bonus_prefabs;
		foreach (Transform b in new[] { bl.bonus_money_bag, bl.bonus_ammos, bl.bonus_shields, bl.bonus_owls, bl.bonus_armour,
			bl.bonus_wings, bl.bonus_carpet, bl.bonus_double_coins, bl.bonus_double_score, bl.bonus_magnet, bl.bonus_chest, bl.bonus_potion, bl.quest_collectible })
			b.gameObject.AddComponent<arthur_bonus>();
		make("quad", bl.bonus_container);
		make("txt", bl.bonus_container).AddComponent<UnityEngine.UI.Text>();
		foreach (Transform c in bl.crystals)
		{
			c.gameObject.AddComponent<crystal_bonus>();
			make("crystal", c).AddComponent<spin>();
			make("halo", c).AddComponent<MeshRenderer>();
		}
	}

	protected Transform block(string name, int type)
	{
		GameObject b = prefab(name);
		b.AddComponent<BoxCollider>();
		b.AddComponent<run_object>().type = type;
		return b.transform;
	}

	/// <summary>Frames from the play button to the test's first look.</summary>
	protected int wait = 40;

	/// <summary>Starts a run on these patterns (then the exit) with the play button.</summary>
	protected void start_run(params byte[] patterns)
	{
		Host.start();
		frames(20);
		gd.tutorial_done = true;
		gd.get_current_area().total_patterns = patterns.Length + 1;
		for (int i = 0; i < patterns.Length; i++) gd.plr_data.initial_patterns[i] = patterns[i];
		game.SendMessage("button_click", new[] { (int)GameState.Play, 0 });
		frames(wait);
		// The HUD is an overlay canvas: its buttons are hit in screen space, at their own place.
		foreach (canvas_button b in GameObject.Find("HUD").GetComponentsInChildren<canvas_button>(true)) b.camera = null;
	}
}

public class RunTests : TrackScene
{
	[Fact]
	public void a_run_reads_the_map_and_the_player_moves_jumps_rolls_and_collects_coins_shown_on_the_hud()
	{
		start_run(0, 0);
		Assert.Equal(GameState.Play, run.get_state());
		Transform plr = run.get_player();
		frames(10);
		// The coins of the middle lane are picked up on the way; the half block stands on the right.
		Assert.True(gd.temp_coins >= 4);
		Assert.Contains(run.get_blocks(), b => b != null && b.name == "half(Clone)" && b.position.x == 1);

		Input.keys_down.Add(KeyCode.LeftArrow);
		frames(10);
		Assert.Equal(-1, plr.position.x, 1);
		// A swipe to the right, mouse held down.
		Input.mouse_buttons[0] = true;
		for (int x = 300; x <= 700; x += 200) { Input.mousePosition = new Vector3(x, 300, 0); frames(1); }
		Input.mouse_buttons[0] = false;
		frames(10);
		Assert.Equal(0, plr.position.x, 1);

		// A jump, and a second one in the air with wings.
		gd.plr_data.wings = 1;
		Input.keys_down.Add(KeyCode.UpArrow);
		frames(2);
		Assert.True(plr.position.y > 0.3f);
		Input.keys_down.Add(KeyCode.UpArrow);
		frames(1);
		Assert.Equal(0, (int)gd.plr_data.wings);
		frames(10);
		// A roll on the ground.
		plr.GetComponent<CharacterController>().isGrounded = true;
		Input.keys_down.Add(KeyCode.DownArrow);
		frames(1);
		Assert.Equal("Dash", plr.FindChild("_man_").GetComponent<Animator>().playing);

		float score = gd.temp_score, meters = gd.temp_meters;
		int coins = gd.temp_coins;
		frames(50);
		Assert.True(gd.temp_score > score && gd.temp_meters > meters);
		Assert.True(gd.temp_coins > coins);
		Transform hud = GameObject.Find("HUD").transform.FindChild("hud_canvas");
		Assert.Equal(((int)gd.temp_score).ToString(), hud.FindChild("panel_m").FindChild("txt").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(gd.temp_coins.ToString(), hud.FindChild("panel_c").FindChild("txt").GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void the_shields_wings_and_coins_counters_run_down_to_zero()
	{
		Host.start();
		gd.plr_data.shields = gd.plr_data.wings = gd.plr_data.coins = 10;
		MonoBehaviour[] counters = { make("shields").AddComponent<hud_shields>(), make("wings").AddComponent<hud_wings>(), make("coins").AddComponent<hud_coins>() };
		foreach (MonoBehaviour c in counters) make("text", c.transform).AddComponent<UnityEngine.UI.Text>();
		frames(20);
		Assert.All(counters, c => Assert.Equal("10", c.transform.FindChild("text").GetComponent<UnityEngine.UI.Text>().text));
		gd.plr_data.shields = gd.plr_data.wings = gd.plr_data.coins = 0;
		frames(30);
		Assert.All(counters, c => Assert.Equal("0", c.transform.FindChild("text").GetComponent<UnityEngine.UI.Text>().text));
	}
}
