/*
 * Checks standalone decoration components, each on a bare object stepped by frames of 0.1 s unless
 * a frame length is given. They cover timed spinning, placing a camera on an eye, UV scrolling,
 * distance-based particle emission, an image fade, per-platform removal, and dust tied to an
 * animator state.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DecorationTests : Scene
{
	[Fact]
	public void auto_spin_waits_then_turns_its_object_and_stop_holds_it_again()
	{
		auto_spin s = make("prize").AddComponent<auto_spin>();
		s.wait_time = 0.5f; s.spd = 90;
		// With a wait of 0.5 s, nothing turns after 0.4 s. At 1.0 s, half a second at 90 degrees
		// per second gives about 45.
		frames(4);
		Assert.False(s.get_spinning());
		frames(6);
		Assert.True(s.get_spinning());
		float y = s.transform.localRotation.eulerAngles.y;
		Assert.InRange(y, 30, 50);
		s.stop();
		frames(4);
		Assert.Equal(y, s.transform.localRotation.eulerAngles.y, 3);
	}

	[Fact]
	public void lookat_puts_its_object_on_the_chosen_eye_facing_its_target()
	{
		lookat l = make("IntroCamera").AddComponent<lookat>();
		l.eye = new[] { make("eye0").transform, make("eye1").transform };
		l.target = new[] { make("target0").transform, make("target1").transform };
		l.eye[1].position = new Vector3(0, 2, -5);
		l.target[1].position = new Vector3(4, 2, -5);
		// index 1 selects eye[1] and target[1]. The target is 4 along +x from the eye, so forward
		// points along x.
		l.index = 1;
		frames(1);
		Assert.Equal(new Vector3(0, 2, -5), l.transform.position);
		Assert.Equal(1f, l.transform.forward.x, 3);
	}

	[Fact]
	public void uv_scrollers_move_the_material_offset_and_mtl_uv_wraps_it_at_100()
	{
		GameObject a = make("river"), b = make("clouds");
		a.AddComponent<MeshRenderer>(); b.AddComponent<MeshRenderer>();
		a.AddComponent<uv_scroller>().uv_spd = new Vector2(30, 0);
		b.AddComponent<mtl_uv>().uv_speed = new Vector2(30, 0);
		// Four frames of 1 s at 30 per second give an offset of 120. mtl_uv wraps at 100, leaving
		// 20.
		frames(4, 1f);
		Assert.Equal(120f, a.GetComponent<Renderer>().material.mainTextureOffset.x, 3);
		Assert.Equal(20f, b.GetComponent<Renderer>().material.mainTextureOffset.x, 3);
	}

	[Fact]
	public void clip_renderer_stops_emission_beyond_its_distance_ahead_of_the_camera()
	{
		GameObject cam = make("cam"); cam.tag = "MainCamera"; cam.AddComponent<Camera>();
		GameObject fire = make("fire");
		fire.transform.position = new Vector3(0, 0, 100);
		ParticleSystem ps = fire.AddComponent<ParticleSystem>();
		fire.AddComponent<clip_renderer>().clip_distance = 50;
		frames(1);
		// The fire starts 100 from the camera, beyond the clip distance of 50, so emission is off.
		// With the camera at z 60 the distance is 40, and emission is on.
		Assert.False(ps.enableEmission);
		cam.transform.position = new Vector3(0, 0, 60);
		frames(1);
		Assert.True(ps.enableEmission);
	}

	[Fact]
	public void self_fade_waits_then_fades_its_image_out()
	{
		GameObject g = make("flash", null, true);
		RawImage img = g.AddComponent<RawImage>();
		self_fade f = g.AddComponent<self_fade>();
		f.time_wait = 0.5f; f.time_fade = 2;
		// Alpha stays 1 through the 0.5 s wait. One second into the 2 s fade it is between 0.5 and
		// 0.7, and by 3.5 s it is 0.
		frames(5);
		Assert.Equal(1f, img.color.a, 3);
		frames(10);
		Assert.InRange(img.color.a, 0.5f, 0.7f);
		frames(20);
		Assert.Equal(0f, img.color.a);
	}

	[Fact]
	public void platform_objects_of_this_android_build_remove_themselves_unless_marked_for_android()
	{
		GameObject pc = make("pc"), iphone = make("iphone"), both = make("both"), droid = make("droid");
		pc.AddComponent<pc_only>();
		iphone.AddComponent<iphone_only>();
		both.AddComponent<platform_specific>().ios = true;
		droid.AddComponent<platform_specific>().android = true;
		frames(1);
		// Unity's bool conversion of a destroyed object is false. Only the object marked android
		// survives.
		Assert.False(pc || iphone || both);
		Assert.True(droid);
	}

	[Fact]
	public void minorca_raises_its_dust_while_it_runs_and_not_while_it_stands()
	{
		GameObject m = make("minorca");
		Animator anim = m.AddComponent<Animator>();
		ParticleSystem dust = make("ptc", m.transform).AddComponent<ParticleSystem>();
		m.AddComponent<minorca_run>();
		frames(1);
		Assert.False(dust.enableEmission);
		// The loops bound the wait for each animator state at 50 and 30 frames.
		for (int i = 0; i < 50 && anim.playing != "Run"; i++) frames(1);
		Assert.Equal("Run", anim.playing);
		Assert.True(dust.enableEmission);
		for (int i = 0; i < 30 && anim.playing != "Idle"; i++) frames(1);
		Assert.Equal("Idle", anim.playing);
		Assert.False(dust.enableEmission);
	}
}
