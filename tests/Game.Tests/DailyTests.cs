/*
 * Tests the daily prize. With three crystals the menu's day button shows "!". Taking the prize on
 * day 0 adds 500 coins, hides the deploy button, counts the panel up and schedules a "Daily"
 * reminder within a day. On the fifth day a card is given instead of coins.
 */
using System;
using UnityEngine;
using Xunit;

public class DailyTests : RunnerScene
{
	[Fact]
	public void three_crystals_give_the_days_coins_a_reminder_and_the_next_day_rolls_over()
	{
		game_data gd = game_data.Instance();
		gd.plr_data.current_crystal = 3;
		// The menu's daily button flags the prize.
		Transform dot = make("dot", make("btn_daily", GameObject.Find("FRONTEND").transform).AddComponent<day_button>().transform).transform;
		Host.start();
		frames(5);
		Assert.Equal("!", dot.FindChild("txt").GetComponent<UnityEngine.UI.Text>().text);
		game.SendMessage("button_click", new[] { (int)GameState.Daily, 0 });
		frames(20);
		Assert.Equal(GameState.Daily, run.get_state());
		Transform time_left = GameObject.Find("DAILY").transform.FindChild("canvas_days").FindChild("time_left");
		Assert.True(time_left.FindChild("btn_deploy").gameObject.activeSelf);

		int coins = gd.plr_data.coins;
		// The prize is taken through button_click with 1. Two frames later the coins, the
		// deployed_daily flag, the button and the panel's dest all reflect the 500.
		GameObject.Find("DAILY").GetComponent<daily>().button_click(new[] { 1 });
		frames(2);
		Assert.Equal(coins + 500, (int)gd.plr_data.coins);
		Assert.Equal(1, (int)gd.plr_data.deployed_daily);
		Assert.False(time_left.FindChild("btn_deploy").gameObject.activeSelf);
		hud_generic panel = time_left.parent.FindChild("panel_container").GetComponent<hud_generic>();
		Assert.Equal(coins + 500, panel.dest);
		AndroidNotificationManager.scheduled n = SA_Singleton<AndroidNotificationManager>.instance.notifications.Find(x => x.message.Contains("Daily"));
		Assert.InRange(n.seconds, 1, 24 * 3600);

		// A day later the next day's prize is up and the crystals start again.
		gd.first_date = DateTime.Now.AddDays(-1).AddMinutes(-1);
		frames(1);
		Assert.Equal(1, (int)gd.plr_data.current_day);
		Assert.Equal(0, (int)gd.plr_data.current_crystal);
		Assert.Equal(0, (int)gd.plr_data.deployed_daily);
	}

	[Fact]
	public void the_fifth_day_gives_a_card_instead_of_coins()
	{
		game_data gd = game_data.Instance();
		gd.plr_data.current_crystal = 3;
		// Days count from 0, so 4 is the fifth day.
		gd.plr_data.current_day = 4;
		Host.start();
		frames(5);
		game.SendMessage("button_click", new[] { (int)GameState.Daily, 0 });
		frames(20);
		int coins = gd.plr_data.coins;
		GameObject.Find("DAILY").GetComponent<daily>().button_click(new[] { 1 });
		// No frames pass here, so the card and current_daily are set during the click itself.
		Assert.True(gd.plr_data.check_card_owned(0));
		Assert.Equal(1, (int)gd.plr_data.current_daily);
		Assert.Equal(coins, (int)gd.plr_data.coins);
	}
}
