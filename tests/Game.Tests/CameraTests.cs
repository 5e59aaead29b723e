using UnityEngine;
using Xunit;

public class CameraTests : TrackScene
{
	[Fact]
	public void the_run_camera_follows_the_player_behind_and_above_easing_to_his_lane_and_a_tremble_fades()
	{
		camera_descriptor cd = area.cam.ground;
		cd.y = 2; cd.distance = 4; cd.z = 6; cd.x_damp = 0.3f; cd.height_limit = 3; cd.eye_offset = new Vector3(0, 0.5f, 0);
		start_run(0, 0);
		Transform cam = Camera.main.transform, plr = run.get_player();
		Assert.Equal(plr.position.z - 4, cam.position.z, 2);
		Assert.Equal(plr.position.y + 2.5f, cam.position.y, 2);
		// Looking down at the point ahead of the player.
		Assert.InRange(cam.rotation.eulerAngles.x, 1, 45);

		Input.keys_down.Add(KeyCode.LeftArrow);
		frames(2);
		Assert.InRange(cam.position.x, plr.position.x + 0.05f, -0.05f);
		frames(20);
		Assert.Equal(-1, cam.position.x, 1);
		// A jump above the height limit leaves the camera at the limit.
		plr.position = new Vector3(plr.position.x, 3, plr.position.z);
		frames(1);
		Assert.Equal(3.5f, cam.position.y, 2);

		run.tremble_cam();
		frames(1);
		Assert.True(cam.GetComponent<camera_run>().handy_time > 0);
		frames(5);
		Assert.True(cam.GetComponent<camera_run>().handy_time <= 0);
	}
}
