/*
 * Checks pausing. Escape or the pause button stops the run, and Space or button 99 leads into a
 * countdown back to play. A dead player cannot pause.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PauseTests : TrackScene
{
	[Fact]
	public void escape_pauses_the_run_space_resumes_after_a_three_second_countdown_and_the_pause_button_and_back_do_the_same()
	{
		GameObject pause = GameObject.Find("PAUSE");
		start_run(0, 0);
		Transform plr = run.get_player();
		Input.keys_down.Add(KeyCode.Escape);
		frames(1);
		Assert.Equal(GameState.Pause, run.get_state());
		Assert.True(pause.activeSelf);
		float z = plr.position.z, score = gd.temp_score;
		frames(20);
		// While paused, the player does not move and the score does not grow.
		Assert.Equal(z, plr.position.z);
		Assert.Equal(score, gd.temp_score);

		Input.keys_down.Add(KeyCode.Space);
		frames(2);
		Assert.Equal(GameState.Restart, run.get_state());
		Assert.False(pause.activeSelf);
		Text count = GameObject.Find("HUD").transform.FindChild("hud_canvas").FindChild("restart").FindChild("text").GetComponent<Text>();
		Assert.Equal("3", count.text);
		// Twenty-eight frames after Space, the run is still in Restart with the player held in
		// place. By thirty-two frames it is back in Play and the player moves forward.
		frames(26);
		Assert.Equal(GameState.Restart, run.get_state());
		Assert.Equal(z, plr.position.z);
		frames(4);
		Assert.Equal(GameState.Play, run.get_state());
		frames(5);
		Assert.True(plr.position.z > z);

		game.SendMessage("button_click", new[] { (int)GameState.Pause, 0 });
		Assert.Equal(GameState.Pause, run.get_state());
		// Button 99 resumes as Space does, going through Restart.
		game.SendMessage("button_click", new[] { 99, 0 });
		Assert.Equal(GameState.Restart, run.get_state());
	}

	[Fact]
	public void the_pause_button_does_nothing_once_the_player_is_dead()
	{
		gd.plr_data.shields = 0;
		start_run(0, 0);
		Transform half = System.Array.Find(run.get_blocks(), b => b != null && b.name == "half(Clone)");
		run.get_player().SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = half.GetComponent<Collider>(), normal = new Vector3(0, 0, -1) });
		// The collision has already killed the player, so the pause click leaves the state at Die.
		game.SendMessage("button_click", new[] { (int)GameState.Pause, 0 });
		Assert.Equal(GameState.Die, run.get_state());
	}
}
