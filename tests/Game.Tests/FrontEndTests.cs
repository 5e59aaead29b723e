/*
 * Tests the intro and the menu's screens. The intro runs until its cut-scene end event, then each
 * listed screen is opened by button_click with its state number and closed with Escape, returning
 * to FrontEnd each time.
 */
using UnityEngine;
using Xunit;

public class FrontEndTests : RunnerScene
{
	[Fact]
	public void intro_leads_to_the_menu_whose_buttons_reach_each_screen_and_escape_goes_back()
	{
		// The intro plays only with skip_intro off and an intro prefab that has its AnimEvents,
		// intro_scene and two camera children.
		run.prefab_parameters.GetComponent<parameters_run>().skip_intro = false;
		Transform intro = prefab("intro_scene").transform;
		intro.gameObject.AddComponent<AnimEvents>();
		intro.gameObject.AddComponent<intro_scene>();
		make("Camera001", intro);
		make("Camera001.Target", intro);
		run.prefab_intro = intro;
		Host.start();
		frames(5);
		Assert.Equal(GameState.Intro, run.get_state());

		// The cut-scene's last animation event ends the intro.
		GameObject.Find("intro_scene(Clone)").GetComponent<AnimEvents>().end_cutscene();
		frames(20);
		Assert.Equal(GameState.FrontEnd, run.get_state());

		foreach (GameState screen in new[] { GameState.Shop, GameState.Map, GameState.Options, GameState.Daily, GameState.Scores })
		{
			GameObject.Find("game").SendMessage("button_click", new[] { (int)screen, 0 });
			frames(20);
			Assert.Equal(screen, run.get_state());
			Input.keys_down.Add(KeyCode.Escape);
			frames(20);
			Assert.Equal(GameState.FrontEnd, run.get_state());
		}
	}
}
