/*
 * Runs a chest-picking screen. Three chests are spawned and animated, or only the middle one in
 * single mode. Clicking a chest opens it and shows a bonus above it, and clicking that bonus pays
 * it out and then either ends the screen or re-arms it. init builds all per-round state and must
 * run after Start has allocated obj_units, obj_bonus, time_close and bdata. Update first plays out
 * a pending delivery, then advances each chest's close timer and close animation, and then handles
 * one click per press through check_collisions. chest_mask holds one bit per chest that is open or
 * still closing, and deployed_bdata is the bonus that delivery pays out.
 */
using UnityEngine;
using UnityEngine.UI;

public class chests_shop : MonoBehaviour 
{
	public AudioClip music;
	public Camera camera;
	public Transform[] prefab_bonus;
	public Transform prefab_potion;
	public Transform prefab_bonus_container;
	public AudioClip sound_open;
	public AudioClip sound_deploy;
	public Transform prefab_units;
	public Transform prefab_chest;
	/// <summary>
	/// Chest models chosen by prize_mode: mode k uses prefab_prize[k-1], while mode 0 uses
	/// prefab_chest.
	/// </summary>
	public Transform[] prefab_prize;
	
	private Transform[] chests;
	public Transform[] obj_bonus;
	public Transform[] obj_units;
	public Sprite[] icons;
	/// <summary>
	/// Per-chest close countdown in seconds. Above 0 it counts down to the closing animation, -1
	/// keeps an opened chest open for the rest of the round, and 0 means idle or already closing.
	/// </summary>
	float[] time_close;
	/// <summary>
	/// Seconds left on the delivery panel after a bonus is deployed; while this is above 0, Update
	/// does nothing else.
	/// </summary>
	float deliver_time;

	private runner _game; 
	private input input_class;
	private game_data _gamedata;
	private parameters_run	parms;
	
	bool pressed = false;
	bool swiped = false;
	
	Transform canvas;
	Transform panel_container;
	
	Transform bonus;
	/// <summary>
	/// Set once the first chest of a round opens; later openings close again after 3 seconds and no
	/// longer change deployed_bdata.
	/// </summary>
	bool chest_opened;
	
	/// <summary>
	/// Input lock after a reset: check_collisions returns null and clicks are ignored until it runs
	/// out.
	/// </summary>
	float inactive_time;

	/// <summary>
	/// Bit n set means chest n is open or closing and cannot be clicked again; for example, 5
	/// (binary 101) marks chests 0 and 2.
	/// </summary>
	int chest_mask;
	
	bool single_mode;
	/// <summary>
	/// Openings left in single mode, shown in the counter text.
	/// </summary>
	int single_counter;
	int prize_mode;
	
	BonusType bonus_type;
	int bonus_units;
	/// <summary>
	/// Bonus waiting inside each chest, filled by _gamedata.choose_bonus.
	/// </summary>
	bonus_data[] bdata; 
	bonus_data deployed_bdata;
	
