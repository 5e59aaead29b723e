/*
 * Runs one play of the runner component: it refills lives and moves the daily counter on from
 * saved times, tears down and rebuilds the level, spawns the player character and any mount,
 * handles death and reacts to store purchase callbacks. spawn resets the run state, loads the
 * area's tile map and patterns, builds the character under plr, clears the old level, restarts
 * plr_run and makes a zero move_forward so the first rows exist. The revive flag decides whether
 * pattern offsets, checkpoint, meters and score carry over, and die clears it after adding the
 * run's coins to the saved total. _purchase sets purchase_wait and freezes Time.timeScale before
 * broadcasting a store message; purchased, purchased_false, purchase_failed, store_failed and both
 * restore callbacks set them back. Most state lives in the shared _gamedata and its plr_data,
 * persisted by calling plr_data.save and _gamedata.save.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// runner game states
/// </summary>
enum RunnerState
{
	OnMap,
	Climb,
	Boss
};

public partial class runner : MonoBehaviour
{
	/// <summary>
	/// Refills lives from the time stored in lives_time and moves the daily counter on from
	/// first_date. lifedt is the moment the next refill falls due: lives_time with its milliseconds
	/// dropped, plus lvs_time minutes.
	/// </summary>
	void check_lives_timer()
	{
		DateTime tmp = _gamedata.lives_time;
		DateTime fill = DateTime.Now;
		DateTime lifedt = new DateTime(tmp.Year, tmp.Month, tmp.Day, tmp.Hour, tmp.Minute, tmp.Second);
		lifedt = lifedt.AddMinutes((double)_gamedata.lvs_time);
		// Positive while the refill is still pending, negative once it is overdue.
		TimeSpan left = lifedt - fill;
		// A gap of an hour or more either way, or a minute count of at least lvs_time + 1 either
		// way, refills straight to lives_max. Example with lvs_time 10, lives_time 12:00:00 and
		// now 12:25:00: left is -15 minutes, and 15 >= 11, so lives go to max.
		if (Math.Abs(left.TotalHours) >= 1 || Mathf.Abs(left.Minutes) >= (_gamedata.lvs_time + 1))
		{
			_gamedata.plr_data.lives = (ObscuredInt)_gamedata.lives_max;
			_gamedata.plr_data.save();
			// Restarts the refill clock from now, so the next call measures from this refill.
			_gamedata.save_lives_time_now();
			_gamedata.save();
		}
		else if (left.Minutes <= 0 && left.Seconds <= 0)
		{
			//LIFE EARNED
			if (Mathf.Abs(left.Hours) >= 1)
			{
				_gamedata.plr_data.lives = (ObscuredInt)_gamedata.lives_max;
			}
			else
			{
				// Just due: with the same numbers and now 12:11:30, left is -1:30, below the
				// full-refill bound, so three lives are added and clamped to lives_max, e.g. 4
				// lives with a max of 5 gives 5. While left is still positive, neither branch
				// runs.
				_gamedata.plr_data.lives = (ObscuredInt)Mathf.Clamp((int)(_gamedata.plr_data.lives + 3), 0, _gamedata.lives_max);
			}
			_gamedata.plr_data.save();
			_gamedata.save_lives_time_now();
			_gamedata.save();
		}

		// The daily reset runs only once a whole day has passed since first_date. A clock set back
		// (negative days) or a call on the same day changes nothing.
		DateTime start = _gamedata.first_date;
		DateTime now = DateTime.Now;
		TimeSpan left2 = now - start;
		if (left2.Days < 0) { }
		else if (left2.Days == 0) { }
		else if (left2.Days >= 1)
		{
			//day based counter
			if ((short)_gamedata.plr_data.current_crystal >= 3)
			{
				// current_day moves on only when at least three crystals were collected; it cycles
				// through 0 to 4 and wraps to 0 on reaching 5.
				_gamedata.plr_data.current_day++;
				if ((int)(_gamedata.plr_data.current_day) >= 5) _gamedata.plr_data.current_day = 0;
			}
			// The crystal and deployment counts start again at zero for the new day.
			_gamedata.plr_data.current_crystal = (ObscuredShort)((short)0);
			_gamedata.plr_data.deployed_daily = (ObscuredShort)((short)0);
			_gamedata.generate_daily_sequence();
			_gamedata.plr_data.save();
			_gamedata.save();
			// The new day start is stored under "daydt" as DateTime.ToBinary, and first_date is
			// set to now in memory, so a second call in the same session does not reset again.
			ObscuredPrefs.SetLong("daydt", DateTime.Now.ToBinary());
			ObscuredPrefs.Save();
			_gamedata.first_date = DateTime.Now;
		}
	}

	/// <summary>
	/// Persists player and game data on quit, skipped when _gamedata was never assigned.
	/// </summary>
	void OnApplicationQuit()
	{
		if (_gamedata != null)
		{
			//save player data
			_gamedata.plr_data.save();
			_gamedata.save();
		}
	}

	void OnApplicationPause()
	{
	}

	/// <summary>
	/// Removes only the canvas children whose name contains "units"; other canvas children stay.
	/// </summary>
	void clear_canvas()
	{
		// Object.Destroy takes effect at the end of the frame, so childCount and the child indices
		// do not shift while this loop runs.
		for (int i = 0; i < canvas.transform.childCount; i++)
		{
			if (!canvas.transform.GetChild(i).name.Contains("units")) continue;
			Destroy(canvas.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Destroys every block and ground still referenced and nulls their slots. It then destroys
	/// every layer child except those named player, shadow or sky, which spawn reuses, and finally
	/// the canvas units.
	/// </summary>
	void clear_level()
	{
		for (int i = 0; i < blocks.GetLength(0); i++)
		{
			if (blocks[i] == null) continue;
			Destroy(blocks[i].gameObject);
			blocks[i] = null;
		}
		for (int i = 0; i < grounds.GetLength(0); i++)
		{
			if (grounds[i] == null) continue;
			Destroy(grounds[i].gameObject);
			grounds[i] = null;
		}
		for (int i = 0; i < layer.transform.childCount; i++)
		{
			if (layer.GetChild(i).name.Contains("player")) continue;
			if (layer.GetChild(i).name.Contains("shadow")) continue;
			if (layer.GetChild(i).name.Contains("sky")) continue;
			Destroy(layer.GetChild(i).gameObject);
		}
		clear_canvas();
	}

	/// <summary>
	/// Check run on each spawn: it walks the block prefab sets of the area descriptor returned with
	/// false and logs a warning for each prefab without a run_object component. It changes nothing.
	/// </summary>
	void test_blocks()
	{
		Transform[] block_set = null;
		area_descriptor plr_desc = _gamedata.get_blocks_area_descriptor(false);
		for (int i = 0; i < 15; i++)
		{
			switch (i)
			{
				case 0: block_set = plr_desc.blocks.dash_short; break;
				case 1: block_set = plr_desc.blocks.half; break;
				case 2: block_set = plr_desc.blocks.dash_tall; break;
				case 3: block_set = plr_desc.blocks.tall; break;
				case 4: block_set = plr_desc.blocks.ramp; break;
				case 5: block_set = plr_desc.blocks.tunnel; break;
				case 6: block_set = plr_desc.blocks.falling; break;
				case 7: block_set = plr_desc.blocks.vehicle; break;
				case 8: block_set = plr_desc.blocks.car_a; break;
				case 9: block_set = plr_desc.blocks.car_b; break;
				case 10: block_set = plr_desc.blocks.up; break;
				case 11: block_set = plr_desc.blocks.tutorial; break;
				case 14: block_set = plr_desc.blocks.generic; break;
			}
			if (block_set != null)
			{
				for (int j = 0; j < block_set.Length; j++)
				{
					Transform block = block_set[j];
					if (block != null)
					{
						if (block.gameObject.GetComponent<run_object>() == null)
						{
							UnityEngine.Debug.Log("WARNING !! " + block.gameObject.name + " missing run_object !!!");
						}

					}
				}
			}
		}
	}

	/// <summary>
	/// spawn the game itself
	/// </summary>
	void spawn()
	{
		// Order matters: run state is reset first, then the map and patterns are built, the
		// character is created, the level is cleared, and the first forward move lays out the
		// ground.
		_gamedata.current_tutorial_msg = 0;
		_gamedata.newrecord_score = 0;
		hud.GetComponent<hud_run>().hide_stage_exit();
		test_blocks();
		book_pause_enter = false;
		// With cheats on, the checkpoint moves to two patterns before the end of the area unless
		// it is already later. For example, total_patterns 12 gives offset 10. Boss areas go back
		// to 0.
		if (_gamedata.cheats != 0)
		{
			if (_gamedata.plr_data.current_checkpoint_offset < (_gamedata.get_current_area().total_patterns - 2))
			{
				_gamedata.plr_data.current_checkpoint_offset = _gamedata.get_current_area().total_patterns - 2;
			}
			if (_gamedata.get_current_area_descriptor().boss_area)
			{
				//force behind boss
				_gamedata.plr_data.current_checkpoint_offset = 0;
			}
		}

		Transform running_map = null;

		//normal quest
		if (_gamedata.quest == null)
		{
			// Normal runs use the area's runner map and side quests its side-quest map; a side
			// quest never continues as a revive.
			running_map = _gamedata.get_current_area_descriptor().patterns.runner_map;
		}
		else
		{ //side quest
			running_map = _gamedata.get_current_area_descriptor().patterns.side_quests_map;
			//no reviving for side quests
			revive = false;
		}

		//reset player data
		hud.GetComponent<hud_run>().reset();

		if (running_map != null)
		{
			tiles_map = running_map.gameObject.GetComponent<napsmap>();
			// An empty map_file leaves the tile data the napsmap component already holds.
			if (tiles_map.map_file.Length > 0)
			{
				tiles_map.load_map_file(tiles_map.map_file, false);
			}
		}
		//convert tile string maps to actual patterns
		precalculate_patterns();

		area_descriptor ad = _gamedata.get_current_area_descriptor();
		// Boss areas start from offset 0 even without cheats.
		if (ad.boss_area)
		{
			_gamedata.plr_data.current_checkpoint_offset = 0;
		}

		// A fresh run forgets the valid checkpoint and the doors passed; a revive keeps both.
		if (!revive)
		{
			_gamedata.valid_checkpoint_offset = 0;
			_gamedata.doors_over = 0;
		}

		//offset mem
		_gamedata.spawn_area = _gamedata.get_current_area_descriptor();
		//new score coins system
		coin_pitch = 0;
		coin_pitch_timer = 0.0f;
		sample = 0;
		interval = 1.0f;
		//reset quest counter
		_gamedata.quest_count = 0;
		//start runner
		plr.gameObject.SetActive(true);
		tut_popup.gameObject.SetActive(false);
		boss = null;

		curve_immediate = true;
		owl_time = 0;
		carpet_time = 0;
		saveme_timer = 0;
		_gamedata.plr_data.chests = 0;
		boss_killed = false;
		boss_alive = false;
		pattern_end = false;
		//clean level
		for (int i = 0; i < timers_extra.Length; i++) timers_extra[i] = 0;
		//reset extra, sequence
		current_extra = (int)(Random.value * 6);
		wait_extra = 1;
		//hide current tutorial message
		for (int i = 0; i < tutorials.Length; i++)
		{
			if (tutorials[i])
			{
				tutorials[i].gameObject.SetActive(false);
			}
		}
		shield_on = 0;
		//spawn runner
		Transform man = plr.FindChild("_man_");
		// Removes a character left from the previous spawn; the "_man_" name set below is how it
		// is found.
		if (man) Destroy(man.gameObject);

		//clear weapon and shield for this life
		plr_run.tutorial_ammos = 1;
		plr_run.tutorial_shields = 1;

		//reset chest-opened bits
		for (int i = 0; i < chest_opened_pattern_bits.Length; i++) chest_opened_pattern_bits[i] = 0;
		// Character data comes from the characters list on the parms object's shop items, indexed
		// by the player's current character.
		arthur_character arthur_info = parms.gameObject.GetComponent<arthur_shop_items>().characters[_gamedata.plr_data.current_character].gameObject.GetComponent<arthur_character>();
		Transform arthur_naked = arthur_info.naked;
		//clean powerups
		this.force_end_magnet();
		this.force_end_continue_shield();
		//disable powerups
		owl_time = 0;
		carpet_time = 0;
		magnet_time = 0;
		man = null;
		// Swim areas use the character's naked model, and every other area uses the skin for
		// current_armour; both are rotated 180 degrees about Y.
		man = ((_gamedata.get_current_area_descriptor().area_type == AreaType.Swim) ? Instantiate(arthur_naked, new Vector3(0, 0, 0), Quaternion.Euler(0f, 180, 0f)) : Instantiate(arthur_info.skins[_gamedata.plr_data.current_armour], new Vector3(0, 0, 0), Quaternion.Euler(0f, 180, 0f))) as Transform;
		// The shield is hidden (-1) when none are available or the area is Swim, Horse or Boat;
		// otherwise the equipped one is shown. The weapon below follows the same rule.
		if (plr_run.get_available_shields() <= 0 || _gamedata.get_current_area_descriptor().area_type == AreaType.Swim || _gamedata.get_current_area_descriptor().area_type == AreaType.Horse || _gamedata.get_current_area_descriptor().area_type == AreaType.Boat)
		{
			man.gameObject.GetComponent<arthur>().set_shield(-1);
		}
		else
		{
			man.gameObject.GetComponent<arthur>().set_shield((int)_gamedata.plr_data.current_shield);
		}

		if (plr_run.get_available_ammos() <= 0 || _gamedata.get_current_area_descriptor().area_type == AreaType.Swim || _gamedata.get_current_area_descriptor().area_type == AreaType.Horse || _gamedata.get_current_area_descriptor().area_type == AreaType.Boat)
		{
			man.gameObject.GetComponent<arthur>().set_weapon(-1);
		}
		else
		{
			man.gameObject.GetComponent<arthur>().set_weapon((int)_gamedata.plr_data.current_weapon);
		}

		// Placed at the plr origin and named "_man_", so the next spawn can find and destroy it.
		man.transform.parent = plr;
		man.transform.localPosition = new Vector3(0, 0, 0);
		man.transform.rotation = Quaternion.Euler(0f, 180, 0f);
		man.name = "_man_";

		create_sky();

		// Horse and Boat areas mount the character on a prefab parented under it. plr_run keeps
		// the reference, and the prefab's idle clip is started with that clip's own wrap mode.
		if (_gamedata.get_current_area_descriptor().area_type == AreaType.Horse)
		{
			Transform ridehorse = Instantiate(plr_run.prefab_horse, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)) as Transform;
			ridehorse.transform.SetParent(man.transform);
			ridehorse.transform.localPosition = new Vector3(0, 0, 0);
			ridehorse.transform.localRotation = new Quaternion(0, 0, 0, 1);
			plr_run.attached_horse = ridehorse;
			Animation horseanim = plr_run.attached_horse.GetComponent<Animation>();
			if (horseanim != null)
			{
				AnimationClip rcl = horseanim.GetClip("idle horse");
				horseanim.Play(rcl.name, PlayMode.StopAll);
				horseanim.wrapMode = rcl.wrapMode;
			}
		}

		if (_gamedata.get_current_area_descriptor().area_type == AreaType.Boat)
		{

			Transform rideboat = Instantiate(plr_run.prefab_boat, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)) as Transform;
			rideboat.transform.SetParent(man.transform);
			rideboat.transform.localPosition = new Vector3(0, 0, 0);
			rideboat.transform.localRotation = new Quaternion(0, 0, 0, 1);
			plr_run.attached_boat = rideboat;
			Animation boatanim = plr_run.attached_boat.GetComponent<Animation>();
			if (boatanim != null)
			{
				AnimationClip rcl = boatanim.GetClip("idle boat");
				boatanim.Play(rcl.name, PlayMode.StopAll);
				boatanim.wrapMode = rcl.wrapMode;
			}
		}

		//create the areas[x] patterns if needed
		if (!revive)
		{
			// A fresh run rebuilds the area patterns from offset 0. A revive keeps them and the
			// player's pattern offset, so the run continues where it ended.
			area_patterns_player_offset =
			area_patterns_offset =
			area_patterns_player_done = 0;
			create_area_patterns();
		}

		//initial ground
		area_patterns_zstart = 0;
		// The player's start z and the meters already covered come from the pattern before the
		// player's offset. For example, offset 3 reads area_patterns[2].zlim and
		// area_patterns[2].meters, while offset 0 sets both to 0.
		area_patterns_offset = area_patterns_player_offset;
		area_patterns_player_offset_zstart = 0;
		if (area_patterns_player_offset > 0)
			area_patterns_player_offset_zstart = area_patterns[area_patterns_player_offset - 1].zlim;
		UnityEngine.Debug.Log("area plr z start " + area_patterns_player_offset_zstart);
		//save meters memory
		if (area_patterns_player_offset > 0)
			_gamedata.area_meters = (float)(area_patterns[area_patterns_player_offset - 1].meters);
		else
			_gamedata.area_meters = 0;

		//hud spawn
		hud.gameObject.SetActive(true);
		if (hud != null)
			hud.GetComponent<hud_run>().stop_coin_multiplier();
		if (hud != null)
			hud.GetComponent<hud_run>().stop_score_multiplier();
		multicoins_bonus_time = 0;
		multiscore_bonus_time = 0;
		coins_multiplier = 1;
		score_multiplier = 1;
		// On a fresh run, coins carry over only when the run moved on to a new area
		// (changed_area).
		if (!revive)
		{
			if (!changed_area)
			{
				_gamedata.temp_coins = 0;
			}
		}
		else
		{
			// A continue starts with no coins: the death banked those taken before it.
			_gamedata.temp_coins = 0;
		}

		// On a fresh run, meters and world offsets always reset, while score, like coins, carries
		// over an area change. A revive keeps all of them.
		if (!revive)
		{
			_gamedata.temp_meters = 0;
			easy_meters = 0;
			if (!changed_area)
			{
				_gamedata.temp_score = 0;
			}
			offg = off = _off = 0;
			random_off = UnityEngine.Random.value * 1000.0f;
			//pattern & tile map section
			counter = c_counter = h_counter = t_counter = 0;
			//choose initial pattern
		}

		choose_pattern();
		//runner
		_gamedata.over_pattern = tiles_map_block;
		_gamedata.over_pattern_len = tiles_map_block_len;
		curve_factor = 1.0f;
		speed_factor = 0.0f;
		// Level content starts 15 units beyond the area's far range, and the camera's far plane is
		// that far range scaled by clip_factor.
		z_base = ad.ambient.far_range + 15.0f;
		//perform first forward move for initialization
		main_camera.GetComponent<Camera>().farClipPlane = ad.ambient.far_range * _gamedata.clip_factor;
		main_camera.gameObject.SetActive(true);
		// clear_level runs only now, after the new character and sky exist, because it spares
		// layer children named player, shadow or sky.
		clear_level();
		//create ambient ground particle
		ground_ptc = null;
		// The ambient ground particle is optional and sits at the layer origin.
		if (_gamedata.get_current_area_descriptor().ambient.ground_ptc_prefab != null)
		{
			ground_ptc = Instantiate(_gamedata.get_current_area_descriptor().ambient.ground_ptc_prefab, new Vector3(0.0f, 0.0f, 0.0f), new Quaternion(0f, 0f, 0f, 1f)) as Transform;
			ground_ptc.transform.SetParent(layer.transform);
			ground_ptc.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			ground_ptc.transform.localRotation = new Quaternion(0f, 0f, 0f, 1f);
		}

		tiles_map_row = 0;
		// All six jumper slots are zeroed before the first rows are built.
		tmp_fr_jumpers[0] = tmp_fr_jumpers[2] = tmp_fr_jumpers[4] = tmp_fr_jumpers[1] = tmp_fr_jumpers[3] = tmp_fr_jumpers[5] = 0;
		fruit_type = (int)(UnityEngine.Random.value * 6.0f);
		//recycling offset applied to the player movement
		_off = 0.0f;
		// The world offsets are zeroed again here, so a revive, which skipped the earlier reset,
		// also starts the world at z 0.
		off = 0.0f;
		offg = 0.0f;
		//reposition sky
		Vector3 skyPos = sky.transform.localPosition;
		// With _off at 0, the sky sits exactly at sky_distance.
		skyPos.z = ad.ambient.sky_distance + _off;
		sky.transform.localPosition = skyPos;
		//rand
		unique_pattern_id = 100;
		//initial player shadow
		plr_shadow.gameObject.SetActive(true);
		//plr controller restart
		plr_run.plr_z = 0;
		// plr_z is zeroed first so the controller restarts at the start of the world.
		plr_run.spawn();
		//enable everything
		changed_area = false;
		//gamedata fade set
		_gamedata.fade_white = 1;
		layer.gameObject.SetActive(true);
		scores.gameObject.SetActive(false);
		pause.gameObject.SetActive(false);
		hiscore.gameObject.SetActive(false);
		frontend.gameObject.SetActive(false);
		die_wait = 0;
		//perform initial forward move
		_off = 0;
		tiles_map_row = 0;
		// A zero-distance move that lays out the first rows of the level before play begins.
		move_forward(0.0f);
		//set music
		_gamedata.set_music(_gamedata.quest != null ? _gamedata.get_current_area_descriptor().quest_music : _gamedata.get_current_area_descriptor().music, true);
		//reset tutorial
		tutorial_step = TutorialStep.Starting;
		tutorial_jar = 0;
		if (ad.tutorial_area == true)
		{
			plr_run.setup_tutorial_step();
		}
		//continue on current area
		if (revive)
		{
			//select carpet
			if (_gamedata.spawn_area.area_type == AreaType.Swim && !area_patterns[area_patterns_player_offset].exit_door)
			{
				// Revive in a Swim area whose current pattern is not an exit door: the carpet is
				// forced on for 10 seconds, and a continue shield lasts until the carpet ends plus
				// 2 seconds.
				plr_run.activate_carpet(true); //force to carpet for auto 10s initial
				//initial auto activate carpet status after continue (10s)
				carpet_time = 10.0f;
				//over any existing continue shield
				this.force_end_continue_shield();
				cnt_shield = Instantiate(prefab_continue_shield, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)) as Transform;
				cnt_shield.transform.SetParent(man.transform);
				// Positioned 0.25 above the character, then moved under Bip01. SetParent keeps the
				// world position by default, so that offset carries over to the bone.
				cnt_shield.transform.localPosition = new Vector3(0, 0.25f, 0);
				cnt_shield.transform.SetParent(man.transform.FindChild("Bip01"));
				cnt_shield.transform.localRotation = Quaternion.Euler(0, 0, 0);
				//make it last until the bonus ends + x s (limit case)
				continue_shield_time = get_carpet_on() + 2.0f;

				cnt_shield.gameObject.SetActive(true);
			}
			else //10s shield for ground levels
			{
				// Every other revive gets a 10-second ground shield.
				ground_continue_shield(man, 10.0f);
			}
		}
	}

	/// <summary>
	/// continue shield for ground
	/// </summary>
	public void ground_continue_shield(Transform runner, float t)
	{
		//spawn shield
		if (runner != null)
		{
			// Builds a continue shield on the runner's Bip01 bone, 0.25 above the runner, lasting
			// t seconds, at double size when the spawn area is Horse or Boat. A null runner does
			// nothing.
			cnt_shield = Instantiate(prefab_continue_shield, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)) as Transform;
			cnt_shield.transform.SetParent(runner.transform);
			cnt_shield.transform.localPosition = new Vector3(0, 0.25f, 0);
			cnt_shield.transform.SetParent(runner.transform.FindChild("Bip01"));
			cnt_shield.transform.localRotation = Quaternion.Euler(0, 0, 0);
			if (_gamedata.spawn_area.area_type == AreaType.Horse || _gamedata.spawn_area.area_type == AreaType.Boat)
			{
				cnt_shield.transform.localScale = new Vector3(2, 2, 2);
			}
			continue_shield_time = t;
			cnt_shield.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Moves the game to the Die state, decides whether the save-me offer appears, adds the run's
	/// coins to the saved total, saves, and clears revive.
	/// </summary>
	public void die()
	{
		_gamedata.play_clicked = false;
		play_sound(sound_impact, 1f);
		_gamedata.checkpoint_bought = false;
		_gamedata.checkpoint_over = false;
		_gamedata.saveme_elapsed = false;
		//reset coins timer system
		_gamedata.coins_doubled = false;
		//skip main application state machine to death state
		state = GameState.Die;
		hud.gameObject.GetComponent<hud_run>().init_runman();
		bool firstattempt = false;
		// firstattempt is true when the first-checkpoint flag is unset but a checkpoint was
		// reached. In that case, in side quests and in boss areas, no save-me offer is shown.
		if (!(bool)_gamedata.plr_data.first_checkpoint && _gamedata.valid_checkpoint_offset != 0)
		{
			firstattempt = true;
		}
		if (_gamedata.quest == null && !firstattempt && !_gamedata.get_current_area_descriptor().boss_area)
		{
			//activate preview for saveme
			saveme_timer = 3.0f; //min show time
			saveme_wait = 1.0f; //start timer after
		}
		else
		{
			saveme_timer = 0;
			saveme_wait = 0;
		}
		// With no checkpoint reached, or in a boss area, there is no checkpoint to restart from.
		if (_gamedata.valid_checkpoint_offset == 0) _gamedata.checkpoint_over = true;
		if (_gamedata.get_current_area_descriptor().boss_area)
		{
			//no restarting at boss levels
			_gamedata.checkpoint_over = true;
		}
		// The run's coins go to the saved total here, once: spawn clears temp_coins for the next run or the continue.
		_gamedata.plr_data.coins += _gamedata.temp_coins;
		_gamedata.plr_data.save();
		_gamedata.save();
		UnityEngine.Debug.Log("ON DEATH");
		_gamedata.plr_data.debug_initial_patterns();
		revive = false;
	}

	/// <summary>
	/// Restore callback: clears purchase_wait and resumes the time that _purchase froze.
	/// </summary>
	private void restore_done()
	{
		_gamedata.purchase_wait = false;
		Time.timeScale = 1;
	}

	/// <summary>
	/// Same resume on a failed restore.
	/// </summary>
	private void restore_failed()
	{
		_gamedata.purchase_wait = false;
		Time.timeScale = 1;
	}

	/// <summary>
	/// Resumes the game and records the failure in _store_failed.
	/// </summary>
	private void store_failed()
	{
		_gamedata.purchase_wait = false;
		Time.timeScale = 1;
		_store_failed = true;
	}

	/// <summary>
	/// Strips "_discount" only to find the store entry, but the switch matches the full sku, so
	/// discounted consumables reach "consume" under their discounted id. Lives and double coins are
	/// marked bought, their flag is set and the data saved. If no entry matches, only
	/// purchased_something changes. purchase_wait and timeScale are left as they are.
	/// </summary>
	private void purchased_true(string sku)
	{
		bool found = false;
		UnityEngine.Debug.Log("found item purchased " + sku);
		_gamedata.plr_data.purchased_something = 1;
		//find shop item
		shop_item_descriptor color_info = null;
		string sku_nodisc = sku.Replace("_discount", string.Empty);
		for (int i = 0; i < parms.gameObject.GetComponent<arthur_shop_items>().store.Length; i++)
		{
			if (parms.gameObject.GetComponent<arthur_shop_items>().store[i].sku == sku_nodisc)
			{
				color_info = parms.gameObject.GetComponent<arthur_shop_items>().store[i];
				break;
			}
		}
		if (color_info != null)
		{
			switch (sku)
			{
				case sku_starter: this.BroadcastMessage("consume", sku_starter); break;
				case sku_coins_a: this.BroadcastMessage("consume", sku_coins_a); break;
				case sku_coins_b: this.BroadcastMessage("consume", sku_coins_b); break;
				case sku_coins_c: this.BroadcastMessage("consume", sku_coins_c); break;
				case sku_coins_d: this.BroadcastMessage("consume", sku_coins_d); break;
				case sku_coins_e: this.BroadcastMessage("consume", sku_coins_e); break;
				case sku_potions_a: this.BroadcastMessage("consume", sku_potions_a); break;
				case sku_potions_b: this.BroadcastMessage("consume", sku_potions_b); break;
				case sku_potions_c: this.BroadcastMessage("consume", sku_potions_c); break;
				case sku_potions_d: this.BroadcastMessage("consume", sku_potions_d); break;

				case sku_starter_discount: this.BroadcastMessage("consume", sku_starter_discount); break;
				case sku_coins_a_discount: this.BroadcastMessage("consume", sku_coins_a_discount); break;
				case sku_coins_b_discount: this.BroadcastMessage("consume", sku_coins_b_discount); break;
				case sku_coins_c_discount: this.BroadcastMessage("consume", sku_coins_c_discount); break;
				case sku_coins_d_discount: this.BroadcastMessage("consume", sku_coins_d_discount); break;
				case sku_coins_e_discount: this.BroadcastMessage("consume", sku_coins_e_discount); break;
				case sku_potions_a_discount: this.BroadcastMessage("consume", sku_potions_a_discount); break;
				case sku_potions_b_discount: this.BroadcastMessage("consume", sku_potions_b_discount); break;
				case sku_potions_c_discount: this.BroadcastMessage("consume", sku_potions_c_discount); break;
				case sku_potions_d_discount: this.BroadcastMessage("consume", sku_potions_d_discount); break;

				case sku_lives:
				case sku_lives_discount:
					color_info.bought = true;
					_gamedata.plr_data.unlives = true;
					_gamedata.plr_data.save();
					_gamedata.save();
					break;

				case sku_2x_coins:
				case sku_2x_coins_discount:
					color_info.bought = true;
					_gamedata.plr_data.x2coins = true;
					_gamedata.plr_data.save();
					_gamedata.save();
					break;
			}
		}
	}

	/// <summary>
	/// Resumes the game paused by _purchase and grants nothing; sku is not read.
	/// </summary>
	private void purchased_false(string sku)
	{
		_gamedata.purchase_wait = false;
		Time.timeScale = 1;
	}

	/// <summary>
	/// Resumes the game, then grants what the store entry describes. The entry is matched by the
	/// sku with "_discount" removed, so both prices grant the same. For example, an entry with
	/// units 2500.0 earns 2500 coins, while the starter pack gives a fixed 10000 coins, 25 owls and
	/// 25 shields. Lives and double coins also mark the shop_item that started the purchase as
	/// bought.
	/// </summary>
	private void purchased(string sku)
	{
		_gamedata.purchase_wait = false;
		Time.timeScale = 1;
		_gamedata.plr_data.purchased_something = 1;
		spend_coins();
		//find shop item
		string sku_nodisc = sku.Replace("_discount", string.Empty);
		shop_item_descriptor color_info = null;
		for (int i = 0; i < parms.gameObject.GetComponent<arthur_shop_items>().store.Length; i++)
		{
			if (parms.gameObject.GetComponent<arthur_shop_items>().store[i].sku == sku_nodisc)
			{
				color_info = parms.gameObject.GetComponent<arthur_shop_items>().store[i];
				break;
			}
		}
		if (color_info != null)
		{
			switch (sku_nodisc)
			{
				case sku_coins_a: _gamedata.earn_coins(Mathf.FloorToInt(color_info.units)); break;
				case sku_coins_b: _gamedata.earn_coins(Mathf.FloorToInt(color_info.units)); break;
				case sku_coins_c: _gamedata.earn_coins(Mathf.FloorToInt(color_info.units)); break;
				case sku_coins_d: _gamedata.earn_coins(Mathf.FloorToInt(color_info.units)); break;
				case sku_coins_e: _gamedata.earn_coins(Mathf.FloorToInt(color_info.units)); break;
				case sku_potions_a: _gamedata.collect_potions(Mathf.FloorToInt(color_info.units)); break;
				case sku_potions_b: _gamedata.collect_potions(Mathf.FloorToInt(color_info.units)); break;
				case sku_potions_c: _gamedata.collect_potions(Mathf.FloorToInt(color_info.units)); break;
				case sku_potions_d: _gamedata.collect_potions(Mathf.FloorToInt(color_info.units)); break;
				case sku_starter:
					_gamedata.earn_coins(10000);
					_gamedata.collect_owls(25);
					_gamedata.collect_shields(25);
					break;
				case sku_lives:
					_gamedata.plr_data.unlives = true;
					color_info.bought = true;
					color_info.bought_update = true;
					if (purchase_caller != null)
					{
						shop_item ssi = purchase_caller.gameObject.GetComponent<shop_item>();
						ssi.bought();
					}
					break;
				case sku_2x_coins:
					_gamedata.plr_data.x2coins = true;
					color_info.bought = true;
					color_info.bought_update = true;
					if (purchase_caller != null)
					{
						shop_item ssi = purchase_caller.gameObject.GetComponent<shop_item>();
						ssi.bought();
					}
					break;
			}
		}
		//update discounts
		if (color_info != null && color_info.discounted)
		{
			// A discounted item loses its discount once bought, and its skudisc_id is cleared from
			// the first eight discounts_items slots before they are saved.
			color_info.discounted = false;
			for (int k = 0; k < 8; k++)
			{
				if (_gamedata.discounts_items[k] == color_info.skudisc_id)
				{
					_gamedata.discounts_items[k] = 0;
				}
			}
			_gamedata.save_discounts();

		}
		//save all
		_gamedata.plr_data.save();
		// Saved even when no store entry matched.
		_gamedata.save();
	}

	private void purchase_failed()
	{
		_gamedata.purchase_wait = false;
		Time.timeScale = 1;
	}

	/// <summary>
	/// Pauses the game with purchase_wait and a timeScale of 0, then broadcasts "purchase", or
	/// "purchase_consumable" for consumables, with the sku to this GameObject and its children.
	/// </summary>
	private void _purchase(string sku, bool cns)
	{
		//pause the game
		_gamedata.purchase_wait = true;
		Time.timeScale = 0;
		//purchase it
		if (cns == false)
		{
			this.BroadcastMessage("purchase", sku);
		}
		else
		{
			this.BroadcastMessage("purchase_consumable", sku);
		}
	}

	/// <summary>
	/// The shop_item's _id indexes the store list. purchase_caller is kept so purchased can mark
	/// that button bought, and discounted items are requested as sku plus "_discount".
	/// </summary>
	public void button_buy(Transform shp_item)
	{
		shop_item item = shp_item.gameObject.GetComponent<shop_item>();
		int bidx = item._id;
		shop_item_descriptor shopitem = parms.gameObject.GetComponent<arthur_shop_items>().store[bidx];

		//transfer to purchase for receive data
		purchase_caller = shp_item;
		if (shopitem.discounted == false)
		{
			_purchase(shopitem.sku, shopitem.consumable);
		}
		else
		{
			_purchase(shopitem.sku + "_discount", shopitem.consumable);
		}
	}

	public void button_over()
	{
	}

	/// <summary>
	/// Switches the game to the chest state through action.
	/// </summary>
	public void open_chest()
	{
		action(GameState.Chests, GameState.Null);
	}
}
