using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChestTests : RunnerScene
{
	chests_shop screen;
	chests_button button;
	game_data gd;

	public ChestTests()
	{
		// The prize chest, the prizes (each with its arthur_bonus), the prize's container (a quad
		// first, the prize after it) and the units label, as the scene's prefabs hold them.
		screen = GameObject.Find("CHEST").GetComponent<chests_shop>();
		screen.prefab_prize = new[] { prefab("chest_prize").transform };
		make("quad", screen.prefab_bonus_container);
		make("txt", screen.prefab_units);
		bonus_list bl = run.bonus_prefabs;
		foreach (Transform t in new[] { bl.bonus_money_bag, bl.bonus_ammos, bl.bonus_shields, bl.bonus_owls, bl.bonus_potion })
			t.gameObject.AddComponent<arthur_bonus>();
		button = make("btn_chests", GameObject.Find("FRONTEND").transform, true).AddComponent<chests_button>();
		HZIncentivizedAd.set_ready("default", false);
		Host.start();
		frames(5);
		gd = game_data.Instance();
	}

	/// <summary>The chest screen's camera looks down on the chests.</summary>
	void look_down()
	{
		screen.camera.transform.position = new Vector3(0, 2, -0.2f);
		screen.camera.transform.rotation = Quaternion.Euler(90, 0, 0);
	}

	void tap(Vector3 world)
	{
		Input.mousePosition = screen.camera.WorldToScreenPoint(world);
		Input.mouse_buttons[0] = true;
		frames(1);
		Input.mouse_buttons[0] = false;
		frames(1);
	}

	int total()
	{
		var p = gd.plr_data;
		return (int)p.coins + (int)p.ammos + (int)p.shields + (int)p.owls + (int)p.potions + (int)p.collectibles[0];
	}

	/// <summary>Opens the chest at x, waits for its prize and takes it; the panel counts it up.</summary>
	void open_and_take(float x)
	{
		int before = total();
		tap(new Vector3(x, 0, -0.1f));
		frames(35);
		Transform prize = GameObject.Find("CHEST/deploy_me").transform;
		tap(prize.position);
		hud_generic panel = GameObject.Find("CHEST/Canvas/panel_container").GetComponent<hud_generic>();
		Assert.True(panel.gameObject.activeSelf);
		Assert.True(panel.dest > panel.value);
		Assert.Equal(before + (int)(panel.dest - panel.value), total());
		frames(19);
		Assert.Equal(panel.dest, panel.value);
	}

	[Fact]
	public void a_prize_chest_opens_hands_out_its_prize_and_closes_when_none_is_left()
	{
		gd.plr_data.prizes = 1;
		button.button_click(new[] { 0x19A, 0 });
		frames(20);
		Assert.Equal(GameState.Chests, run.get_state());
		Assert.Equal(0, (int)gd.plr_data.prizes);
		look_down();

		open_and_take(0);
		frames(30);
		Assert.Equal(GameState.FrontEnd, run.get_state());
	}

	[Fact]
	public void after_a_video_a_tap_beside_the_chests_does_not_lose_the_chosen_chest()
	{
		HZIncentivizedAd.set_ready("default", true);
		button.button_click(new[] { 0x19A, 0 });
		frames(20);
		Assert.Equal(GameState.Chests, run.get_state());
		look_down();

		tap(new Vector3(0, 0, 0.5f));
		open_and_take(0.175f);
	}

	[Fact]
	public void a_tap_on_the_prize_in_front_of_its_chest_takes_the_prize()
	{
		gd.plr_data.prizes = 1;
		button.button_click(new[] { 0x19A, 0 });
		frames(20);
		look_down();
		tap(new Vector3(0, 0, -0.1f));
		frames(35);

		// Seen from in front, the prize hides the chest behind it: the tap goes to the prize.
		Transform chest = GameObject.Find("CHEST/chest_prize(Clone)").transform, prize = GameObject.Find("CHEST/deploy_me").transform;
		screen.camera.transform.position = prize.position + (prize.position - chest.position).normalized;
		screen.camera.transform.LookAt(chest.position);
		tap(prize.position);
		Assert.True(screen.transform.FindChild("Canvas").FindChild("panel_container").gameObject.activeSelf);
	}
}
