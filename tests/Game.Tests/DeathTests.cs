using UnityEngine;
using Xunit;

public class DeathTests : TrackScene
{
	death screen;

	public DeathTests()
	{
		// The death screen reads the shop items from the run's parameters, as set in the scene.
		screen = GameObject.Find("DEATH").GetComponent<death>();
		screen.prefab_parameters = run.prefab_parameters;
		HZIncentivizedAd.set_ready("default", false);
		HZIncentivizedAd.complete = true;
		UnityEngine.Advertisements.Advertisement.set_ready("", false);
	}

	Transform find(string name) { return System.Array.Find(run.get_blocks(), b => b != null && b.name == name + "(Clone)"); }

	/// <summary>The player runs into the half block with no shield.</summary>
	void crash()
	{
		run.get_player().SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = find("half").GetComponent<Collider>(), normal = new Vector3(0, 0, -1) });
	}

	void tap()
	{
		Input.mouse_buttons[0] = true;
		frames(1);
		Input.mouse_buttons[0] = false;
		frames(1);
	}

	/// <summary>Dies in the first pattern and taps through the offer to continue to the death map.</summary>
	void die_to_map()
	{
		gd.plr_data.shields = 0;
		start_run(0, 0);
		frames(10);
		crash();
		frames(10);
		tap();
		tap();
		frames(30);
	}

	void open(GameState s)
	{
		game.SendMessage("button_click", new[] { (int)s, 0 });
		frames(20);
	}

	[Fact]
	public void a_death_banks_the_run_coins_taps_end_the_offer_to_continue_and_back_from_the_death_map_shows_the_record()
	{
		gd.plr_data.shields = 0;
		start_run(0, 0);
		frames(10);
		crash();
		Assert.Equal(GameState.Die, run.get_state());
		Assert.True(gd.temp_coins > 0);
		Assert.Equal(gd.temp_coins, (int)gd.plr_data.coins);
		// Before the first checkpoint the offer to continue runs down only by taps.
		frames(40);
		Assert.Equal(GameState.Die, run.get_state());
		tap();
		tap();
		frames(30);
		Assert.Equal(GameState.Map, run.get_state());
		Assert.Equal(1, gd.map_mode);
		game.SendMessage("button_click", new[] { 99, 0 });
		Assert.Equal(GameState.Record, run.get_state());
	}

	[Fact]
	public void past_a_door_the_first_checkpoint_is_free_on_the_death_screen_and_the_next_run_starts_there()
	{
		gd.plr_data.shields = 0;
		start_run(0, 0, 0, 0, 0);
		while (gd.valid_checkpoint_offset == 0) frames(1);
		crash();
		// A first death past a door makes no offer to continue.
		frames(30);
		Assert.Equal(GameState.Map, run.get_state());
		int coins = gd.plr_data.coins;
		open(GameState.Death);
		Assert.Equal(100, gd.get_checkpoint_cost());
		Transform buy = screen.transform.FindChild("distance").FindChild("panel_dst").FindChild("buy");
		Assert.True(screen.transform.FindChild("attention").gameObject.activeSelf);
		Assert.True(buy.FindChild("buy_btn").FindChild("free").gameObject.activeSelf);

		screen.button_click(new[] { 500, 0 });
		Assert.Equal(coins, (int)gd.plr_data.coins);
		Assert.True(gd.plr_data.first_checkpoint);
		Assert.Equal(5, (int)gd.plr_data.current_checkpoint_offset);
		screen.button_click(new[] { 99, 0 });
		Assert.Equal(GameState.Record, run.get_state());
		frames(20);
		// The next run starts at the door: its first pattern is the area's exit.
		open(GameState.Play);
		frames(wait);
		Assert.Equal(GameState.Play, run.get_state());
		Assert.True(find("exit").position.z < 40);
	}

	[Fact]
	public void on_the_death_screen_a_video_doubles_the_run_coins_and_with_no_life_left_another_gives_lives_to_continue_with_and_the_next_death_banks_only_the_new_coins()
	{
		die_to_map();
		open(GameState.Death);
		int coins = gd.plr_data.coins, temp = gd.temp_coins;
		HZIncentivizedAd.set_ready("default", true);
		screen.button_click(new[] { 2000, 0 });
		Assert.Equal(coins + temp, (int)gd.plr_data.coins);
		Assert.Equal(temp * 2, gd.temp_coins);

		gd.plr_data.lives = 0;
		HZIncentivizedAd.set_ready("default", true);
		// The runner asks the networks for a video every five seconds.
		frames(60);
		screen.button_click(new[] { 100, 0 });
		Assert.Equal(3, (int)gd.plr_data.lives);
		screen.button_click(new[] { 100, 0 });
		Assert.Equal(2, (int)gd.plr_data.lives);
		Assert.Equal(GameState.Record, run.get_state());
		// The run goes on where it ended, under a continue shield.
		frames(20);
		coins = gd.plr_data.coins;
		open(GameState.Play);
		frames(wait);
		Assert.Equal(GameState.Play, run.get_state());
		Assert.True(run.get_continue_shield_on() > 0);
		// Its death banks only the coins taken since the continue: a row of 7.
		while (run.get_continue_shield_on() > 0) frames(1);
		crash();
		Assert.Equal(GameState.Die, run.get_state());
		Assert.Equal(coins + 7, (int)gd.plr_data.coins);
	}

	[Fact]
	public void the_mini_shop_shows_a_category_and_sells_its_charges_with_coins_or_opens_the_store()
	{
		run.prefab_parameters.GetComponent<arthur_shop_items>().shop_shields_recharge = new item_recharge { charges = new[] { new item_recharge_single { cost = 100, units = 3 } } };
		die_to_map();
		open(GameState.Death);
		gd.plr_data.coins = 107;
		gd.plr_data.shields = 2;
		screen.button_click(new[] { 2, 0 });
		Transform canvas = screen.transform.FindChild("Canvas"), mini = canvas.FindChild("shop_mini");
		Assert.Equal("100", mini.FindChild("buttons").FindChild("coins_price_1").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("+3", mini.FindChild("buttons").FindChild("buy_short_1").FindChild("txt").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("2", mini.FindChild("title").GetComponent<UnityEngine.UI.Text>().text);
		Assert.True(canvas.FindChild("buttons").FindChild("btn_shields").FindChild("hi").gameObject.activeSelf);
		Assert.False(canvas.FindChild("buttons").FindChild("btn_boots").FindChild("hi").gameObject.activeSelf);

		// The mini shop's buy buttons reach the death screen, as set in the scene.
		short_shop_item item = mini.GetComponent<short_shop_item>();
		item.receiver = screen.transform;
		item.button_click(new[] { 200, 0 });
		Assert.Equal(7, (int)gd.plr_data.coins);
		Assert.Equal(5, (int)gd.plr_data.shields);
		Assert.Equal("5", mini.FindChild("title").GetComponent<UnityEngine.UI.Text>().text);
		item.button_click(new[] { 200, 0 });
		frames(20);
		Assert.Equal(7, (int)gd.plr_data.coins);
		Assert.Equal(GameState.Store, run.get_state());
	}

	[Fact]
	public void back_from_the_shop_opened_on_the_menu_goes_to_the_menu_after_a_visit_from_the_death_screen()
	{
		die_to_map();
		open(GameState.Death);
		screen.button_click(new[] { 400, 0 });
		frames(20);
		Assert.Equal(GameState.Shop, run.get_state());
		Input.keys_down.Add(KeyCode.Escape);
		frames(20);
		Assert.Equal(GameState.Death, run.get_state());

		open(GameState.FrontEnd);
		open(GameState.Shop);
		Input.keys_down.Add(KeyCode.Escape);
		frames(20);
		Assert.Equal(GameState.FrontEnd, run.get_state());
	}
}
