/*
 * Plays a built track to check obstacles. A shield breaks a block, a weapon breaks the chest that
 * holds coins, and the exit leads into the next area. It also covers a side bump with no block, a
 * swimming shield running out, and an animated object's timed effects and hit flash. The
 * constructor adds a second area on the same track, so the exit has somewhere to go. Blocks are
 * found by their clone names and hit by sending the player a collider-hit message.
 */
using UnityEngine;
using Xunit;

public class ObstacleTests : TrackScene
{
	public ObstacleTests()
	{
		// The area after this one, on the same track.
		add_next_area();
	}

	/// <summary>
	/// Blocks are spawned clones, named with the prefab name plus "(Clone)"; null entries are
	/// skipped.
	/// </summary>
	Transform find(string name) { return System.Array.Find(run.get_blocks(), b => b != null && b.name == name + "(Clone)"); }

	void hit(Transform block)
	{
		// A normal of (0, 0, -1) points back along -z, the hit that a block straight ahead gives.
		run.get_player().SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = block.GetComponent<Collider>(), normal = new Vector3(0, 0, -1) });
	}

	[Fact]
	public void a_shield_smashes_a_block_a_weapon_breaks_the_chest_whose_coins_are_taken_and_the_exit_leads_to_the_next_area()
	{
		gd.plr_data.shields = 1;
		gd.plr_data.ammos = 1;
		start_run(0, 2);
		player_run plr = run.get_player_run();
		Input.keys_down.Add(KeyCode.Space);
		frames(1);
		Assert.Equal(0, (int)gd.plr_data.shields);
		Transform half = find("half");
		hit(half);
		frames(1);
		// Unity's == treats a destroyed object as null, so this checks the block was destroyed.
		Assert.True(half == null);
		Assert.False(plr.get_dead());

		// The chest's coins wait for it to break.
		frames(60);
		Transform chest = find("chest");
		int coins = gd.temp_coins;
		// While the chest is whole, no coin (type 100) is drawn yet.
		Assert.All(run.get_blocks(), b => Assert.True(b == null || b.GetComponent<run_object>().type != 100 || !b.GetComponent<run_object>().get_drawed()));
		// The key sent here throws the weapon: the ammo count drops to 0 and a weapon clone
		// appears.
		Input.keys_down.Add((KeyCode)306);
		frames(1);
		arthur_weapon weapon = System.Array.Find(Object.FindObjectsOfType<arthur_weapon>(), w => w.name == "weapon(Clone)");
		Assert.Equal(0, (int)gd.plr_data.ammos);
		weapon.SendMessage("OnCollisionEnter", new Collision { collider = chest.GetComponent<Collider>() });
		frames(70);
		Assert.True(chest == null);
		// The chest's coins add 5 to the run's coins.
		Assert.Equal(coins + 5, gd.temp_coins);

		frames(20);
		hit(find("exit"));
		Assert.Equal(GameState.ExitArea, run.get_state());
		frames(40);
		Assert.Equal(1, (int)gd.plr_data.current_area);
		Assert.Equal(GameState.StartGame, run.get_state());
	}

	[Fact]
	public void a_lane_change_into_the_side_of_a_collider_with_no_block_takes_the_player_back_to_his_lane()
	{
		start_run(0, 2);
		GameObject wall = make("wall");
		wall.AddComponent<BoxCollider>();
		Input.keys_down.Add(KeyCode.LeftArrow);
		frames(1);
		// A normal of (1, 0, 0) makes this a side hit, and the wall has no run_object, so it is
		// not a block.
		run.get_player().SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = wall.GetComponent<Collider>(), normal = new Vector3(1, 0, 0) });
		frames(10);
		Assert.Equal(0, run.get_player().position.x, 1);
		Assert.False(run.get_player_run().get_dead());
	}

	[Fact]
	public void a_shield_raised_swimming_with_none_worn_ends_with_the_last_one()
	{
		area.area_type = AreaType.Swim;
		gd.plr_data.shields = 1;
		start_run(0, 2);
		Input.keys_down.Add(KeyCode.Space);
		frames(1);
		Assert.Equal(0, (int)gd.plr_data.shields);
		Assert.True(run.get_shield_on() > 0);
		while (run.get_shield_on() > 0) frames(1);
		// Once the raised shield has run down with no shields left, nothing is worn.
		Assert.False(gd.wear_shield);
	}

	/// <summary>
	/// Counts live clones by name across all transforms, so spawned effects can be checked by
	/// number.
	/// </summary>
	static int count(string name) { return System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == name + "(Clone)").Length; }

	[Fact]
	public void an_activated_object_fires_its_effects_once_on_its_animation_time_and_a_hit_flashes_the_mesh_of_its_child()
	{
		run_object chest = area.blocks.generic[0].GetComponent<run_object>();
		chest.gameObject.AddComponent<Animation>()["active"].clip = new AnimationClip { name = "active" };
		chest.activation_distance = 20;
		chest.anim_speed = 2;
		chest.game_anim_speed_multiplier = 0;
		chest.efx_prefab = prefab("efx").transform;
		chest.efx_frame = 30;
		chest.efx_events = new[] { new efx_event { frame = 30, prefab = prefab("spark").transform } };
		chest.life = 3;
		Texture ramp = new Texture2D(1, 1);
		make("body", chest.transform).AddComponent<MeshRenderer>().material.SetTexture("_HitRamp", ramp);
		start_run(0, 2);
		while (find("chest") == null || !find("chest").GetComponent<Animation>().isPlaying) frames(1);
		// Frame 30 is a second of the animation, half a second at speed 2.
		frames(3);
		Assert.Equal(0, count("spark"));
		frames(10);
		// The effect fires once: one spark and one efx clone, not more.
		Assert.Equal(1, count("spark"));
		Assert.Equal(1, count("efx"));

		Transform c = find("chest");
		c.GetComponent<run_object>().hit(1, false);
		// With life 3, a hit of 1 leaves the chest standing. Its child mesh's _Ramp is swapped for
		// the _HitRamp texture set on it.
		Assert.Same(ramp, c.FindChild("body").GetComponent<MeshRenderer>().material.GetTexture("_Ramp"));
	}
}
