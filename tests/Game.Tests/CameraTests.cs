/*
 * Runs the run camera and some run decorations inside a TrackScene. Each test sets up prefab data
 * or scene objects, starts a run or the host, steps frames, and checks transforms, UI texts and
 * component state. The frame counts act as the clock: a spin that turns once a second gains 72
 * degrees in two frames, so each frame here is 0.1 s.
 */
using UnityEngine;
using Xunit;

public class CameraTests : TrackScene
{
	[Fact]
	public void the_run_camera_follows_the_player_behind_and_above_easing_to_his_lane_and_a_tremble_fades()
	{
		camera_descriptor cd = area.cam.ground;
		// The camera should sit 2.5 above the player (y 2 plus the eye offset 0.5) and 4 behind
		// (distance). After the jump, the expected 3.5 is height_limit 3 plus the same 0.5.
		cd.y = 2; cd.distance = 4; cd.z = 6; cd.x_damp = 0.3f; cd.height_limit = 3; cd.eye_offset = new Vector3(0, 0.5f, 0);
		start_run(0, 0);
		Transform cam = Camera.main.transform, plr = run.get_player();
		Assert.Equal(plr.position.z - 4, cam.position.z, 2);
		Assert.Equal(plr.position.y + 2.5f, cam.position.y, 2);
		// Looking down at the point ahead of the player.
		Assert.InRange(cam.rotation.eulerAngles.x, 1, 45);

		Input.keys_down.Add(KeyCode.LeftArrow);
		frames(2);
		// Two frames after the lane change, the camera has moved but still trails the player by
		// more than 0.05 because of x_damp. Twenty frames later it settles at x -1.
		Assert.InRange(cam.position.x, plr.position.x + 0.05f, -0.05f);
		frames(20);
		Assert.Equal(-1, cam.position.x, 1);
		// A jump above the height limit leaves the camera at the limit.
		plr.position = new Vector3(plr.position.x, 3, plr.position.z);
		frames(1);
		Assert.Equal(3.5f, cam.position.y, 2);

		// tremble_cam makes handy_time positive, and five frames bring it down to zero or below.
		run.tremble_cam();
		frames(1);
		Assert.True(cam.GetComponent<camera_run>().handy_time > 0);
		frames(5);
		Assert.True(cam.GetComponent<camera_run>().handy_time <= 0);
	}
}

/// <summary>The decorations with rules of their own, in a run or over the runner's screens.</summary>
public class RunDecorationTests : TrackScene
{
	[Fact]
	public void a_hit_that_leaves_life_pops_a_life_bar_over_the_object_that_shrinks_fades_and_goes()
	{
		Transform lb = run.prefab_lifebar;
		lb.gameObject.AddComponent<RectTransform>();
		lb.gameObject.AddComponent<UnityEngine.UI.Image>();
		// The life bar prefab gets the UI parts the assertions look up by name: "life_rest",
		// "lv_max" and "txt".
		foreach (string n in new[] { "life_rest", "lv_max" }) make(n, lb, true).AddComponent<UnityEngine.UI.Image>();
		make("txt", lb, true).AddComponent<UnityEngine.UI.Text>();
		// Block index 2 of the generic blocks is the jar. It gets 3 life with its bar shown, and
		// the player gets one ammo for the weapon used below.
		run_object jar = area.blocks.generic[2].GetComponent<run_object>();
		jar.life = 3;
		jar.life_bar_show = true;
		gd.plr_data.ammos = 1;
		start_run(0, 1);
		while (run.get_player().position.z < 45) frames(1);
		Transform j = System.Array.Find(run.get_blocks(), b => b != null && b.name == "jar(Clone)");
		Input.keys_down.Add((KeyCode)306);
		frames(1);
		System.Array.Find(Object.FindObjectsOfType<arthur_weapon>(), w => w.name == "weapon(Clone)").SendMessage("OnCollisionEnter", new Collision { collider = j.GetComponent<Collider>() });
		life_bar bar = run.get_canvas().GetComponentInChildren<life_bar>();
		// The text shows the 3 life held before the hit. Within six frames the fill shrinks to
		// 2/3, three frames later the text is partly faded, and two more frames remove the bar.
		Assert.Equal("3", bar.transform.FindChild("txt").GetComponent<UnityEngine.UI.Text>().text);
		frames(6);
		Assert.Equal(2 / 3f, bar.transform.FindChild("life_rest").localScale.x, 3);
		frames(3);
		Assert.InRange(bar.transform.FindChild("txt").GetComponent<UnityEngine.UI.Text>().color.a, 0.1f, 0.9f);
		frames(2);
		Assert.True(bar == null);
		Assert.Equal(2, j.GetComponent<run_object>().life);
	}

	[Fact]
	public void a_spin_turns_once_a_second_and_stands_still_while_the_game_is_paused()
	{
		start_run(0, 0);
		spin s = make("coin_spin").AddComponent<spin>();
		frames(1);
		float y = s.transform.rotation.eulerAngles.y;
		frames(2);
		Assert.Equal((y + 72) % 360, s.transform.rotation.eulerAngles.y, 1);
		game.SendMessage("button_click", new[] { (int)GameState.Pause, 0 });
		y = s.transform.rotation.eulerAngles.y;
		frames(3);
		Assert.Equal(y, s.transform.rotation.eulerAngles.y, 3);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void a_units_counter_shows_its_count_over_its_node_and_goes_when_the_node_is_switched_off_or_destroyed(bool destroyed)
	{
		Host.start();
		frames(5);
		GameObject canvas = make("canvas", null, true);
		canvas.AddComponent<Canvas>();
		canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 600);
		GameObject cam = make("cam");
		cam.AddComponent<Camera>();
		GameObject node = make("prize");
		node.transform.position = new Vector3(0, 0, 10);
		GameObject u = make("units", canvas.transform, true);
		make("txt", u.transform, true).AddComponent<UnityEngine.UI.Text>();
		units c = u.AddComponent<units>();
		// The node is 10 straight ahead of a camera at the origin, so it lands at the centre of
		// the 800 by 600 canvas. Its depth scales the counter below 1, and the counter is gone
		// whether the node is destroyed or switched off.
		c.pop(5, node.transform, cam.GetComponent<Camera>(), canvas.GetComponent<Canvas>(), 0);
		frames(1);
		Assert.Equal("x5", u.transform.FindChild("txt").GetComponent<UnityEngine.UI.Text>().text);
		// At the centre of the view, scaled down with its depth.
		Assert.Equal(Vector2.zero, u.GetComponent<RectTransform>().anchoredPosition);
		Assert.InRange(u.transform.localScale.x, 0.5f, 0.99f);
		if (destroyed) Object.Destroy(node);
		else node.SetActive(false);
		frames(2);
		Assert.True(c == null);
	}
}
