/*
 * Animates a pickup that sways around its y axis and is collected when the player comes within
 * 0.75 units, or at once when collect() runs. Collection records the bonus through
 * game_data.assign_bonus, then flies the parent container near the player, to the camera's HUD
 * bonus point, and blinks it before destroying it. Movement and scale are applied to
 * transform.parent, while the sway rotation applies to this object. A separate prize path, set
 * through set_prize and set_deploy, runs on time_idle and time_wait countdowns instead.
 */
using UnityEngine;

public class arthur_bonus : MonoBehaviour {

	public bool rare = false;
	public BonusType bonus = BonusType.Coins;
	public int subtype = 0;
	public Sprite icon;
    public int data = 0;
	public int units = 0;
	/// <summary>
	/// Added to the target position in the collected flight, so it shifts where the container
	/// settles.
	/// </summary>
	public Vector3 offset = new Vector3(0,0,0);
	/// <summary>
	/// Hidden and shown during the prize countdown, and destroyed together with this object in
	/// OnDestroy.
	/// </summary>
	public Transform attached_units = null;
    public shop_item_descriptor shop_item;

	private float angle = -30f;
	/// <summary>
	/// Set in Start to a random yaw in [-15, 15) degrees, added to the sway angle.
	/// </summary>
	private float off_angle = 30f;
	/// <summary>
	/// Set in Start to 0.75–1.25; it is added to 5 to give the sway frequency.
	/// </summary>
	private float off_spd = 1f;

	private bool is_prize = false;
	private bool deliver = false;

	/// <summary>
	/// In the collected path it counts down to -1: above 0.75 the container floats near the player,
	/// then it flies to the HUD, at 0.125 the "quad" child is hidden, from -0.75 it blinks, and at
	/// -1 it is destroyed.
	/// </summary>
	private float time_wait = 1f;
	private float time_idle = 1f;

    private Transform player;
    private Transform container;
	
	/// <summary>
	/// SmoothDamp velocities shared by every movement phase; they are zeroed when the container is
	/// moved under the camera, because the local frame changes.
	/// </summary>
	private Vector3 _pos_dmp;
	private Vector3 _scl_dmp;

	private bool collected = false;
	/// <summary>
	/// Set only by collect(); it raises the smoothing time to 0.5, so the flight is slower.
	/// </summary>
	private bool forced_collect = false;

	private runner _game = null;
	private game_data _gamedata = null;
    private bool deploy = false;

	private Renderer _renderer;
	private SkinnedMeshRenderer _sk_renderer;

	public void set_deploy() {
		deploy = true;
	}
	
	/// <summary>
	/// Gives 1 s idle, then 2 s wait; _d picks delivery, where the container settles at (0, 0.05,
	/// -0.3) and its SphereCollider is enabled, instead of sinking and being destroyed.
	/// </summary>
	public void set_prize(bool _b, bool _d) {
		is_prize = _b;
		time_wait = 2;
		time_idle = 1;
		deliver = _d;
	}

    void Start() {
		container = transform.parent;
		_game = GameObject.Find("game").GetComponent<runner>();
		player = _game.get_player();
		_gamedata = game_data.Instance();

		_renderer = gameObject.GetComponent<Renderer>();
		_sk_renderer = gameObject.GetComponent<SkinnedMeshRenderer>();
		off_angle = Random.value*30-15;
		off_spd = 0.75f+Random.value*0.5f;

		// A BossKey is collected as soon as it starts.
		if(bonus == BonusType.BossKey) {
			collect();
		}
	}

