/*
 * Drives the running game: it holds the run's timers (shield, owl, carpet, magnet, coin and score
 * bonuses), the loaded level pattern records, and references to every screen, and other components
 * query or end those through its getters and force_end methods. Start runs once to wire the bonus
 * callbacks of game_data, find the screens by name and hide them, size the block and pattern
 * buffers, and sync store flags from saved player data. It then opens the intro or the frontend
 * and sets up notifications and discount reminders. Store and notification callbacks update
 * purchase and discount flags, while button_click routes UI buttons into pausing, resuming or
 * changing GameState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

public partial class runner : MonoBehaviour {
	/// <summary>
	/// Product ids sent one by one as is_purchased messages by store_loaded; Start also matches
	/// sku_lives and sku_2x_coins against the store list to restore their bought flags.
	/// </summary>
	private const string sku_coins_a = "sku_coins_a";
	private const string sku_coins_b = "sku_coins_b";
	private const string sku_coins_c = "sku_coins_c";
	private const string sku_coins_d = "sku_coins_d";
	private const string sku_coins_e = "sku_coins_e";
	
	private const string sku_potions_a = "sku_potions_a";
	private const string sku_potions_b = "sku_potions_b";
	private const string sku_potions_c = "sku_potions_c";
	private const string sku_potions_d = "sku_potions_d";
	private const string sku_starter = "sku_starter";
	private const string sku_2x_coins = "sku_2x_coins";
	private const string sku_lives = "sku_lives";

	/// <summary>
	/// Discounted variants of the same products, broadcast in store_loaded after the full-price
	/// ones.
	/// </summary>
	private const string sku_coins_a_discount = "sku_coins_a_discount";
	private const string sku_coins_b_discount = "sku_coins_b_discount";
	private const string sku_coins_c_discount = "sku_coins_c_discount";
	private const string sku_coins_d_discount = "sku_coins_d_discount";
	private const string sku_coins_e_discount = "sku_coins_e_discount";
	
	private const string sku_potions_a_discount = "sku_potions_a_discount";
	private const string sku_potions_b_discount = "sku_potions_b_discount";
	private const string sku_potions_c_discount = "sku_potions_c_discount";
	private const string sku_potions_d_discount = "sku_potions_d_discount";
	private const string sku_starter_discount = "sku_starter_discount";
	private const string sku_2x_coins_discount = "sku_2x_coins_discount";
	private const string sku_lives_discount = "sku_lives_discount";

	coins_pattern[] fr_patterns;
	
	private float matrix_effect_speed_time = 1.0f;
	
	public Texture hit_ramp_texture;

	public AudioClip sound_ok_crystal;
	public AudioClip sound_crash_crystal;
	public AudioClip sound_buy;
	public AudioClip sound_coin;
	public AudioClip sound_bonus;
	public AudioClip sound_crystal;
	public AudioClip sound_swoosh;
	public AudioClip sound_jump;
	public AudioClip sound_roll;
	public AudioClip sound_impact;
	public AudioClip weapon_impact;
	public AudioClip weapon_hit_impact;
	public AudioClip sound_click;
	public AudioClip sound_select;
	
	public Transform prefab_areas;
	
	public area_descriptor prefab_area_tutorial;
	public Transform prefab_units;
	
	public Transform prefab_continue_shield;
	public Transform prefab_magnet_shield;
	
	public Transform prefab_tutorial;
	public Transform prefab_lifebar;
	
	public shop_item_descriptor shop_newpath;

	/// <summary>
	/// coin_pitch is added to the coin source's base pitch of 1.0 and rises 0.05 per collected coin
	/// up to 1.0; coin_pitch_timer is set to 0.5 s on each coin.
	/// </summary>
	float coin_pitch;
	float coin_pitch_timer;
	AudioSource coin_audio_source;
	
	private int ad_counter = 1;
	
	private int ask_rating_counter = 5;
	
	private float quest_completion_time = 0.0f;
	
	AudioSource audio_source;

	Transform cnt_shield;
	Transform mgt_shield;
	float matrix_effect_time = 0.0f;
	
	float boss_time;
	short collected_crystal;
	float deploy_prize_time;
	Vector3 dmp_prize;
	float frame_dmp;
	
	public Transform prefab_parameters;
	private bool ad_cached = false;
	private bool ad_caching = false;
	
	private int sample;
	private float vol_dmp = 0.0f;
	private float interval = 1.0f;
	private float fetch_timer = 0.5f;
	
	public Transform rpg_life;

	/// <summary>
	/// Level patterns in run order; get_checkpoint_factor reads each record's door flag and meters,
	/// starting from area_patterns_player_offset.
	/// </summary>
	pattern_record[] area_patterns;
	Transform purchase_caller;
	bool _store_failed = false;
	bool _store_loaded = false;

	int unique_pattern_id;
	/// <summary>
	/// One bit per unique pattern id, set by release_chest_coins; 64 words of 16 bits hold ids 0 to
	/// 1023.
	/// </summary>
	ushort[] chest_opened_pattern_bits;
	
	bool book_pause_enter;

	int area_patterns_count;
	int area_patterns_offset;
	int area_patterns_player_done;
	int area_patterns_player_offset;
	float area_patterns_player_offset_zstart;
	float area_patterns_zstart;
	bool pattern_end;
	float z_base = 90.0f;

	bool boss_alive;
	bool boss_killed;
	bool create_patterns;
	
	bool pressed;

	Transform sky;

	float intro_escaping;
	Transform intro_camera, intro_camera_in, intro_camera_out;
	
	GameObject ads_manager;
	video_jukebox jukebox;
	
	Transform tut_object;
	Transform[] tutorials;
	
	public Transform prefab_coin;
	public Transform prefab_carpet;
	public Transform prefab_intro;
	public Transform prefab_frontend;
	public Transform prefab_destroy;
	public bonus_list bonus_prefabs;

	public int letters_mask = 0x00000000; // 32 bits
	public TutorialStep tutorial_step;
	public int tutorial_jar;

	public Transform boss;

	int[] current_code;
	
	public int touching_pattern;

	bool revive;
	bool changed_area;
	float exit_area_wait;
	string tip_title = string.Empty;
	
	float speed_factor;
	
	float saveme_timer;
	
	float letter_counter;
	float magnet_counter;
	
	float double_coin_counter;
	float triple_coin_counter;
	float quad_coin_counter;
	
	float super_counter;
	
	int current_extra;
	int[] timers_extra;
	int wait_extra;

	float shield_on;
	
	input input_class;

	GameState next_state;
	GameState prev_state;
	
	GameState tip_next_state;
	
	float hiscore_enter = 1.0f;
	
	float tip_timer;
	int tip_icn;
	bool tip_tutorial;
	
	// GUI 2D
	Transform layer;
	Transform scores;
	Transform hiscore;
	Transform resurrect;
	Transform record;
	Transform frontend;
	Transform frontend_canvas;
	Transform intro_buttons;
	Transform intro_shop;
	Transform intro_missions;
	Transform intro_daily;
	Transform intro_achievements;
	Transform options;
	Transform legenda;
	Transform prize_cam;
	Transform prize;
	Transform shop;
	Transform chest;
	Transform death;
	Transform cards_shop;
	Transform collectibles;
	Transform achievements;
	Transform daily;
	Transform store;
	Transform missions;
	Transform results;
	Transform map;
	Transform tip;

	Transform pause;
	Transform hud;
	hud_crystals crystals;
	
	Transform tut_popup;
	
	Transform tut_finger;
	Transform tut_tap;
	Transform tut_key;
	float finger_timer;
	int tut_step;	
	Transform sel_hero;
	Transform sel_exit_hero;
	Transform[] sel_chars;
	float[] sel_spd;
	
	float _off;
	float off;
	float offg;
	float random_off;
	float offc;
	
	static string[] tutorial_strings = {
	"str_tut_roll",
	"str_tut_weapon",
	"str_tut_shield",
	"str_tut_naked",
	"str_tut_shield2",
	"str_tut_weapon2",
	"str_tut_swipe",
	"str_tut_chest",
	"str_tut_jump",
	"str_tut_wings",
	"str_tut_owl",
	"str_tut_roll",
	"str_tut_chest",
	"str_tut_jump"
    };
	
	float tutorial_idle;
	float tutorial_wait;
	
	int env_type;
	int env_counter = 4;
	int fruit_type;
	int gnd_type;
	int gnd_counter = 4;
	
	bool curve_immediate = true;

	/// <summary>
	/// fruit_buffer is allocated at twice this size, so 16 coins_row objects, all created in Start.
	/// </summary>
	int fruits_ringbuffer_size = 8;
	coins_row[] fruit_buffer;
	
	int[] tmp_fr_jumpers;
	float[] tmp_fr_jump_heights;
	
	/// <summary>
	/// Applied to a collected coin only while multicoins_bonus_time is positive; otherwise a coin
	/// counts as 1 before the 2x purchase doubling.
	/// </summary>
	int coins_multiplier = 1;

	int score_multiplier = 2;

	bool is_next_area;
	
	float easy_meters;
	/// <summary>
	/// Restart countdown in seconds; pause_exit sets it to 3 and get_pause_time adds it to
	/// pause_time.
	/// </summary>
	float wait_restart;
	
	int counter;
	int c_counter;
	int h_counter;
	int t_counter;
	
	Transform[] tmp_blocks;
	Transform[] blocks;
	Transform[] grounds;
	Transform[] envs;

	Transform text;
	Transform restart_text;

	Transform _frontend;

	Transform _intro;
	Transform _intro_scene;
	Transform plr;
	Transform plr_shadow;
	
	Transform ground_ptc;
	player_run plr_run;
	
	float mspd;
	Transform main_camera;
	Vector3 ic_spd;
	Vector3 ica_spd;
	
	int tiles_map_block_len;
	int tiles_map_block;
	int tiles_map_row;
	bool tiles_has_chest;
	napsmap tiles_map;

	int n_blocks;
	int n_tmp_blocks;
	int n_grounds;
	int n_envs;
	
	/// <summary>
	/// Raw curve of the world; get_curve_world_final scales it by curve_factor, so a factor of 0
	/// flattens the track whatever curve_world holds.
	/// </summary>
	Vector2 curve_world;
	Vector2 curve_spd;
	float curve_factor;
	float curve_factor_spd;
	
	game_data _gamedata;
	
	Canvas canvas;

	Transform restart;

	float pause_time;
	
	public AudioClip music_intro;
	public AudioClip music_frontend;
	public AudioClip music_jafar;

	GameState state;

	parameters_run parms;
	float die_wait;

	float saveme_wait;
	
	/// <summary>
	/// Remaining seconds of each power-up; a value above zero means it is active, and the force_end
	/// methods set it back to 0.
	/// </summary>
	float magnet_time;
	float owl_time;
	float carpet_time;
	float continue_shield_time;
	float multiscore_bonus_time;
	float multicoins_bonus_time;

	public video_jukebox get_jukebox(){ return jukebox; }

	public bool get_tut_popup_on(){ return tut_popup.gameObject.activeSelf; }

	public bool get_boss_alive(){ return boss_alive; }

	public int get_tutorial_jar(){ return tutorial_jar; }

	/// <summary>
	/// Returns progress from 0 to 1 toward the next checkpoint door. It is 0 during the tutorial,
	/// and with a quest it is quest_count over the quest target, for example 3 of 10 gives 0.3.
	/// Otherwise it finds the door ahead and the door (or area start) behind and takes the player's
	/// z between their meters: cur 100, dst 300 and z 150 give 0.25. With _real set the value is
	/// not clamped, so it can fall below 0 or rise above 1.
	/// </summary>
	public float get_checkpoint_factor(bool _real = false){
		int offset = area_patterns_player_offset;
		int next_door = offset;
		
		float cur = 0.0f;
		float dst = 0.0f;
		
		if(_gamedata.tutorial_play){
			return 0.0f;
		}
		
		if(_gamedata.quest != null){
			float p = (float)_gamedata.quest_count/_gamedata.quest.get_target();
			p = Mathf.Clamp(p, 0.0f, 1.0f);
			return p;
		}
		// When the player stands on a run of door patterns, this steps past them, up to 20, so a
		// door just reached is not taken as the next target.
		for(int i=0;i<20;i++){
			if(area_patterns[offset].door){
				offset ++;
			}else{
				break;
			}
		}
		// Finds the first door within 20 patterns ahead. If none is found, next_door stays at the
		// player's original offset, which can make the span zero or negative.
		for(int i=0;i<20;i++){
			if(area_patterns[offset+i].door){
				next_door = offset + i;
				break;
			}
		}
		dst = area_patterns[next_door].meters;
		
		// Keeps the backward search from starting at index -1 when the next door is the first
		// pattern.
		offset = next_door - 1;
		
		if(offset <= 0){
			offset = 0;
		}
		
		// Walks back to the previous door; reaching index 0 stops the walk, so the area's first
		// pattern serves as the starting checkpoint.
		while(true){
			if(area_patterns[offset].door || offset <= 0){
				cur = area_patterns[offset].meters;
				break;
			}

			offset --;
		}
		
		float wid = dst - cur;
		float z = plr.position.z + area_patterns_player_offset_zstart;
		float mt = (z - cur)/wid;
		if(!_real){
			mt = Mathf.Clamp(mt, 0.0f, 1.0f);
		}
		return mt;
	}

	public float get_boss_time(){ return boss_time; }

	public Vector2 get_curve_world(){ return curve_world; }

	public Vector2 get_curve_world_final(){ return curve_world * curve_factor; }

	public area_descriptor get_area(){ return _gamedata.get_current_area_descriptor(); }

	public float get_tut_wait(){ return tutorial_wait; }

	public int get_tut_step(){ return tut_step; }

	public Transform get_player(){ return plr; }

	public player_run get_player_run(){ return plr_run; }

	public float get_continue_shield_on(){ return continue_shield_time; }

	public float get_shield_on(){ return shield_on; }

	/// <summary>
	/// True while either flying power-up has time left; the carpet and the owl are timed
	/// separately.
	/// </summary>
	public bool is_flying(){
		return carpet_time > 0.0f || owl_time > 0.0f;
	}

	/// <summary>
	/// Zeroes the timer and sends end_owl to this object and its children so each can react to the
	/// owl ending.
	/// </summary>
	public void force_end_owl(){
		owl_time = 0.0f;
		BroadcastMessage("end_owl");
	}

	/// <summary>
	/// Destroys the visual shield and clears the reference, so a second call finds null and only
	/// zeroes the timer again.
	/// </summary>
	public void force_end_continue_shield(){
		continue_shield_time = 0.0f;
		if(cnt_shield != null){
			Destroy(cnt_shield.gameObject);
			cnt_shield = null;
		}
	}

	public void force_end_carpet(){
		carpet_time = 0.0f;
		BroadcastMessage("end_carpet");
	}

	public float get_carpet_on(){ return carpet_time; }

	public float get_owl_on(){ return owl_time; }
	
	public float get_magnet_time(){ return magnet_time; }

	public void force_end_magnet(){
		magnet_time = 0.0f;
		if(mgt_shield != null){
			Destroy(mgt_shield.gameObject);
			mgt_shield = null;
		}
	}
	
	/// <summary>
	/// Marks the chest of pattern ptn as opened and makes each chest block that carries this
	/// pattern id release its coin; game_data.crash_chest runs once per call, however many blocks
	/// match.
	/// </summary>
	public void release_chest_coins(int ptn){
		// Word ptn >> 4 and bit ptn & 15: for ptn 37 that is word 2, bit 5.
		chest_opened_pattern_bits[ptn >> 4] |= (ushort)(1 << ((ptn & 0x0f)));
		
		for(int b=0;b<blocks.Length;b++){
			if(blocks[b] == null){ continue; }
			run_object ro = blocks[b].gameObject.GetComponent<run_object>();
			if(ro != null && ro.type == (int) run_object.object_type.chest && ro.unique_pattern_id == ptn){
				ro.release_coin();
			}
		}
		
		_gamedata.crash_chest();
	}
	
	/// <summary>
	/// Multiplies rather than sets, so two calls with 0.5 leave a quarter of the speed factor.
	/// </summary>
	public void reset_speed(float pct){
		speed_factor *= pct;
	}
	
	/// <summary>
	/// The carpet always forces 2.0. A nonzero game_speed_max with no transition time is used as
	/// is; otherwise, during Play, speed_factor blends from 1 at factor 0 to the maximum at factor
	/// 1, so a maximum of 1.5 and factor 0.4 give 1.2. Outside Play the speed is 1.0.
	/// </summary>
	public float get_speed(){

		if(get_carpet_on() > 0.0f){ return 2.0f;}

		float speedf = 1.0f;
		
		speedf = _gamedata.spawn_area.game_speed_max;
		if(speedf != 0.0f && _gamedata.spawn_area.game_speed_transition_time == 0.0f ){
			return speedf;
		}else{
			if(state == GameState.Play)
				return speed_factor * (speedf - 1.0f) + 1.0f;
			else
				return 1.0f;
		}
	}
	
	/// <summary>
	/// Spawns the player's destroy effect at the obstacle's position when one is set; the obstacle
	/// object itself is left untouched here.
	/// </summary>
	public void destroy_obstacle(Transform ob){
		
		if(plr_run.prefab_destroy != null){
			Vector3 p = ob.transform.position;
			Transform prt = Instantiate(plr_run.prefab_destroy, p, Quaternion.Euler(0,0,0)) as Transform;
		}	
	}

	/// <summary>
	/// Counts the restart countdown as paused time as well.
	/// </summary>
	public float get_pause_time(){ return pause_time + wait_restart; }

	public bool get_book_pause(){ return book_pause_enter;}

	public float get_offset(){ return _off; }

	public Canvas get_canvas(){ return canvas; }

	public GameState get_state(){ return state; }

	public Transform[] get_blocks(){
		return blocks;
	}

	public Transform[] get_grounds(){
		return grounds;
	}

	/// <summary>
	/// In the tutorial a shield is granted without spending stock or saving. Otherwise one stored
	/// shield is consumed and saved at once. On success shield_on is set, not added, to t (5 s by
	/// default); on failure it is left as it was and false is returned.
	/// </summary>
	public bool consume_shield(float t = 5.0f){
		bool res = false;
		if(plr_run.get_available_shields() > 0 || state == GameState.Tutorial){
			res = true;
			if(state != GameState.Tutorial){
				_gamedata.consume_shields();
				_gamedata.save();
			}
			shield_on = t;
		}
		return res;
	}
	
	/// <summary>
	/// Like consume_shield: one stored owl is spent (nothing in the tutorial) and the owl flies
	/// for t seconds.
	/// </summary>
	public bool consume_owl(float t){
		bool res = false;
		if(plr_run.get_available_owls() > 0 || state == GameState.Tutorial){
			res = true;
			if(state != GameState.Tutorial){
				_gamedata.consume_owls();
				_gamedata.save();
			}
			// Set rather than added, so an owl taken during flight restarts the timer at t.
			owl_time = t;
		}
		return res;
	}

	/// <summary>
	/// Carpets are not stored: one comes from a bonus or a continue, so it always starts, for the
	/// same 10 s as after a continue.
	/// </summary>
	public bool consume_carpet(){
		// Also set rather than added: a second carpet restarts the 10 s.
		carpet_time = 10.0f;
		return true;
	}

	/// <summary>
	/// A coin taken in the run counts coins_multiplier times while double coins run, twice more
	/// with 2x coins bought; coins taken close together play a rising pitch.
	/// </summary>
	public void collect_coin(){
		// For example, with coins_multiplier 3, the double-coin bonus active and 2x coins bought,
		// one coin adds 6.
		_gamedata.temp_coins += (multicoins_bonus_time > 0 ? coins_multiplier : 1) * (_gamedata.plr_data.x2coins ? 2 : 1);
		// With sounds off the pitch still rises below, so it is already raised once sounds come
		// back on within the same streak.
		if(_gamedata.sounds != 0){
			coin_audio_source.pitch = 1.0f + coin_pitch;
			coin_audio_source.PlayOneShot(sound_coin);
		}
		// After 20 coins in a streak the pitch stays at 2.0.
		coin_pitch = Mathf.Min(coin_pitch + 0.05f, 1.0f);
		coin_pitch_timer = 0.5f;
	}

	/// <summary>
	/// Called after coins are spent anywhere in the game.
	/// </summary>
	public void spend_coins(){
		play_sound(sound_buy, 1.0f);
	}

	public void ok_crystal(){
		play_sound(sound_ok_crystal, 1.0f);
	}

	public Transform get_camera(){ return main_camera; }

	public void tremble_cam(){
		// Sets the camera's shake value; camera_run handles what it does.
		main_camera.GetComponent<camera_run>().handy_time = 1;
	}

	/// <summary>
	/// _mini is ignored here: a mini boss and a full boss both count as alive.
	/// </summary>
	public void boss_active(bool _mini){
		boss_alive = true;
	}

	/// <summary>
	/// Both kinds clear boss_alive, but only a full boss sets boss_killed.
	/// </summary>
	public void boss_death(bool _mini){
		boss_alive = false;
		if(!_mini){
			boss_killed = true;
		}
	}

	/// <summary>
	/// The runner's own buttons: 99 is back from the screen shown (from the pause screen it goes
	/// on with the run); any other number is the GameState of the screen to go to, Play starting a
	/// run and Pause pausing it.
	/// </summary>
	public void button_click(int[] fn){
		// fn[0] is the button code; fn[1], when given, is passed along only to the map's own
		// button handler.
		switch(fn[0]){
		case 99:
			if(state == GameState.Pause){
				pause_exit();
			}else if(state == GameState.Map){
				// On the map, back closes an open quest or area panel first, else it is the map's own back.
				if(!map.GetComponent<map>().close_quest()) map.GetComponent<map>().button_click(fn);
			}else{
				action(prev_state);
			}
			break;
		case (int)GameState.Play:
			play_button();
			break;
		case (int)GameState.Pause:
			pause_game();
			break;
		default:
			action((GameState)fn[0]);
			break;
		}
	}

	/// <summary>
	/// Packs the two ints into the array form so both overloads share one routing.
	/// </summary>
	public void button_click(int fn, int data){
		button_click(new int[]{fn, data});
	}

	/// <summary>The pause button: as Escape, it pauses only a run whose player is alive.</summary>
	public void pause_game(){
		if(state == GameState.Play && !plr_run.get_dead()) pause_enter();
	}

	/// <summary>
	/// Stops the run on the pause screen: the blocks stop until pause_exit.
	/// </summary>
	void pause_enter(){
		// The state changes before the blocks stop; only blocks that have a run_object component
		// are told to pause.
		state = GameState.Pause;
		pause.gameObject.SetActive(true);
		for(int j=0;j<blocks.Length;j++){
			if(blocks[j] != null && blocks[j].gameObject.GetComponent<run_object>() != null){
				blocks[j].gameObject.GetComponent<run_object>().pause();
			}
		}
	}

	/// <summary>
	/// Leaves the pause screen: the run goes on after the restart countdown.
	/// </summary>
	void pause_exit(){
		pause.gameObject.SetActive(false);
		// The state goes to Restart rather than straight to Play, so the run resumes after the 3 s
		// countdown.
		wait_restart = 3.0f;
		state = GameState.Restart;
	}

	/// <summary>
	/// On the first boot, every shop item with no price of any kind is the player's.
	/// </summary>
	void initialize_shop_items(){
		// Null lists are skipped. When a transform carries several of these components, the last
		// check that matches wins, so a character's shop_item overrides the others. The numeric id
		// is the sku with "id_" removed, for example "id_12" buys 12; Int32.Parse throws when what
		// remains is not a number. Player data is saved once, after every list.
		arthur_shop_items ush = parms.gameObject.GetComponent<arthur_shop_items>();
		Transform[][] lists = {ush.armours, ush.shields, ush.weapons, ush.owls, ush.characters};
		foreach(Transform[] list in lists){
			if(list == null){ continue; }
			foreach(Transform t in list){
				shop_item_descriptor itm = null;
				if(t.GetComponent<arthur_weapon>() != null){ itm = t.GetComponent<arthur_weapon>().shop_item; }
				if(t.GetComponent<arthur_shield>() != null){ itm = t.GetComponent<arthur_shield>().shop_item; }
				if(t.GetComponent<arthur_owl>() != null){ itm = t.GetComponent<arthur_owl>().shop_item; }
				if(t.GetComponent<arthur_armour>() != null){ itm = t.GetComponent<arthur_armour>().shop_item; }
				if(t.GetComponent<arthur_character>() != null){ itm = t.GetComponent<arthur_character>().shop_item; }
				if(itm != null && itm.coins_price <= 0 && itm.daily_price <= 0 && itm.collectible_price <= 0){
					_gamedata.plr_data.buy(Int32.Parse(itm.sku.Replace("id_", string.Empty)));
				}
			}
		}
		_gamedata.plr_data.save();
	}

	public void reset_saveme_timer(){ saveme_timer = 0.0f; }

	public float get_saveme_timer(){ return saveme_timer; }
	
	public float get_saveme_wait(){ return saveme_wait; }

	public void set_saveme_timer(float _t){ saveme_timer = _t; }

	public parameters_run get_parms(){ return parms; }

	/// <summary>
	/// Clears the purchase wait and puts time back to normal speed before announcing each product,
	/// then keeps the product list and sets _store_loaded.
	/// </summary>
	public void store_loaded(List<GoogleProductTemplate> plist){
		_gamedata.purchase_wait = false;
		Time.timeScale = 1.0f;
		
		BroadcastMessage("is_purchased", sku_coins_a);
		BroadcastMessage("is_purchased", sku_coins_b);
		BroadcastMessage("is_purchased", sku_coins_c);
		BroadcastMessage("is_purchased", sku_coins_d);
		BroadcastMessage("is_purchased", sku_coins_e);

		BroadcastMessage("is_purchased", sku_potions_a);
		BroadcastMessage("is_purchased", sku_potions_b);
		BroadcastMessage("is_purchased", sku_potions_c);
		BroadcastMessage("is_purchased", sku_potions_d);
		BroadcastMessage("is_purchased", sku_starter);
		BroadcastMessage("is_purchased", sku_2x_coins);
		BroadcastMessage("is_purchased", sku_lives);

		BroadcastMessage("is_purchased", sku_coins_a_discount);
		BroadcastMessage("is_purchased", sku_coins_b_discount);
		BroadcastMessage("is_purchased", sku_coins_c_discount);
		BroadcastMessage("is_purchased", sku_coins_d_discount);
		BroadcastMessage("is_purchased", sku_coins_e_discount);
		BroadcastMessage("is_purchased", sku_potions_a_discount);
		BroadcastMessage("is_purchased", sku_potions_b_discount);
		BroadcastMessage("is_purchased", sku_potions_c_discount);
		BroadcastMessage("is_purchased", sku_potions_d_discount);
		BroadcastMessage("is_purchased", sku_starter_discount);
		BroadcastMessage("is_purchased", sku_2x_coins_discount);
		BroadcastMessage("is_purchased", sku_lives_discount);
		
		_gamedata.products_list = plist;

		Debug.Log("Store Loaded");
		_store_loaded = true;
	}

	static Dictionary<string, int> rc = new Dictionary<string, int>();
	static Dictionary<string, int> rd = new Dictionary<string, int>();

	/// <summary>
	/// The order matters: the game_data callbacks are set before the data is used, screens are
	/// found before they are hidden, and parms must be assigned before initialize_shop_items and
	/// the store loop read it. The intro or frontend starts only after every reference is set up.
	/// </summary>
	private void Start() {

		// ads_manager is this same object, so its broadcasts reach the components on it and on its
		// children.
		ads_manager = this.gameObject;
		BroadcastMessage("init_store", string.Empty);
		ad_cached = false;
		ad_caching = false;

		ads_manager.BroadcastMessage("load_chartboost_interstitial");
		
		coin_audio_source = transform.FindChild("coin_audio").gameObject.GetComponent<AudioSource>();
		audio_source = transform.gameObject.GetComponent<AudioSource>();
		
		jukebox = this.ads_manager.GetComponent<video_jukebox>();

		// These are static fields, so the bonus handlers that game_data calls belong to whichever
		// runner ran Start last.
		game_data.OnAssignBonusCollectible = OnAssignBonusCollectible;
		game_data.OnAssignBonusQuestCollectible = OnAssignBonusQuestCollectible;
		game_data.OnAssignBonusArmour = OnAssignBonusArmour;
		game_data.OnAssignBonusMagnet = OnAssignBonusMagnet;
		game_data.OnAssignBonusAmmos = OnAssignBonusAmmos;
		game_data.OnAssignBonusChests = OnAssignBonusChests;
		game_data.OnAssignBonusShields = OnAssignBonusShields;
		game_data.OnAssignBonusOwls = OnAssignBonusOwls;
		game_data.OnAssignBonusCoins = OnAssignBonusCoins;
		game_data.OnAssignBonusCarpet = OnAssignBonusCarpet;
		game_data.OnAssignBonusDoubleCoins = OnAssignBonusDoubleCoins;
		game_data.OnAssignBonusDoubleScore = OnAssignBonusDoubleScore;
		_gamedata = game_data.Instance();

		_gamedata.set_music(this.music_frontend, true);

		create_patterns = true;

		tmp_fr_jumpers = new int[6];
		tmp_fr_jump_heights = new float[6];

		_gamedata.set_prefab_areas(prefab_areas);
		area_patterns_offset = 0;
		area_patterns_player_offset = 0;	
		area_patterns_zstart = 0;

		// 64 × 16 bits cover pattern ids 0 to 1023.
		chest_opened_pattern_bits = new ushort[64];

		timers_extra = new int[16];

		current_code = new int[6];
		
		sel_chars = new Transform[4];
		sel_spd = new float[4];

		// Every slot is created here so the ring buffer never holds null.
		fruit_buffer = new coins_row[fruits_ringbuffer_size * 2];
		
		for(int f=0;f<fruits_ringbuffer_size * 2; f ++){
			fruit_buffer[f] = new coins_row();
		}

		revive = false;
		input_class = transform.gameObject.GetComponent<input>();
		main_camera = GameObject.Find("Main Camera").transform;

		easy_meters = 0.0f;
		
		layer = transform.FindChild("game_layer");
		
		intro_camera = transform.FindChild("introcam").transform;
		intro_camera_in = transform.FindChild("introcam_in").transform;
		intro_camera_out = transform.FindChild("introcam_out").transform;

		intro_camera_in.gameObject.SetActive(false);
		intro_camera_out.gameObject.SetActive(false);

		scores = GameObject.Find ("SCORES").transform;
		hiscore = GameObject.Find ("HISCORE").transform;
		resurrect = GameObject.Find("RESURRECT").transform;
		record = GameObject.Find("RECORD").transform;

		pause = GameObject.Find("PAUSE").transform;
		hud = GameObject.Find("HUD").transform;

		crystals = main_camera.FindChild("crystals").gameObject.GetComponent<hud_crystals>();

		map = GameObject.Find("MAP").transform;
		tip = GameObject.Find("TIP").transform;
		shop = GameObject.Find("SHOP").transform;
		chest = GameObject.Find ("CHEST").transform;
		death = GameObject.Find ("DEATH").transform;
		cards_shop = GameObject.Find ("CARDS").transform;
		collectibles = GameObject.Find ("COLLECTIBLES").transform;
		achievements = GameObject.Find ("ACHIEVEMENTS").transform;
		daily = GameObject.Find ("DAILY").transform;
		missions = GameObject.Find ("MISSIONS").transform;

		results = GameObject.Find ("RESULTS").transform;

		store = GameObject.Find ("STORE").transform;

		shop.gameObject.SetActive(false);
		chest.gameObject.SetActive(false);
		death.gameObject.SetActive(false);
		cards_shop.gameObject.SetActive(false);
		collectibles.gameObject.SetActive(false);
		achievements.gameObject.SetActive(false);
		daily.gameObject.SetActive(false);
		missions.gameObject.SetActive(false);
		results.gameObject.SetActive(false);
		
		store.gameObject.SetActive(false);

		map.gameObject.SetActive(false);
		tip.gameObject.SetActive(false);
		
		_intro = GameObject.Find("INTRO").transform;
		
		options = GameObject.Find("OPTIONS").transform;
		legenda = GameObject.Find("LEGENDA").transform;
		frontend = GameObject.Find("FRONTEND").transform;
		frontend_canvas = frontend.transform.FindChild("canvas");

		prize_cam = frontend.transform.FindChild("prize_cam");
		prize = prize_cam.transform.FindChild("prize");
		// A nonzero real_first_boot hides the intro text and, below, gives the free shop items.
		if(_gamedata.real_first_boot != 0){
			_intro.transform.FindChild("canvas").transform.FindChild("Text").gameObject.SetActive(false);
		}
		prize_cam.gameObject.SetActive(false);
		
		intro_buttons = frontend_canvas.transform.FindChild("buttons");
		intro_shop = frontend.transform.FindChild("shop");
		intro_daily = frontend.transform.FindChild("daily");
		intro_missions = frontend.transform.FindChild("missions");
		intro_achievements = frontend.transform.FindChild("achievements");

		// Fixed capacities for spawned objects: 512 temporary blocks, 1024 blocks, 64 grounds and
		// 64 environments.
		tmp_blocks = new Transform[512];
		blocks = new Transform[1024];
		grounds = new Transform[64];
		envs = new Transform[64];
		
		plr = layer.FindChild("player").transform;
		// Parented to the player so the tutorial children follow it; each child is stored in
		// tutorials and hidden further down.
		tut_object = Instantiate(prefab_tutorial, new Vector3(0,0,0), new Quaternion(0,0,0,1)) as Transform;
		tut_object.SetParent(plr.transform);
		tutorials = new Transform[tut_object.childCount];

		for(int i=0; i<tut_object.childCount; i++){
			tutorials[i] = tut_object.GetChild(i);
		}
		
		tut_popup = tut_object.transform.FindChild("tut_popup");
		tut_popup.gameObject.SetActive(false);
		
		plr_shadow = layer.FindChild("shadow").transform;
		
		plr_run = plr.gameObject.GetComponent<player_run>();

		canvas = transform.FindChild("canvas").GetComponent<Canvas>();

		parms = prefab_parameters.gameObject.GetComponent<parameters_run>();

		if(_gamedata.real_first_boot != 0){
			initialize_shop_items();
		}

		// Bought flags are cleared on every launch; only the lives and 2x coins products are
		// restored, from player data.
		shop_item_descriptor[] list = parms.gameObject.GetComponent<arthur_shop_items>().store;
		for(int i=0;i<list.Length;i++){
			list[i].bought = false;
			if(list[i].sku.CompareTo(sku_lives) == 0){
				if(_gamedata.plr_data.unlives){
					list[i].bought = true;
				}
			}else if(list[i].sku.CompareTo(sku_2x_coins) == 0){
				if(_gamedata.plr_data.x2coins){
					list[i].bought = true;
				}
			}
		}

		for(int i=0;i<tutorials.Length;i++){
			if(tutorials[i] != null){
				tutorials[i].gameObject.SetActive(false);
			}
		}

		restart = hud.transform.FindChild("hud_canvas").transform.FindChild("restart");
		restart_text = restart.FindChild("text");

		restart.gameObject.SetActive(false);
		
		
		// For the intro the frontend music is replaced with null first.
		if(!parms.skip_intro){
			_gamedata.set_music(null, true);
			start_intro();
		}else{
			start_frontend();
		}


		// NotificationReceived becomes the handler for incoming push notifications.
		OneSignal.Init("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", NotificationReceived);
			
		SA_Singleton<AndroidNotificationManager>.instance.OnNotificationIdLoaded += OnNotificationIdLoaded;
			
		SA_Singleton<AndroidNotificationManager>.instance.LocadAppLaunchNotificationId();

		_gamedata.cancel_notifications();
		_gamedata.schedule_remindme_notification();

		_gamedata.schedule_discounts_reminder();
		
		// With cheats on, the checkpoint moves to two patterns before the end of the current area,
		// unless it is already further on; in a boss area it goes back to 0.
		if(_gamedata.cheats != 0){
			if(_gamedata.plr_data.current_checkpoint_offset < _gamedata.get_current_area().total_patterns - 2){
				_gamedata.plr_data.current_checkpoint_offset = _gamedata.get_current_area().total_patterns - 2;
			}

			if(_gamedata.get_current_area_descriptor().boss_area){
				_gamedata.plr_data.current_checkpoint_offset = 0;
			}
		}
	}

	/// <summary>
	/// A positive "prz" value becomes the pending book prize and a "disc" value adds a discount id;
	/// Int32.Parse throws on values that are not numbers. Then each store item's discounted flag is
	/// rebuilt against the 8 discount slots, and update_store_descriptors applies the result.
	/// </summary>
	public void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive){
		object obj;

		if(additionalData.TryGetValue("prz",out obj)) {
			string prz = obj.ToString();
			int iprz = Int32.Parse(prz);
			if(iprz > 0){
				_gamedata.book_prize = iprz;	
			}
		}

		if(additionalData.TryGetValue("disc",out obj)) {
			string disc = obj.ToString();
			int id = Int32.Parse(disc);
			_gamedata.add_discount(id);
		}

		shop_item_descriptor[] list = parms.gameObject.GetComponent<arthur_shop_items>().store;
		
		_gamedata.check_discounts();

		for(int i=0;i<list.Length;i++){
			list[i].discounted = false;
			for(int j=0;j<8;j++){
				// Empty slots (0) never match, so an item whose skudisc_id is 0 is never marked
				// discounted.
				if(_gamedata.discounts_items[j] != 0 && _gamedata.discounts_items[j] == list[i].skudisc_id){
					list[i].discounted = true;
					break;
				}
			}
		}
		
		update_store_descriptors();
	}

	private void OnNotificationIdLoaded(int notificationid){
	}

	/// <summary>
	/// Returns -1 unless the roll falls under 1 in 4 or _forced is set. Forced calls return the
	/// current area's rare collectible and ignore the roll. Otherwise the result is an index into
	/// bonus_prefabs.collectibles drawn uniformly from the non-rare entries.
	/// </summary>
	private int choose_collectible(bool _forced){
		int chosen = -1;
		float roll = UnityEngine.Random.value;
		float chance = 1.0f/4.0f;
		if(roll < chance || _forced){
			// Rescales the roll that passed to 0..1 so it can choose uniformly among the common
			// entries. Example: count 4 and roll 0.6 give index 2.
			roll = roll/chance;
			// Sized for every collectible, but only the first count slots are filled, with the
			// indices of the non-rare ones.
			int[] pc = new int[bonus_prefabs.collectibles.Length];
			int count = 0;
			
			for(int i=0;i<bonus_prefabs.collectibles.Length;i++){
				if(!bonus_prefabs.collectibles[i].gameObject.GetComponent<arthur_bonus>().rare){
					pc[count ++] = i;
				}
			}

			if(_forced){
				chosen = (int) _gamedata.get_current_area_descriptor().rare_collectible;
			}else{
				// A passing roll is below 0.25, so after rescaling it stays below 1 and the index
				// stays below count.
				int index = Mathf.FloorToInt(roll/ (1.0f/count));
				chosen = pc[index];
			}
		}
		return chosen;
	}

	/// <summary>
	/// Sets Start directly instead of going through action, so nothing else on the screen changes
	/// here.
	/// </summary>
	public void close_map(){
		map.gameObject.SetActive(false);
		state = GameState.Start;
	}
}
