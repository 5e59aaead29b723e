/*
 * Runs the runner character each frame. It turns swipes, taps and keys into lane changes, jumps,
 * dashes, weapon throws, shield use and owl use, and moves a CharacterController forward across
 * three lanes while it animates the model, its mount and its gear. Update works in a fixed order:
 * sound, mount animation speed, shadow probe, gear loss, input, target position, movement, coin
 * pickup. It then hands the forward distance actually moved to the runner object. Collisions come
 * in through OnControllerColliderHit, which lands the player, grabs ropes, breaks obstacles or
 * calls die. Jumps, dashes and throws can be booked and carried out later; a throw only runs in
 * LateUpdate.
 */
using UnityEngine;
using System;

public class player_run : MonoBehaviour
{
	/// <summary>
	/// Current horizontal position, eased toward slot each frame by SmoothDamp; spawn resets it to
	/// 0.
	/// </summary>
	private float h_pos = 0.5f;
	private AudioSource audio_source;
	private int swdcnt;
	private input input_class;
	/// <summary>
	/// Countdown to the next downward shadow raycast; Update refills it to 0.25 s after each probe.
	/// </summary>
	private float renew_shadow = 0.1f;
	/// <summary>
	/// _pos is the target local position built each frame; _dmp holds the SmoothDamp velocities
	/// used while hanging on a rope and is zeroed when a rope is grabbed.
	/// </summary>
	private Vector3 _pos, _dmp;
	private bool on_ground = true;
	private float f_spd;
	/// <summary>
	/// Bits 128 and 256 are also read in Update and keep the sword and shield visible. The value -1
	/// sets every bit, which spawn uses outside tutorial areas; 0 blocks every action.
	/// </summary>
	private int actions_mask = -1; // 1- slot, 2- dash, 4- jump, 8- double jump, 16 - sword,32- owl, 64 - shield

	public int get_actions_mask() { return actions_mask; }
	public void set_actions_mask(int t) { actions_mask = t; }

	public bool get_naked() { return naked; }
	public int tutorial_owls;
	public int tutorial_wings;
	public int tutorial_ammos;
	public int tutorial_shields;


	/// <summary>
	/// Lane index, kept between -1 and 1 by go_left and go_right; the target x is slot times 1
	/// unit.
	/// </summary>
	private int slot;
	/// <summary>
	/// Lane before the last change or jump; go_pull_back restores it, and side hits compare slot
	/// with it to find the direction of travel.
	/// </summary>
	private int prev_slot;
	private float h_spd;
	private float ground;
	/// <summary>
	/// Short lockout after carpet, owl or shield activation; weapon launches are refused while it
	/// is above zero.
	/// </summary>
	private float inactive_time;
	private float naked_change_time = 5f;
	private bool naked;

	private bool double_jumped;
	/// <summary>
	/// Runs from 1 down to 0 during a jump and drives the sine arc in Update; 0 or below means not
	/// jumping.
	/// </summary>
	private float jump_time;
	private bool rope_jump;
	/// <summary>
	/// Set to 1 s by go_naked; while above zero, unprotected gear flies off, and launches and
	/// shields are refused.
	/// </summary>
	private float loose_stuff_time;
	private float jump_start_ground;
	private float local_frame;
	private float double_click_time;
	private Vector3 delta;
	private Transform man;
	private int ogcounter;
	public float plr_z;
	private float roll;
	private float roll_tgt_spd;
	private float roll_side;
	private float look_back;
	private float look_back_wait = 5f;
	private float star_time;
	private Vector2 swipe;
	private Vector2 prev_pos;
	private bool pressed;
	private bool swiped;
	private bool over_button;
	private bool launch_booked;
	private parameters_run parms;
	private float swipe_time;
	/// <summary>
	/// Rope block the player currently hangs on. While set, lane input and lane positioning are
	/// skipped and the position follows the rope.
	/// </summary>
	private Transform over_moving_rope;
	private Transform over_moving_platform;

	public Transform prefab_boat;
	public Transform prefab_horse;
	public Transform prefab_double_jump;
	public Transform prefab_dust;
	public Transform prefab_destroy;
	public Transform prefab_magnet;
	public Transform prefab_sword;
	public Transform prefab_loose_coins;
	public Transform prefab_loose_armour;
	public Transform prefab_plumes;

	public Transform attached_sword;
	public Transform attached_shield;
	public Transform attached_wings;
	public Transform attached_horse;
	public Transform attached_boat;

	/// <summary>
	/// Time left before the attached sword shows again after a throw.
	/// </summary>
	private float sword_off_timer;
	private runner _game;
	private game_data _gamedata;
	private Animator animator;
	/// <summary>
	/// Animator full-path hashes of base-layer states, compared against the current state; they are
	/// filled in by spawn, dress and go_naked.
	/// </summary>
	private int ht_run;
	private int ht_run2;
	private int ht_left;
	private int ht_right;
	private int ht_dash;
	private int ht_horse_dash;
	private int ht_carpet;
	private int ht_owl;
	private bool dead;
	private bool hole_dead;
	public bool dynamic_dead;
	private bool any_ground;
	protected CharacterController control;
	/// <summary>
	/// Height of the nearest surface below the player, found by the periodic raycast; end_jump uses
	/// it to choose between landing and falling.
	/// </summary>
	private float shadow_y;
	private Transform doublejump;
	private Transform shield;

	public float get_shadow_y() { return shadow_y; }

	/// <summary>
	/// Caches the runner, game data, tuning parameters, and this object's controller, input and
	/// audio components.
	/// </summary>
	void Start()
	{
		_game = GameObject.Find("game").GetComponent<runner>();
		_gamedata = game_data.Instance();
		parms = _game.prefab_parameters.gameObject.GetComponent<parameters_run>();
		plr_z = transform.localPosition.z;
		control = gameObject.GetComponent<CharacterController>();
		input_class = gameObject.GetComponent<input>();
		audio_source = gameObject.GetComponent<AudioSource>();
	}

	/// <summary>
	/// Set by Update when control.Move changes the grounded state, acted on in the next frame's
	/// movement step, then cleared.
	/// </summary>
	private bool touched_ground, left_ground;

	public Transform get_over_moving_platform() { return over_moving_platform; }
	public Transform get_over_moving_rope() { return over_moving_rope; }
	public bool get_dead() { return dead; }
	public bool get_hole_dead() { return hole_dead; }

	/// <summary>
	/// Undoes the last lane change; it is used when a side wall blocks the move.
	/// </summary>
	void go_pull_back()
	{
		slot = prev_slot; 
	}

	/// <summary>
	/// Stores the new depth in both plr_z and _pos so the next Update keeps the player at it.
	/// </summary>
	public void set_z_pos( float z)
	{
		_pos.z = plr_z = z;
		transform.localPosition = _pos;
	}


	/// <summary>
	/// Moves one lane left unless already in lane -1. During tutorial play it only works in the
	/// Tutorial state once the tutorial wait has run out.
	/// </summary>
	void go_left()
	{
		if (_gamedata.tutorial_play)
			if (_game.get_state() != GameState.Tutorial || _game.get_tut_wait() > 0)
				return;
		_game.plr_action(4);
		var st = animator.GetCurrentAnimatorStateInfo(0);
		if (slot > -1)
		{
			_gamedata.count_slot_changes();
			if (_gamedata.spawn_area.area_type == AreaType.Normal && !_game.is_flying())
			{
				// The shift animation plays only while running, already shifting or jumping, so
				// dash, carpet and owl animations are not cut off.
				if(st.fullPathHash == ht_run || st.fullPathHash== ht_run2 || st.fullPathHash == ht_left || st.fullPathHash== ht_right
					|| jump_time > 0)
					animator.Play("Shift Left",-1,0);
			}

			prev_slot = slot; 
			slot--;
			play_sound( _game.sound_swoosh );
			// In the tutorial the first lane change clears bit 1, so later swipes and arrow keys
			// no longer change lanes.
			if (_gamedata.tutorial_play)
				actions_mask &= ~1;

		}


		// A lane change drops any queued jump or dash.
		book_jump = false; book_dash = false;
	}

	/// <summary>
	/// Mirror of go_left: moves one lane right unless already in lane 1, with the same tutorial
	/// gating and animation rule.
	/// </summary>
	void go_right()
	{
		if (_gamedata.tutorial_play)
			if (_game.get_state() != GameState.Tutorial || _game.get_tut_wait() > 0)
				return;

		
		_game.plr_action(6);
		var st = animator.GetCurrentAnimatorStateInfo(0); 
		if (slot < 1)
		{
			_gamedata.count_slot_changes();
			if (_gamedata.spawn_area.area_type == AreaType.Normal && !_game.is_flying())
			{
				if(st.fullPathHash == ht_run || st.fullPathHash== ht_run2 || st.fullPathHash == ht_left || st.fullPathHash== ht_right
					|| jump_time > 0)
					animator.Play("Shift Right",-1,0);
			}

			prev_slot = slot;
			slot++;
			play_sound( _game.sound_swoosh );
			if (_gamedata.tutorial_play)
				actions_mask &= ~1;
		}
		book_jump = false; book_dash = false;
	}

	/// <summary>
	/// Actions queued when they could not run at once; Update retries them while the Run state
	/// plays, and book_dash also speeds the fall.
	/// </summary>
	private bool book_dash, book_jump;

