/*
 * Shows that interstitials follow the fake Chartboost's ready flag. One is shown when the menu
 * first appears, none on the next return, and none when the ad is not ready.
 */
using ChartboostSDK;
using UnityEngine;
using Xunit;

public class InterstitialTests : RunnerScene
{
	void menu_and_back()
	{
		game.SendMessage("button_click", new[] { (int)GameState.Options, 0 });
		frames(20);
		Input.keys_down.Add(KeyCode.Escape);
		frames(20);
		Assert.Equal(GameState.FrontEnd, run.get_state());
	}

	[Fact]
	public void an_interstitial_is_cached_at_start_and_shown_on_every_second_entry_to_the_menu()
	{
		Chartboost.ready = true;
		Chartboost.shown = 0;
		Host.start();
		frames(20);
		Assert.Equal(GameState.FrontEnd, run.get_state());
		Assert.Equal(1, Chartboost.shown);
		menu_and_back();
		Assert.Equal(1, Chartboost.shown);
		// The next one is not ready: nothing is shown.
		menu_and_back();
		Assert.Equal(1, Chartboost.shown);
		Chartboost.ready = true;
		menu_and_back();
		menu_and_back();
		// With ready set again, two more returns show exactly one more.
		Assert.Equal(2, Chartboost.shown);
	}
}