	/// <summary>
	/// Resets the screen for a round with cnt openings, single or three-chest mode, and chest model
	/// prize_mode. Chests, unit labels and bonus objects from an earlier round are destroyed first,
	/// so init can be called again on the same object.
	/// </summary>
	public void init(int cnt, bool _single_mode, int _prize_mode = 0)
	{
		single_counter = cnt;
		single_mode = _single_mode;
		prize_mode = _prize_mode;
	
		_gamedata = game_data.Instance ();
		_game = GameObject.Find("game").GetComponent<runner>();
		input_class = gameObject.GetComponent<input>();
		parms = _game.get_parms ();
		
		canvas = transform.FindChild ("Canvas");
		panel_container = canvas.transform.FindChild ("panel_container");
		panel_container.gameObject.SetActive (false);
		
		chest_opened = false;
		chest_mask = 0;
		
		if (chests != null) 
		{
			for (int n = 0; n < 3; n++) 
			{
				if (chests [n] != null) 
				{
					Object.Destroy (chests [n].gameObject);
				}
			}
		}
		
		chests = new Transform[3];
		
		for (int n = 0; n < 3; n++) 
		{
			// Chests sit at local x -0.175, 0 and 0.175 for n = 0, 1 and 2.
			chests[n] = Instantiate (prize_mode == 0 ? prefab_chest : prefab_prize[prize_mode-1], new Vector3 (0, 0, 0), new Quaternion (0, 0, 0, 1)) as Transform;
			chests [n].transform.SetParent (transform);
			chests [n].transform.localPosition = new Vector3(n * 0.175f - 0.175f, 0, -0.1f);
			chests [n].transform.localScale = new Vector3 (0.2f, 0.2f, 0.2f);
			
			if (chests [n].gameObject.GetComponent<arthur_bonus> () != null) 
			{
				chests [n].gameObject.GetComponent<arthur_bonus> ().enabled = false;
			}
			
			// The sphere collider lets the raycast in check_collisions hit the chest.
			chests [n].gameObject.AddComponent<SphereCollider> ();
			chests [n].gameObject.GetComponent<SphereCollider> ().radius = 0.4f;
			chests [n].gameObject.GetComponent<SphereCollider> ().center = new Vector3(0, 0.35f, 0);
		}
		
		for (int n = 0; n < 3; n++) 
		{
			time_close [n] = 0;
			
			if (obj_units [n] != null) 
			{
				Destroy (obj_units [n].gameObject);
				obj_units[n] = null;
			}
				
			if (obj_bonus [n] != null) 
			{
				Destroy (obj_bonus [n].gameObject);
				obj_bonus[n] = null;
			}
			
			// Single mode only uses the middle chest, so only bdata[1] is filled.
			if(!single_mode || n == 1)
				bdata [n] = _gamedata.choose_bonus(true, 1);
		}
		
		for (int n = 0; n < chests.Length; n++) 
		{
			chests[n].gameObject.SetActive(true);
			chests [n].gameObject.GetComponent<Animation> ().wrapMode = WrapMode.Loop;
			chests [n].gameObject.GetComponent<Animation> ().Play("idle");
			foreach (AnimationState state in chests [n].gameObject.GetComponent<Animation>()) 
			{
				// A random speed between 0.75 and 1.25 keeps the chests' idle loops out of step.
				state.speed = 0.75f + Random.value * 0.5f;
				state.time = 0;
			}
			
			inactive_time = 0.125f;
		}
			
		if (bonus != null)
		{
			Destroy(bonus.gameObject);
			bonus = null;
		}
		
		if (single_mode) 
		{
			chests [0].gameObject.SetActive (false);
			chests [2].gameObject.SetActive (false);
			
			canvas.transform.FindChild("counter").gameObject.SetActive (true);
			canvas.transform.FindChild("counter").transform.FindChild("txt").gameObject.GetComponent<Text> ().text = single_counter.ToString();
		} 
		else 
		{
			canvas.transform.FindChild("counter").gameObject.SetActive (false);
		}
		
		deliver_time = 0;
	}
	
	void Awake () 
	{
		chest_opened = false;
	}
	
	// Use this for initialization
	void Start () 
	{
		// These arrays must exist before init, which indexes all of them.
		obj_units = new Transform[3];
		obj_bonus = new Transform[3];
		time_close = new float[3];
		bdata = new bonus_data[3];
		// Starts in single mode with two openings; a later init call can change this.
		init (2, true);	
	}