	private Transform hand;
	/// <summary>
	/// Starts a jump or a double jump, or queues a jump when neither is allowed yet. Swim areas
	/// never jump.
	/// </summary>
	void go_jump()
	{
		if (_gamedata.spawn_area.area_type == AreaType.Swim) return;
		if (_gamedata.tutorial_play)
			if (_game.get_state() != GameState.Tutorial || _game.get_tut_wait() > 0)
				return;
		// A second press during a jump that has not yet used its double jump counts as a double
		// jump.
		bool dbl_jump = jump_time > 0 && !double_jumped ? true : false;
		// Without wings, without bit 8, or on a horse or boat the press falls back to a normal
		// jump request; only in Normal areas is the missing-wings notice shown.
		if (
			get_available_wings() <= 0 ||
			(actions_mask & 8) == 0 ||
			_gamedata.spawn_area.area_type == AreaType.Horse || 
			_gamedata.spawn_area.area_type == AreaType.Boat) 
		{
			if( dbl_jump && _gamedata.spawn_area.area_type == AreaType.Normal)
				_game.get_hud().start_no_wings();
			dbl_jump = false;
		}
		
		// A new jump starts when idle, when a queued jump finds the player grounded, or for a
		// valid double jump; otherwise the press is queued in book_jump.
		if (jump_time <= 0 || (book_jump && on_ground) || dbl_jump  )
		{
			if (!dbl_jump)  
				_game.plr_action(7);
			else
				_game.plr_action(8);

			// Even then a single jump needs ground contact or a rope release (rope_jump);
			// otherwise the action is reported but nothing moves.
			if (on_ground || dbl_jump || rope_jump)
			{
				over_moving_platform = null;

				animator.SetBool("jumping", true);

				if(  attached_wings != null  && get_available_wings() > 0 && _gamedata.spawn_area.area_type == AreaType.Normal)
				{
					attached_wings.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = true;
				}
				// Clears only bit 4. In the double-jump step the mask 12 becomes 8, and mask & 12
				// is still nonzero, so the second jump stays allowed.
				if (_gamedata.tutorial_play)
					actions_mask &= ~4;
				if (dbl_jump) 
				{
					double_jumped = true;
					_gamedata.consume_wings();
					animator.Play( "BootJump",-1,0);
					Transform plumes  = Instantiate( prefab_plumes, new Vector3( 0,0,0), Quaternion.Euler(0,180,0)) as Transform;
					plumes.transform.parent = transform;
					plumes.transform.localPosition = attached_wings.transform.localPosition;
					plumes.transform.localRotation = prefab_plumes.localRotation;
				}
				else 
				{
					_gamedata.count_jumps();
					if (rope_jump)
						animator.Play("Rope Jump",-1,0);
					else
						animator.Play("Jump",-1,0);
					if (attached_horse != null)
					{
						var anim = attached_horse.GetComponent<Animation>();
						if (anim != null)
						{
							var jump_state = anim.GetClip("jump horse");
							anim.Play(jump_state.name, PlayMode.StopSameLayer);
							anim.wrapMode = jump_state.wrapMode;
						}
					}
					if (attached_boat != null)
					{
						var anim = attached_boat.GetComponent<Animation>();
						if (anim != null)
						{
							var jump_state = anim.GetClip("jump boat");
							anim.Play(jump_state.name, PlayMode.StopSameLayer);
							anim.wrapMode = jump_state.wrapMode;
						}
					}
					
				}
					
				// Restarting jump_time at 1 begins the arc, which Update computes as
				// sin(jump_time*3.14) times the height plus jump_start_ground.
				jump_time = 1f;
				jump_start_ground = transform.localPosition.y-0.01f;
				prev_slot = slot;
				book_jump = false;
				on_ground = false;
				play_sound( _game.sound_jump );

			}
		}
		else
			book_jump = true;

	}

	public bool get_on_ground() { return on_ground; }

	/// <summary>
	/// Starts a dash when grounded, or queues it. Boat areas never dash.
	/// </summary>
	void go_dash()
	{
		if (_gamedata.spawn_area.area_type == AreaType.Boat) return;
		if (_gamedata.tutorial_play)
			if (_game.get_state() != GameState.Tutorial || _game.get_tut_wait() > 0)
				return;

		
		_game.plr_action(1);

		var st = animator.GetCurrentAnimatorStateInfo(0);
		// When already in the Dash state the press is queued, so the dash restarts once Run plays
		// again. While airborne it is also queued, and the queued state makes Update fall faster.
		if (st.fullPathHash != ht_dash || book_dash)
		{
			if( !control.isGrounded)
			{
				book_dash = true;
			}
			else 
			{
				_gamedata.count_rolls();
				play_sound( _game.sound_roll );
				animator.Play("Dash",-1,0);
				// A dash cancels any jump in progress.
				jump_time = 0;
				rope_jump = false;
				book_dash = false;
				if (attached_horse != null)
				{
					var anim = attached_horse.GetComponent<Animation>();
					if (anim != null)
					{
						var dash_state = anim.GetClip("dash horse");
						anim.Play(dash_state.name, PlayMode.StopSameLayer);
						anim.wrapMode = dash_state.wrapMode;
					}
				}
			}
		}
		else 
		{
			book_dash = true;
		}
	}

	/// <summary>
	/// Sets pressed and swiped, so a touch still held at restart is not read as a tap or a new
	/// swipe until it is released.
	/// </summary>
	public void restart()
	{
		swipe = prev_pos = new Vector2(0, 0);
		pressed = true;
		swiped = true;
	}

	public void button_over()
	{
		over_button = true;
	}

	/// <summary>
	/// Carries out a launch booked in Update, in Play state only, when no pause is pending, in
	/// Normal areas, and when the tap did not land on a button.
	/// </summary>
	void LateUpdate()
	{
		// Outside Play the method returns before the flags below are cleared, so a booking made
		// then stays until a Play-state frame.
		if (_game.get_state() != GameState.Play) return;

		any_ground = false;
		if (!_game.get_book_pause() )
		{
			if( _gamedata.spawn_area.area_type == AreaType.Normal && !over_button)
			if (launch_booked)
			{
				launch_weapon();
			}
		}

		// Both flags last at most one frame: each frame's input must book again.
		launch_booked = false;
		over_button = false;
	}

	/// <summary>
	/// Finds the carpet by the child name "carpet" that activate_carpet gives it, puts dust 1 unit
	/// ahead, and destroys it.
	/// </summary>
	void remove_carpet()
	{
		var carpet = transform.FindChild("carpet");
		if ( carpet != null)
		{
			if (prefab_dust != null)
			{
				Vector3 pos = transform.position;
				pos.z += 1;
				Instantiate(prefab_dust, pos,
				Quaternion.Euler(0, 0, 0));

			}
			Destroy( carpet.gameObject);
		}
	}

	/// <summary>
	/// Same as remove_carpet for the child named "owl".
	/// </summary>
	void remove_owl()
	{
		var owl = transform.FindChild("owl");
		if ( owl != null)
		{
			if (prefab_dust != null)
			{
				Vector3 pos = transform.position;
				pos.z += 1;
				Instantiate(prefab_dust, pos,
				Quaternion.Euler(0, 0, 0));

			}
			Destroy( owl.gameObject);
		}
	}



	/// <summary>
	/// Lets go of the rope and jumps; rope_jump makes go_jump accept the jump without ground
	/// contact and use the rope jump height and time.
	/// </summary>
	public void end_rope()
	{
		over_moving_rope = null;
		rope_jump = true;
		go_jump();
	}

	void end_carpet()
	{
		remove_carpet();
		animator.SetBool("jumping", true);
		animator.Play("Jump fall");
	}

	void end_owl()
	{
		remove_owl();
		animator.SetBool("jumping", true);
		animator.Play("Jump fall");
	}

	void end_doublejump()
	{
		if (doublejump != null)
		{
			Destroy(doublejump.gameObject);
			doublejump = null;
		}
	} 
	/// <summary>
	/// In a tutorial area this always returns 1, whatever tutorial_shields holds; elsewhere it
	/// returns the saved shield count.
	/// </summary>
	public int get_available_shields()
	{
		if (_gamedata.get_current_area_descriptor().tutorial_area) return 1;
		return _gamedata.plr_data.shields;
	}
	/// <summary>
	/// Tutorial areas use the per-run tutorial counters, other areas the saved player counts; the
	/// owl and wing getters below follow the same rule.
	/// </summary>
	public int get_available_ammos()
	{
		if (_gamedata.get_current_area_descriptor().tutorial_area) return tutorial_ammos;
		return _gamedata.plr_data.ammos;
	}
	public int get_available_owls()
	{
		if (_gamedata.get_current_area_descriptor().tutorial_area) return tutorial_owls;
		return _gamedata.plr_data.owls;
	}
	public int get_available_wings()
	{
		if (_gamedata.get_current_area_descriptor().tutorial_area) return tutorial_wings;
		return _gamedata.plr_data.wings;
	}

	/// <summary>
	/// inside_tunnel is set by OnTriggerStay and cleared here and in OnTriggerExit.
	/// </summary>
	void OnPostRender(){
		inside_tunnel = false;
	}

