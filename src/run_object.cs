/*
 * Drives one object placed on a running track. Each Update computes a target local position in
 * _pos, mostly as _start.z minus an offset off that grows with time. build_frame, run from
 * initialize and every LateUpdate, copies that position into the transform and hides the renderers
 * when needed. Objects with an activation distance wait until the game offset comes within range,
 * then play an "active" clip, switch to a "loop" clip when it ends, and, for mini bosses, later an
 * "exit" clip. hit takes away life and, on death, spawns drops and destroys the object, while a
 * positive collect_time turns Update into a short fly-away before destruction.
 */
using UnityEngine;
using System;

/// <summary>
/// Most public fields are set in the inspector; the private ones are runtime state filled by
/// initialize and Update.
/// </summary>
public class run_object : MonoBehaviour
{
	/// <summary>
	/// Distance per second taken off _start.z, scaled by get_final_move_speed and halved in
	/// tutorial areas, so positive values move the object toward smaller z. Any nonzero value also
	/// makes the object wait for pattern_start and lets build_frame write its position.
	/// </summary>
	public float       movement=0;
	/// <summary>
	/// build_frame hides the renderers once _pos.z lies more than this far beyond Camera.main's z.
	/// Any value other than 200 also forces build_frame to write the position every frame.
	/// </summary>
	public float       clip_distance=200f;
	/// <summary>
	/// Zero means no activation wait: movement is not held back by activation and the default clip
	/// starts at a random time. Nonzero means the object stays waiting until |_pos.z - game offset|
	/// drops below this value, then plays its "active" clip.
	/// </summary>
	public float       activation_distance=0;
	public Material    hit_material;   
	public int         slot=0;      
	public int 	   pattern=0;
	public int         unique_pattern_id;
	/// <summary>
	/// Seconds copied into wait_boss_time at activation; Update counts them down in Play or
	/// ExitArea while there is no pause time, then calls activate_boss_time once.
	/// </summary>
	public float       boss_wait_for_matrix_time=0.75f;
	public bool        boss=false;
	public bool        mini_boss=false;
	/// <summary>
	/// After activation Update pins _start.z to the player's z and eases off toward
	/// -|boss_distance|, so _pos.z settles at the player's z plus this value, for example 3.3 units
	/// greater.
	/// </summary>
	public float       boss_distance=3.3f;
	/// <summary>
	/// Scale zero and collision off from initialize on; activation restores the saved scale.
	/// </summary>
	public bool        hide_before_activation=false;
	/// <summary>
	/// When set, get_volume returns full volume whatever the distance to the player.
	/// </summary>
	public bool        audio_2d=false;
	public AudioClip   idle_sound;
	public AudioClip   kill_plr_sound;
	public AudioClip   die_sound;
	public Transform   prefab_killed;
	public Transform   killed_node;
	public bool        side_collider=true;
	/// <summary>
	/// Hit points; hit does nothing once this is zero or below. Values above 1 also make Start look
	/// up the material used for the hit flash.
	/// </summary>
	public int         life=0;
	/// <summary>
	/// Bosses whose loop clip has started steer their x toward the nearest block ahead of them that
	/// has this flag.
	/// </summary>
	public bool        boss_weapon=false;
	public bool        release_bonus=false;
	public bool        release_collectible=false;
	public bool        force_collectible=false;
	public bool	   loose_armour=false;
	public bool        hit_on_idle=false;
	public bool        undestroyable=false;
	bool               first_time=true;
	public bool        dont_stop_anim=false;
	public bool        slowdown_ondie=false;
	public float       anim_speed=1f;
	/// <summary>
	/// Share of the game's speed change passed on to animations (this field) and to movement (the
	/// next one): 0 ignores game speed and 1 follows it fully.
	/// </summary>
	public float       game_anim_speed_multiplier=1f;
	public float       game_move_speed_multiplier=1f;
	float              frame_speed=1f;
	/// <summary>
	/// Drop-in timer for bound coins (type 100). At -1 they stay hidden; free_coin or release_coin
	/// set it to 1; Update lowers it toward 0 at entering_speed per second while in Play, which
	/// drives the bounce in build_frame.
	/// </summary>
	float              entering_time=-1;
	float              entering_speed=1;
	bool               drawing=true;
	Vector3            save_scale;
	Transform          life_bar;
	[Tooltip("0-1: default\n2: dash bassi\n3: dash alti\n4: collide da ogni lato\n5: buco\n10: tutorial+subtype\n20: exit\n30: barili etc")]
        public int         type=0;
	// The coins that a chest holds are of this type: bound until the chest breaks.
	public enum object_type {chest = 100}
	/// <summary>
	/// With type 30, sub_type 1 releases the chest's coins by unique_pattern_id instead of a bonus;
	/// other sub_types create a bonus and count a broken jar.
	/// </summary>
	public int         sub_type=0;
        public bool        on_sky=false;
	/// <summary>
	/// Positive values put Update into collection mode: the object eases toward a fixed local
	/// point, its usual movement stops, and it is destroyed when the timer runs out.
	/// </summary>
	public float       collect_time=0f;
        /// <summary>
        /// For types 40 and 41, how far _pos.z may drift from _initial.z while carried at the
        /// player's z. For a mini boss, how far past _initial.z it goes before it leaves.
        /// </summary>
        public float       walk_distance=0f;
	float              off_dmp=0f;
	Transform	   cam;
	/// <summary>
	/// anim_done is set when activation starts the active clip, loop_done when that clip has ended
	/// and the loop clip plays, and exit_done once a mini boss's exit clip has begun, so the exit
	/// never starts twice.
	/// </summary>
	bool               anim_done=false;
	bool               loop_done=false;
	bool               exit_done=false;
	/// <summary>
	/// Animation seconds since activation, scaled by frame_speed and compared with effect frames
	/// divided by 30.
	/// </summary>
	float              frame=0;
	Animation          anim=null;
	AnimationClip      idle_clip=null;
	AnimationClip      active_clip=null;
	AnimationClip      loop_clip=null;
	AnimationClip      exit_clip=null;
	AnimationClip      kill_clip=null;
	bool               ground_check=false;
	bool               ground_check_creation_only=false;
	/// <summary>
	/// SmoothDamp velocities for each axis of _pos, kept between frames.
	/// </summary>
	Vector3            spd=new Vector3(0f,0f,0f);
	/// <summary>
	/// Target local position that build_frame writes to the transform; its z is normally _start.z -
	/// off.
	/// </summary>
	public Vector3     _pos=new Vector3(0f,0f,0f);
	/// <summary>
	/// Base position whose z, minus off, gives _pos.z; bosses and types 40/41 move it to the
	/// player's z.
	/// </summary>
	public Vector3     _start=new Vector3(0f,0f,0f);
	/// <summary>
	/// Local position at initialize, the reference for walk_distance.
	/// </summary>
	public Vector3     _initial=new Vector3(0f,0f,0f);
	/// <summary>
	/// Distance travelled so far, grown by movement in Update; bosses ease it to a negative value
	/// instead.
	/// </summary>
	public float       off=0f;
	/// <summary>
	/// Timed effects. Each is spawned once under its parent when frame reaches its frame/30, with
	/// an optional sound and camera shake; internal_done marks the ones already fired.
	/// </summary>
	public efx_event[] efx_events;     
	public float       efx_frame;
	public Transform   efx_prefab=null;
	public Transform   efx_parent=null;
	public bool        efx_tremble=false;
	public AudioClip   efx_sound;
	public Transform   collider_node=null;
	public bool        life_bar_show=false;
	public Transform   life_bar_node=null;
	public float       life_bar_y_offset=0;
	bool               collision_enabled=true;
	Material           material;
    	/// <summary>
    	/// Texture read from the material's _Ramp at Start and put back when the hit flash ends.
    	/// </summary>
    	Texture            dflt_ramp;
    	/// <summary>
    	/// Texture from the material's _HitRamp. While it is set, hit swaps it into _Ramp for
    	/// hit_time seconds.
    	/// </summary>
    	Texture            hit_ramp;
	bool               tutorial=false;
	/// <summary>
	/// Game offset, passed to initialize, at which a moving object leaves its idle state.
	/// </summary>
	float              pattern_start;
	AudioSource        audio_source;
	bool               initialized=false;
	int                start_life=0;
	float 		   hit_time=0;
	float 		   wait_boss_time=0;
        bool               efx_done=false;
	/// <summary>
	/// True for objects with movement at initialize. It blocks growth of off until the game is in
	/// Play and its offset reaches pattern_start.
	/// </summary>
	bool               idle=false;
	/// <summary>
	/// Types 40 and 41 set started once the player passes them and their active clip begins; ended
	/// marks the rope's single end_rope call.
	/// </summary>
	bool               started=false;
	bool               ended=false;
	runner             _game=null;
	game_data          _gamedata=null;
	parameters_run     parms=null;
	bool               tut_done=false;
	bool               unbind_coin=false;
	/// <summary>
	/// Fixed arrays of 8 slots, filled by initialize from the root or its direct children, so each
	/// kind allows at most 8 renderers. num_mr and num_smr count the used slots, and hide toggles
	/// only those.
	/// </summary>
	MeshRenderer[]     _mr;
	int                num_mr=0;
	SkinnedMeshRenderer[] _smr;
	int                num_smr=0;
	