	/// <summary>
	/// Does what the proximity check does, but with time_wait 2.5 and no idle time, and it looks up
	/// the container, runner and player itself.
	/// </summary>
	public void collect() {
		forced_collect = true;
		collected = true;
		container = transform.parent;
		_game = GameObject.Find("game").GetComponent<runner>();
		player = _game.get_player();
		time_wait = 2.5f;
		
		transform.localScale = new Vector3(0.5f,0.5f,0.5f);
		if(player != null) {
			container.transform.parent = player.transform;
			
		}

		bonus_data _b = new bonus_data();
		_b.type = bonus;
		_b.subtype = subtype;
		_b.units = units;

		_gamedata.assign_bonus(_b, 0);

		time_idle = 0;
		// Carpet and Chest shorten the float phase; with 0.125 the flight to the HUD starts on the
		// next frame and the quad is hidden at once.
		if(bonus == BonusType.Carpet) time_wait = 0.125f;
		if(bonus == BonusType.Chest) time_wait = 0.5f;
		
		// The "txt" label is cleared for units <= 0, otherwise it shows the count, for example
		// units 3 gives "x3".
		if(container != null && container.transform.FindChild("txt") != null) {
			if(units <= 0) container.transform.FindChild("txt").gameObject.GetComponent<UnityEngine.UI.Text>().text = "";		
			else container.transform.FindChild("txt").gameObject.GetComponent<UnityEngine.UI.Text>().text = "x"+units.ToString();		
		}
	}
	
	public void OnDestroy() {
		if(attached_units != null) Destroy(attached_units.gameObject);
		attached_units = null;
	}
    
	public void OnBecameInvisible() {
    }

    public void OnBecameVisible() {
        
    }