	/// <summary>
	/// Per-frame driver. It finds the model, sets animation context and speeds, probes the shadow,
	/// throws off lost gear, reads input, builds the target position, moves the controller,
	/// collects coins and reports forward progress. Pause and Restart stop it after the animation
	/// speeds are zeroed.
	/// </summary>
	void Update()
	{
		// Keeps the looping audio source in step with the sound setting.
		if (_gamedata.sounds == 0)
		{
			if (audio_source.isPlaying) audio_source.Stop();
			audio_source.enabled = false;
		}
		else
		{
			if (!audio_source.isPlaying) audio_source.Play();
			audio_source.enabled = true;
		}

		if (attached_horse != null)
		{
			var anim = attached_horse.gameObject.GetComponent<Animation>();
			foreach( AnimationState state in anim)
			{
				state.speed = _game.get_speed();
			}
		}
		if (attached_boat != null)
		{
			var anim = attached_boat.gameObject.GetComponent<Animation>();
			foreach( AnimationState state in anim)
			{
				state.speed = _game.get_speed();
			}
		}

		delta = new Vector3(0, 0, 0);
		var ad = _game.get_area();


		// The model is looked up by name every frame because dress and go_naked replace it;
		// without a child named "_man_" nothing else runs.
		man = transform.FindChild("_man_");
		if (man == null) return;
		animator = man.GetComponent<Animator>();

		// Area type becomes an animator blend value: Normal 0, Horse 0.25, Swim 0.5, Boat 0.75;
		// other types keep 0.
		float context = 0;
		switch (_gamedata.spawn_area.area_type)
		{
			case AreaType.Normal: context = 0; break;
			case AreaType.Horse: context = 0.25f; break;
			case AreaType.Swim: context = 0.5f; break;
			case AreaType.Boat: context = 0.75f; break;
		}

		// Standing on a moving platform overrides the area value with 1, but only when not jumping
		// or flying.
		if (jump_time <= 0 && !_game.is_flying() && over_moving_platform != null) 
		{
			context = 1f;
		}


		animator.SetFloat("context", context);

		Vector3 pos = transform.localPosition;

		var st = animator.GetCurrentAnimatorStateInfo(0);

		// When the equipped weapon or shield has a magnet, the magnet is restarted each time it
		// runs out during live play.
		if (_game.get_magnet_time() <= 0 && loose_stuff_time <= 0 && !dead && 
			_game.get_pause_time() <= 0 && _game.get_state() == GameState.Play)
		{
			var sw = parms.gameObject.GetComponent<arthur_shop_items>().weapons[_gamedata.plr_data.current_weapon];
			var sh = parms.gameObject.GetComponent<arthur_shop_items>().shields[_gamedata.plr_data.current_shield];
			if( sw.gameObject.GetComponent<arthur_weapon>().has_magnet ||
				sh.gameObject.GetComponent<arthur_shield>().has_magnet )
			{
				_game.infinite_magnet();
			}
		}

		// Queued dash or jump is retried only once the Run state is playing; dash wins when both
		// are queued.
		if (!_game.is_flying() && st.fullPathHash == ht_run)
		{
			if (book_dash)
				go_dash();
			else if (book_jump)
				go_jump();

			if (_gamedata.spawn_area.area_type == AreaType.Normal)
			{
				// In the Normal area, with no shield or owl active, a timer plays "Run2" every 3
				// to 6 seconds of running.
				if (_game.get_shield_on() <= 0 && _game.get_owl_on() <= 0 && !dead
					&& look_back_wait > 0)
				{
					look_back_wait -= Time.deltaTime;
					if (look_back_wait <= 0)
					{
						look_back_wait = 3 + UnityEngine.Random.value * 3;
						animator.Play("Run2");
					}
				}
			}
		}

		if (!dead)
		{
			if (_game.get_carpet_on() > 0 && st.fullPathHash != ht_carpet)
			{
				animator.Play("Carpet");
			}
		}
		if (!dead)
		{
			if (_game.get_owl_on() > 0 && st.fullPathHash != ht_owl)
			{
				animator.Play("Owl");
			}
		}

		// The probe runs every 0.25 s; spawn sets the timer to 0.01 s so the first probe comes
		// almost at once.
		if( renew_shadow > 0 ) renew_shadow -= Time.deltaTime;
		else 
		{
			renew_shadow = 0.25f;

			// Casts 50 units down from the local position and keeps the hit closest in height,
			// skipping the player's own collider; shadow_y falls back to 0 when nothing is hit.
			Ray ray = new Ray( pos, new Vector3( 0,-1,0 ));
			RaycastHit[] hits = Physics.RaycastAll(ray, 50);
			bool shadow_found = false;
			float shadow_dist = 100;

			shadow_y = 0;
			for( int i = 0; i < hits.Length; i++ )
			{
				var hit = hits[i];
				if( hit.collider.transform == this.transform) continue;
				if( Mathf.Abs( hit.point.y - pos.y ) < shadow_dist ) 
				{
					shadow_dist = Mathf.Abs( hit.point.y - pos.y ) ;
					shadow_y = hit.point.y;
				}
			}
		}

                    if(inactive_time > 0 ) inactive_time -= Time.deltaTime;

                    // During the one second after losing armour, a weapon or shield that is not
                    // never_loose drifts up and away while spinning, and is destroyed when the
                    // timer ends.
                    if(loose_stuff_time > 0) {
                        loose_stuff_time -= Time.deltaTime;

                        var sw = parms.gameObject.GetComponent<arthur_shop_items>().weapons[_gamedata.plr_data.current_weapon      ];
                        var sh = parms.gameObject.GetComponent<arthur_shop_items>().shields[_gamedata.plr_data.current_shield];

                        if ( ! sw.gameObject.GetComponent<arthur_weapon>().never_loose )
                        if(attached_sword != null) {

                            var pp = attached_sword.localPosition;
                            pp.x += 1 * Time.deltaTime;
                            pp.y += 3 * Time.deltaTime;
                            pp.z -= 2 * Time.deltaTime;
                            attached_sword.localPosition = pp;

                            var rot = attached_sword.localRotation;
                            var r = rot.eulerAngles;
                            r.x += 350 * Time.deltaTime;
                            r.y += 130 * Time.deltaTime;
                            r.z -= 20 * Time.deltaTime;
                            attached_sword.localRotation = Quaternion.Euler(r.x,r.y,r.z);
                        }

                        if ( ! sh.gameObject.GetComponent<arthur_shield>().never_loose )
                        if(attached_shield != null) {

                            var pp = attached_shield.localPosition;
                            pp.x -= 1 * Time.deltaTime;
                            pp.y += 3 * Time.deltaTime;
                            pp.z -= 2 * Time.deltaTime;
                            attached_shield.localPosition = pp;

                            var rot = attached_shield.localRotation;
                            var r = rot.eulerAngles;
                            r.x += 350 * Time.deltaTime;
                            r.y += 130 * Time.deltaTime;
                            r.z -= 240 * Time.deltaTime;
                            attached_shield.localRotation = Quaternion.Euler(r.x,r.y,r.z);
                        }



                        if(loose_stuff_time <= 0) {
                            if ( ! sw.gameObject.GetComponent<arthur_weapon>().never_loose )
                            if(attached_sword != null) {
                                Destroy(attached_sword.gameObject);
                                attached_sword = null;
                            }

                            if ( ! sh.gameObject.GetComponent<arthur_shield>().never_loose )
                            if(attached_shield != null) {
                                Destroy(attached_shield.gameObject);
                                attached_shield = null;
                            }
                        }
                    }

		// Pause and Restart freeze the character, horse and boat animations and skip all input and
		// movement.
		if (_game.get_state() == GameState.Pause || _game.get_state() == GameState.Restart)
		{
			animator.speed = 0;
			if (attached_horse != null)
			{
				var anim = attached_horse.gameObject.GetComponent<Animation>();
				foreach( AnimationState state in anim)
				{
					state.speed = 0;
				}
			}

			if (attached_boat != null)
			{
				var anim = attached_boat.gameObject.GetComponent<Animation>();
				foreach( AnimationState state in anim)
				{
					state.speed = 0;
				}
			}

			return;
		}
		else
		{
			// In the Tutorial state the character animation stops while the horse and boat keep
			// the game speed.
			if (_game.get_state() == GameState.Tutorial)
				animator.speed = 0;
			else
				animator.speed = _game.get_speed();

			if (attached_horse != null)
			{
				var anim = attached_horse.gameObject.GetComponent<Animation>();
				foreach( AnimationState state in anim)
				{
					state.speed = _game.get_speed();
				}
			}

			if (attached_boat != null)
			{
				var anim = attached_boat.gameObject.GetComponent<Animation>();
				foreach( AnimationState state in anim)
				{
					state.speed = _game.get_speed();
				}
			}


			var swipe_thr = new Vector2(parms.player_swipe_h_threshold, parms.player_swipe_v_threshold);


			local_frame += Time.deltaTime;

			float star_light = Mathf.Sin(star_time*3.14f)*0.5f+0.5f;
			if(star_time > 0 )
			star_time -= Time.deltaTime * 4;
			else star_time = 0;

			// The sword is hidden during the post-throw delay or when neither bit 16 nor bit 128
			// is set; && binds tighter than ||, so the delay alone hides it.
			if (attached_sword != null)
				if (sword_off_timer > 0 || (_game.get_player_run().get_actions_mask() & 16)==0 && (_game.get_player_run().get_actions_mask() & 128)==0)
					attached_sword.gameObject.SetActive(false);
				else
					attached_sword.gameObject.SetActive(true);

			// The shield shows only when bit 64 or bit 256 is set.
			if (attached_shield != null)
				if ((_game.get_player_run().get_actions_mask() & 64) == 0 && (_game.get_player_run().get_actions_mask() & 256) == 0) 
					attached_shield.gameObject.SetActive(false);
				else
					attached_shield.gameObject.SetActive(true);



			st = animator.GetCurrentAnimatorStateInfo(0);

			
			if (double_click_time > 0)
				double_click_time -= Time.deltaTime;

			bool book = false;
                    // A normal player below -0.125 is lifted back to 0.125. A player who fell in a
                    // hole sinks to -4.5 and is then deactivated.
                    var plrp = transform.localPosition;
                    
			if (!hole_dead)
			{
				if (plrp.y < -0.125f)
				{
					plrp.y = 0.125f;
					transform.localPosition = plrp;
				}
			}
			else
			{
				if (plrp.y < -4.5f)
				{
					plrp.y = -4.5f;
					transform.localPosition = plrp;
					gameObject.SetActive(false);
				}
			}

			// Input is read only when alive, not on a rope, not in a game pause, and in Play or
			// Tutorial state.
			if (!dead && over_moving_rope == null && _game.get_pause_time() <= 0)
			{
				if (_game.get_state() == GameState.Play || _game.get_state() == GameState.Tutorial)
				{
					// When the post-throw delay ends, the sword shows again if ammo remains;
					// otherwise the no-ammo notice starts.
					if (sword_off_timer > 0f)
					{
						sword_off_timer -= Time.deltaTime;
						if (sword_off_timer <= 0)
						{
							if (get_available_ammos() > 0)
							{
								
								if (attached_sword != null)
									attached_sword.gameObject.SetActive(true);
							}
							else
							{
								_game.get_hud().start_no_ammos();
							}
							
						}
					}
					// Keyboard launch needs bit 16, no lockout and no flight; like a tap it only
					// books the launch for LateUpdate.
					if ((actions_mask & 16) != 0 && inactive_time <= 0  && !_game.is_flying() )
					{
						if (Input.GetKeyDown(KeyCode.LeftControl)) //left ctrl launch
						if( !_gamedata.tutorial_play || _game.get_state() == GameState.Tutorial && _game.get_tut_wait() <= 0)
						{
							_game.plr_action(2);
							launch_booked = true;
						}
					}

                            if((actions_mask & 64) != 0 && Input.GetKeyDown(KeyCode.Space)) {
						// During tutorial play the key works only in the Tutorial state once the
						// wait is over; && binds first, so outside tutorial play it always passes.
						if( !_gamedata.tutorial_play || _game.get_state() == GameState.Tutorial && _game.get_tut_wait() <= 0)
						{
							_game.plr_action(3);
							activate_shield();
						}
                    }


					if ((actions_mask & 32) != 0 && Input.GetKeyDown(KeyCode.LeftAlt)) //left alt owl
						if( !_gamedata.tutorial_play || _game.get_state() == GameState.Tutorial && _game.get_tut_wait() <= 0)
					{
						_game.plr_action(9);
						activate_owl();
					}

					// Touch handling: the first pressed frame records the start; later frames add
					// up the drag as previous minus current position; release without a swipe
					// counts as a tap.
					var cur_pos = input_class.get_click_pos();
					if (input_class.get_click(0))
					{

						if (!pressed)
						{
							pressed = true;
							prev_pos = cur_pos;
							swipe = new Vector2(0, 0);
							swiped = false;
							swipe_time = 0;
						}
						else
						{
							// A drag toward larger x makes swipe.x negative and gives go_right; a
							// drag toward larger y makes swipe.y negative and gives a jump.
							swipe_time += Time.deltaTime;
							swipe.x += prev_pos.x - cur_pos.x;
							swipe.y += prev_pos.y - cur_pos.y;
							prev_pos = cur_pos;
							if (!swiped)
							{
								// The swipe is first scaled to screen fractions. With a known DPI
								// it becomes centimetres: a 1080 px wide screen at 432 dpi is 6.35
								// cm, so a 216 px drag is 0.2 × 6.35 = 1.27 cm, and the cm
								// thresholds apply.
								Vector2 nswp = swipe;
								nswp.x /= Screen.width;
								nswp.y /= Screen.height;
								if (Screen.dpi != 0)
								{
									float width_cm = Screen.width / Screen.dpi * 2.54f;
									float height_cm = Screen.height / Screen.dpi * 2.54f;
									nswp.x *= width_cm;
									nswp.y *= height_cm;
									swipe_thr = new Vector2( parms.player_swipe_h_threshold_cm, parms.player_swipe_v_threshold_cm);
								}
								else 
								{
									swipe_thr = new Vector2( parms.player_swipe_h_threshold, parms.player_swipe_v_threshold);
								}

								if( !_game.is_flying() ) 
								{

									// Mask & 12 lets a jump swipe through when either the jump bit
									// or the double-jump bit is set.
									if ((actions_mask & 12) != 0 && nswp.y<-swipe_thr.y)
									{
										go_jump();
										swiped = true;
									}
									if ((actions_mask & 2) != 0 && nswp.y>swipe_thr.y)
									{
										go_dash();
										swiped = true;
									}
								}
								else  if ((actions_mask & 2) != 0 && nswp.y > swipe_thr.y) 
								{
									if( _game.get_carpet_on() > 0 ) 
									{
										_game.force_end_carpet();
									}
									if (!_gamedata.tutorial_play && _game.get_owl_on() > 0)
									{
										_game.force_end_owl();
									}
								}

								// A horizontal swipe counts only when no vertical swipe fired this
								// gesture; swiped blocks further actions until release.
								if ((actions_mask & 1) != 0 && !swiped)
								{
									if( nswp.x<-swipe_thr.x) 
									{
										go_right();
										swiped = true;
									}
									else if( nswp.x>swipe_thr.x) 
									{
										go_left();
										swiped = true;
									}
								}

								

							}
						}
					}
					else
					{
						// Release of a touch that never passed a threshold and did not start over
						// a button books a launch.
						if ((actions_mask & 16) != 0 && !over_button && !_game.is_flying() &&
							inactive_time <= 0 && pressed  &&!swiped)
						{ // launch
							if( !_gamedata.tutorial_play || _game.get_state() == GameState.Tutorial && _game.get_tut_wait() <= 0)
							{
								_game.plr_action(2);
								launch_booked = true;
							}

						}
						pressed = false;
						swipe = new Vector2(0, 0);
						swiped = false;

					}

					if ((actions_mask & 1) != 0)
					{
						if (Input.GetKeyDown(KeyCode.LeftArrow))
						{
							go_left();
						}
						else
						if (Input.GetKeyDown(KeyCode.RightArrow))
						{
							go_right();
						}
					}
					if (!_game.is_flying())
					{
						if ((actions_mask & 12) != 0 && Input.GetKeyDown(KeyCode.UpArrow))
						{
							go_jump();
						}
						if ((actions_mask & 2) != 0 && Input.GetKeyDown(KeyCode.DownArrow))
						{
							go_dash();
						}

					} 
					else
					if ( Input.GetKeyDown(KeyCode.DownArrow))
					{
						if( _game.get_carpet_on() > 0) {
							_game.force_end_carpet();
						}
						if (!_gamedata.tutorial_play  && _game.get_owl_on() > 0)
						{
							_game.force_end_owl();
						}
					}
				}
			}



			// Lane positioning runs only off the rope. The camera roll gets the lane offset still
			// to travel, or the full lane value while flying or in a boat.
			if (over_moving_rope == null)
			{
				float dst_side = slot * 1;

				if( !_game.is_flying() && _gamedata.spawn_area.area_type != AreaType.Boat)
					_game.get_camera().gameObject.GetComponent<camera_run>().roll_side = dst_side - h_pos;
				else
					_game.get_camera().gameObject.GetComponent<camera_run>().roll_side = dst_side * 1f;

				h_pos = Mathf.SmoothDamp(h_pos, dst_side, ref h_spd, parms.player_x_damp,
				500);

				// Roll eases toward the remaining lane offset times -player_roll, so it goes back
				// to zero once h_pos reaches the lane.
				roll = Mathf.SmoothDamp(roll, (dst_side - h_pos) * -parms.player_roll, ref roll_tgt_spd, parms.player_roll_damp, 500);

				_pos.z = plr_z;
				_pos.x = h_pos;
				// With jump_time 0.5 the sine is at its peak, so the full jump height is reached
				// halfway through; at 0 the player sits 0.001 above jump_start_ground.
				if (!_game.is_flying())
					_pos.y = Mathf.Sin(jump_time * 3.14f) * (rope_jump ? parms.player_rope_jump_height :  parms.player_jump_height)+0.001f+jump_start_ground;
				else
					_pos.y =  Mathf.SmoothDamp(_pos.y, _game.get_carpet_on() > 0 ? 
						ad.ambient.carpet_height : ad.ambient.fly_height, ref f_spd, 
						1f,
						500);
			}

			if (!dead)
			{

				// On a rope the player is eased to the rope's x and 1 unit above it within about
				// 0.125 s, still moving forward at ground speed.
				if (over_moving_rope != null)
				{
					var _dst = _pos.x;
					_pos.x = Mathf.SmoothDamp(_dst, over_moving_rope.transform.localPosition.x, ref _dmp.x,
					0.125f,
					500);
					_dst = _pos.y;
					_pos.y = Mathf.SmoothDamp(_dst, over_moving_rope.transform.localPosition.y + 1, ref _dmp.y,
					0.125f,
					500);

					delta = _pos - transform.localPosition;
					delta.z = Time.deltaTime * parms.ground_speed * _game.get_speed();
				}
				else if (_game.get_state() == GameState.StartGame || _game.get_state() == GameState.Play || _game.get_state() == GameState.ExitArea )
				{
					// Movement is the gap to the target, with z replaced by the forward step. When
					// not jumping or flying, y is replaced by gravity, the stronger value while a
					// dash is queued.
					delta = _pos - transform.localPosition;
					delta.z = Time.deltaTime * parms.ground_speed * _game.get_speed();
					if (!_game.is_flying())
					if( jump_time <= 0)
						delta.y = -(book_dash ? parms.player_forced_down_gravity : parms.player_gravity) * Time.deltaTime;

					pos = transform.localPosition;
					// Below zero height no vertical movement is applied.
					if (pos.y < 0) delta.y = 0;

					if( !_game.is_flying())
					if (jump_time <= 0)
					{
						// Landing detected last frame returns to Run (unless dashing), hides the
						// wings and puts the mount back to idle; leaving the ground without
						// jumping plays the fall once.
						if( touched_ground )
						{
							st = animator.GetCurrentAnimatorStateInfo(0);
							animator.SetBool("jumping",false);
							if(  attached_wings != null )
							{
								attached_wings.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
							}
							if(st.nameHash != ht_dash)
							{
								animator.Play("Run");
							}

							if (attached_horse != null)
							{
								var anim = attached_horse.GetComponent<Animation>();
								if (anim != null)
								{
									var idle_state = anim.GetClip("idle horse_copy");
									anim.Play(idle_state.name, PlayMode.StopSameLayer);
									anim.wrapMode = idle_state.wrapMode;
								}
							}
							if (attached_boat != null)
							{
								var anim = attached_boat.GetComponent<Animation>();
								if (anim != null)
								{
									var idle_state = anim.GetClip("idle boat");
									anim.Play(idle_state.name, PlayMode.StopSameLayer);
									anim.wrapMode = idle_state.wrapMode;
								}
							}
						}else if( left_ground )
						{
							var jump_start = animator.GetBool("jumping");
							if(!jump_start)
							{
								
								animator.SetBool("jumping",true);
								if(st.nameHash != ht_dash)
								{
									animator.Play("Jump fall");
								}
							}
						}

					}
					touched_ground = false;
					left_ground = false;
				} 
			} else
			{
				// A dead player stops moving forward and sideways and only falls.
				delta.z = delta.x = 0;
				delta.y = -parms.player_gravity * Time.deltaTime;
			}
			


			// The jump clock is frozen in the Tutorial state. It falls by 1/jump_time per second,
			// four times as fast with a dash queued: with a 0.8 s jump time a full jump takes 0.8
			// s, or 0.2 s.
			if (_game.get_state() != GameState.Tutorial)
			if (jump_time > 0 && !dead)
			{
				jump_time -= Time.deltaTime * (1f / ( rope_jump ? parms.player_rope_jump_time : parms.player_jump_time))*
					(book_dash ? 4 : 1);

				if (jump_time <= 0)
				{
						end_jump();
				}
			}



			// Platform contact is found again each frame from the block scan below.
			over_moving_platform = null;

			Transform[] blocks = _game.get_blocks();
			if (!dead)
				for (int i = 0; i < blocks.Length; i++)
				if ( blocks[i] != null )
					{
						// Horizontal distance is measured in the x–z plane and height difference
						// separately.
						var runo = blocks[i].gameObject.GetComponent<run_object>();
						if (runo != null)
						{
							var d = Mathf.Abs(blocks[i].transform.position.y - transform.position.y);
							var ww = new Vector2(blocks[i].transform.position.x, blocks[i].transform.position.z);
							var ff = new Vector2(transform.position.x, transform.position.z);
							var df = Vector2.Distance(ww, ff);

							// A type 20 block within 60 units ends an active carpet.
							if (runo.type == 20 && df < 60 && _game.get_carpet_on() > 0)
							{
								_game.force_end_carpet();
							}
							if (runo.type == 40 )
							{
							    if(df<0.25f) 
								{
									over_moving_platform = runo.transform;
								}
							}

							// Collectables are types 100 and up that are drawn and not already
							// collecting. They are picked up within 0.5 horizontally and 1
							// vertically, or 2 on a rope.
							if (runo.type >= 100 && runo.collect_time <= 0 && runo.get_drawed() )
							{
								var dr = 1f;
								if (over_moving_rope != null)
									dr = 2f;
								if (df < 0.5f && d < dr) // world coin
								{
									// The item is moved under the camera and given a 0.2 s collect
									// time; only type 100 adds a coin here, and star_time starts a
									// 1 s flash.
									blocks[i].gameObject.transform.parent = _game.get_camera().transform;
									runo._pos = blocks[i].gameObject.transform.localPosition;
									runo._start = runo._pos;
									runo.off = 0;
									runo.collect_time = 0.2f;
									switch (runo.type)
									{
										case 100: _game.collect_coin();
											break;
									}
									star_time = 1f;
								}
							}
						}
					}
					// Grounded state and z are sampled before the move so landing, leaving the
					// ground and real forward progress can be measured.
					var pr = transform.position.z;
					bool gr = control.isGrounded;
					float prev_dl = Vector3.Magnitude( delta );

					if (prev_dl > 0)
					{
						// In a hole or on a carpet the transform is moved directly, without
						// controller collisions.
						if (!hole_dead && _game.get_carpet_on() <= 0 )
							 control.Move( delta );
						else transform.position += delta;

						if (!gr && control.isGrounded) touched_ground = true;
						else if (gr && !control.isGrounded) left_ground = true;
					}

					// The runner advances by the z distance actually covered, so a blocked move
					// reports less.
					if (_game.get_state() == GameState.StartGame || _game.get_state() == GameState.Play || _game.get_state() == GameState.ExitArea )
						_game.move_forward(transform.position.z - pr);
		}
	}

