/*
 * Checks the lives rule over whole runs. Starting a run spends one life and stamps the refill
 * time. With no lives left, the play button leaves the state as it is until the refill time
 * passes. Unlimited lives let a run start without spending any. A second test shows the lives
 * topping up to their maximum after a long absence.
 */
using System;
using UnityEngine;
using Xunit;

public class LivesTests : TrackScene
{
	[Fact]
	public void a_run_costs_a_life_with_none_left_play_waits_for_the_timer_and_unlimited_lives_cost_none()
	{
		// The menu's play button with its label, which moves aside for unlimited lives.
		GameObject label = make("btn_play", GameObject.Find("FRONTEND").transform, true);
		label.AddComponent<unlives_play>();
		// With one life, the run below leaves zero lives and stamps lives_time with the current
		// time.
		gd.plr_data.lives = 1;
		start_run(0, 0);
		Assert.Equal(GameState.Play, run.get_state());
		Assert.Equal(0, (int)gd.plr_data.lives);
		Assert.True((DateTime.Now - gd.lives_time).TotalMinutes < 1);

		run.close_death(false);
		frames(20);
		GameState at = run.get_state();
		game.SendMessage("button_click", new[] { (int)GameState.Play, 0 });
		frames(20);
		// With no lives, the play click changes nothing, so the state is still the one read after
		// death.
		Assert.Equal(at, run.get_state());
		// The refill time has passed: three lives more.
		gd.lives_time = DateTime.Now.AddMinutes(-gd.lvs_time).AddSeconds(-30);
		frames(1);
		Assert.Equal(3, (int)gd.plr_data.lives);

		gd.plr_data.lives = 0;
		gd.plr_data.unlives = true;
		game.SendMessage("button_click", new[] { (int)GameState.FrontEnd, 0 });
		frames(20);
		Assert.Equal(new Vector2(80, 0), label.transform.FindChild("txt").GetComponent<RectTransform>().anchoredPosition);
		game.SendMessage("button_click", new[] { (int)GameState.Play, 0 });
		frames(wait);
		Assert.Equal(GameState.Play, run.get_state());
		Assert.Equal(0, (int)gd.plr_data.lives);
	}

	[Fact]
	public void back_a_day_and_some_minutes_later_the_lives_are_full()
	{
		gd.plr_data.lives = 0;
		// This sets the refill time back a day plus five minutes more than a refill period, so the
		// first frame fills the lives to lives_max.
		gd.lives_time = DateTime.Now.AddDays(-1).AddMinutes(-gd.lvs_time - 5);
		Host.start();
		frames(1);
		Assert.Equal(gd.lives_max, (int)gd.plr_data.lives);
	}
}
