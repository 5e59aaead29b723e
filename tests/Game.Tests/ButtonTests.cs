/*
 * Checks the two button components against stubbed input. Each test builds a receiver, a camera
 * and a button in front of that camera, then sets mouse or touch state frame by frame. It then
 * reads which messages the receiver logged, each with the button's function id and data.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ButtonTests : Scene
{
	/// <summary>
	/// Logs each message a button sends. The int[] holds the function_id and then the data, so
	/// button 3 with data 7 logs "click 3 7".
	/// </summary>
	class clicks : MonoBehaviour
	{
		public List<string> got = new List<string>();
		void button_click(int[] d) { got.Add("click " + d[0] + " " + d[1]); }
		void button_click_wrong(int[] d) { got.Add("wrong " + d[0] + " " + d[1]); }
	}

	/// <summary>
	/// Tagged MainCamera. The floating-button test gives its button no camera field, only this
	/// tagged camera.
	/// </summary>
	static Camera camera() { GameObject c = make("cam"); c.tag = "MainCamera"; return c.AddComponent<Camera>(); }

	[Fact]
	public void collider_button_under_a_new_press_sends_button_click_to_its_receiver()
	{
		clicks to = make("screen").AddComponent<clicks>();
		GameObject b = make("button");
		b.transform.position = new Vector3(0, 0, 10);
		b.AddComponent<BoxCollider>();
		b.AddComponent<input>();
		collider_button cb = b.AddComponent<collider_button>();
		cb.receiver = to.transform; cb.camera = camera(); cb.working = true; cb.function_id = 3; cb.data = 7;
		Input.mousePosition = new Vector3(640, 360, 0);

		Input.mouse_buttons[0] = true;
		frames(2);
		Assert.Empty(to.got);	// held when the button appeared: it must be let go first
		Input.mouse_buttons[0] = false;
		frames(1);
		Input.mouse_buttons[0] = true;
		frames(1);
		Assert.Equal(new[] { "click 3 7" }, to.got);
	}

	[Fact]
	public void floating_button_that_avoids_drags_fires_on_the_release_of_a_tap_not_of_a_drag()
	{
		clicks to = make("screen").AddComponent<clicks>();
		camera();
		GameObject b = make("button");
		b.transform.localPosition = new Vector3(0, 0, 10);
		b.AddComponent<MeshRenderer>();
		b.AddComponent<input>();
		floating_button fb = b.AddComponent<floating_button>();
		fb.receiver = to.transform; fb.working = true; fb.avoid_drag = true; fb.wrong = true; fb.function_id = 4; fb.data = 2;
		Application.platform = RuntimePlatform.Android;
		try
		{
			frames(1);
			// One frame per value. First a press at 640 moves to 1000, a 360-pixel drag, and is
			// released. Then a press at 640 moves to 645, a 5-pixel tap, and is released. The
			// single expected entry shows that only the tap fired.
			foreach (float x in new[] { 640f, 1000f, -1, 640, 645, -1 })	// a drag, then a tap
			{
				Input.touches = x < 0 ? new Touch[0] : new[] { new Touch { position = new Vector2(x, 360) } };
				frames(1);
			}
			Assert.Equal(new[] { "wrong 4 2" }, to.got);
		}
		finally { Application.platform = RuntimePlatform.LinuxPlayer; }
	}
}