	void OnDestroy()
	{
		int e = 1;
		e++;
	}

	/// <summary>
	/// Ends the jump arc. If the player is more than 0.25 above the probed surface the fall
	/// animation plays, otherwise the run animation and mount idle; flying skips both.
	/// </summary>
	void end_jump()
	{


		var st = animator.GetCurrentAnimatorStateInfo(0);

		{
			if (!_game.is_flying())
			{
				if (Mathf.Abs(transform.position.y - shadow_y) > 0.25f )
				{
					animator.SetBool("jumping", true);
					if (st.nameHash != ht_dash)
					{
						animator.Play("Jump fall");
					}
				}
				else
				{
					animator.SetBool("jumping", false);
					if (st.nameHash != ht_dash)
						animator.Play("Run", -1, 0);

					if (attached_horse != null)
					{
						var anim =  attached_horse.GetComponent<Animation>();
						if (anim != null)
						{
							var idle_state = anim.GetClip("idle horse_copy");
							anim.Play(idle_state.name, PlayMode.StopSameLayer);
							anim.wrapMode = idle_state.wrapMode;
						}
					}
					if (attached_boat != null)
					{
						var anim = attached_boat.GetComponent<Animation>();
						if (anim != null)
						{
							var idle_state = anim.GetClip("idle boat");
							anim.Play(idle_state.name, PlayMode.StopSameLayer);
							anim.wrapMode = idle_state.wrapMode;
						}
					}
				}
			}
		}

		rope_jump = false;
		jump_time = 0;

		if(  attached_wings != null )
		{
			attached_wings.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
		}
	}

