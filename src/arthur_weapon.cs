/*
 * A thrown weapon: once set_game_speed gives it a positive speed, it advances along local z each
 * frame and follows the ground below, keeping the height gap measured at spawn. It freezes its
 * animations when no runner object is found, the runner has pause time left or its state is Pause.
 * It destroys itself once far enough from the camera. On its first qualifying collision with a
 * run_object, it plays a sound, spawns the hit effect, applies damage and removes itself.
 */
using UnityEngine;

public class arthur_weapon : MonoBehaviour 
{
	public shop_item_descriptor shop_item;
	public AnimationClip idle_clip;
	public AnimationClip shop_clip;
	public AnimationClip thrown_clip;
	public Transform prefab_hit;
	runner _game=null;
	public bool has_magnet=false;
    public bool never_loose = false;

    public float speed=1.0f;
	public int damage=1;
	float game_speed=0.0f;
	bool thrown=false;
	game_data _gamedata;
	bool collided=false;
	float ground_distance=0.0f;
	void Awake()
	{
		Animation _animation=GetComponent<Animation>();
		if(idle_clip!=null)
		{
			_animation.AddClip(idle_clip,"idle");
		}
		if(thrown_clip!=null)
		{
			_animation.AddClip(thrown_clip,"thrown");
		}
		if(shop_clip!=null)
		{
			_animation.AddClip(shop_clip,"shop");
		}
		_gamedata=game_data.Instance();
		GameObject go=GameObject.Find("game");
		if(go)
		{
			_game=go.GetComponent<runner>();
		}
		
		
		// Finds the closest surface straight below within 1 unit vertically, skipping its own
		// collider, e.g. spawn at y=1.4 over ground at y=1.0 gives a gap of 0.4; if nothing is
		// that close the gap stays 1.0.
		Ray ray = new Ray(transform.position,new Vector3(0,-1.0f,0));
		RaycastHit[] hits = Physics.RaycastAll(ray,50);
		bool hit=false;
		float ground_data=1.0f;
		float ground_y=0.0f;
		for(int i=0;i<hits.Length;i++)
		{
			RaycastHit hit_info = hits[i];
			if(hit_info.collider.transform==transform)
			{
				continue;
			}
			if(Mathf.Abs(hit_info.point.y-transform.position.y)<ground_data)
			{
				ground_data=Mathf.Abs(hit_info.point.y-transform.position.y);
				ground_y=hit_info.point.y;
				
			}
		}
		ground_distance=ground_data;
		
		
		
	}
	
	/// <summary>
	/// Recursively turns off every collider on t and all its descendants.
	/// </summary>
	public void disable_collision(Transform t)
	{
		foreach(Collider c in t.gameObject.GetComponents<Collider>())
		{
			c.enabled=false;
		}
		for(int i=0;i<t.childCount;i++)
		{
			disable_collision(t.transform.GetChild(i));
		}
	}
	
	/// <summary>
	/// Until this is called with a positive value, Update and OnCollisionEnter return immediately.
	/// </summary>
	public void set_game_speed(float s)
	{
		game_speed=s;
		thrown=true;
	}
	
	public void play_anim(string name)
	{
		Animation _animation = GetComponent<Animation>();
		_animation.Play(name);
	}
	
	void Update () 
	{
		if(game_speed<=0)
		{
			return;
		}
		if(_game!=null && _game.get_pause_time()<=0 && _game.get_state()!=GameState.Pause)
		{
			Animation _animation = GetComponent<Animation>();
			foreach(AnimationState state in _animation)
			{
				state.speed=1.0f;
			}
			Vector3 pos=transform.localPosition;
			// Distance scales with both speeds, e.g. speed 1, game_speed 10, deltaTime 0.02 moves
			// 0.2 units.
			pos.z+=speed*Time.deltaTime*game_speed;
			
			
			
			Ray ray = new Ray(pos,new Vector3(0,-1.0f,0));
			RaycastHit[] hits = Physics.RaycastAll(ray,50);
			bool hit=false;
			float ground_y=0.0f;
			float ground_data=100.0f;
			for(int i=0;i<hits.Length;i++)
			{
				RaycastHit hit_info = hits[i];
				if(hit_info.collider.transform==transform)
				{
					continue;
				}
				if(Mathf.Abs(hit_info.point.y-pos.y)<ground_data)
				{
					ground_data=Mathf.Abs(hit_info.point.y-pos.y);
					ground_y=hit_info.point.y;
					hit=true;
				}
			}
			// With no surface found the height is left unchanged.
			if(hit)
			{
				pos.y=ground_y+ground_distance;
			}
			
			
			transform.localPosition=pos;
			
			if(Camera.main!=null)
			{
				Vector3 pos2=Camera.main.WorldToScreenPoint(pos);
				// pos2.z is depth from the camera, so the weapon is removed once it is more than
				// 30 units beyond the near plane.
				if(pos2.z>Camera.main.nearClipPlane+30.0f)
				{
					Destroy(gameObject);
				}
				
			}
			
		}
		else
		{
			Animation _animation = GetComponent<Animation>();
			foreach(AnimationState state in _animation)
			{
				state.speed=0;
			}
		}
	}
	
	void OnCollisionEnter(Collision col)
	{
		// Ensures one weapon damages at most one object.
		if(collided)
		{
			return;
		}
		if(game_speed<=0)
		{
			return;
		}
		run_object ro=col.collider.gameObject.GetComponent<run_object>();
		// Colliders may sit on a child of the run_object, so the parent is checked too.
		if(ro==null && col.collider.transform.parent!=null)
		{
			ro=col.collider.transform.parent.gameObject.GetComponent<run_object>();
		}
		if(ro!=null)
		{
			if(!ro.is_idle() || ro.hit_on_idle)
			{
				// Objects with no starting life get the plain impact sound, others the hit-impact
				// sound.
				if(ro.get_start_life()<=0)
				{
					_game.play_sound(_game.weapon_impact,1.0f);
				}
				else
				{
					_game.play_sound(_game.weapon_hit_impact,1.0f);
					
				}
				collided=true;
				Vector3 pos=transform.position;
				if(prefab_hit!=null)
				{
					Transform t=Instantiate(prefab_hit,pos,prefab_hit.rotation) as Transform;
				}
				ro.hit(damage,true);
				Destroy(gameObject);
			}
		}
	}
	
}
