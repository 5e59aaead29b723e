/*
 * Follows the loading screen frame by frame: the white fade starts at zero, the bar fills, then
 * the screen fades to full white and asks for the runner level.
 */
using UnityEngine;
using Xunit;

public class LoadingTests : Scene
{
	[Fact]
	public void loading_screen_fades_in_fills_its_bar_fades_out_and_asks_for_the_runner()
	{
		GameObject screen = make("loading");
		screen.AddComponent<input>();
		screen.AddComponent<loading>();
		Transform bar = make("loading_bar", make("canvas", screen.transform).transform, true).transform;
		RectTransform full = (RectTransform)make("full", bar, true).transform;
		Host.start();
		game_data data = game_data.Instance();

		frames(12);
		Assert.Equal(0f, data.fade_white);
		Assert.Equal(0f, full.anchoredPosition.x);
		frames(25);
		Assert.InRange(full.localScale.x, 0.3f, 0.7f);
		// The bar's x tracks its scale as scale / 2 * 300, so at scale 0.5 it sits at 75.
		Assert.Equal(full.localScale.x / 2 * 300, full.anchoredPosition.x, 3);
		Assert.Null(Application.level_requested);
		frames(40);
		Assert.Equal(1f, data.fade_white);
		Assert.Equal("runner", Application.level_requested);
	}
}