	/// <summary>
	/// Stops collisions between the player and every enabled collider on t and all its descendants,
	/// so a thrown weapon does not hit its thrower.
	/// </summary>
	void physics_ignore_collision(Transform t)
	{
		foreach( Collider coll in t.gameObject.GetComponents<Collider>())
		if (coll.enabled)
		{
			Physics.IgnoreCollision(coll, gameObject.GetComponent<Collider>());
		}
		for( int i = 0; i < t.childCount; i++)
		{
			physics_ignore_collision(t.GetChild(i));
		}
	}


	/// <summary>
	/// Throws a copy of the equipped weapon. It needs no gear-loss timer, at least one ammo, a worn
	/// weapon and a living player; with no ammo the no-ammo notice shows.
	/// </summary>
	void launch_weapon()
	{
		if (loose_stuff_time > 0) return;

		if (get_available_ammos() <= 0 ||
			(!_gamedata.wear_weapon)) {
                    	if(get_available_ammos() <= 0 ) _game.get_hud().start_no_ammos();
				return;
			}

		if (dead) return;

		animator.Play( "Power",-1,0);

		var pos = transform.localPosition;
		pos.y += 0.25f;

		Transform thrown = Instantiate( parms.gameObject.GetComponent<arthur_shop_items>().weapons[_gamedata.plr_data.current_weapon], pos, new Quaternion(0,0,0,1)) as Transform;
		physics_ignore_collision( thrown);
		var sword = thrown.gameObject.GetComponent<arthur_weapon>();
		sword.enabled = true;
		sword.set_game_speed( parms.ground_speed * _game.get_speed());
		var swd_anim = thrown.gameObject.GetComponent<Animation>();
		sword.play_anim("thrown");
		// Hides the carried sword for 0.25 s; Update shows it again afterwards if ammo remains.
		sword_off_timer = 0.25f;

		if (attached_sword) {
			attached_sword.gameObject.SetActive(false);
		}

		// Tutorial areas spend the local tutorial counter instead of saved ammo.
		if( !_gamedata.get_current_area_descriptor().tutorial_area ) 
			_gamedata.consume_ammos();
		else 
					tutorial_ammos--;

		var ammos = get_available_ammos();

		// After the last ammo the carried sword is destroyed and the weapon is marked as not worn.
		if( ammos <= 0 ) 
		{
			if (attached_sword != null)
			{
				Destroy(attached_sword.gameObject);
				attached_sword = null;
			}
		            _gamedata.wear_weapon = false;
		}

	}


	/// <summary>
	/// Starts a carpet unless in a Horse area or dead. Flight must not already be on, except in the
	/// Tutorial state, and free skips paying for the carpet.
	/// </summary>
	public void activate_carpet( bool free = false)
	{
		if (_gamedata.spawn_area.area_type == AreaType.Horse) return;
		if (dead) return;

		if( !_game.is_flying() || _game.get_state() == GameState.Tutorial ) 
		{
			if( free || _game.consume_carpet())
			{
				Transform carpet = Instantiate( _game.prefab_carpet, 
					new Vector3( 0,0,0), new Quaternion(0,0,0,1)) as Transform;
				carpet.transform.parent = transform;
				carpet.transform.localPosition = new Vector3( 0,0,0);
				carpet.transform.localRotation = new Quaternion(0,0,0,1);
				carpet.gameObject.GetComponent<Animation>().Play("carpet");
				// The name must stay "carpet" because remove_carpet finds it by that name.
				carpet.gameObject.name = "carpet";
				man = transform.FindChild("_man_");
				if (man == null) return;
				animator = man.GetComponent<Animator>();
				animator.Play("Carpet",-1,0);
				jump_time = 0;
				rope_jump = false;
				book_jump = book_dash = false;
				// Queued actions and any jump are cleared so the carpet starts from a clean state,
				// and launches wait 0.25 s.
				inactive_time = 0.25f;
			}
		}
	}