	/// <summary>
	/// Life at the first initialize, the base of the life bar fractions in hit.
	/// </summary>
	public int get_start_life()
	{
		return start_life;
	}
	
	public bool get_collision_enabled()
	{
		return collision_enabled;
	}
		
	public bool get_tut_done()
	{
		return tut_done;
	}
	
	public void set_tut_done(bool _b)
	{
		tut_done=_b;
	}
	
	public bool get_drawed()
	{
		return drawing;
	}
	
	public bool get_unbind_coin()
	{
		return unbind_coin;
	}
	
	/// <summary>
	/// Scales only the part of game speed above 1: speed 1.4 with multiplier 0.5 gives 1 + 0.4 *
	/// 0.5 = 1.2.
	/// </summary>
	float get_final_anim_speed()
	{
		return 1f+(_game.get_speed()-1f)*game_anim_speed_multiplier;
	}
	
	float get_final_move_speed()
	{
		return 1f+(_game.get_speed()-1f)*game_move_speed_multiplier;
	}
	
	/// <summary>
	/// While set, Update returns at once and LateUpdate stops resetting animation speeds, though
	/// build_frame still runs.
	/// </summary>
	bool paused=false;
	
	/// <summary>
	/// Every state stays at speed 0 because LateUpdate skips its speed refresh while paused.
	/// </summary>
	public void pause()
	{
		paused=true;
		if(anim!=null)
		{
			foreach(AnimationState astate in anim)
			{
				 astate.speed=0;
			}
		}		
	}
	
	/// <summary>
	/// Recomputes frame_speed from the current game speed and applies it to every state.
	/// </summary>
	public void unpause()
	{
		paused=false;
		frame_speed=get_final_anim_speed()*anim_speed;
		if(anim!=null)
		{
			foreach(AnimationState astate in anim)
			{
				 astate.speed=frame_speed;
			}
		}
	}
	
	
	public void OnDestroy()
	{
		   
	}

	public void OnBecomeInvisible()
	{
	}
	
	public void set_ground_check(bool _b)
	{
		ground_check=_b;
	}
		
