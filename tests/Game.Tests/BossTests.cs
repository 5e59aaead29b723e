using UnityEngine;
using Xunit;

/// <summary>
/// The first area as a boss area (map "boss": the boss, then the exit), and the area after it.
/// The boss wakes up near the player with its "active" clip, then fights in its "loop".
/// </summary>
public class BossTests : TrackScene
{
	protected run_object boss;

	public BossTests()
	{
		add_next_area();
		area.boss_area = true;
		napsmap map = area.patterns.runner_map.GetComponent<napsmap>();
		map.map_file = "boss";
		map.tilemapHeight = 8;
		Transform b = block("boss", 0);
		area.blocks.generic = new[] { area.blocks.generic[0], area.blocks.generic[1], area.blocks.generic[2], b };
		boss = b.GetComponent<run_object>();
		boss.boss = true;
		boss.life = 2;
		boss.activation_distance = 12;
		Animation anim = b.gameObject.AddComponent<Animation>();
		anim.AddClip(new AnimationClip { name = "boss_active" }, "boss_active");
		anim.AddClip(new AnimationClip { name = "boss_loop", wrapMode = WrapMode.Loop }, "boss_loop");
		gd.plr_data.ammos = 2;
	}

	protected Transform find(string name) { return System.Array.Find(run.get_blocks(), x => x != null && x.name == name + "(Clone)"); }

	void throw_at(Transform target)
	{
		Input.keys_down.Add((KeyCode)306);
		frames(1);
		arthur_weapon w = System.Array.Find(Object.FindObjectsOfType<arthur_weapon>(), x => x.name == "weapon(Clone)");
		w.SendMessage("OnCollisionEnter", new Collision { collider = target.GetComponent<Collider>() });
		frames(1);
	}

	[Fact]
	public void the_boss_wakes_near_the_player_its_bar_shows_its_life_and_once_killed_the_exit_leads_on()
	{
		// A player without owls sees the boss bar too.
		gd.plr_data.owls = 0;
		start_run(0);
		Transform b = find("boss");
		Transform plr = run.get_player();
		while (run.boss == null) frames(1);
		Assert.True(run.get_boss_alive());
		// A moment later the game slows down and the camera narrows its view on the boss.
		frames(10);
		Assert.True(Time.timeScale < 1);
		Assert.InRange(Camera.main.fieldOfView, 35, 59);
		// The active clip has played: the boss fights, riding ahead of the player.
		b.GetComponent<Animation>()["boss_active"].time = 1;
		frames(20);
		Assert.Equal(plr.position.z + 3.3f, b.position.z, 1);
		Transform bar = GameObject.Find("HUD").transform.FindChild("hud_canvas").FindChild("panel_boss");
		Assert.True(bar.gameObject.activeSelf);
		Assert.Equal(1f, bar.FindChild("bar").localScale.x);
		// No score in a boss area.
		Assert.Equal(0, (int)gd.temp_score);

		throw_at(b);
		Assert.Equal(0.5f, bar.FindChild("bar").localScale.x);
		frames(5);
		throw_at(b);
		Assert.True(b == null);
		Assert.False(run.get_boss_alive());
		frames(1);
		Assert.False(bar.gameObject.activeSelf);

		while (find("exit") == null || find("exit").position.z - plr.position.z > 2) frames(1);
		plr.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = find("exit").GetComponent<Collider>(), normal = new Vector3(0, 0, -1) });
		frames(40);
		Assert.Equal(1, (int)gd.plr_data.current_area);
		Assert.Equal(GameState.StartGame, run.get_state());
	}

	[Fact]
	public void under_a_continue_shield_the_boss_bar_still_follows_the_boss_life_and_goes_with_it()
	{
		start_run(0);
		Transform b = find("boss");
		while (run.boss == null) frames(1);
		b.GetComponent<Animation>()["boss_active"].time = 1;
		frames(30);
		Transform bar = GameObject.Find("HUD").transform.FindChild("hud_canvas").FindChild("panel_boss");
		Assert.True(bar.gameObject.activeSelf);
		// The shield a continue gives, for ten seconds.
		run.ground_continue_shield(run.get_player().FindChild("_man_"), 10);
		throw_at(b);
		Assert.Equal(0.5f, bar.FindChild("bar").localScale.x);
		frames(5);
		throw_at(b);
		frames(1);
		Assert.True(run.get_continue_shield_on() > 0);
		Assert.False(bar.gameObject.activeSelf);
	}
}