	// Update is called once per frame
	void Update () 
	{
		// The raycast runs every frame, but its result is only used on a new press.
		Transform collided_object = check_collisions ();

		if (deliver_time > 0)
		{
			if (deliver_time < 0.5f && single_mode)
			{
				// Blinks the middle bonus during the last half second. n counts 1/60 s steps and
				// bit 2 flips every 4 steps: 0.4 s gives n = 24 (hidden) and 0.35 s gives n = 21
				// (shown).
				int n = (int)(deliver_time * 60);
				
				if ( (n & 4) == 0)
				{
					obj_bonus[1].gameObject.SetActive (false);
				}
				else
				{
					obj_bonus[1].gameObject.SetActive (true);
				}
			}
			
			deliver_time-=Time.deltaTime;
			
			if (deliver_time <=0)
			{
				panel_container.gameObject.SetActive (false);
				
				// Three-chest mode ends after one deployment, while single mode re-arms the middle
				// chest as long as openings are left.
				if (!single_mode)
				{
					gameObject.SetActive (false);
					_game.close_shop (true);
				}
				else
				{
					Debug.Log ("chests " + single_counter.ToString ());
					
					if (single_counter > 0)
					{
						if (obj_units [1] != null) 
						{
							Destroy (obj_units [1].gameObject);
						}
						
						// Clearing the mask bit and chest_opened lets the middle chest open again,
						// and the next opening sets deployed_bdata anew.
						obj_units [1] = null;
						chest_mask = 0;
						chest_opened = false;
						inactive_time = 0.125f;
					}
					else
					{
						gameObject.SetActive (false);
						_game.close_shop (true);
					}
				}
			}
			// Chest timers and input stay paused while a delivery is running.
			return;
		}

		for (int n = 0; n < 3; n++) 
		{
			if (time_close [n] > 0) 
			{
				time_close [n] -= Time.deltaTime;

				if (time_close [n] <= 0) 
				{
					// Closing plays the active clip backwards from its end; the finished-closing
					// check below clears the mask bit once playback reaches time 0.
					chests [n].gameObject.GetComponent<Animation> ().wrapMode = WrapMode.Once;
					chests [n].gameObject.GetComponent<Animation> ().Play ("active", PlayMode.StopAll);

					foreach (AnimationState state in chests [n].gameObject.GetComponent<Animation>()) 
					{
						state.speed = -1;
						state.time = state.length;
					}
					
					// Single mode refills the chest with a new bonus each time it closes.
					if(single_mode)
						bdata [n] = _gamedata.choose_bonus(true, 1);
				}
			} 
			else 
			{
				// -1 marks a chest that stays open, so it never reaches the finished-closing check
				// and its mask bit stays set.
				if(	time_close[n] != -1 )
				{
					if( (chest_mask & (1 << n)) != 0 )
					{
						Animation anim = chests [n].gameObject.GetComponent<Animation>();
						
						foreach (AnimationState state in anim) 
						{
							// The chest has finished closing (reverse playback with its time back
							// at zero). It goes back to idle and its mask bit is cleared so it can
							// be opened again.
							if(state.speed < 0 && state.time <= 0)
							{
								anim.wrapMode = WrapMode.Loop;
								anim.Play("idle", PlayMode.StopAll);
								foreach (AnimationState state2 in anim) 
								{
									state2.speed = 1;
									state2.time = 0;
								}
								
								chest_mask &= ~(1 << n);
							}
						}
					}
				}
			}
		}
		
		if(inactive_time > 0)
		{
			inactive_time -= Time.deltaTime;
		}
		else
		{
			// pressed limits each press to one action; it clears on the first frame with no click.
			if( input_class.get_click(0))
			{
				if(!pressed)
				{
					pressed = true;
					
					if( collided_object != null && collided_object.gameObject.name.Contains("chest") )
					{
						if( single_counter > 0 || !single_mode )
						{
							// n stays 0 if the hit transform matches none of the chests.
							int n = 0;
							for (int m = 0; m < chests.Length; m++) 
							{
								if( collided_object == chests[m])
								{
									n = m;
									break;
								}
							}
							
							if( (chest_mask & (1 << n) ) == 0)
							{
								
								single_counter -= 1;
								canvas.transform.FindChild("counter").transform.FindChild("txt").gameObject.GetComponent<Text> ().text = single_counter.ToString();
								
								Debug.Log ("chest opened " + chest_opened.ToString ());
								chest_mask |= (1 << n);
								
								Animation anim = collided_object.gameObject.GetComponent<Animation>();
								anim.wrapMode = WrapMode.Once;
								anim.Play("active", PlayMode.StopAll);
								foreach (AnimationState state in anim) 
								{
									state.speed = 1;
									state.time = 0;
								}
								
								Vector3 pos = transform.localPosition;
								
								pos.y += 0.5f;
								
								// The first chest opened in three-chest mode stays open (-1);
								// other chests, and every opening in single mode, close after 3
								// seconds.
								time_close[n] = -1;
								
								if (chest_opened || single_mode) 
								{
									time_close [n] = 3;
								}
								
								Transform prefab = bdata[n].prefab;
								
								if (prefab != null) 
								{
									gameObject.GetComponent<AudioSource>().PlayOneShot(sound_open);

									// The bonus item sits inside a container that gets its own
									// sphere collider and the name deploy_me, which the deploy
									// branch below looks for.
									Transform obj = Instantiate(prefab_bonus_container, pos, new Quaternion(0,0,0,1)) as Transform;
									Transform bonus_item = Instantiate(prefab, pos, new Quaternion(0,0,0,1)) as Transform;
									bonus_item.transform.parent = obj;
									
									bonus_item.gameObject.GetComponent<arthur_bonus>().units = bdata[n].units;
									bonus_item.gameObject.GetComponent<arthur_bonus>().set_prize( true, !chest_opened );
									
									// The container is placed 0.3 in front of the chest in the
									// chest's local space and then reparented to the shop.
									// SetParent keeps the world pose by default, so the container
									// stays put instead of following the chest's animation.
									obj.transform.SetParent( collided_object.transform );
									obj.transform.localPosition = new Vector3(0, 0, 0.3f);
									obj.transform.localRotation = new Quaternion(0,0,0,1);
									obj.transform.localScale = new Vector3(1, 1, 1);
									
									
									obj.transform.SetParent(transform);
									SphereCollider sphere = obj.gameObject.AddComponent<SphereCollider>();
									sphere.radius = 0.3f;
									sphere.center = new Vector3(0, 0, 0);
									
									obj.gameObject.name = "deploy_me";
									sphere.enabled = false; 
									
									bonus_item.gameObject.GetComponent<arthur_bonus>().attached_units = null;
									
									// A units label is created under the canvas for this bonus,
									// kept hidden, and handed to the bonus through attached_units.
									Transform units_obj = Instantiate (prefab_units, new Vector3(0, 0, 0), new Quaternion (0, 0, 0, 1)) as Transform;	
									units_obj.gameObject.GetComponent<units>().pop (bdata[n].units, obj, camera, canvas.gameObject.GetComponent<Canvas>(), -0.075f);
									units_obj.gameObject.GetComponent<units>().offset2d = new Vector2(0, 0);
									units_obj.SetParent ( canvas );
									units_obj.transform.localScale = new Vector3 (1, 1, 1);
									units_obj.gameObject.SetActive(false);
									
									obj_units [n] = units_obj;
									units_obj.gameObject.SetActive(false);
									
									bonus_item.gameObject.GetComponent<arthur_bonus>().attached_units = units_obj;
									
									// Only the first opening of a round decides the payout. In
									// three-chest mode the other two chests are then refilled, the
									// last one with the extra choose_bonus flag.
									if(!chest_opened)
									{
										if(!single_mode)
										{
											bdata[(n+1) % 3] = _gamedata.choose_bonus(true, 1);	
											bdata[(n+2) % 3] = _gamedata.choose_bonus(true, 1, true);
										}
											
										deployed_bdata = bdata[n]; 
									}
									chest_opened = true;
									
									bonus_units = bdata[n].units;
									bonus = obj;
									
									obj_bonus[n] = bonus;
								}
							}
						}
					}
					else if( collided_object != null && collided_object.gameObject.name.Contains("deploy_me") )
					{
						collided_object.gameObject.transform.GetChild(1).gameObject.GetComponent<arthur_bonus>().set_deploy();
				
						// Two seconds of delivery. The panel counts from the player's current
						// amount up to that amount plus the bonus units; for example, 40 coins and
						// 25 units gives 40 to 65.
						deliver_time = 2;
						panel_container.gameObject.SetActive (true);
						
						// The panel and payout use deployed_bdata, whichever deploy_me object was
						// clicked.
						panel_container.transform.FindChild("icn").gameObject.GetComponent<Image>().sprite = deployed_bdata.prefab.gameObject.GetComponent<arthur_bonus>().icon;
						
						int current_count=0;
						
						switch(deployed_bdata.type)
						{
						case BonusType.Coins: current_count = (int)_gamedata.plr_data.coins;break;
						case BonusType.Ammos: current_count = (int)_gamedata.plr_data.ammos;break;
						case BonusType.Owls: current_count = (int)_gamedata.plr_data.owls;break;
						case BonusType.Potions: current_count = (int)_gamedata.plr_data.potions;break;
						case BonusType.Shields: current_count = (int)_gamedata.plr_data.shields;break;
						// Collectibles are counted per subtype.
						case BonusType.Collectible: current_count = (int)_gamedata.plr_data.collectibles[deployed_bdata.subtype];break;
						}
						
						panel_container.gameObject.GetComponent<hud_generic>().reset(0.5f);
						panel_container.gameObject.GetComponent<hud_generic>().auto_close_time = 0;
						panel_container.gameObject.GetComponent<hud_generic>().value = current_count;
						panel_container.gameObject.GetComponent<hud_generic>().dest = current_count + deployed_bdata.units;
						
						_gamedata.assign_bonus ( deployed_bdata, 1);
						
						gameObject.GetComponent<AudioSource>().PlayOneShot(sound_deploy);
					}

					// Game data is saved on every new press, whether or not anything was hit.
					_gamedata.save();
				}
			}
			else
			{
				pressed = false;
			}
		}
	}
	
	/// <summary>
	/// Returns the nearest collider hit by a ray from the click position, or null while input is
	/// still inactive. RaycastAll order is not sorted by distance, so the hits are sorted first.
	/// </summary>
	Transform check_collisions()
	{
		Vector2 vec = input_class.get_click_pos ();
		Ray ray = camera.ScreenPointToRay( new Vector3(vec.x, vec.y, 0.1f) );
		RaycastHit[] hits;
		hits = Physics.RaycastAll(ray, 500.0f);
		System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
		
		Transform touched_object = null;
		
		for (int i = 0; i < hits.Length; i++) 
		{
			RaycastHit hit = hits[i];
			
			if (inactive_time <= 0  && hit.collider != null)
			{
				touched_object = hit.collider.transform;
				break;
			}
		}
		
		return touched_object;
	}
}
