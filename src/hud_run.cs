/*
 * Drives the in-run HUD of a runner game by caching named child UI objects in Awake and then
 * rebuilding the display from the runner and game_data state on every Update. Game code calls the
 * start_ and stop_ methods, which mostly just set a countdown or zoom value and activate a panel.
 * Update counts those values down with Time.deltaTime, so they freeze while Time.timeScale is
 * zero, and hides each panel when its value reaches zero. Update also gates the owl and shield
 * buttons, sizes the boss and multiplier life bars, and swaps the pause button for an active-power
 * counter. start_share freezes time for a few frames so a coroutine can capture the screen with
 * the share overlay visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class hud_run : MonoBehaviour
{
	/// <summary>
	/// Camera whose world and viewport transforms get_bonus_point uses for its conversions.
	/// </summary>
	public Camera camera;

	/// <summary>
	/// Index 0 is shown while the owl power can be used and index 1 while it can't, so the array
	/// needs at least two entries.
	/// </summary>
	public Sprite[]		owl_icns;
	/// <summary>
	/// Same two-entry layout as owl_icns: 0 while the shield can be used, 1 otherwise.
	/// </summary>
	public Sprite[]		shield_icns;

	/// <summary>
	/// Indexed by the integer value of the current quest type, so it needs one sprite per QuestType
	/// value.
	/// </summary>
	public Sprite[]		quest_action_icn;
	
	/// <summary>
	/// The runner on the scene object named "game", found in Awake; nearly every per-frame decision
	/// reads from it.
	/// </summary>
	private	runner		_game;

	//Private vars

	//Panels
	private Transform	saveme;

	private Text		meters;
	private	Text		coins;
	private Text		shield;
	private Text		owl;
	private Text		ammos;
	private Text		boots;
	private Text		bonus;

	/// <summary>
	/// Seconds left before the checkpoint halo is hidden; start_checkpoint_halo sets it to 2.5.
	/// </summary>
	private	float		time_checkpoint_halo;

	private Transform	checkpoint;
	private Transform	checkpoint_hero;
	private Transform	checkpoint_halo;
	private Text		checkpoint_distance;

	/// <summary>
	/// Seconds left on the no-wings warning; while it is above zero, start_no_wings ignores new
	/// calls so the animation isn't restarted.
	/// </summary>
	private	float		no_wings_time;
	private	float		no_ammos_time;
	private	Image		no_wings;
	private	Image		no_ammos;
	
	private	Text		quest_text;
	private	Image		quest_icon;
	
	//Panels
	private Transform	panel_q;
	private Transform	panel_m;
	private Transform	panel_c;
	private Transform	pause;
	private	Transform	panel_shield;
	private	Image		panel_shield_icn;
	private	canvas_button panel_shield_btn;
	
	private Transform	panel_extra;
	private Transform	lost_c;
	private	Text		panel_extra_text;
	
	private	Transform	share;
	
	/// <summary>
	/// Counts Update calls rather than seconds, because start_share sets timeScale to zero and
	/// deltaTime then no longer advances.
	/// </summary>
	private	float		frames_share;

	private	Transform 	hud;
	
	private	Transform 	bonus_canvas;
	private	Transform 	bonus_point;
	
	private	Transform	daily;

	
	private	Transform	panel_owl;
	private	Image		panel_owl_icn;
	private	canvas_button 	panel_owl_btn;
	
	private	Transform	button_shield;
	private	Transform	button_owl;
	
	/// <summary>
	/// Meter mark the announced stage starts at; Update shows the distance still to run.
	/// </summary>
	private	int			stage_meters_distance;
	/// <summary>
	/// Runs from 1 to 0 over four scaled seconds and drives the fade of the stage name and meters.
	/// </summary>
	private float		stage_name_time;
	
	/// <summary>
	/// Runs from 1 to 0 over two scaled seconds and drives the exit overlay's alpha.
	/// </summary>
	private	float		stage_exit_time;
	
	private	Transform	stage_name;
	private	Transform 	stage_exit;
	private	Transform 	stage_meters;
	
	private	float		tutorial_msg_time;
	private	Transform	tutorial_msg;
	
	private	Transform 		panel_coin_mult;
	private	Transform 		panel_score_mult;
	private	Transform 		panel_score_mult_bonus;
	private	Transform 		panel_coin_life;
	private	Transform 		panel_score_life;
	
	private	Transform 		panel_boss;
	private	Transform 		boss_bar;
	
	/// <summary>
	/// Zoom countdowns of one second set by the multiplier start methods; Update turns them into a
	/// scale that shrinks from about 2 to 1.
	/// </summary>
	private float panel_coin_mult_zoom;
	private float panel_score_mult_zoom;
	
	private game_data	_gamedata;
	
	private	Transform	man;
	private	Transform 	man_point;
	private	Transform	cam_man;
	private	Camera		inner_cam;
	private float		cam_man_pos;
	private float		cam_man_dmp;
	private float		cam_man_wait_pos;
	private	Transform	cam_chr;
	/// <summary>
	/// Rest position of the coin text, recorded in Awake so the lost-coin shake can put it back.
	/// </summary>
	private	Vector2		coins_start;
	private	float		lost_c_time;
	/// <summary>
	/// Starting height of the lost-coin label, which slides down from here.
	/// </summary>
	private	float		lost_c_y_start;
	
	public void init() {	

	}

	public void init_runman() {

	}

	//--------------
	void Awake()
	{
		// Needs a scene object named "game" with a runner component, or later calls through _game
		// fail.
		_game = GameObject.Find("game").GetComponent<runner>();
		_gamedata = game_data.Instance();

		// All later lookups are relative to this component's children, so the hierarchy names must
		// match exactly.
		hud = transform.FindChild("hud_canvas");
		
		bonus_canvas = transform.FindChild("bonus_canvas");
		bonus_point = bonus_canvas.transform.FindChild("point");
		
		//tutorial
		tutorial_msg = hud.transform.FindChild("tutorial_msg");
		tutorial_msg_time = 0;
		tutorial_msg.gameObject.SetActive(false);

		//checkpoint
		checkpoint = hud.transform.FindChild("checkpoint");
		checkpoint_hero = checkpoint.transform.FindChild("hero");
		checkpoint_halo = checkpoint.transform.FindChild("halo_big");
		checkpoint_distance = checkpoint.transform.FindChild("distance").gameObject.GetComponent<Text>();
		
		checkpoint_halo.gameObject.SetActive(false);

		//share button
		share = hud.transform.FindChild("share");
		share.gameObject.SetActive(false);
		
		pause = hud.transform.FindChild("btn_pause");

		panel_q = hud.transform.FindChild("panel_q");
		panel_q.gameObject.SetActive(false);
		quest_icon = panel_q.transform.FindChild("icn").gameObject.GetComponent<Image>();
		quest_text = panel_q.transform.FindChild("txt").gameObject.GetComponent<Text>();
		
		//set top panels
		
		panel_m = hud.transform.FindChild("panel_m");
		meters = panel_m.transform.FindChild("txt").GetComponent<Text>();
		panel_c = hud.transform.FindChild("panel_c");
		coins = panel_c.transform.FindChild("txt").GetComponent<Text>();
		// Read before any shake has moved the text, so it is the true rest position.
		coins_start = coins.gameObject.GetComponent<RectTransform>().anchoredPosition;

		panel_extra = hud.transform.FindChild("panel_extra").transform;

		lost_c = hud.transform.FindChild("lost_c").transform;
		lost_c_y_start = lost_c.gameObject.GetComponent<RectTransform>().anchoredPosition.y;
		
		panel_shield = hud.transform.FindChild("panel_p").transform;
		panel_shield_icn = panel_shield.transform.FindChild("button").gameObject.GetComponent<Image>();
		// The icon, its canvas_button and button_shield all belong to the same "button" child, so
		// Update's colour and working changes overlap on one object.
		panel_shield_btn = panel_shield_icn.gameObject.GetComponent<canvas_button>();
		
		panel_boss = hud.transform.FindChild("panel_boss").transform;
		boss_bar = panel_boss.transform.FindChild("bar");
		
		panel_owl = hud.transform.FindChild("panel_o").transform;
		panel_owl_icn = panel_owl.transform.FindChild("button").gameObject.GetComponent<Image>();
		panel_owl_btn = panel_owl_icn.gameObject.GetComponent<canvas_button>();

		no_wings = hud.transform.FindChild("no_wings").gameObject.GetComponent<Image>();
		no_ammos = hud.transform.FindChild("no_ammos").gameObject.GetComponent<Image>();
		no_wings.gameObject.SetActive(false);
		no_ammos.gameObject.SetActive(false);

		shield = panel_shield.transform.FindChild("txt").GetComponent<Text>();
		panel_extra_text = panel_extra.transform.FindChild("txt").gameObject.GetComponent<Text>();
		button_shield = panel_shield.transform.FindChild("button").transform;
		owl = panel_owl.transform.FindChild("txt").GetComponent<Text>();
		button_owl = panel_owl.transform.FindChild("button").transform;
		daily = hud.transform.FindChild("daily");
		daily.gameObject.SetActive(false);

		// Not hidden here, because Update switches it on or off every frame.
		saveme = hud.transform.FindChild("saveme");

		inner_cam = transform.FindChild("inner_cam").gameObject.GetComponent<Camera>();
		cam_man = transform.FindChild("cam_man");

		lost_c.gameObject.SetActive(false);
		
		panel_coin_mult = hud.transform.FindChild("panel_coin_mult");
		panel_coin_life = panel_coin_mult.FindChild("life");
		panel_coin_mult.gameObject.SetActive(false);
		
		panel_score_mult = hud.transform.FindChild("panel_score_mult");
		panel_score_mult_bonus = hud.transform.FindChild("panel_score_mult_bonus");
		panel_score_life = panel_score_mult_bonus.FindChild("life");
		panel_score_mult_bonus.gameObject.SetActive(false);
		
		panel_boss.gameObject.SetActive(false);
		
		stage_exit = hud.transform.FindChild("exit");
		stage_name = hud.transform.FindChild("stage_name");
		stage_meters = stage_name.transform.FindChild("meters");
		
		// Transient panels start hidden and appear only when their start_ methods run.
		stage_name.gameObject.SetActive(false);	
		
	}

	/// <summary>
	/// Converts the bonus point's world position to viewport space and back, using the viewport z
	/// as distance, then expresses it in the camera's local space.
	/// </summary>
	public Vector3 get_bonus_point() {
		RectTransform bonus_point_rect = bonus_point.GetComponent<RectTransform>();
		Vector3 pos = bonus_point.transform.position;
		pos = camera.WorldToViewportPoint(pos);
		pos = camera.ViewportToWorldPoint(pos);
		pos = camera.transform.InverseTransformPoint(pos);
		return(pos);
	}

	public void start_tutorial_msg(string txt) {
		// Length comes from the runner's parameters; Update counts it down and hides the message
		// at zero.
		tutorial_msg_time = _game.get_parms().tutorial_msg_time;
		tutorial_msg.transform.GetChild(0).gameObject.GetComponent<Text>().text = txt;
		tutorial_msg.gameObject.SetActive(true);
	}
	
	public void stop_tutorial_msg() {
		tutorial_msg_time = 0;
		tutorial_msg.gameObject.SetActive(false);
	}

	//--------------
	public void reset() {
		stage_name.gameObject.SetActive(false);
		
		checkpoint_halo.gameObject.SetActive(false);
		
		time_checkpoint_halo = 0;
		
		stop_tutorial_msg();
	}
	
	//--------------
	public void start_no_wings() {
		if(no_wings_time > 0) return;

		no_wings_time = 1;
		no_wings.gameObject.SetActive(true);	
		// The animator is reset so the warning plays from its start each time it is shown, and
		// full opacity is restored.
		no_wings.gameObject.GetComponent<my_animator>().reset_my_animator();
		no_wings.color = new Color(1,1,1,1);
	}

	public void start_no_ammos() {
		if(no_ammos_time > 0) return;
		
		no_ammos_time = 1;
		no_ammos.gameObject.SetActive(true);	
		no_ammos.gameObject.GetComponent<my_animator>().reset_my_animator();
		no_ammos.color = new Color(1,1,1,1);
	}
	
	//--------------
	public void start_share() {
		// With timeScale at zero, scaled timers and game motion stop while Update keeps running
		// and counts these four frames down.
		frames_share = 4;
		Time.timeScale = 0;
	}

	//Checkpoint halo
	public void start_checkpoint_halo() {
		checkpoint_halo.gameObject.SetActive(true);
		checkpoint_halo.gameObject.GetComponent<my_animator>().reset_my_animator();
		checkpoint_halo.transform.GetChild(0).gameObject.GetComponent<my_animator>().reset_my_animator();
		// The halo and its first child both restart their animations, then stay visible for 2.5
		// scaled seconds.
		time_checkpoint_halo = 2.5f;
	}

	//Stage Exit
	public void start_stage_exit() {
		// Only activates the overlay; Update fades it in, and it stays up until hide_stage_exit.
		stage_exit_time = 1;
		stage_exit.gameObject.SetActive(true);	
	}
	
	public void hide_stage_exit() {
		stage_exit_time = 0;
		stage_exit.gameObject.SetActive(false);
	}

	//Stage Name
	public void start_stage_name(string stname, int mt) {
		stage_meters_distance = mt;
		stage_name_time = 1;
		stage_name.gameObject.GetComponent<Text>().text = stname;
		stage_name.gameObject.SetActive(true);
	}
	
	//Lost coins
	public void start_lost_coins(int lc) {
		lost_c_time = 1;
		lost_c.gameObject.SetActive(true);
		// Prefixes a minus sign, so a loss of 12 reads "- 12"; the label slides for one second in
		// Update.
		lost_c.transform.FindChild("txt").gameObject.GetComponent<Text>().text = "- " + lc;
	}
	
	//Coin multipiler
	public void start_coin_multiplier(int b) {
		panel_coin_mult_zoom = 1;
		panel_coin_mult.gameObject.SetActive(true);
		// The count is shown as "x" plus the value, e.g. 2 gives "x2", and the zoom makes the
		// panel pop to double size and shrink back.
		panel_coin_mult.transform.FindChild("text").GetComponent<Text>().text = "x" + b;
	}

	public void stop_coin_multiplier() {
		panel_coin_mult_zoom = 0;
		panel_coin_mult.gameObject.SetActive(false);
	}

	//Score multipiler
	public void start_score_multiplier(int b) {
		panel_score_mult_zoom = 1;
		panel_score_mult_bonus.gameObject.SetActive(true);
		panel_score_mult_bonus.transform.FindChild("text").GetComponent<Text>().text = "x" + b;
	}

	public void stop_score_multiplier() {
		panel_score_mult_zoom = 0;
		panel_score_mult_bonus.gameObject.SetActive(false);
	}
	
	//---------------
	void Update()
	{
		int			mask;

		float 		checkpoint_factor = _game.get_checkpoint_factor(false);
		
		//hero control
		RectTransform hr = checkpoint_hero.GetComponent<RectTransform>();
		// The hero marker rises 300 units per unit of checkpoint_factor, and the bar texture shows
		// a half-height window whose bottom moves down by half the factor; a factor of 0.4 puts
		// the hero at 120 and the window at v = 0.3.
		hr.anchoredPosition = new Vector2(0, 300 * checkpoint_factor); 
		checkpoint.gameObject.GetComponent<RawImage>().uvRect = new Rect(0,0.5f - checkpoint_factor/2f, 1, 0.5f);
				
		// Hidden outside Play and Die, in boss areas and while a tutorial is playing.
		if((_game.get_state() != GameState.Play && _game.get_state() != GameState.Die) || _gamedata.spawn_area.boss_area || _gamedata.tutorial_play) {
			checkpoint.gameObject.SetActive(false);
			
		} else  {
			if(!checkpoint.gameObject.activeSelf) {
				checkpoint.gameObject.SetActive(true);
			}
		}
		
		//Tutorial msg
		if(tutorial_msg_time > 0) {
			tutorial_msg_time -= Time.deltaTime;
			if(tutorial_msg_time <= 0) {
				tutorial_msg.gameObject.SetActive(false);
			}
		}
		
		if(time_checkpoint_halo > 0) {
			time_checkpoint_halo -= Time.deltaTime;
			if(time_checkpoint_halo <= 0) {
				checkpoint_halo.gameObject.SetActive(false);
			}	
		}
		if(stage_exit_time > 0) {
			// Alpha is cos(t*1.57), so the overlay is clear at t = 1 and opaque as t reaches 0,
			// which fades it in over two seconds.
			stage_exit.gameObject.GetComponent<RawImage>().material.color = new Color(1,1,1,Mathf.Cos(stage_exit_time * 1.57f));
			stage_exit_time -= (Time.deltaTime / 2);
			if(stage_exit_time <= 0) {
				stage_exit_time = 0;
			}
		}
		
		if(no_wings_time > 0) {
			no_wings_time -= Time.deltaTime;
			if(no_wings_time <= 0) {
				no_wings.gameObject.SetActive(false);
			}	
		}

		if(no_ammos_time > 0) {
			no_ammos_time -= Time.deltaTime;
			if(no_ammos_time <= 0) {
				no_ammos.gameObject.SetActive(false);
			}	
		}
		
		
		//Print stage name
		if(stage_name_time > 0) {
			// Alpha is sin(t*3.14), which is 0 at t = 1, peaks at t = 0.5 and returns to 0, so the
			// name fades in and then out.
			stage_name.gameObject.GetComponent<Text>().color = new Color(1,1,1,Mathf.Sin(stage_name_time * 3.14f));
			float tmp_valmt = stage_name_time;
			// Clamping t to 0.25–0.75, subtracting 0.25 and doubling maps it onto 0–1, so the
			// meters are visible only in the middle half; t = 0.5 gives sin(1.57), which is fully
			// opaque.
			if(tmp_valmt > 0.75f) {
				tmp_valmt = 0.75f;	
			} else if(tmp_valmt < 0.25f) {
				tmp_valmt = 0.25f;	
			}
			tmp_valmt -= 0.25f;
			tmp_valmt = tmp_valmt * 2;
			stage_meters.gameObject.GetComponent<Text>().color = new Color(1,1,1,Mathf.Sin(tmp_valmt * 3.14f));
			// The remaining distance never shows below 150: with a target of 1000 and 900.7 meters
			// run, 100 is computed and 150 displayed.
			int mts = stage_meters_distance - Mathf.FloorToInt(_gamedata.temp_meters);
			if(mts <= 150) mts = 150;
			stage_meters.gameObject.GetComponent<Text>().text = mts.ToString() + "m";
			stage_name_time -= (Time.deltaTime / 4);
			if(stage_name_time <= 0) {
				stage_name.gameObject.SetActive(false);
			}
			
		}
		
		meters.text = ((int)(_gamedata.temp_score)).ToString();
		coins.text = _gamedata.temp_coins.ToString();
		panel_score_mult.transform.FindChild("text").GetComponent<Text>().text = "x" + _gamedata.plr_data.current_score_multiplier;
		// Both power buttons are off while a share is pending, while the player is on a moving
		// rope, or while the continue shield runs.
		if(frames_share <= 0 && _game.get_player_run().get_over_moving_rope() == null && _game.get_continue_shield_on() <= 0) {
			//Owl
			if((_gamedata.plr_data.owls > 0 || _game.get_owl_on() > 0) && _game.get_carpet_on() <= 0 && (_game.get_state() == GameState.Play || _game.get_state() == GameState.Tutorial) && ((_game.get_player_run().get_actions_mask() & (1 << 5)) != 0)) {
				panel_owl_icn.sprite = owl_icns[0];
				panel_owl_btn.working = true;
				// Counts real time at 60 ticks per second, so bit 3 flips every 8 ticks and the
				// blink keeps going when timeScale is zero.
				mask = (int)(Time.realtimeSinceStartup * 60);
				// While the owl runs, its button can't be pressed and blinks between full and half
				// alpha.
				if(_game.get_owl_on() <= 0) {								
					button_owl.gameObject.GetComponent<Image>().color = new Color(1,1,1,1);							
					button_owl.gameObject.GetComponent<canvas_button>().working = true;
				} else {
					button_owl.gameObject.GetComponent<canvas_button>().working = false;
					if((mask & (1 << 3)) == 0) {
						button_owl.gameObject.GetComponent<Image>().color = new Color(0.5f,0.5f,0.5f,0.5f);
					} else {
						button_owl.gameObject.GetComponent<Image>().color = new Color(1,1,1,1);
					}
				}
			} else {
				panel_owl_icn.sprite = owl_icns[1];
				panel_owl_icn.color = new Color(1,1,1,1);			
				panel_owl_btn.working = false;
			}
			// The shield is usable off moving platforms when it is worn, the area isn't Normal or
			// a shield is active, the player isn't flying, the state is Play or Tutorial, and bit
			// 6 of the action mask is set.
			if(!_game.get_player_run().get_over_moving_platform()) {
			if(_gamedata.wear_shield || _gamedata.spawn_area.area_type != AreaType.Normal || _game.get_shield_on() > 0) {
				if(!_game.is_flying()	&& (_game.get_state() == GameState.Play || _game.get_state() == GameState.Tutorial) && ((_game.get_player_run().get_actions_mask() & (1 << 6)) != 0)) {
					panel_shield_icn.sprite = shield_icns[0];						
					panel_shield_btn.working = true;
					mask = (int)(Time.realtimeSinceStartup * 60);
					float shield_time = _game.get_shield_on() / 5f;
					if(shield_time <= 0) {
						shield_time = 1;
						button_shield.gameObject.GetComponent<Image>().color = new Color(1,1,1,1);							
						button_shield.gameObject.GetComponent<canvas_button>().working = true;
					} else {
						button_shield.gameObject.GetComponent<canvas_button>().working = false;
						if((mask & (1 << 3)) == 0) {
							button_shield.gameObject.GetComponent<Image>().color = new Color(0.5f,0.5f,0.5f,0.5f);
						} else {
							button_shield.gameObject.GetComponent<Image>().color = new Color(1,1,1,1);
						}
					}
					
				} else {
					panel_shield_icn.sprite = shield_icns[1];
					panel_shield_icn.color = new Color(1,1,1,1);			
					panel_shield_btn.working = false;
				}
			} else {
				panel_shield_icn.sprite = shield_icns[1];
				panel_shield_icn.color = new Color(1,1,1,1);			
				panel_shield_btn.working = false;
			}
			} else {
				panel_shield_icn.sprite = shield_icns[1];
				panel_shield_icn.color = new Color(1,1,1,1);			
				panel_shield_btn.working = false;
			}
		} else {
			panel_shield_icn.sprite = shield_icns[1];
			panel_shield_icn.color = new Color(1,1,1,1);			
			panel_shield_btn.working = false;
			panel_owl_icn.sprite = owl_icns[1];
			panel_owl_icn.color = new Color(1,1,1,1);			
			panel_owl_btn.working = false;
		}

		//Boss bar
		if(_game.boss != null) {
			run_object ro = _game.boss.gameObject.GetComponent<run_object>();
			if(!ro.mini_boss) {
				panel_boss.gameObject.SetActive(true);
				// The life fraction is clamped to 0–1, then the bar is scaled by it and its x is
				// set to 150 times it; half life gives scale 0.5 at x 75.
				float boss_life = (float)ro.life / (float)ro.get_start_life();
				boss_life = Mathf.Clamp(boss_life, 0, 1);
				RectTransform bossrect = boss_bar.GetComponent<RectTransform>();
				bossrect.localScale = new Vector3(boss_life, 1, 1);
				bossrect.anchoredPosition3D = new Vector3(150 - (150 * (1 - boss_life)), 0, 0);
			} else {
				panel_boss.gameObject.SetActive(false);
			}
		} else {
			panel_boss.gameObject.SetActive(false);
		}

		// The share overlay is visible from frame 4 down; the capture starts at 2, and at 0 the
		// overlay hides, the game pauses and normal time resumes.
		if(frames_share > 0) {
			share.gameObject.SetActive(true);
			frames_share--;
			if(frames_share == 2) {
				StartCoroutine(get_screenshot());
			}
			if(frames_share <= 0) {
				share.gameObject.SetActive(false);
				_game.pause_game();
				Time.timeScale = 1;
			}
		}
		
		// Takes the first positive timer among shield, owl, carpet and continue shield; e.g. no
		// shield and 3.7 of owl shows "3" in place of the pause button.
		float val = 0;

		if(val <= 0) val = _game.get_shield_on();

		if(val <= 0) val = _game.get_owl_on();

		if(val <= 0) val = _game.get_carpet_on();

		if(val <= 0) val = _game.get_continue_shield_on();
		
		if(val > 0) {
			pause.gameObject.SetActive(false);
			panel_extra.gameObject.SetActive(true);		
			panel_extra_text.text = Mathf.FloorToInt(val).ToString();
		} else {
			pause.gameObject.SetActive(true);
			panel_extra.gameObject.SetActive(false);
		}
		
		// Runs after the timer check so a tutorial popup hides pause whatever that check chose.
		if(_game.get_tut_popup_on()) {
			pause.gameObject.SetActive(false);
		}
		
		//tmp debug de patterns area & distance
		string strpn;
		// The pattern index is shown one-based.
		strpn = "ptn: " + (_gamedata.over_pattern + 1) + "   dst: " + Mathf.FloorToInt(_gamedata.area_meters) + "mt";
		hud.transform.FindChild("Panel_ptn").transform.FindChild("txt").gameObject.GetComponent<Text>().text = strpn;
		
		//tmp debug fps and spawned stuff
		_gamedata.average_fps += Time.deltaTime;
		_gamedata.average_fps /= 2;
		hud.transform.FindChild("Panel_performance").transform.FindChild("txt").gameObject.GetComponent<Text>().text = _gamedata.average_fps.ToString() + " / " + _gamedata.clip_factor;
		
		//Life bar score
		mask = (int)(Time.realtimeSinceStartup * 60);
		float val2 = _game.get_multi_score_life();
		RectTransform srt = panel_score_life.GetComponent<RectTransform>();
		srt.localScale = new Vector3(val2, 1, 1);
		srt.anchoredPosition3D = new Vector3(30 - (30 * (1 - val2)), 0, 0);
		if(val2 > 0 && val2 <= 0.25f) {
			if((mask & (1 << 4)) == 0) {
				panel_score_mult_bonus.gameObject.SetActive(false);
			} else {
				panel_score_mult_bonus.gameObject.SetActive(true);
			}
		}
		
		//Life bar coins
		val2 = _game.get_multi_coins_life();
		srt = panel_coin_life.GetComponent<RectTransform>();
		srt.localScale = new Vector3(val2, 1, 1);
		srt.anchoredPosition3D = new Vector3(30 - (30 * (1 - val2)), 0, 0);
		if(val2 > 0 && val2 <= 0.25f) {
			if((mask & (1 << 4)) == 0) {
				panel_coin_mult.gameObject.SetActive(false);
			} else {
				panel_coin_mult.gameObject.SetActive(true);
			}
		}

		//Animate lost coins
		if(lost_c_time > 0) {
			RectTransform crect = lost_c.gameObject.GetComponent<RectTransform>();
			Vector2 ctm = crect.anchoredPosition;
			// Slides the label down by its own height over one second: y = start minus height
			// times (1 - t).
			ctm.y = lost_c_y_start - (crect.sizeDelta.y * (1 - lost_c_time));
			crect.anchoredPosition = ctm;
			
			crect = coins.gameObject.GetComponent<RectTransform>();
			ctm = crect.anchoredPosition;
			// Shakes the coin text with sine offsets of a fifth and a third of its height; when
			// the timer ends, the position resets to coins_start, and the assignment below applies
			// either value.
			ctm.x = coins_start.x + Mathf.Sin(Time.realtimeSinceStartup * 135) * crect.sizeDelta.y / 5;
			ctm.y = coins_start.y + Mathf.Sin(Time.realtimeSinceStartup * 35) * crect.sizeDelta.y / 3;
			lost_c_time -= Time.deltaTime;
			if(lost_c_time <= 0) {
				ctm = coins_start;
				lost_c.gameObject.SetActive(false);
			}
			crect.anchoredPosition = ctm;
		}
		
		//Multiplier panels
		if(panel_coin_mult_zoom > 0) {
			panel_coin_mult_zoom -= Time.deltaTime;
			if(panel_coin_mult_zoom <= 0) {
				panel_coin_mult_zoom  = 0;	
			}
			// sin(1.57*z)+1 goes from about 2 at z = 1 to 1 at z = 0, so the panel shrinks back to
			// normal size.
			float valx = Mathf.Sin(1.57f * panel_coin_mult_zoom) + 1;
			panel_coin_mult.transform.localScale = new Vector3(valx, valx, 1);
		}
		
		if(panel_score_mult_zoom > 0) {
			panel_score_mult_zoom -= Time.deltaTime;
			if(panel_score_mult_zoom <= 0) {
				panel_score_mult_zoom  = 0;	
			}
			float valx = Mathf.Sin(1.57f * panel_score_mult_zoom) + 1;
			panel_score_mult_bonus.transform.localScale = new Vector3(valx, valx, 1);
		}
		
		//Saveme
		if(_game.get_saveme_timer() > 0 && _game.get_saveme_wait() <= 0) {
			saveme.gameObject.SetActive(true);
			
			// The "forced" child is shown until the player has reached a first checkpoint.
			if(!_gamedata.plr_data.first_checkpoint) {
				saveme.transform.FindChild("forced").gameObject.SetActive(true);
			} else {
				saveme.transform.FindChild("forced").gameObject.SetActive(false);
			}
			
			saveme.transform.FindChild("Panel_tm").transform.localScale = new Vector3(_game.get_saveme_timer() / 3, 1, 1);
			// A zero cost reads "free" in a smaller font, otherwise "x" plus the floored cost.
			if(_gamedata.continue_cost <= 0) {
				saveme.transform.FindChild("Panel_lives").transform.FindChild("text").gameObject.GetComponent<Text>().text = "free";
				saveme.transform.FindChild("Panel_lives").transform.FindChild("text").gameObject.GetComponent<Text>().fontSize = 32;
			} else {
				saveme.transform.FindChild("Panel_lives").transform.FindChild("text").gameObject.GetComponent<Text>().text = "x" + Mathf.FloorToInt(_gamedata.continue_cost).ToString();
				saveme.transform.FindChild("Panel_lives").transform.FindChild("text").gameObject.GetComponent<Text>().fontSize = 48;
			}
			saveme.transform.FindChild("Panel_potions").transform.FindChild("text").gameObject.GetComponent<Text>().text = _gamedata.plr_data.potions.ToString();
		} else {
			saveme.gameObject.SetActive(false);
		}

		//Quests
		if(_gamedata.quest != null) {
			quest_icon.sprite = quest_action_icn[(int)_gamedata.quest.type];
			if(_gamedata.quest.type == QuestType.Run) {
				quest_text.text = _gamedata.quest_count.ToString() + "mt / " + _gamedata.quest.get_target() + "mt";
			} else {
				quest_text.text = _gamedata.quest_count.ToString() + "/" + _gamedata.quest.get_target();
			}
			panel_q.gameObject.SetActive(true);
			panel_c.gameObject.SetActive(false);
			panel_m.gameObject.SetActive(false);
			panel_score_mult.gameObject.SetActive(false);
		} else {
			panel_q.gameObject.SetActive(false);
			panel_c.gameObject.SetActive(true);
			panel_m.gameObject.SetActive(true);
			panel_score_mult.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Waiting for end of frame lets the frame, share overlay included, finish rendering before the
	/// synchronous pixel read stores it in screen_texture.
	/// </summary>
	private IEnumerator get_screenshot() {
		yield return new WaitForEndOfFrame();
								
		_gamedata.screen_texture = gameObject.GetComponent<ScreenCapture>().GetScreenshot(CaptureMethod.ReadPixels_Synch);				
	}
}
