/*
 * Follow camera for the runner player, run in LateUpdate after the player has moved. It takes
 * ground, flying or tunnel settings from the current area's camera descriptor, with tunnel winning
 * over flying. It eases toward the player's x and clamped y, sits distance behind the player plus
 * an eye offset, and pitches toward a look point. Around z it adds roll, a decaying shake and, in
 * boat areas, a rocking term. Setting immediate snaps every eased value for one frame.
 */
using UnityEngine;

public class camera_run : MonoBehaviour {
	
	float h_pos=0.5f;
	float v_pos=0.5f;
	Transform plr;
	float h_spd=0;
	float a_spd=0;
	float z_spd=0;
	float a_angle=0;
	float y_angle=0;
	float v_spd=0;
	
	public float handy_time;
	
	public float _roll;
	public float roll_tgt_spd;
	public float roll_side;

	Transform temp_eye;
	public bool immediate;
	
	float h_angle;
	
	runner _game;
	parameters_run parms;
	game_data _gamedata;
	float start_fov;
	
	void Start () {
		plr=GameObject.Find("player").transform;

		_game = GameObject.Find("game").GetComponent<runner>();
		_gamedata = game_data.Instance();

		parms = _game.prefab_parameters.gameObject.GetComponent<parameters_run> ();
		
		temp_eye=new GameObject().transform;
		
		start_fov=GetComponent<Camera>().fieldOfView;
	}
	
	void LateUpdate () {

		int cam_id = 0;
		if (_game.is_flying ())cam_id = 1;
		if (_game.get_player_run ().inside_tunnel)cam_id = 2;
		area_descriptor ad;
		ad = _gamedata.get_cam_area_descriptor (cam_id);

		float _x = plr.transform.localPosition.x;
		float _y = plr.transform.localPosition.y;
		
		float _eul_x = 0;
		float _eul_y = 0;
		
		float h_damp=0;
		float v_damp=0;
		float distance=0;
		
		float roll = 0;
		float roll_damp=0;

		camera_descriptor cd = new camera_descriptor ();
		switch (cam_id) {
		case 0:cd = ad.cam.ground;break;
		case 1:cd = ad.cam.fly;break;
		case 2:cd = ad.cam.tunnel;break;
		}

		_y += cd.y;
		h_damp = cd.x_damp;
		v_damp = cd.y_damp;
		distance = cd.distance;
		roll = cd.roll;
		roll_damp = cd.roll_damp;
		
		if (_y<0) _y=0;
		
		// Falling into a hole sends the camera to the height limit with four times the vertical
		// damping, so it rises more slowly.
		if (plr.GetComponent<player_run>().get_hole_dead()){
			_y=cd.height_limit;
			v_damp*=4;
		}
		
		
		if (_y>cd.height_limit)_y=cd.height_limit;
		
		if (h_damp>0 && !immediate)
			h_pos=Mathf.SmoothDamp(h_pos, _x, ref h_spd, h_damp, 500);
		else h_pos=_x;
		
		
		if (v_damp>0 && !immediate)
			v_pos=Mathf.SmoothDamp(v_pos, _y, ref v_spd, v_damp, 500);
		else v_pos=_y;

		Vector3 _pos=transform.localPosition;
		_pos.x=h_pos;
		_pos.y=v_pos;
		_pos.z=plr.transform.position.z-distance;		
		_pos+= cd.eye_offset;
		
		transform.localPosition=_pos;
		
		Vector3 _loc=new Vector3(plr.transform.position.x, plr.transform.position.y, plr.transform.position.z+cd.z);
		// While the boss timer is positive, the camera looks at the boss instead of at a point
		// ahead of the player.
		if (_game.boss!=null){
			if (_game.get_boss_time()>0){
				_loc=_game.boss.transform.position;
			}
		}
		
		// temp_eye is a spare transform used only to compute LookAt angles. Only its pitch is
		// used; the yaw comes from the descriptor's y_angle.
		temp_eye.localPosition=_pos;
		temp_eye.LookAt(_loc);

		_eul_x=temp_eye.rotation.eulerAngles.x;
		y_angle=temp_eye.rotation.eulerAngles.y;
		
		if (immediate){
			a_angle=_eul_x;
		}
		else {
			a_angle=Mathf.SmoothDampAngle(a_angle, _eul_x, ref a_spd, cd.angle_damp, 500);
		}

		if (_game.get_pause_time()<=0 && _game.get_state()==GameState.Play)h_angle+=Time.deltaTime;
		
		if (immediate){
			_roll=roll_side;
		}
		else {
			_roll=Mathf.SmoothDamp(_roll, roll_side, ref roll_tgt_spd,  (_game.is_flying() && _gamedata.spawn_area.area_type!=AreaType.Boat)?(roll_damp*4):(roll_damp), 500);
		}
		
		// The shake is 3 times sin(handy_time*1.57) degrees. With handy_time 1 it starts at full
		// size, and because handy_time falls 2 per second during play it fades to 0 after half a
		// second.
		float camz=-roll*_roll + 3*Mathf.Cos(h_angle*15)*Mathf.Sin(h_angle*25)*Mathf.Sin(handy_time*1.57f);
		
		if (_gamedata != null && _gamedata.spawn_area != null && _gamedata.spawn_area.area_type == AreaType.Boat){
			camz+=Mathf.Sin(Time.realtimeSinceStartup)*Mathf.Sin(Time.realtimeSinceStartup/1.7f)*5;
		}
		
		transform.rotation=Quaternion.Euler(a_angle, cd.y_angle, camz);
		
		if (_game.get_pause_time()<=0 && _game.get_state()==GameState.Play  && handy_time>0){
			
			handy_time-=Time.deltaTime*2;
		}
		
		// Clearing immediate here makes a snap last one frame only.
		immediate=false;
		
		// A boss time of 0.5 narrows the field of view by 25 degrees; at 0 and 1 it is back to
		// start_fov.
		GetComponent<Camera>().fieldOfView = Mathf.Sin(_game.get_boss_time()*3.14f)*-25+start_fov;
	}
}