	/// <summary>
	/// True while an object with an activation distance still waits to be activated.
	/// </summary>
	public bool is_idle()
	{
		if(activation_distance!=0 && !anim_done)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// In effect enables the root's Collider, or the Collider on collider_node when the root has
	/// none. The flag is set even if neither exists.
	/// </summary>
	public void enable_collision()
	{
		collision_enabled=true;
		if(GetComponent<Collider>()!=null)
		{
			GetComponent<Collider>().enabled=true;
		}
		else
		if(collider_node!=null)
		{
			if(collider_node.gameObject.GetComponent<Collider>()!=null)
			{
				collider_node.gameObject.GetComponent<Collider>().enabled=true;
			}
		}
		else			
		if(GetComponent<Collider>()!=null)
		{
			GetComponent<Collider>().enabled=true;
		}
		else
		if(GetComponent<BoxCollider>()!=null)
		{
			GetComponent<BoxCollider>().enabled=true;
		}
		else
		if(GetComponent<SphereCollider>()!=null)
		{
			GetComponent<SphereCollider>().enabled=true;
		}		
	}
	
	/// <summary>
	/// Mirror of enable_collision: turns off the root's Collider, else the one on collider_node,
	/// and clears the flag.
	/// </summary>
	public void disable_collision()
	{		
		collision_enabled=false;
		if(GetComponent<Collider>()!=null)
		{
			GetComponent<Collider>().enabled=false;
		}
		else
		if(collider_node!=null)
		{
			if(collider_node.gameObject.GetComponent<Collider>()!=null)
			{
				collider_node.gameObject.GetComponent<Collider>().enabled=false;
			}
		}	
		else	
		if(GetComponent<Collider>()!=null)
		{
			GetComponent<Collider>().enabled=false;
		}
		else
		if(GetComponent<BoxCollider>()!=null)
		{
			GetComponent<BoxCollider>().enabled=false;
		}
		else
		if(GetComponent<SphereCollider>()!=null)
		{
			GetComponent<SphereCollider>().enabled=false;
		}		
	}
	
	/// <summary>
	/// Unbinds the coin and makes it visible. With unbind_coin set, build_frame adds no bounce and
	/// initialize no longer hides it.
	/// </summary>
	public void free_coin()
	{
		unbind_coin=true;
		entering_time=1;
	}
	
	/// <summary>
	/// Starts the drop-in bounce of a coin still bound to its chest; an unbound coin is left as it
	/// is.
	/// </summary>
	public void release_coin()
	{
		if(!unbind_coin)
		{
			entering_time=1;
		}
	}
	
	/// <summary>
	/// ptn is not read. Any call ends a mini boss whose loop has started, once, the same way
	/// build_frame does after walk_distance.
	/// </summary>
	public void player_pattern_change(int ptn)
	{
		if(mini_boss && loop_done && exit_clip!=null && !exit_done)
		{
			anim.Play(exit_clip.name);
			anim.wrapMode=exit_clip.wrapMode;
			exit_done=true;
			disable_collision();
			_game.boss_death(mini_boss);
		}
	}
	
	/// <summary>
	/// Applies dmg while life is positive: shows a new life bar if the object survives, flashes the
	/// hit ramp, and at 0 or below runs the death steps and destroys the object. A false
	/// create_bonus suppresses the bonus or chest coins but not collectibles.
	/// </summary>
	public void hit(int dmg,bool create_bonus)
	{
		if(life>0)
		{		
			if(life_bar_show)
			{
				if(this.life_bar!=null)
				{
					// The previous bar is removed on every hit, so each object shows at most one
					// bar, and none after the killing blow.
					Destroy(this.life_bar.gameObject);
				}
				
				if((life-dmg)>0)				
				{
					this.life_bar=Instantiate(_game.prefab_lifebar,new Vector3(0,0,0),new Quaternion(0f,0f,0f,1f)) as Transform;
					this.life_bar.SetParent(_game.get_canvas().transform);				
					
					float lpos,l2;
					// Fractions for the bar: start_life 10, life 6 and dmg 2 give lpos 0.6 before
					// the hit and l2 0.4 after it.
					float l=life-dmg;
					if(l<=0)
					{
						l=0;
					}
					if(l<=0)
					{
						l2=0;
					}
					else
					{
						l2=l/start_life;
					}	
					lpos=(float)life/start_life;
					// The bar follows life_bar_node, else collider_node, else this transform,
					// raised by life_bar_y_offset and placed with the game camera.
					this.life_bar.gameObject.GetComponent<life_bar>().pop(lpos,
                                                                              l2,
                                                                              start_life,
                                                                              life_bar_node!=null?life_bar_node.transform:
													          collider_node!=null?collider_node.transform:
													          transform,
													      life_bar_y_offset,
													      _game.get_camera().gameObject.GetComponent<Camera>()								  
													      );					
					this.life_bar.gameObject.GetComponent<life_bar>().calc_pos();
					this.life_bar.transform.localScale=_game.prefab_lifebar.transform.localScale;
				}
			}
			if(_gamedata.cheats!=0)
			{
				// Integer maths: life 5 takes 1 + 5/2 = 3 damage.
				dmg=1+life/2;
			}
			life-=dmg;
			hit_time=0.125f;
			// In a tutorial area, a hit the object survives starts tutorial step 2, except for
			// type 30.
			if(life>0 && type!=30 && _gamedata.get_current_area_descriptor().tutorial_area)
			{
				_game.start_tutorial(2);
			}
                	if(hit_ramp!=null)
                	{
					material.SetTexture("_Ramp",hit_ramp);
                	}
			if(life<=0)
			{
				if(slowdown_ondie)
				{
					_game.activate_matrix_effect();
				}
				if(_gamedata.quest!=null && _gamedata.quest.type==QuestType.Kill && type!=30)
				{
					_gamedata.quest_count++;
				}
				if(_gamedata.sounds!=0 && die_sound!=null)
				{	
					_game.play_sound(die_sound,get_volume());	
				}
				// Drops and the killed prefab appear at killed_node, else collider_node, else the
				// object's own position.
				Vector3 pos=transform.position;
				if(collider_node!=null)
				{
					pos=collider_node.transform.position;
				}
				if(killed_node!=null)
				{
					pos=killed_node.transform.position;
				}
				if(prefab_killed!=null)
				{
					Instantiate(prefab_killed,pos,prefab_killed.rotation);
				}
				if(release_collectible || force_collectible)
				{
					_game.create_collectible(pos,this.gameObject,force_collectible);
				}
				if(release_bonus && create_bonus)
				{
					// Type 30 with sub_type 1 is a chest: it releases the coins matched by its
					// unique_pattern_id instead of a bonus.
					if(type==30 && sub_type==1)
					{
						// release x coins
						_game.release_chest_coins(unique_pattern_id);
					}
					else
					{
						_game.create_bonus(pos,this.gameObject,false);
						// Other type 30 objects count as a broken jar, in the tutorial counter or
						// in game data.
						if(type==30 && sub_type!=1)
						{
							if(_gamedata.get_current_area_descriptor().tutorial_area)
							{
								_game.tutorial_jar++;
							}
							else
							{
								_gamedata.crash_jar();
							}
						}
					}
				}
				if(boss || mini_boss)
				{
					_game.boss_death(mini_boss);
				}
				Destroy(this.gameObject);
			}
		}
	}

	/// <summary>
	/// Sets up caches, sound, clips and positions on the first call only, and stores off_start as
	/// pattern_start. Later calls repeat just the coin reset at the end.
	/// </summary>
	public void initialize(float off_start)
	{
		if(!initialized)
		{
			save_scale=transform.localScale;
			collision_enabled=true;
			// Needs a GameObject named "game" that has a runner component.
			_game=(GameObject.Find("game")).GetComponent<runner>();
        	        _gamedata=game_data.Instance();
			if(audio_source!=null)
			{
				audio_source.Stop();
			}
			_mr=new MeshRenderer[8];
			num_mr=0;
			_smr=new SkinnedMeshRenderer[8];
			num_smr=0;
			
                        // Renderers come from the root if it has one of that kind; otherwise from
                        // direct children only, not deeper ones.
                        MeshRenderer mesh=GetComponent<MeshRenderer>();
		        if(mesh!=null)
                        {
                               _mr[num_mr++]=mesh;                                
                        }
                        else
                        {
                                int c;
                                for(c=0;c<transform.childCount;c++)
                                {
                                        mesh=transform.GetChild(c).gameObject.GetComponent<MeshRenderer>();
                                        if(mesh!=null)
                                        {
                                               _mr[num_mr++]=mesh;                                
                                        }
                                }
                        }
                        
                        SkinnedMeshRenderer smesh=GetComponent<SkinnedMeshRenderer>();
		        if(smesh!=null)
                        {
                               _smr[num_smr++]=smesh;                                
                        }
                        else
                        {
                                int c;
                                for(c=0;c<transform.childCount;c++)
                                {
                                        smesh=transform.GetChild(c).gameObject.GetComponent<SkinnedMeshRenderer>();
                                        if(smesh!=null)
                                        {
                                               _smr[num_smr++]=smesh;                                
                                        }
                                }
                        }
                                                                                                
                        get_audio_source();	
	       	        if(idle_sound!=null || kill_plr_sound!=null || die_sound!=null || efx_sound!=null)
		        {
			        // Pitch is random between 0.8 and 1.2; play_clip ignores a null clip or a
			        // missing audio source.
			        play_clip(idle_sound,get_volume(),true,0.8f+UnityEngine.Random.value*0.4f);
		        }
			if(hide_before_activation)
			{
				transform.localScale=new Vector3(0f,0f,0f);
				disable_collision();
			}
			pattern_start=off_start;
        		if(_gamedata.get_current_area_descriptor().tutorial_area)
		        {
			        tutorial=true;
		        }		        
			parms=_game.prefab_parameters.gameObject.GetComponent<parameters_run>();
			off=0;
			// _pos, _start and _initial all start at the placed local position.
			_pos=_start=_initial=transform.localPosition;
			
			anim=GetComponent<Animation>();
			if(anim!=null)
			{
				// Objects with no activation wait start their default clip at a random time up to
				// 100 s, so copies do not animate in step.
				if(activation_distance==0f)
				{
					foreach(AnimationState astate in anim)
					{
						if(astate.name.Contains(anim.clip.name))
						{
							astate.time=UnityEngine.Random.value*100f;
						}
					}
				}
				// Each clip is the first state whose name contains "idle", "active", "loop",
				// "exit" or "kill".
				foreach(AnimationState astate in anim)
				{
					if(astate.name.Contains("idle"))
					{
						idle_clip=astate.clip;
						break;
					}
				}
				foreach(AnimationState astate in anim)
				{
					if(astate.name.Contains("active"))
					{
						active_clip=astate.clip;
						break;
					}
				}
				foreach(AnimationState astate in anim)
				{
					if(astate.name.Contains("loop"))
					{
						loop_clip=astate.clip;
						break;
					}
				}
				foreach(AnimationState astate in anim)
				{
					if(astate.name.Contains("exit"))
					{
						exit_clip=astate.clip;
						break;
					}
				}								
				foreach(AnimationState astate in anim)
				{
					if(astate.name.Contains("kill"))
					{
						kill_clip=astate.clip;
						break;
					}
				}										
				if(boss || mini_boss)
				{
					foreach(AnimationState astate in anim)
					{
						astate.speed=0f;
						astate.time=0;
					}
				}
			}
			if(anim && idle_clip!=null)
			{
				anim_done=false;
				anim.Play(idle_clip.name);
				anim.wrapMode=idle_clip.wrapMode;
				frame_speed=get_final_anim_speed()*anim_speed;
				foreach(AnimationState astate in anim)
				{
					 astate.speed=frame_speed;
				}
			}
			
			// Applies the game-scaled speed to every state, even when no idle clip was found.
			frame_speed=get_final_anim_speed()*anim_speed;
			if(anim!=null)
			{
				foreach(AnimationState astate in anim)
				{
					 astate.speed=frame_speed;
				}
			}
			
			if(Mathf.Abs(movement)>0)
			{
				idle=true;
			}

			collect_time=0;
			_pos.z=_start.z-off;
			initialized=true;
			frame=0;
			// Sky objects start at y 100; Update eases them down to _start.y only while the player
			// is flying.
			if(on_sky)
			{
				_pos.y=100;
			}
			build_frame();
			start_life=life;
		}
		// Runs on every call: a still-bound coin is hidden again and gets a random drop speed from
		// 0.5 to 2.0.
		if(type==100 && !unbind_coin)
		{
			entering_time=-1;
			entering_speed=0.5f+UnityEngine.Random.value*1.5f;
		}
	}
	
	void hide(bool draw)
	{
	        for(int c=0;c<num_mr;c++)
                {
		       _mr[c].enabled=draw;		       
                }
                for(int c=0;c<num_smr;c++)
                {
		       _smr[c].enabled=draw;		       
                }
	        drawing=draw;
	}
		
	/// <summary>
	/// Gives the root renderer, or else each direct child's renderer, the material, separately for
	/// mesh and skinned renderers.
	/// </summary>
	void set_material(Material _mtl)
	{
	        MeshRenderer mesh=GetComponent<MeshRenderer>();
	        if(mesh!=null)
                {
                       mesh.material=_mtl;
                }
                else
                {
                        int c;
                        for(c=0;c<transform.childCount;c++)
                        {
                                mesh=transform.GetChild(c).gameObject.GetComponent<MeshRenderer>();
                                if(mesh!=null)
                                {
                                       mesh.material=_mtl;
                                }
                        }
                }

                SkinnedMeshRenderer smesh=GetComponent<SkinnedMeshRenderer>();
	        if(smesh!=null)
                {
                       smesh.material=_mtl;
                }
                else
                {
                        int c;
                        for(c=0;c<transform.childCount;c++)
                        {
                                smesh=transform.GetChild(c).gameObject.GetComponent<SkinnedMeshRenderer>();
                                if(smesh!=null)
                                {
                                       smesh.material=_mtl;
                                }
                        }
                }
	}
	
	/// <summary>
	/// Runs every Update. While sounds are off it leaves audio_source as it is; otherwise an object
	/// without a source gets a new 2D one (spatialBlend 0).
	/// </summary>
	void get_audio_source()
	{
		if(_gamedata==null || _gamedata.sounds==0)
		{
			return;
		}
		audio_source=GetComponent<AudioSource>();
		if(audio_source==null)
		{
			audio_source=gameObject.AddComponent<AudioSource>();
			audio_source.spatialBlend=0;
			audio_source.maxDistance=30;
			audio_source.clip=null;
			audio_source.Play();

		}
		else
		{
			if(first_time)
			{
				Debug.Log("run_object contains audio_source : "+gameObject.name);
			}
		}
		first_time=false;
	}
	
	void Awake()
	{
		AudioSource s=GetComponent<AudioSource>();
		if(s!=null && s.playOnAwake)
		{
			Debug.Log("run_object contains audio_source : "+gameObject.name);
		}
	}

	/// <summary>
	/// Picks the hit-flash material only for objects with more than 1 life: the root renderer
	/// first, else the first direct child not named coin or shadow, mesh before skinned.
	/// Renderer.material gives this object its own instance, so ramp swaps do not affect other
	/// objects.
	/// </summary>
	void Start ()
	{
		get_audio_source();
		initialize(0);
		if(life>1)
		{
                        MeshRenderer mesh=GetComponent<MeshRenderer>();
		        if(mesh!=null)
                        {
                               material=mesh.material;
                        }
                        else
                        {
                                int c;
                                for(c=0;c<transform.childCount;c++)
                                {
					if(transform.GetChild(c).gameObject.name.Contains("coin"))
					{
						continue;
					}
					if(transform.GetChild(c).gameObject.name.Contains("shadow"))
					{
						continue;
					}
                                        mesh=transform.GetChild(c).gameObject.GetComponent<MeshRenderer>();
                                        if(mesh!=null)
                                        {
                                               material=mesh.material;
                                               break;                                
                                        }
                                }
                        }
		        if(material==null)
                        {
                                SkinnedMeshRenderer smesh=GetComponent<SkinnedMeshRenderer>();
		                if(smesh!=null)
                                {
                                       material=smesh.material;                                
                                }
                                else
                                {
                                        int c;
                                        for(c=0;c<transform.childCount;c++)
                                        {
						if(transform.GetChild(c).gameObject.name.Contains("coin"))
						{
							continue;
						}
						if(transform.GetChild(c).gameObject.name.Contains("shadow"))
						{
							continue;
						}
                                                smesh=transform.GetChild(c).gameObject.GetComponent<SkinnedMeshRenderer>();
                                                if(smesh!=null)
                                                {
                                                       material=smesh.material;
                                                       break;                                
                                                }
                                        }
                                }
                        }
			if(material!=null)
			{
        	        	if(material.HasProperty("_Ramp"))
                		{
					dflt_ramp=material.GetTexture("_Ramp");
                		}
                		if(material.HasProperty("_HitRamp"))
                		{
                        		hit_ramp=material.GetTexture("_HitRamp");
                		}
        		}
        	}
	}
	
	/// <summary>
	/// Writes _pos into the transform only for types 40/41, movers, objects being collected, sky
	/// objects, coins, bosses before their exit, ground-checked objects or a custom clip_distance.
	/// Other objects keep their placed transform and are never clipped.
	/// </summary>
	public void build_frame()
	{
		bool clipped=false;
	        // During collection Update moves _pos.z itself, so it is not reset here.
	        if(collect_time<=0)
	        {
			_pos.z=_start.z-off;
		}
		
		if(Camera.main!=null)
		{
			if(_pos.z>(Camera.main.transform.position.z+clip_distance))
			{
				clipped=true;
			}
		}
		
		if(type==40 || type==41)
		{
			transform.localPosition=_pos;			
		}
					
		if(Mathf.Abs(movement)>0 || collect_time>0 || on_sky || type==100 || ((boss||mini_boss) && !exit_done) || clip_distance!=200f)
		{
			Vector3 p=_pos;
			hide(clipped || (type==100 && entering_time<-0.5f)?false:true);
			if(type==100 && !unbind_coin)
			{
				// Bounce of a bound coin is |sin(entering_time * 7.85)| * entering_time: 1.0 at
				// time 1, about 0 at 0.8, 0.6 at 0.6 and 0.2 at 0.2, then 0 when the timer reaches
				// 0.
				p.y+=Mathf.Abs(Mathf.Sin(entering_time*5f*1.57f))*1f*entering_time;
			}
			transform.localPosition=p;			
		}
		
		// Ground-checked objects keep their current x and z but take the y found by Update's
		// raycast.
		if(ground_check || clip_distance!=200f)
		{
			Vector3 p=transform.localPosition;
			p.y=_pos.y;
			if(type==100 && !unbind_coin)
			{
				p.y+=Mathf.Abs(Mathf.Sin(entering_time*5f*1.57f))*1f*entering_time;
			}			
			hide(clipped || (type==100 && entering_time<-0.5f)?false:true);
			transform.localPosition=p;
		}
		
		// A mini boss in its loop leaves once it has moved walk_distance past where it started.
		if(mini_boss && _pos.z>(_initial.z+walk_distance) && loop_done && exit_clip!=null && !exit_done)
		{
			anim.Play(exit_clip.name);
			anim.wrapMode=exit_clip.wrapMode;
			exit_done=true;
			disable_collision();
			_game.boss_death(mini_boss);
		}
	}
	
	/// <summary>
	/// Reaction after killing the player: plays the kill clip, otherwise stops animation unless
	/// dont_stop_anim is set, and plays the kill sound at a random pitch. Bosses are left
	/// untouched.
	/// </summary>
	public void stop()
	{
		if(boss || mini_boss)
		{
			return;
		}
		if(kill_clip!=null)
		{
			anim.Play(kill_clip.name,PlayMode.StopAll);
			anim.wrapMode=kill_clip.wrapMode;
		}
		else
		{
			if(anim && !anim_done && !dont_stop_anim)
			{
				anim.Stop();
			}
			Animation _anim=GetComponent<Animation>();
			if(_anim && !dont_stop_anim)
			{
				_anim.Stop();
			}
		}
		if(kill_plr_sound!=null && _gamedata.sounds!=0 && audio_source!=null)
		{
			play_sound(kill_plr_sound,get_volume(),false,0.8f+UnityEngine.Random.value*0.4f);		             
		}
	}
	
	/// <summary>
	/// Puts the clip on the shared source and starts the source if it is idle, replacing any clip
	/// from an earlier play_clip. Volume is kept at 0.01 or more.
	/// </summary>
	public void play_clip(AudioClip clip,float v=1,bool loop=false,float pitch=1)
	{
		if(v<=0)
		{
			v=0.01f;
		}
		if(clip!=null && audio_source!=null && _gamedata.sounds!=0)
		{
 			audio_source.clip=clip;
 			if (!audio_source.isPlaying)
   			{
   				audio_source.Play ();
   			}
			audio_source.volume=v;
			audio_source.loop=loop;
			audio_source.pitch=pitch;
		}
	}
	
	/// <summary>
	/// Plays a one-shot on the same source; the volume, loop and pitch set afterward apply to the
	/// whole source.
	/// </summary>
	public void play_sound(AudioClip clip,float v=1,bool loop=false,float pitch=1)
	{
		if(v<=0)
		{
			v=0.01f;
		}
		if(clip!=null && audio_source!=null && _gamedata.sounds!=0)
		{
			audio_source.PlayOneShot(clip);
			audio_source.volume=v;
			audio_source.loop=loop;
			audio_source.pitch=pitch;
		}
	}
	
	/// <summary>
	/// Fades with z distance to the player: dz / 30 is clamped to [-0.075, 1], and negative values
	/// are rescaled to [-1, 0]. 15 units ahead gives 0.5, 30 or more ahead gives 0, 1.5 behind
	/// gives about 0.33, and 2.25 or more behind gives 0.
	/// </summary>
	float get_volume()
	{
		if(audio_2d)
		{
			return 1;
		}
		if(_game==null || _game.get_player()==null)
		{
			return 0.01f;
		}
		float v=(transform.localPosition.z-_game.get_player().transform.localPosition.z)/30f;
		v=Mathf.Clamp(v,-0.075f,1f);		
		if(v<0)
		{
			v/=0.075f;
		}
		return 1f-Mathf.Abs(v);
	}

 	/// <summary>
 	/// Runs after Update, so the position computed this frame is written before rendering. Speeds
 	/// are refreshed every frame so game speed changes reach running animations.
 	/// </summary>
 	void LateUpdate()
	{
		build_frame();
		if(!paused && anim!=null)
		{
			foreach(AnimationState astate in anim)
			{
			       frame_speed=get_final_anim_speed()*anim_speed;
			       astate.speed=frame_speed;
			}		
		}
		return;
	}
	
	void Update ()
	{
		if(paused)
		{
			return;
		}
		
		get_audio_source();
		if(audio_source!=null)
		{
			if(_gamedata.sounds!=0)
			{
				audio_source.volume=get_volume();
			}
			else
			{
				audio_source.volume=0;
			}
			audio_source.panStereo=0;
		}
		
		if(boss || mini_boss)
		{
			Transform plr=_game.get_player();
			if(_game.get_state()==GameState.Play || _game.get_state()==GameState.ExitArea)
			{
				// The boss-time countdown does not advance during pause time.
				if(_game.get_pause_time()<=0 && wait_boss_time>0)
				{
					wait_boss_time-=Time.deltaTime;
					if(wait_boss_time<=0)
					{
						_game.activate_boss_time();
					}
				}
			}
			
			if(anim_done && !exit_done)
			{				
				// off eases to -|boss_distance| in about 0.5 s while _start.z follows the player,
				// which keeps the boss that far in front.
				_pos.z=_start.z=plr.transform.position.z;
				off=Mathf.SmoothDamp(off,-Mathf.Abs(boss_distance),ref off_dmp,0.5f,500f);
				
				if(!loop_done)
				{
					foreach(AnimationState astate in anim)
					{
						if(astate.clip==active_clip)
						{
							 float t=astate.time;
							 float l=astate.length;
							 // The active clip has run its full length, so the loop clip takes
							 // over; bosses get their collision only at this point.
							 if(t>=l)
							 {
								anim.Play(loop_clip.name);
								anim.wrapMode=loop_clip.wrapMode;
								loop_done=true;
								enable_collision();
								frame_speed=get_final_anim_speed()*anim_speed;
							       	astate.speed=frame_speed;
							 }
							 break;
						}	
					}					
				}
			}
		}
		else
		{
			if(loop_clip!=null && anim_done && !loop_done)
			{
				foreach(AnimationState astate in anim)
				{
					if(astate.clip==active_clip)
					{
						 float t=astate.time;
						 float l=astate.length;
						 if(t>=l)
						 {
							anim.Play(loop_clip.name);
							anim.wrapMode=loop_clip.wrapMode;
							loop_done=true;
							frame_speed=get_final_anim_speed()*anim_speed;
							astate.speed=frame_speed;				       
						 }
						 break;
					}	
				}	
			}		
		}
		

		if(on_sky && collect_time<=0)
		{
			if(_game.is_flying())
			{
					_pos.y=Mathf.SmoothDamp(_pos.y,_start.y,ref spd.y,0.25f,500);
			}
			else
			{
					_pos.y=Mathf.SmoothDamp(_pos.y,100,ref spd.y,2.5f,500);			
			}
		}
		
		if(ground_check)
		{
			// Casts 150 units down from y 2.5, a quarter unit ahead of _pos, and keeps the highest
			// hit that is not one of this object's colliders, a trigger, the player, the player's
			// sword or a weapon.
			Vector3 gpos=_pos;
			gpos.z+=0.25f;
			gpos.y=2.5f;
			Transform ret=null;
			Ray ray=new Ray(gpos,new Vector3(0,-1,0));
			player_run plr=_game.get_player_run();
			RaycastHit[] hits=Physics.RaycastAll(ray,150);
			float h=0;
			for(int c=0;c<hits.Length;c++)
			{
				RaycastHit hit=hits[c];
				bool skip=false;
				foreach(Collider mycol in GetComponentsInChildren<Collider>())
				{
					if(hit.collider==mycol)
					{
						skip=true;
						break;
					}
				}
				if(skip)
				{
					continue;
				}
				if(hit.collider.isTrigger)
				{
					continue;
				}
				if(hit.transform==plr.attached_sword)
				{
					continue;
				}
				if(hit.collider==gameObject.GetComponent<Collider>())
				{
					continue;
				}
				if(hit.transform==collider_node)
				{
					continue;
				}
				if(hit.transform.gameObject.GetComponent<player_run>()!=null)
				{
					continue;
				}
				arthur_weapon weapon=hit.transform.gameObject.GetComponent<arthur_weapon>();
				if(weapon!=null)
				{
					continue;
				}
				// h starts at 0, so only hits at y 0 or above count; with none, _pos.y becomes 0.
				if(hit.point.y>=h)
				{
					h=hit.point.y;
					ret=hit.transform;
				}
			}
			_pos.y=h;
		}
			      			      		
		if(_game.get_state()==GameState.Play && idle && _game.get_offset()>=pattern_start)
		{
			idle=false;
		}
		
		// Rope (type 41): once the player is on this rope and the rope's z is below the player's,
		// the active clip starts once and the rope rides at the player's z until walk_distance,
		// then disables collision and calls end_rope once.
		if(type==41 && _game.get_player_run().get_over_moving_rope()==transform)
		{
			float _z=transform.position.z;
			if(_z<_game.get_player_run().transform.position.z)
			{
				if(!started)
				{		       
			           	if(active_clip!=null)
			           	{
						anim.Play(active_clip.name);
						anim.wrapMode=active_clip.wrapMode;
						frame_speed=get_final_anim_speed()*anim_speed;
						foreach(AnimationState astate in anim)
						{
							 astate.speed=frame_speed;
						}
					}		
			       		started=true;
			       	}
				if(Mathf.Abs(_initial.z-_pos.z)<walk_distance)
				{
					_pos.z=_start.z=_game.get_player_run().transform.position.z;						
				}
				else
				if(!ended)
				{
					ended=true;
					disable_collision();
					_game.get_player_run().end_rope();
				}
			}						
		}
		
		// Type 40 is carried the same way once passed, but has no end step.
		if(type==40)
		{
			float _z=transform.position.z;
			if(_z<_game.get_player_run().transform.position.z)
			{
				if(!started)
				{		       
			           	if(active_clip!=null)
			           	{
						anim.Play(active_clip.name);
						anim.wrapMode=active_clip.wrapMode;
						frame_speed=get_final_anim_speed()*anim_speed;
						foreach(AnimationState astate in anim)
						{
							 astate.speed=frame_speed;
						}
					}		
			       		started=true;
			       	}
				if(Mathf.Abs(_initial.z-_pos.z)<walk_distance)
				{
					_pos.z=_start.z=_game.get_player_run().transform.position.z;						
				}
			}			
		}		
		
		// off grows only while the game runs without pause time, outside collection, after the
		// idle wait, and after activation for objects with an activation distance.
		if(_game.get_state()!=GameState.Pause 
		&& _game.get_state()!=GameState.Restart 
		&& _game.get_state()!=GameState.Die 
		&& _game.get_pause_time()<=0 
		&& collect_time<=0 
		&& !idle)
		{
			if(activation_distance==0f || anim_done)
			{
				float m=movement*get_final_move_speed();
				if(tutorial)
				{
					m/=2f;
				}
				off+=(Time.deltaTime*m);
			}
		}

		// Counts down only in Play and stops at 0, where the coin's bounce height is 0.
		if(_game.get_state()==GameState.Play && entering_time>0)
		{
			entering_time-=Time.deltaTime*entering_speed;
			if(entering_time<0)
			{
				entering_time=0;
			}
		}
			      
		if(_game.get_state()==GameState.Play)
		{
			// Effects advance only for activated objects with an activation distance whose
			// animation is playing.
			if(( efx_prefab!=null || efx_tremble) && !efx_done || efx_events.Length>0)
			{
				if(activation_distance!=0 && anim && anim_done && anim.isPlaying)
				{
					// frame counts seconds of the animation, at frame_speed as its states play.
					// Event frames are divided by 30, so frame 45 fires 1.5 seconds after
					// activation at speed 1.
					frame+=(Time.deltaTime*frame_speed);
					for(int c=0;c<efx_events.Length;c++)
					{
						efx_event e=efx_events[c];
						if(e.internal_done)
						{
							continue;
						}
						if(frame>=(e.frame/30f))
						{
			                                Transform p=Instantiate(e.prefab,new Vector3(0,0,0),Quaternion.Euler(0 ,0 ,0)) as Transform;
							p.transform.parent=e.parent;                                          
			                                p.transform.localPosition=new Vector3(0,0,0);
							p.transform.localRotation=Quaternion.Euler(0, 0, 0);
							if(_gamedata.sounds!=0 && e.sound!=null)
							{				
								play_sound(e.sound,get_volume(),false,0.8f+UnityEngine.Random.value*0.4f);
							}
							if(e.tremble)
							{
								_game.tremble_cam();
							}
							e.internal_done=true;
						}
					}
					// The main effect fires once when frame reaches efx_frame/30, and its sound is
					// started with looping on.
					if(!efx_done && frame>=(efx_frame/30f))
					{
						if(efx_prefab!=null)
						{
				                        Transform p=Instantiate(efx_prefab,new Vector3(0,0,0),Quaternion.Euler(0 ,0 ,0)) as Transform;
							p.transform.SetParent(efx_parent);                                  
				                        p.transform.localPosition=new Vector3(0,0,0);
							p.transform.localRotation=Quaternion.Euler(0, 0, 0);                                          
						}
						if(_gamedata.sounds!=0 && efx_sound!=null)
						{				
							play_sound(efx_sound,get_volume(),true,0.8f+UnityEngine.Random.value*0.4f);
						}
						if(efx_tremble)
						{
							_game.tremble_cam();
						}
						efx_done=true;
					}
				}		
			}
		}
		
                if(collect_time<=0)
                {
			if(!boss && !mini_boss)
			{
				_pos.z=_start.z-off;		                	
			}
			else
			if(loop_done)
		        {
				// Picks the nearest boss_weapon block whose world z is ahead of the boss (d > 0)
				// and eases x toward it over 0.5 s.
				Transform[] blocks=_game.get_blocks();
				float dist=10000f;
				Transform trg=null;
				for(int c=0;c<blocks.Length;c++)
				{
					if(blocks[c]==null)
					{
						continue;
					}
					run_object ro=blocks[c].gameObject.GetComponent<run_object>();
					if(!ro.boss_weapon)
					{
						continue;
					}				
					float d=ro.transform.position.z-transform.position.z;
					if(d<=0)
					{
						continue;
					}
					if(d<dist)
					{
						trg=blocks[c];
						dist=d;
					}
				}
				if(trg!=null)
				{			      
					_pos.x=Mathf.SmoothDamp (_pos.x,trg.transform.position.x,ref spd.x, 0.5f,500);	
				}
			}
			
			if(type==100)
			{
				Transform plr=_game.get_player();
				// While the magnet runs, a visible coin within 3 units of the player in z, and on
				// the same level (sky while flying, ground otherwise), eases its x and y toward
				// the player.
				if(drawing && _game.get_state()==GameState.Play && _game.get_magnet_time()>0)
				{
					bool ok=true;
					if(_game.is_flying() && !on_sky)
					{
						ok=false;
					}
					if(!_game.is_flying() && on_sky)
					{
						ok=false;
					}
					if(Mathf.Abs(transform.position.z-plr.transform.position.z)>3f)
					{
						ok=false;
					}
					if(ok)
					{
						_pos.x=Mathf.SmoothDamp (_pos.x,plr.transform.position.x,ref spd.x, 0.25f,500);	
						_pos.y=Mathf.SmoothDamp (_pos.y,plr.transform.position.y,ref spd.y, 0.25f,500);	
					}
				}
			}
			
	        	if(_game.get_state()==GameState.Play || _game.get_state()==GameState.ExitArea)
			{
				// Activation happens once, when the object comes within activation_distance of the
				// game offset with no pause time. It restores the scale, registers bosses with the
				// runner and moves them to the player's z.
				if(_game.get_pause_time()<=0 && activation_distance!=0 
				&& anim && !anim_done 
				&& active_clip!=null 
				&& Mathf.Abs(_pos.z-_game.get_offset())<activation_distance)
				{
                                        transform.localScale=save_scale;
                                        if(boss || mini_boss)
					{
						_game.boss=transform;
					}
					wait_boss_time=boss_wait_for_matrix_time;
				       	anim.Play(active_clip.name);                                       
				       	anim.wrapMode=active_clip.wrapMode;
					frame_speed=get_final_anim_speed()*anim_speed;
				        foreach(AnimationState astate in anim)
					{
						astate.speed=frame_speed;
					}
					Transform plr=_game.get_player();
					if(boss || mini_boss)
					{
						_pos.z=_start.z=plr.transform.position.z;
						_game.boss_active(mini_boss);
					}
				       	if(idle_sound!=null)
					{
						// The idle sound loops unless the active clip's wrap mode plays it once
						// (Default, Once or ClampForever).
						play_clip(idle_sound,get_volume(),(anim.wrapMode==WrapMode.Default 
								|| anim.wrapMode==WrapMode.Once 
								|| anim.wrapMode==WrapMode.ClampForever)?false:true,0.8f+UnityEngine.Random.value*0.4f);
					}
				       	anim_done=true;
				       	// frame restarts so effect timings count from activation.
				       	frame=0;
			        }				
			}
		}
		else
		{
			// Collection eases x to 0 for type 101 or 1 otherwise, y to 1 and z to 0.1, each in
			// about 0.1 s, until the timer ends.
			_pos.x=Mathf.SmoothDamp (_pos.x,type==101?0f:1f,ref spd.x, 0.1f,500);	
			_pos.y=Mathf.SmoothDamp (_pos.y,1,ref spd.y, 0.1f,500);	
			_pos.z=Mathf.SmoothDamp (_pos.z,0.1f,ref spd.z, 0.1f,500);				
			collect_time-=Time.deltaTime;
			if(collect_time<=0)
			{
				Destroy(this.gameObject);
			}
		}		
	}
	
	
    	/// <summary>
    	/// Ends the hit flash: hit_time counts down here, then _Ramp goes back to dflt_ramp, which
    	/// is also reapplied on every call while no hit is running.
    	/// </summary>
    	void OnRenderObject()
    	{
	        if(hit_time>0)
	        {
                	hit_time-=Time.deltaTime;
                	if(hit_time<=0)
                	{
                        	if(hit_ramp!=null)
                        	{
					material.SetTexture("_Ramp",dflt_ramp);
                        	}
                	}
	        }
	        else
	        {
	                if(hit_ramp!=null)
		        {
					material.SetTexture("_Ramp",dflt_ramp);
	                }
	        }
	}

	/// <summary>
	/// A non-boss object that touches a living player kills it, then plays its stop reaction and
	/// disables collision so it does not fire again.
	/// </summary>
	void OnCollisionEnter(Collision col)
	{
		player_run plr=col.collider.gameObject.GetComponent<player_run>();
		if(!boss && !mini_boss && plr!=null && !plr.get_dead())
		{
			plr.die(true,this,false);
			stop();
			disable_collision();
		}
	}
}
