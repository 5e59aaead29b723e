using UnityEngine;
using Xunit;

public class BonusTests : TrackScene
{
	[Fact]
	public void the_maps_bonus_is_spawned_collected_and_assigned_double_coins_counting_the_next_coins_twice()
	{
		wait = 10;
		start_run(1, 0);
		arthur_bonus b = run.get_player().parent.GetComponentInChildren<arthur_bonus>();
		// A run bonus, on its own prefab, in the middle lane.
		Assert.Contains(run.bonus_prefabs.GetType().GetFields(), f => f.GetValue(run.bonus_prefabs) is Transform t && b.name == t.name + "(Clone)");
		Assert.Equal(0, b.transform.position.x, 1);
		b.bonus = BonusType.DoubleCoins;
		frames(60);
		Assert.Equal(10, gd.temp_coins);
		Assert.True(b == null);
	}

	[Fact]
	public void a_bonus_released_by_an_object_is_never_a_crystal()
	{
		Host.start();
		for (int i = 0; i < 100; i++) Assert.NotEqual(BonusType.Crystal, gd.choose_game_bonus(false).type);
	}
}
