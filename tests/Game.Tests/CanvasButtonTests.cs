/*
 * Shows that a canvas_button set to the Shop state, with the game as receiver, moves the runner to
 * Shop after a press and release at its position.
 */
using UnityEngine;
using Xunit;

public class CanvasButtonTests : RunnerScene
{
	[Fact]
	public void a_menu_button_pressed_and_let_go_inside_sends_its_number_to_the_runner()
	{
		Transform buttons = GameObject.Find("FRONTEND").transform.Find("canvas/buttons");
		GameObject btn = make("btn_shop", buttons, true);
		btn.transform.position = new Vector3(640, 360, 0);
		btn.AddComponent<input>();
		canvas_button b = btn.AddComponent<canvas_button>();
		b.function_id = (int)GameState.Shop;
		b.receiver = game.transform;
		Host.start();
		frames(20);
		// working is set only after the 20 start-up frames.
		b.working = true;
		Input.mousePosition = new Vector3(640, 360, 0);

		frames(1);
		Input.mouse_buttons[0] = true;
		frames(1);
		Input.mouse_buttons[0] = false;
		frames(20);
		Assert.Equal(GameState.Shop, run.get_state());
	}
}