    // Update is called once per frame
    void Update() {
        // Uses real time, so the sway ignores timeScale; with off_spd 1 it swings between -30 and
        // 30 degrees at 6 radians per second.
        angle = Mathf.Sin(Time.realtimeSinceStartup * (5 + off_spd)) * 30;
        transform.localRotation = Quaternion.Euler(0, angle + off_angle, 0);

		if(is_prize) {
			Vector3 tgt_position = transform.parent.localPosition;
			if(deploy) {
				tgt_position.x = Mathf.SmoothDamp(tgt_position.x,0f,ref _pos_dmp.x,0.25f,500f);
				tgt_position.y = Mathf.SmoothDamp(tgt_position.y,0.33f,ref _pos_dmp.y,0.25f,500f);
				tgt_position.z = Mathf.SmoothDamp(tgt_position.z,-0.3f,ref _pos_dmp.z,0.25f,500f);
				transform.parent.localPosition = tgt_position;
			}

			if(time_idle > 0) time_idle -= Time.deltaTime;
			else {
				// While more than 0.5 s remain, the container rises toward local y 0.5.
				if(time_wait > 0.5f) {
					tgt_position.y = Mathf.SmoothDamp(tgt_position.y,0.5f,ref _pos_dmp.y,0.25f,500f);
					transform.parent.localPosition = tgt_position;
				}

				if(time_wait > 0) {
					if(attached_units != null) {
						attached_units.gameObject.SetActive(false);
					}

					// With the prize wait of 2, attached_units stays hidden for the first 0.5 s
					// and reappears from 1.5 s down.
					if(time_wait < 1.5f && attached_units != null) attached_units.gameObject.SetActive(true);
				
					time_wait -= Time.deltaTime;

					// In the last 0.5 s a plain prize sinks to y -0.05 and hides its units, while
					// a delivered one moves to (0, 0.05, -0.3).
					if(time_wait <= 0.5f) {

						if(!deliver) {
							tgt_position.y = Mathf.SmoothDamp(tgt_position.y,-0.05f,ref _pos_dmp.y,0.25f,500f);
							transform.parent.localPosition = tgt_position;
							if(attached_units != null) attached_units.gameObject.SetActive(false);
						}else {
							tgt_position.x = Mathf.SmoothDamp(tgt_position.x,0f,ref _pos_dmp.x,0.25f,500f);
							tgt_position.y = Mathf.SmoothDamp(tgt_position.y,0.05f,ref _pos_dmp.y,0.25f,500f);
							tgt_position.z = Mathf.SmoothDamp(tgt_position.z,-0.3f,ref _pos_dmp.z,0.25f,500f);
							transform.parent.localPosition = tgt_position;
						}
					}

					if(time_wait <= 0) {
						if(!deliver) {
							if(attached_units != null) Destroy(attached_units.gameObject);
							Destroy(transform.parent.gameObject);
						}else {
							if(transform.parent.gameObject.GetComponent<SphereCollider>()!=null) transform.parent.gameObject.GetComponent<SphereCollider>().enabled = true;
						}
					}
				}
			}
		}else {
		
		if(!collected) {
			float _d = 0f;
			// With no player, _d stays 0, so the pickup counts as collected at once.
			if(player != null) _d = Vector3.Distance(transform.position, player.transform.position);
			if(_d < 0.75f) {
				collected = true;
				
				transform.localScale = new Vector3(0.5f,0.5f,0.5f);
				if(player != null) {
					container.transform.SetParent(player.transform);
				
				}

				bonus_data _b = new bonus_data();
				_b.type = bonus;
				_b.subtype = subtype;
				_b.units = units;

				_gamedata.assign_bonus(_b, 0);

				// Other types keep their current time_wait, which is 1 by default, so they float
				// near the player for about 0.25 s.
				if(bonus == BonusType.Carpet) time_wait = 0.125f;
				if(bonus == BonusType.Chest) time_wait = 0.5f;
			}
		}else {
			Vector3 tgt_position = transform.parent.localPosition;
			Vector3 tgt_scale = transform.parent.localScale;
		
			float _spd = 0.05f;
			Vector3 _rel;
			Vector3 _rel_scale;
			if(time_wait > 0.75f) {
				_spd = 0.05f;
				_rel = new Vector3(0f,0.125f,-0.125f);
				_rel_scale = new Vector3(1f,1f,1f);
			}else {
				// The reparent happens once; it keeps the world position, and the damp velocities
				// restart from zero in camera space.
				if(container.transform.parent != Camera.main.transform) {
					container.transform.SetParent(Camera.main.transform);
					_pos_dmp.x = _pos_dmp.y = _pos_dmp.z = 0;
				}
				tgt_position = transform.parent.localPosition;
				_spd = 0.25f;
				_rel = _game.get_hud().get_bonus_point();
				_rel_scale = new Vector3(0.5f, 0.5f, 0.5f);
			}

			// A forced collect overrides both phase speeds.
			if(forced_collect) _spd = 0.5f;
			_rel += offset;
			tgt_position.x = Mathf.SmoothDamp(tgt_position.x,_rel.x,ref _pos_dmp.x,_spd,500f);
			tgt_position.y = Mathf.SmoothDamp(tgt_position.y,_rel.y,ref _pos_dmp.y,_spd,500f);
			tgt_position.z = Mathf.SmoothDamp(tgt_position.z,_rel.z,ref _pos_dmp.z,_spd,500f);
			tgt_scale.x = Mathf.SmoothDamp(tgt_scale.x,_rel_scale.x,ref _scl_dmp.x,_spd,500f);
			tgt_scale.y = Mathf.SmoothDamp(tgt_scale.y,_rel_scale.y,ref _scl_dmp.y,_spd,500f);
			tgt_scale.z = Mathf.SmoothDamp(tgt_scale.z,_rel_scale.z,ref _scl_dmp.z,_spd,500f);
			transform.parent.localPosition = tgt_position;
			transform.parent.localScale = tgt_scale;

			if(time_wait > -1f) {
				time_wait -= Time.deltaTime;

				if(time_wait <= 0.125f) {
					container.transform.FindChild("quad").gameObject.SetActive(false);
				}

				if(time_wait <= -0.75f) {
				
					// Truncates time_wait×60 and tests bit 4, which flips every 4/60 s, so the
					// renderers switch on and off in runs of about 0.067 s during the last 0.25 s.
					int _segs = (int)(time_wait*60f);
					if((_segs&4) == 0) {
							if(_renderer != null) _renderer.enabled = false;
							if(_sk_renderer != null) _sk_renderer.enabled = false;
					}else {
							if(_renderer != null) _renderer.enabled = true;
							if(_sk_renderer != null) _sk_renderer.enabled = true;
					}
				}

				if (time_wait <= -1f) {
					Destroy(transform.parent.gameObject);
				}
			}
		}
		}
    }
}