	/// <summary>
	/// Starts the equipped owl when not already flying (or in the Tutorial state), with the owl's
	/// own duration; the child is named "owl" for remove_owl.
	/// </summary>
	public void activate_owl()
	{
		if (dead) return;

		if (!_game.is_flying() || _game.get_state() == GameState.Tutorial)
		{
			var nw = parms.gameObject.GetComponent<arthur_shop_items>().owls[_gamedata.plr_data.current_owl];
			if (_game.consume_owl(nw.gameObject.GetComponent<arthur_owl>().duration_time))
			{
				Transform owl = Instantiate(nw, 
					new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)) as Transform;
				owl.transform.parent = transform;
				owl.transform.localPosition = new Vector3(0, 0, 0);
				owl.transform.localRotation = Quaternion.Euler(0,0,0);
				owl.gameObject.GetComponent<Animation>().Play("owl");
				owl.gameObject.name = "owl";
				animator.Play("Owl", -1, 0);
				jump_time = 0;
				rope_jump = false;
				book_jump = book_dash = false;
				inactive_time = 0.25f;
				if (attached_horse != null)
				{
					var anim = attached_horse.GetComponent<Animation>();
					if (anim != null)
					{
						var owl_state = anim.GetClip("owl");
						anim.Play(owl_state.name, PlayMode.StopSameLayer);
						anim.wrapMode = owl_state.wrapMode;
					}
				}
			}
		}
	}



	/// <summary>
	/// Raises the equipped shield for its duration. It needs no gear-loss timer, a shield in stock,
	/// and in Normal areas a worn shield; a shield already on blocks it except in the Tutorial
	/// state.
	/// </summary>
	public void activate_shield()
	{
		if (loose_stuff_time > 0) return;

		if (get_available_shields() <= 0  || 
			(!_gamedata.wear_shield && _gamedata.spawn_area.area_type == AreaType.Normal))
			{
			
			return;
		}
		if (dead) return;

        if (_game.get_shield_on() <= 0 || _game.get_state() == GameState.Tutorial)
        {
			var nw = parms.gameObject.GetComponent<arthur_shop_items>().shields[_gamedata.plr_data.current_shield];
			if (_game.consume_shield(nw.gameObject.GetComponent<arthur_shield>().duration_time))
			{
				animator.SetFloat("shield", 1f);
				inactive_time = 0.25f;
				// Outside the Normal area the runner also gets the continue-shield effect on the
				// model.
				if (_gamedata.spawn_area.area_type != AreaType.Normal)
					_game.ground_continue_shield(transform.FindChild("_man_"), nw.gameObject.GetComponent<arthur_shield>().duration_time);
			}
		}
	}

	/// <summary>
	/// Lowers the shield pose. When no shields remain, or in a tutorial area, the carried shield is
	/// destroyed and marked as not worn.
	/// </summary>
	public void deactivate_shield()
	{
		animator.SetFloat("shield", 0);
		if (get_available_shields() <= 0 || _gamedata.get_current_area_descriptor().tutorial_area) { 
			if (attached_shield != null)
				Destroy( attached_shield.gameObject);
			attached_shield = null;
			_gamedata.wear_shield = false;
		}
	}

	public bool inside_tunnel;
	void OnTriggerStay(Collider c)
	{
		inside_tunnel = true;
	}

	void OnTriggerExit(Collider c)
	{
		inside_tunnel = false;
	}

    /// <summary>
    /// Forwards to the model's own wear_shield when the current model has that component.
    /// </summary>
    public void wear_shield()
    {
        if (man != null)
            if (man.gameObject.GetComponent<arthur>() != null)
            {
                var st = man.gameObject.GetComponent<arthur>();
                st.wear_shield();
            }
    }

    public void wear_weapon()
    {
        if (man != null)
            if (man.gameObject.GetComponent<arthur>() != null)
            {
                var st = man.gameObject.GetComponent<arthur>();
                st.wear_weapon();
            }

        if (attached_sword != null)
            attached_sword.gameObject.SetActive(true);
    }



    /// <summary>
    /// Replaces the model with the current character's skin for the current armour. Weapon and
    /// shield are set to -1 when none are available, and the state hashes are computed again for
    /// the new model.
    /// </summary>
    public void dress()
	{
		naked = false;
		Destroy(man.gameObject);
		man = null;
		var arthur_c = parms.gameObject.GetComponent<arthur_shop_items>()
			.characters[_gamedata.plr_data.current_character].gameObject.GetComponent<arthur_character>();
		man = GameObject.Instantiate(arthur_c.skins[_gamedata.plr_data.current_armour], new Vector3(0, 0, 0),
			Quaternion.Euler(0, 180, 0)) as Transform;
		man.gameObject.GetComponent<arthur>().set_dress(false);
		if (get_available_shields() <= 0 )
			man.gameObject.GetComponent<arthur>().set_shield(-1);
		else
			man.gameObject.GetComponent<arthur>().set_shield(_gamedata.plr_data.current_shield);
		if (get_available_ammos() <= 0)
			man.gameObject.GetComponent<arthur>().set_weapon(-1);
		else
			man.gameObject.GetComponent<arthur>().set_weapon(_gamedata.plr_data.current_weapon);
		man.transform.parent = transform;
		man.transform.localPosition = new Vector3(0, 0, 0);
		man.transform.rotation = Quaternion.Euler(0, 180, 0);
		man.name = "_man_";
		animator = man.GetComponent<Animator>();

		ht_left = Animator.StringToHash("Base Layer.Shift Left");
		ht_right = Animator.StringToHash("Base Layer.Shift Right");
		ht_run = Animator.StringToHash("Base Layer.Run");
		ht_run2 = Animator.StringToHash("Base Layer.Run2");
		ht_dash = Animator.StringToHash("Base Layer.Dash");
		ht_carpet = Animator.StringToHash("Base Layer.Carpet");
		ht_owl = Animator.StringToHash("Base Layer.Owl");

	}


	/// <summary>
	/// Strips armour instead of killing. It ends the owl and magnet, drops a quarter of the run's
	/// coins, slows the game, swaps in the naked model with armour (and coin) effects, rebuilds any
	/// horse or boat mount, and starts the one second gear-loss timer.
	/// </summary>
	public void go_naked()
	{
		if (_game.get_owl_on() > 0)
        {
            _game.force_end_owl();
        }
        

		_game.force_end_magnet();
		// For 10 coins, floor(2.5) = 2 are shown as lost and 8 remain; for 3 coins floor(0.75) =
		// 0, so nothing is taken but the notice and coin effect still run.
		var dcoins = _gamedata.temp_coins - Mathf.FloorToInt(_gamedata.temp_coins * 0.25f);
		if (_gamedata.temp_coins > 0)
		{
			_game.get_hud().start_lost_coins(_gamedata.temp_coins - dcoins);
		}
		_game.activate_matrix_effect();
		_game.reset_speed(0.65f);
		naked = true;
		Destroy(man.gameObject);
		man = null;
		var arthur_c = parms.gameObject.GetComponent<arthur_shop_items>()
			.characters[_gamedata.plr_data.current_character].gameObject.GetComponent<arthur_character>();
            var arthur_n = arthur_c.naked;
        man = GameObject.Instantiate(arthur_n, new Vector3(0, 0, 0), Quaternion.Euler(0, 180, 0)) as Transform;

		Transform loose_armour = Instantiate(prefab_loose_armour, new Vector3(0, 0, 0), Quaternion.Euler(0, 180, 0)) as Transform;
		loose_armour.transform.parent = man;
		loose_armour.transform.localPosition = new Vector3(0, 0, 0);
		loose_armour.transform.localRotation = prefab_loose_armour.localRotation;
		if (_gamedata.temp_coins > 0)
		{
			Transform loose_coins = Instantiate(prefab_loose_coins, new Vector3(0, 0, 0), Quaternion.Euler(0, 180, 0)) as Transform;
			loose_coins.transform.parent = man;
			loose_coins.transform.localPosition = new Vector3(0, 0, 0);
			loose_coins.transform.localRotation = prefab_loose_coins.localRotation;
		}
		_gamedata.temp_coins -= Mathf.FloorToInt(_gamedata.temp_coins * 0.25f);
		if (_gamedata.temp_coins <= 0) _gamedata.temp_coins = 0;
		man.gameObject.GetComponent<arthur>().set_dress(false);
		man.transform.parent = transform;
		man.transform.localPosition = new Vector3(0, 0, 0);
		man.transform.rotation = Quaternion.Euler(0, 180, 0);
		man.name = "_man_";
		// The mount is built again under the new model, since the old model was destroyed above.
		if (_gamedata.spawn_area.area_type == AreaType.Horse)
		{
			Transform horse = Instantiate(prefab_horse, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)) as Transform;
			horse.transform.SetParent( man.transform);
			horse.transform.localPosition = new Vector3(0, 0, 0);
			horse.transform.localRotation = new Quaternion(0, 0, 0, 1);
			attached_horse = horse;

			var anim = attached_horse.GetComponent<Animation>();
			if (anim != null)
			{
				var idle_state = anim.GetClip("idle horse_copy");
				anim.Play(idle_state.name, PlayMode.StopSameLayer);
				anim.wrapMode = idle_state.wrapMode;

				var dash_state = anim.GetClip("dash horse");
				ht_horse_dash = Animator.StringToHash("dash horse");
			}
		}

		if (_gamedata.spawn_area.area_type == AreaType.Boat)
		{
			Transform boat = Instantiate(prefab_boat, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)) as Transform;
			boat.transform.SetParent(man.transform);
			boat.transform.localPosition = new Vector3(0, 0, 0);
			boat.transform.localRotation = new Quaternion(0, 0, 0, 1);
			attached_boat = boat;

			var anim = attached_boat.GetComponent<Animation>();
			if (anim != null)
			{
				var idle_state = anim.GetClip("idle boat");
				anim.Play(idle_state.name, PlayMode.StopSameLayer);
				anim.wrapMode = idle_state.wrapMode;
			}
		}

		animator = man.GetComponent<Animator>();
		animator.SetBool("jumping", false);
		if (attached_wings != null)
		{
			attached_wings.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
		}

		ht_left = Animator.StringToHash("Base Layer.Shift Left");
		ht_right = Animator.StringToHash("Base Layer.Shift Right");
		ht_run = Animator.StringToHash("Base Layer.Run");
		ht_run2 = Animator.StringToHash("Base Layer.Run2");
		ht_dash = Animator.StringToHash("Base Layer.Dash");
		ht_carpet = Animator.StringToHash("Base Layer.Carpet");
		ht_owl = Animator.StringToHash("Base Layer.Owl");


        var sw = parms.gameObject.GetComponent<arthur_shop_items>().weapons[_gamedata.plr_data.current_weapon];
        var sh = parms.gameObject.GetComponent<arthur_shop_items>().shields[_gamedata.plr_data.current_shield];


			// Never-lose gear is destroyed at once and then handed back to the new model when
			// stock remains; other gear stays attached and is thrown off by Update during
			// loose_stuff_time.
			if ( sw.gameObject.GetComponent<arthur_weapon>().never_loose ) {
					if(attached_sword != null) {
                        Destroy(attached_sword.gameObject);
                        attached_sword = null;
                    }
			}

			if ( sh.gameObject.GetComponent<arthur_shield>().never_loose ) {
                        if(attached_shield != null) {
                        Destroy(attached_shield.gameObject);
                        attached_shield = null;
                    }
                }


        animator.Play("Nake", -1, 0);
        loose_stuff_time = 1f;
		_gamedata.consume_armours();
		_gamedata.wear_weapon = false;
		_gamedata.wear_shield = false;

		

			if ( sw.gameObject.GetComponent<arthur_weapon>().never_loose && get_available_ammos() > 0) {
					man.gameObject.GetComponent<arthur>().set_weapon(_gamedata.plr_data.current_weapon);
					man.gameObject.GetComponent<arthur>().book_wear_weapon();
			}

			if ( sh.gameObject.GetComponent<arthur_shield>().never_loose && get_available_shields() > 0) {
					man.gameObject.GetComponent<arthur>().set_shield(_gamedata.plr_data.current_shield);
					man.gameObject.GetComponent<arthur>().book_wear_shield();
			}





	}

	/// <summary>
	/// Handles a controller collision. It finds the run_object on the collider, its parent or its
	/// grandparent, and handles landing, rope grabs, obstacles and side walls. Exit, death, own
	/// weapons, carpets and boss blocks are ignored.
	/// </summary>
	void OnControllerColliderHit( ControllerColliderHit hit )
	{
		if (_game.get_state() == GameState.ExitArea) return;
		if( dead) return;
		if (hit.collider.gameObject.GetComponent<arthur_weapon>() != null) return;
		if (_game.get_carpet_on() > 0) return;
		var blk = hit.collider.gameObject.GetComponent<run_object>();
		if ( blk == null && hit.collider.transform.parent!= null)
		{
			blk = hit.collider.transform.parent.gameObject.GetComponent<run_object>();
			if (blk == null && hit.collider.transform.parent.transform.parent != null)
			{
				blk = hit.collider.transform.parent.transform.parent.gameObject.GetComponent<run_object>();
			}
		}

		if (blk != null)
		{
			if (blk.boss || blk.mini_boss) return;
		}
		// A near-upward normal is ground. Landing is skipped while dashing; a jump in its falling
		// half (jump_time below 0.5) ends here.
		if (hit.normal.y > 0.95f) {
			var st = animator.GetCurrentAnimatorStateInfo(0);
			if( st.nameHash != ht_dash)
			{
				if (blk) {
					_game.touching_pattern = blk.pattern;
				}
				if (!dead && jump_time>0 && jump_time < 0.5f) {
					end_jump();
				}
                            
				// The first touch after being airborne shakes the camera and raises dust (except
				// on type 4); every ground touch resets the double jump.
				if (jump_time <= 0) {
					if( !on_ground ){
						_game.get_camera().GetComponent<camera_run>().handy_time = 1;
						if (blk == null || blk.type != 4) {
							if (prefab_dust != null) {
		Vector3 pos2 = transform.position;
		pos2.z += 1;
		Instantiate( prefab_dust, pos2,
		                               Quaternion.Euler(0, 0, 0));
							}
						}
					}
                        
					on_ground = true;
					
					animator.SetBool("jumping",false);
					if( attached_wings != null )
					{
						attached_wings.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
					}
					double_jumped = false;
				}
			}
		}

		if (blk != null)
		{
			// Types 40 and 41 never count as obstacles. Touching a 41 while not on a rope grabs
			// it, unless flying, which only turns its collision off.
			if (blk.type == 40 || blk.type == 41 ) 
			{
				if( over_moving_rope == null && blk.type == 41)
				{
					if( _game.is_flying())
					{
						blk.disable_collision();  
					} else 
					{
						_dmp = new Vector3( 0,0,0);
						over_moving_rope = blk.transform;
						blk.disable_collision();  
						jump_time = 0;
						rope_jump = false;
						book_jump = book_dash = launch_booked  = false;
						animator.SetBool("jumping",false);
						animator.Play("Rope",-1,0 );
					}
				}
				return;
			}
		}
		// Obstacle checks apply to plain colliders and to blocks whose collision is still on, for
		// a hit on the front face or any hit on types 4, 5 or 10; hits from behind do nothing.
		if (blk == null || (blk != null && blk.get_collision_enabled())) 
		{

                    
			if (Mathf.Abs(hit.normal.x) > 0.95f || 
			    Mathf.Abs(hit.normal.z) > 0.95f ||
				(blk != null && (blk.type==4 || blk.type==5 || blk.type==10))) {

				if ( hit.normal.z < -0.95f ||
					(blk != null && (blk.type == 4 || blk.type == 5 || blk.type == 10))) {
				
					if (blk == null) {
						die(false, null);
					}else if (blk != null)
					switch (blk.type) {

						// Type 20 ends the area.
						case 20:

							blk.disable_collision();
							_game.start_exit_area();
							
							break;
						// Type 10 with sub type 10 shows the next tutorial message while any are
						// left; other sub types start that tutorial step and freeze the animation.
						// Either way the block is removed.
						case 10:
							if( blk.sub_type == 10)
							{
								if( _gamedata.current_tutorial_msg < _game.get_parms().tutorial_msg_strings.Length )
								{
									_game.get_hud().start_tutorial_msg(
										_game.get_parms().tutorial_msg_strings[ _gamedata.current_tutorial_msg  ]
								);
								_gamedata.current_tutorial_msg++;
								}
							}
							else
							{
								animator.speed = 0;
								_game.start_tutorial (blk.sub_type);
							}
							Destroy(blk.gameObject);
							blk.disable_collision();

							break;
						// Type 5 kills as a hole fall unless the continue shield is on.
						case 5:
                            if(_game.get_continue_shield_on() <= 0)
                            {
                                die(blk.movement > 0 ? true : false, blk, true);
							blk.stop();
							blk.disable_collision();
                            }
                                
                            break;
						case 0:
						case 1:
						case 4:
						case 30:
							// With a shield on, breakable type 30 blocks take a hit and the others
							// are destroyed.
							if ((_game.get_shield_on() > 0 || _game.get_continue_shield_on() > 0) && ! blk.undestroyable)
							{
								if (blk.type == 30)
									blk.hit(100, true);
								else
								{
									_game.destroy_obstacle(blk.transform);
									Destroy(blk.gameObject);
								}
							}
							else
							{
								var sss = animator.GetCurrentAnimatorStateInfo(0);
								// Without a shield a type 30 block breaks under a dash or a horse.
								// In area 0 its sub types 0 and 1 start a tutorial once instead of
								// killing; any other block dies the player. blk.stop runs after
								// whichever branch ran.
								if (blk.type == 30 && sss.nameHash == ht_dash)
								{
									blk.hit(100, true);
								}else {
									if (attached_horse != null && blk.type == 30)
									{
										blk.hit(100, true);
									}
									else
									{
										if (blk.type == 30 && blk.sub_type == 0 && _gamedata.plr_data.current_area == 0)
                                    		{
                                    			if (!blk.get_tut_done())
                                    			{
													_game.tutorial_step = TutorialStep.StartDash;
                                    				_game.start_tutorial(11);
													blk.set_tut_done( true);
                                    			}
                                    		}
										else if (blk.type == 30 && blk.sub_type == 1 && _gamedata.plr_data.current_area == 0)
										{
											if (!blk.get_tut_done())
											{
												_game.tutorial_step = TutorialStep.StartChest;
												_game.start_tutorial(12);
												blk.set_tut_done( true);
											}
										} else 
										die(blk.movement > 0 ? true : false, blk);
                                    	blk.stop();
									}
								}
							}
							break;
						case 2:
							if ((_game.get_shield_on() > 0 || _game.get_continue_shield_on() > 0) && !blk.undestroyable)
							{
								_game.destroy_obstacle(blk.transform);
								Destroy(blk.gameObject);
							}
							else
							{
								var ss = animator.GetCurrentAnimatorStateInfo(0);
								// Type 2 kills only when neither dashing nor jumping; passing it
								// by dash counts toward a Dash quest.
								if (ss.nameHash != ht_dash && jump_time <= 0)
								{
									die(false, blk);
									blk.stop();
									blk.disable_collision();
								}
								else
								{
									if ( ss.nameHash == ht_dash && _gamedata.quest != null)
										if( _gamedata.quest.type == QuestType.Dash){
											_gamedata.quest_count += 1;
										}
									blk.disable_collision();
								}
							}
							break;
						case 3:
							if ((_game.get_shield_on() > 0 || _game.get_continue_shield_on() > 0) && ! blk.undestroyable)
							{
								_game.destroy_obstacle(blk.transform);
								Destroy(blk.gameObject);
							}
							else 
							{
								// Type 3 can only be passed by dashing, which also counts toward a
								// Dash quest.
								var ss = animator.GetCurrentAnimatorStateInfo(0);
								if( ss.nameHash != ht_dash)
								{
									die( false, blk);
									blk.stop();
									blk.disable_collision();
								}else
								{
									blk.disable_collision();
									if ( _gamedata.quest != null )
									if( _gamedata.quest.type == QuestType.Dash) _gamedata.quest_count += 1;
								}
							}

							break;
						// Unlisted types always kill.
						default:
							blk.stop();
							blk.disable_collision();
							die(false, blk);
							break;
					}
				}

				else if ( Mathf.Abs(hit.normal.x) > 0.95f) {
					// Only a hit on the side the player is moving toward counts. Blocks with
					// side_collider, and colliders with no block, push the player back a lane;
					// other blocks just stop colliding.
					if ((slot > prev_slot && hit.normal.x < 0) ||
						(slot < prev_slot && hit.normal.x > 0)) {
						if( blk == null || blk.side_collider)
						{
							if (prefab_dust != null) {
								Vector3 pos2 = hit.point;
								pos2.z += 1;
								Instantiate(prefab_dust, pos2,
								                              Quaternion.Euler(0, 0, 0));

							}
							go_pull_back();
						}
                                    else {
                                    blk.disable_collision();
                                    Debug.Log("skipped");
                                    }
					}

				}
			}
		}
	}

	/// <summary>
	/// Resets per-run state for a new start in lane 0. It clears carpet, owl, rope and gear loss,
	/// sets tutorial counters to 2, caches the model's animator and state hashes, and places the
	/// player at plr_z.
	/// </summary>
	public void spawn()
	{
		over_moving_rope = null;
		renew_shadow = 0.01f;
		tutorial_ammos = 2;
		tutorial_shields = 2;
		remove_carpet();
		remove_owl();
		naked = false;
		loose_stuff_time = 0;
		control = gameObject.GetComponent<CharacterController>();
		input_class = gameObject.GetComponent<input>();

		inside_tunnel = false;

		on_ground = true;

		double_jumped = false;

		animator = transform.FindChild("_man_").GetComponent<Animator>();
		animator.SetBool("jumping", false);
		if (attached_wings != null)
		{
			attached_wings.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = true;
		}

		ht_left = Animator.StringToHash("Base Layer.Shift Left");
		ht_right = Animator.StringToHash("Base Layer.Shift Right");
		ht_run = Animator.StringToHash("Base Layer.Run");
		ht_run2 = Animator.StringToHash("Base Layer.Run2");
		ht_dash = Animator.StringToHash("Base Layer.Dash");
		animator.SetFloat("shield", 0);
		dead = false;
		hole_dead = false;
		look_back_wait = 3 + UnityEngine.Random.value * 3;
		look_back = 0;
		slot = 0;
		h_pos = 0;
		h_spd = 0;
		jump_time = 0;
		rope_jump = false;
		local_frame = 0;
		roll = 0;
		roll_tgt_spd = 0;
		roll_side = 0;
		star_time = 0;
		prev_pos = swipe = new Vector2(0, 0);
		pressed = false;
		swiped = false;

		animator.Play("Run", -1, 0);

		double_click_time = 0;
		jump_start_ground = 0;
		_pos = new Vector3(0, 0.01f, plr_z);
		transform.localPosition = _pos;
		transform.position = _pos;
		control.SimpleMove( Vector3.zero );
		// All actions are allowed outside tutorials; tutorial areas start with none until
		// setup_tutorial_step grants them.
		actions_mask = -1;
		if (_gamedata.get_current_area_descriptor().tutorial_area)
		{
			actions_mask =0;
		}
	}

	/// <summary>
	/// Grants the actions and tutorial stock for the current tutorial step. For example 384 is
	/// 128|256 (sword and shield shown, nothing usable), 386 adds dash (2), 400 adds sword (16),
	/// 448 adds shield (64); 192 and 144 keep the sword display bit with shield or sword.
	/// </summary>
	public void setup_tutorial_step()
	{
		Debug.Log("setup tutorial step :" + _game.tutorial_step.ToString());
		switch (_game.tutorial_step)
		{
			case TutorialStep.Starting:
				tutorial_ammos = 1;
				actions_mask = 384;
				break;
			case TutorialStep.RollObstacleJar:
				tutorial_ammos = 1;
				actions_mask = 386;
				break;
			case TutorialStep.Weapon:
				actions_mask = 400;
				tutorial_ammos = 2;
				wear_weapon();
				break;
			case TutorialStep.Shield:
				actions_mask = 448;
				tutorial_shields = 1;
				wear_shield();
				break;
			case TutorialStep.NakedRecover:
				actions_mask = 386;
				tutorial_ammos = 2;
				break;
			case TutorialStep.ShieldLoose:
				actions_mask = 192;
				tutorial_ammos = 1;
				tutorial_shields = 1;
				wear_weapon();
				wear_shield();
				break;
			case TutorialStep.WeaponLoose:
				actions_mask = 144;
				tutorial_ammos = 2;
				tutorial_shields = 0;
				wear_weapon();
				break;
			case TutorialStep.Swipe:
				actions_mask = 1;
				break;
			case TutorialStep.Chest:
				actions_mask = 2;
				break;
			case TutorialStep.Jump:
				actions_mask = 4;
				break;
			case TutorialStep.DoubleJump:
				tutorial_wings = 1;
				actions_mask = 12;
				break;
			case TutorialStep.Owl:
				actions_mask =  32;
				tutorial_owls = 1;
				break;
			case TutorialStep.StartDash:
				actions_mask = 2;
				break;
			case TutorialStep.StartChest:
				actions_mask = 2;
				break;
			case TutorialStep.StartJump:

				actions_mask = 4;
				break;
		}
	}





	/// <summary>
	/// Kills the player once. Outside horse, boat and swim areas, a non-hole hit by a block marked
	/// loose_armour only strips a clothed player's armour and returns. Otherwise speed drops to 0,
	/// carpet and owl are removed, and a death animation matched to the mount and to whether the
	/// block moves is played.
	/// </summary>
	public void die(bool moving, run_object _move, bool hole = false)
	{
		if (dead) return;

		// A hole death plays its own animation and sets hole_dead, which Update uses to sink the
		// player and skip controller collisions.
		if (hole)
        {
			animator.Play("Hole", -1, 0);
			hole_dead = true;
            dead = true;
        }

		_game.tremble_cam();
		if (attached_horse == null && attached_boat == null && _gamedata.spawn_area.area_type != AreaType.Swim)
			if (!hole)
				if (_move != null)
					if (_move.loose_armour)
						if (!naked)
						{
							_move.disable_collision();
							go_naked();
							return;
						}



				_game.reset_speed( 0);
				remove_carpet();
				remove_owl();

		if (!hole)
		{
			if (moving)
			{
				if (attached_horse != null)
				{
					animator.Play("Die Horse");
				} else if (attached_boat != null)
				{
					animator.Play("Die Boat");
				} else
				{
					animator.Play("Air Die");
				}
				// dynamic_dead records that the killing block was moving.
				dynamic_dead = true;
			}
			else
			{
				dynamic_dead = false;
				if (attached_horse != null)
				{
					animator.Play("Die Horse");
				}
				else if (attached_boat != null)
				{
					animator.Play("Die Boat");
				} else
				{
					animator.Play("Die");
				}
			}

			if (attached_horse != null)
			{
				var anim = attached_horse.GetComponent<Animation>();
				if (anim != null)
				{
					var die_state = anim.GetClip("die horse");
					anim.Play(die_state.name, PlayMode.StopSameLayer);
					anim.wrapMode = die_state.wrapMode;
				}
			}
			if (attached_boat != null)
			{
				var anim = attached_boat.GetComponent<Animation>();
				if (anim != null)
				{
					var die_state = anim.GetClip("die boat");
					anim.Play(die_state.name, PlayMode.StopSameLayer);
					anim.wrapMode = die_state.wrapMode;
				}
			}
		}

         dead = true;



		_game.die();

	}

	/// <summary>
	/// Plays a one-shot clip only when the source and clip exist and sound is on.
	/// </summary>
	public void play_sound( AudioClip clip )
	{
		if (audio_source != null) 
		if (clip !=null)
		if( _gamedata.sounds != 0 )
		audio_source.PlayOneShot(clip);
	}


	/// <summary>
	/// When the given state hash is the Dash or Owl state, the horse goes back to its idle
	/// animation.
	/// </summary>
	public void end_dash(int hash)
	{
		if (hash == ht_dash || hash == ht_owl)
		{
			if (attached_horse != null)
			{
				var anim = attached_horse.GetComponent<Animation>();
				if (anim != null)
				{
					var idle_state = anim.GetClip("idle horse_copy");
					anim.Play(idle_state.name, PlayMode.StopSameLayer);
					anim.wrapMode = idle_state.wrapMode;
				}
			}
		}
	}
}
