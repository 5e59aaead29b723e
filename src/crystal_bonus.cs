/*
 * Animates a crystal pickup and, once the player comes within 0.75 units, collects it. While the
 * player's crystal count is below 3, collection checks data against that day's expected crystal,
 * reports the result to the game and flies the crystal to the game's crystal position. At 3 or
 * more the crystal is simply destroyed. Crystals judged wrong are destroyed when time_wait runs
 * out, and correct ones stay.
 */
using UnityEngine;

public class crystal_bonus : MonoBehaviour {
	public int type;
	public int data;
	public shop_item_descriptor shop_item;

	private bool is_prize;
	private runner _game;
	private game_data _gamedata;

	private Transform player;
	private Transform halo;

	private Vector3 _pos_dmp;
	private Vector3 _scl_dmp;

	private bool collected;
	private bool forced_collect;
	private bool correct;

	public Vector3 offset = new Vector3(0,0,0);
	private float angle = -30f;
	private float time_wait = 1f;

	private float time_delay = 0.5f;

	public void set_prize(bool _b){
		is_prize = _b;
		time_wait = 2f;
	}

	void Start () {
		halo = transform.FindChild ("halo");
		_game = GameObject.Find("game").GetComponent<runner>();
		player = _game.get_player ();
		_gamedata = game_data.Instance ();
	}
	
	void Update () {

		angle = Mathf.Sin (Time.realtimeSinceStartup*5)*30;
		
		transform.localRotation = Quaternion.Euler (0f,angle,0f);

		// halo_scale runs from 0.5 to 1. Alpha is 1 - scale/2, so it is 0.75 at the smallest scale
		// and 0.5 at the largest.
		float halo_scale = Mathf.Abs (Mathf.Sin (Time.realtimeSinceStartup*7)*0.5f)+0.5f;
		halo.transform.localScale = new Vector3(halo_scale*0.8f,halo_scale*1.2f,halo_scale);
		Color c = halo.gameObject.GetComponent<Renderer>().material.color;
		halo.gameObject.GetComponent<Renderer>().material.color = new Color(c.r,c.g,c.b,1f-halo_scale/2f);
		
		if(!collected){
			float dist = Vector3.Distance(transform.position,player.transform.position);


			if(dist < .75f){
				halo.gameObject.SetActive(false);
				collected = true;
				// Parenting to the main camera keeps the crystal on screen during the short delay
				// before it moves to the game's crystal holder.
				transform.SetParent(Camera.main.transform);
				if(_gamedata.plr_data.current_crystal<3){
					// current_crystal, cast to an int, indexes daily_crystals, so the crystal is
					// correct only if its data matches the next expected entry.
					if(data == _gamedata.plr_data.daily_crystals[(int)_gamedata.plr_data.current_crystal]){
						correct = true;
					}else{
						correct = false;
					}
					_game.collect_crystal(type,transform,correct);
					time_wait = 1f;
					time_delay = 0.25f;
				}else{
					Destroy(transform.gameObject);
				}
			}	
		}else{
			// After the delay, the crystal is reparented once; from then on it eases toward the
			// crystal position in the holder's local space.
			if(time_delay>0f){
				time_delay-=Time.deltaTime;
				if(time_delay<=0f){
					transform.SetParent(_game.get_crystals());
				}
			}else{
				Vector3 pos = transform.localPosition;
				Vector3 scl = transform.localScale;

				Vector3 target = _game.get_crystal_pos();

				Vector3 target_scale = new Vector3(.1f,.1f,.1f);

				// A correct crystal settles larger, at 0.15 instead of 0.1.
				if(correct){
					target_scale = new Vector3(.15f,.15f,.15f);
				}

				float smooth_time = 0.05f;


				pos.x = Mathf.SmoothDamp(pos.x,target.x,ref _pos_dmp.x,smooth_time,500);
				pos.y = Mathf.SmoothDamp(pos.y,target.y,ref _pos_dmp.y,smooth_time,500);
				pos.z = Mathf.SmoothDamp(pos.z,target.z,ref _pos_dmp.z,smooth_time,500);
				transform.localPosition = pos;

				// Scaling stops once time_wait drops to 0.5 or below, while position easing
				// continues.
				if(time_wait>0.5f){
					scl.x = Mathf.SmoothDamp(scl.x,target_scale.x,ref _scl_dmp.x,smooth_time,500);
					scl.y = Mathf.SmoothDamp(scl.y,target_scale.y,ref _scl_dmp.y,smooth_time,500);
					scl.z = Mathf.SmoothDamp(scl.z,target_scale.z,ref _scl_dmp.z,smooth_time,500);

					transform.localScale = scl;
				}

				if(time_wait>0f){
					time_wait-=Time.deltaTime;
					
					if(time_wait<=0f){
						
						if(!correct){
							Destroy(transform.gameObject);
						}
					}
				}
			}
		}
	}
}
