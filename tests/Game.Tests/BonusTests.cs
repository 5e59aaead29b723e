using UnityEngine;
using Xunit;

public class BonusTests : TrackScene
{
	[Fact]
	public void bonuses_spawn_from_the_map_and_a_broken_jar_and_double_coins_count_the_next_coins_twice_while_they_last()
	{
		start_run(0, 1);
		Transform plr = run.get_player();
		while (plr.position.z < 50) frames(1);
		// The map's bonus waits on the left lane, away from the player.
		Transform layer = plr.parent;
		Assert.Equal(1, layer.GetComponentsInChildren<arthur_bonus>().Length + layer.GetComponentsInChildren<crystal_bonus>().Length);
		int coins = gd.temp_coins;

		// A roll breaks the jar ahead, which lets a bonus out; this one is double coins.
		plr.GetComponent<CharacterController>().isGrounded = true;
		Input.keys_down.Add(KeyCode.DownArrow);
		frames(1);
		Transform jar = System.Array.Find(run.get_blocks(), b => b != null && b.name == "jar(Clone)");
		plr.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = jar.GetComponent<Collider>(), normal = new Vector3(0, 0, -1) });
		frames(1);
		Assert.True(jar == null);
		arthur_bonus b = System.Array.Find(layer.GetComponentsInChildren<arthur_bonus>(), x => x.transform.position.x == 0);
		b.bonus = BonusType.DoubleCoins;
		frames(40);
		Assert.Equal(coins + 10, gd.temp_coins);

		// After its 10 s a coin counts once again, and twice with the store's 2x coins bought.
		frames(100);
		Assert.Equal(GameState.Play, run.get_state());
		coins = gd.temp_coins;
		run.collect_coin();
		Assert.Equal(coins + 1, gd.temp_coins);
		gd.plr_data.x2coins = true;
		run.collect_coin();
		Assert.Equal(coins + 3, gd.temp_coins);
	}

	[Fact]
	public void a_bonus_released_by_an_object_is_never_a_crystal()
	{
		Host.start();
		for (int i = 0; i < 100; i++) Assert.NotEqual(BonusType.Crystal, gd.choose_game_bonus(false).type);
	}
}
