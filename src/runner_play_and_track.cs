using UnityEngine;
using System;

#if UNITY_WEBPLAYER
using UnityEngine.Analytics;
#endif

public partial class runner : MonoBehaviour {

	// state_play
	//========================================================================
	private void state_play() {
		if (_gamedata.fade_white > 0.0)	{
			_gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
			if (_gamedata.fade_white <= 0.0) {
				_gamedata.fade_white = 0;
			}
		}
		
		if (!plr_run.get_dead() && Input.GetKeyDown(KeyCode.Escape)) {
			pause_enter ();
		}
		
		if (pause_time > 0f) {
			pause_time -= Time.deltaTime;
		}

		restart.gameObject.SetActive (false);

		if (quest_completion_time > 0f) {
			quest_completion_time -= Time.deltaTime;
			if (quest_completion_time <= 0f) {
				_gamedata.map_mode = 0;
				hud.GetComponent<hud_run> ().start_checkpoint_halo();
				prev_state = GameState.FrontEnd;
				state = GameState.ExitFrontend;
				next_state = GameState.Map;
			}
		} else {
			check_quest_completion ();
		}

		int ms = (int)_gamedata.plr_data.current_score_multiplier;
		if (multiscore_bonus_time > 0) {
			ms *= score_multiplier;
		}
		
		// update score
		if (!_gamedata.spawn_area.boss_area) {
			_gamedata.temp_score += Time.deltaTime * get_speed () * parms.ground_speed * ms;
		}
		
		easy_meters += Time.deltaTime * get_speed () * parms.ground_speed;
		
		if(speed_factor >= 1 ) {
			_gamedata.reach_max_speed(Time.deltaTime);
		}
		
		if (shield_on > 0) {
			shield_on -= Time.deltaTime;
			
			if (shield_on <= 0) {
				plr_run.deactivate_shield();
			}
		}
		
		if (continue_shield_time > 0) {
			continue_shield_time -= Time.deltaTime;
			if (cnt_shield != null) {
				if (continue_shield_time <= 1) {
					int ia = (int)(continue_shield_time * 60); 
					
					if ((ia & 8) == 0) {
						cnt_shield.gameObject.SetActive(true);
					} else {
						cnt_shield.gameObject.SetActive(false);
					}
				}
				
				if (continue_shield_time <= 0) {
					GameObject.Destroy(cnt_shield.gameObject);
					cnt_shield = null;
				}
			}
		}
		
		if (owl_time > 0) {
			owl_time -= Time.deltaTime;
			if (owl_time <= 0)	{
				BroadcastMessage("end_owl");
			}
		}
		
		if(  state == GameState.Play )
		{
			if( get_pause_time() <= 0f )
			{
				if (speed_factor < 1) {
					speed_factor += Time.deltaTime * (1f / _gamedata.spawn_area.game_speed_transition_time);
				}
				
				if (multicoins_bonus_time > 0) {
					multicoins_bonus_time -= Time.deltaTime;
					if (multicoins_bonus_time <= 0) {
						this.hud.GetComponent<hud_run>().stop_coin_multiplier();
					}
				}
				
				if (multiscore_bonus_time > 0)	{
					multiscore_bonus_time -= Time.deltaTime;
					if (multiscore_bonus_time <= 0)	{
						this.hud.GetComponent<hud_run>().stop_score_multiplier();
					}
				}
				
				if (carpet_time > 0)	{
					carpet_time -= Time.deltaTime;
					if (carpet_time <= 0)	{
						BroadcastMessage("end_carpet");
					}
				}
				
				if (magnet_time > 0)	{
					magnet_time -= Time.deltaTime;
					if (mgt_shield != null) {
						if (magnet_time <= 1) {
							int ia = (int)(magnet_time * 60); 
							
							if ((ia & 8) == 0) {
								this.mgt_shield.gameObject.SetActive(true);
							} else {
								this.mgt_shield.gameObject.SetActive(false);
							}
						}
						
						if (magnet_time <= 0) {
							GameObject.Destroy(this.mgt_shield.gameObject);
							this.mgt_shield = null;
						}
					}
				}
	    	}
		}
	}

	private void place_env(float zb) {
		// Environment
		
		area_descriptor area = _gamedata.get_env_area_descriptor();
		
		int env_xx = env_type;
		if (env_xx < 0) {
			env_xx = 0;
		}
		
		if((area.env_blocks.environment == null) || (env_xx * 2 + 1 >= area.env_blocks.environment.Length)) {
			return;
		}
		
		Vector3 local_pos = area.env_blocks.environment[env_xx*2].transform.localPosition;
		local_pos.z += zb;
		Transform tr;
		tr = GameObject.Instantiate(area.env_blocks.environment[env_xx*2], local_pos, Quaternion.Euler(0, 0, 0)) as Transform;
		envs[ (n_envs++) % envs.Length] = tr;
		tr.transform.SetParent(layer.transform);
		
		local_pos = area.env_blocks.environment[env_xx*2+1].transform.localPosition;
		local_pos.z += zb + 15;
		tr = GameObject.Instantiate(area.env_blocks.environment[env_xx*2+1], local_pos, Quaternion.Euler(0, 0, 0)) as Transform;
		envs[ (n_envs++) % envs.Length] = tr;
		tr.transform.SetParent(layer.transform);
	}

	void place_ground(float zb) {
		area_descriptor area = _gamedata.get_env_area_descriptor();
		
		int ground_xx = gnd_type;
		if (ground_xx < 0) {
			ground_xx = 0;
		}
		
		if((area.env_blocks.ground == null) || (ground_xx >= area.env_blocks.ground.Length))
			return;
		
		Vector3 local_pos = area.env_blocks.ground[ground_xx].transform.localPosition;
		local_pos.z += zb;
		Transform tr;
		tr = GameObject.Instantiate(area.env_blocks.ground[ground_xx], local_pos, Quaternion.Euler(0, 0, 0)) as Transform;
		grounds[ (n_grounds++) % grounds.Length] = tr;
		tr.transform.SetParent(layer.transform);
		
		local_pos = area.env_blocks.ground[ground_xx].transform.localPosition;
		local_pos.z += zb + 15;
		tr = GameObject.Instantiate(area.env_blocks.ground[ground_xx], local_pos, Quaternion.Euler(0, 0, 0)) as Transform;
		grounds[ (n_grounds++) % grounds.Length] = tr;
		tr.transform.SetParent(layer.transform);
	}

	private int get_pattern_ground(int map_block) {
		if (tiles_map == null) {
			return -1;
		}
		
		ushort[] map = tiles_map.get_tiles ();
		
		int	offset = tiles_map.tilemapWidth * tiles_map.tilemapHeight;
		
		for (int row=0; row < 2; row++) {
			for (int y=0; y < 3; y++) {
				int id = map [row*offset + (y+map_block*4)*tiles_map.tilemapWidth];
				int xx = id % 16;
				int yy = id / 16;
				if (xx == 15) {
					return yy;
				}
			}
		}
		
		return -1;
	}

	private int get_pattern_env(int map_block) {
		if (tiles_map == null) {
			return -1;
		}
		
		ushort[] map = tiles_map.get_tiles ();
		
		int	offset = tiles_map.tilemapWidth * tiles_map.tilemapHeight;
		
		for (int row=0; row < 2; row++) {
			for (int y=0; y < 3; y++) {
				int id = map [row*offset + (y+map_block*4)*tiles_map.tilemapWidth];
				int xx = id % 16;
				int yy = id / 16;
				if (xx == 13) {
					return yy;
				}
			}
		}
		
		return -1;
	}

	private int get_pattern_length(int map_block) {
		if (tiles_map == null) {
			return 0;
		}
		
		ushort [] map = tiles_map.get_tiles ();
		
		int pattern_length = 0;
		
		bool end_block = false;
		for (int col=0; col<tiles_map.tilemapWidth; col++) {
			for (int row=0; row < 3; row++) {
				int id = map [(row+map_block*4)*tiles_map.tilemapWidth + col];
				if (id == 255) {
					end_block = true;
					break;
				}
			}
			
			if (!end_block) {
				pattern_length += 2;
			} else {
				break;
			}
		}
		
		return pattern_length;
	}

	private void read_map_row(int offset, float zb) {
		if (tiles_map == null) {
			return;
		}
		
		ushort[] map = tiles_map.get_tiles ();
		bool end_block = false;
		int layer_size = tiles_map.tilemapWidth * tiles_map.tilemapHeight;
		area_descriptor area = _gamedata.get_current_area_descriptor();
		
		if (tiles_map_row == 0) {
			int pattern_length = 0;
			tiles_has_chest = false;
			
			// door at the start of the pattern
			if (!area.boss_area && area.patterns.door != null && area_patterns[area_patterns_offset - 1].door) {
				Debug.Log("door at " + zb.ToString());
				if (!area_patterns[area_patterns_offset - 1].exit_door) {
					Vector3 door_pos = new Vector3(0, 0, zb + area.patterns.door_distance);
					Transform door = GameObject.Instantiate(area.patterns.door, door_pos, area.patterns.door.transform.rotation) as Transform;
					run_object door_script = door.gameObject.GetComponent<run_object>();
					door_script.pattern = area_patterns_offset;
					door_script.unique_pattern_id = unique_pattern_id;
					door_script.initialize(off);
					blocks[n_blocks++ % blocks.Length] = door;
					door.transform.SetParent(layer.transform);
				}
			}
			
			// moving objects of the whole pattern
			for (int col=0; col<tiles_map.tilemapWidth; col++) {
				bool end = false;
				for (int level=0; level < 2; level++) {
					for (int slot=0; slot < 3; slot++) {
						int id = map [level*layer_size + (slot+tiles_map_block*4)*tiles_map.tilemapWidth + col];
						if (id == 255) {
							end = true;
							break;
						}
						
						int x = id % 16;
						int y = id / 16;
						int flag = y + x * 4;
						
						if (x == 14 && y == 0) {
							tiles_has_chest = true;
						}
						
						if (flag == 0) {
							continue;
						}
						
						Transform tile = get_tile_prefab (x, y);
						if (tile != null) {
							Vector3 _pos = new Vector3 (0, 0, 0);
							_pos.z += zb + offset + col*2 + 0.5f;
							_pos.x = -1f + slot;
							
							run_object _script = tile.gameObject.GetComponent<run_object>();
							if (_script == null) {
								Debug.Log("missing run_object script from object : " + tile.gameObject.name);
							} else if ( Mathf.Abs(_script.movement) > 0 ) {
								Transform _block = GameObject.Instantiate(tile, _pos, tile.transform.rotation) as Transform;
								run_object _run_script = _block.gameObject.GetComponent<run_object>();
								_run_script.pattern = area_patterns_offset;
								_run_script.unique_pattern_id = unique_pattern_id;
								_run_script.slot = slot;
								if (level == 1) {
									_run_script.set_ground_check(true);
								}
								_run_script.initialize(zb);
								blocks[n_blocks++ % blocks.Length] = _block;
								
								_block.transform.SetParent(layer.transform);
								
								if (_script.boss_weapon && !boss_alive) {
									_block.gameObject.SetActive(false);
								}
							}
						}
					}
				}
				
				if (!end) {
					pattern_length += 2;
				} else {
					break;
				}
			}
			
			float __length = pattern_length;
			float __zb = zb;
			while (__length > 0) {
				place_ground(__zb);
				place_env(__zb);
				__length -= 30;
				__zb += 30;
			}
			
			// coins lying on the ground of the whole pattern
			for (int col=0; col<tiles_map.tilemapWidth; col++) {
				Transform _coin = null;
				_coin = prefab_coin;
				
				for (int row=0; row < 2; row++) {
					int coin_mask = fr_patterns[tiles_map_block].coins[col*2+row].coins_m;
					for (int y=0; y < 6; y++) {
						Vector3 pos = new Vector3(0, 0, 0);
						pos.z += zb + offset + row + 0.05f + col*2;
						pos.x = -1 + y*0.5f;
						
						Transform ground = null;
						
						if ( ((coin_mask & (1 << y))) != 0 ) {
							// get_ground_type
							Vector3 p = pos;
							p.y += 3;
							
							Ray r = new Ray(p, new Vector3(0,-1,0));
							RaycastHit[] hits = Physics.RaycastAll(r, 50);
							
							float max_y = -10;
							for (int i=0; i<hits.Length; i++) {
								RaycastHit h = hits[i];
								if (h.point.y >= max_y) {
									max_y = h.point.y;
									ground = h.transform;
								}
							}
							
							pos.y = max_y;
							
							for (int ii=0; ii<4; ii++) {
								Vector3 _pos = pos; _pos.z += ii * 0.5f;
								Transform _coin1 = GameObject.Instantiate(_coin, _pos, Quaternion.Euler(0, 0, 0)) as Transform;
								run_object _rcoin1 = _coin1.GetComponent<run_object>();
								blocks[n_blocks++ % blocks.Length] = _coin1;
								if (!tiles_has_chest && _rcoin1.type == 100) {
									_rcoin1.free_coin();
								}
								_coin1.gameObject.GetComponent<run_object>().pattern = area_patterns_offset;
								_coin1.gameObject.GetComponent<run_object>().unique_pattern_id = unique_pattern_id;
								_coin1.transform.SetParent(layer.transform);
								
								if (ground != null) {
									run_object rr = ground.GetComponent<run_object>();
									if (rr != null) {
										_coin1.SetParent(ground.transform);
									} else {
										_rcoin1.set_ground_check(true);
									}
								} else {
									_rcoin1.set_ground_check(true);
								}
							}
						}
					}
				}
			}
		}
		
		// look for a chest before the end of the pattern
		bool has_chest = false;
		for (int col=0; col<tiles_map.tilemapWidth; col++) {
			bool end = false;
			for (int level=0; level < 2; level++) {
				for (int slot=0; slot < 3; slot++) {
					int id = map [level*layer_size + (slot+tiles_map_block*4)*tiles_map.tilemapWidth + col];
					if (id == 255) {
						end = true;
						break;
					}
					
					int x = id % 16;
					int y = id / 16;
					if (x == 14 && y == 0) {
						has_chest = true;
						break;
					}
				}
			}
			
			if (end || has_chest) {
				break;
			}
		}
		
		// static objects of the current row
		for (int level=0; level < 2; level++) {
			for (int slot=0; slot < 3; slot++) {
				int id = map [level*layer_size + (slot+tiles_map_block*4)*tiles_map.tilemapWidth + tiles_map_row];
				int next_id = map [level*layer_size + (slot+tiles_map_block*4)*tiles_map.tilemapWidth + tiles_map_row + 1];
				if (next_id == 255) {
					end_block = true;
				}
				
				int x = id % 16;
				int y = id / 16;
				int flag = y + x * 4;
				if (flag == 0) {
					continue;
				}
				
				Transform tile = get_tile_prefab (x, y);
				if (tile != null) {
					Vector3 _pos = new Vector3 (0, 0, 0);
					_pos.z += zb + offset;
					_pos.x = -1f + slot;
					
					run_object _script = tile.gameObject.GetComponent<run_object>();
					if (_script == null) {
						Debug.Log("MISSING RUN_OBJECT SCRIPT FOR : " + tile.gameObject.name);
					} else if (_script.type == 40 || _script.type == 41 || _script.mini_boss) {
						// walking enemies: distance to the next stop
						_script.walk_distance = 0;
						for (int cols = tiles_map_row + 1; cols < tiles_map.tilemapWidth; cols++) {
							int wid = map [0*layer_size + (slot+tiles_map_block*4)*tiles_map.tilemapWidth + cols];
							int wx = wid % 16;
							int wy = wid / 16;
							if ((wx == 12 && wy >= 15) || wid == 255) {
								_script.walk_distance = (cols - tiles_map_row) * 2 - 1;
								Debug.Log("walk distance " + (cols - tiles_map_row).ToString());
								break;
							}
							
							wid = map [1*layer_size + (slot+tiles_map_block*4)*tiles_map.tilemapWidth + cols];
							wx = wid % 16;
							wy = wid / 16;
							int wflag = wy + wx * 4;
							if ((wx == 12 && wy >= 15) || wid == 255) {
								if (wid == 255 || wflag != 0) {
									_script.walk_distance = (cols - tiles_map_row) * 2 - 1;
									break;
								}
							}
						}
					}
					
					if (_script == null) {
						Debug.Log("missing run_object script from object : " + tile.gameObject.name);
					} else if ( Mathf.Abs(_script.movement) <= 0.5f ) {
						Transform _block = GameObject.Instantiate(tile, _pos, tile.transform.rotation) as Transform;
						run_object _run_script = _block.gameObject.GetComponent<run_object>();
						_run_script.pattern = area_patterns_offset;
						_run_script.unique_pattern_id = unique_pattern_id;
						_run_script.slot = slot;
						if (level == 1) {
							_run_script.set_ground_check(true);
						}
						_run_script.initialize(zb);
						blocks[n_blocks++ % blocks.Length] = _block;
						
						_block.transform.SetParent(layer.transform);
						
						if (_script.boss_weapon && !boss_alive) {
							_block.gameObject.SetActive(false);
						}
					}
				}
			}
		}
		
		// coins, bonuses and jumps of the current row
		Transform _coin_prefab = null;
		_coin_prefab = prefab_coin;
		
		for (int row=0; row < 2; row++) {
			int coins = fr_patterns[tiles_map_block].coins[tiles_map_row*2+row].coins;
			int coins_l = fr_patterns[tiles_map_block].coins[tiles_map_row*2+row].coins_l;
			int jumps = fr_patterns[tiles_map_block].coins[tiles_map_row*2+row].jumps;
			int extra = fr_patterns[tiles_map_block].coins[tiles_map_row*2+row].extra;
			int extra_high = fr_patterns[tiles_map_block].coins[tiles_map_row*2+row].extra_high;
			int extra_low = fr_patterns[tiles_map_block].coins[tiles_map_row*2+row].extra_low;
			
			for (int y=0; y < 6; y++) {
				Vector3 pos = new Vector3(0, 0, 0);
				pos.z = zb + offset + row + 0.5f;
				pos.x = -1f + y*0.5f;
				pos.y = 0f;
				
				Transform ground = null;
				run_object ground_script = null;
				
				if ( (coins & (1 << y)) != 0 || (jumps & (1 << y)) != 0 || (extra & (1 << y)) != 0 ) {
					// get_ground_type
					Vector3 p = pos;
					p.y += 3;
					
					Ray r = new Ray(p, new Vector3(0,-1,0));
					RaycastHit[] hits = Physics.RaycastAll(r, 50);
					
					float max_y = -10;
					for (int i=0; i<hits.Length; i++) {
						RaycastHit h = hits[i];
						if (h.point.y >= max_y) {
							max_y = h.point.y;
							ground = h.transform;
						}
					}
					
					if (ground != null) {
						ground_script = ground.GetComponent<run_object>();
						if (ground_script != null && Mathf.Abs(ground_script.movement) > 0) {
							max_y = 0;
						}
					}
					
					pos.y = max_y;
				}
				
				if ( (extra_high & (1 << y)) != 0 ) {
					pos.y = area.ambient.high_bonus;
				}
				
				if ( (coins & (1 << y)) != 0 || (coins_l & (1 << y)) != 0 ) {
					Transform _coin1 = GameObject.Instantiate(_coin_prefab, pos, Quaternion.Euler(0, 0, 0)) as Transform;
					_coin1.gameObject.GetComponent<run_object>().pattern = area_patterns_offset;
					_coin1.gameObject.GetComponent<run_object>().unique_pattern_id = unique_pattern_id;
					if (_coin1.gameObject.GetComponent<run_object>().type == 100) {
						if (!has_chest || ( (chest_opened_pattern_bits[unique_pattern_id >> 4] & ((uint) 1 << (unique_pattern_id & 15))) != 0 )) {
							_coin1.gameObject.GetComponent<run_object>().free_coin();
						}
					}
					blocks[n_blocks++ % blocks.Length] = _coin1;
					_coin1.transform.SetParent(layer.transform);
				}
				
				if ( (extra & (1 << y)) != 0 || (extra_high & (1 << y)) != 0 || (extra_low & (1 << y)) != 0 ) {
					create_bonus(pos, null, true);
				}
				
				if ( (jumps & (1 << y)) != 0 ) {
					// jump
					if (tmp_fr_jumpers[0 + y/2*2] != 0 && tmp_fr_jumpers[0 + y/2*2] != Mathf.FloorToInt(zb)) {
						tmp_fr_jumpers[1 + y/2*2] = Mathf.FloorToInt(zb);
						tmp_fr_jump_heights[1 + y/2*2] = pos.y;
					} else {
						tmp_fr_jumpers[0 + y/2*2] = Mathf.FloorToInt(zb);
						tmp_fr_jump_heights[0 + y/2*2] = pos.y;
					}
				}
			}
		}

		for (int j = 0; j < 3 ; ++j ) {
			if (tmp_fr_jumpers[0 + j*2] != 0 && tmp_fr_jumpers[1 + j*2] != 0) {
				// coins arc between two jumps
				int x1, x2;
				x1 = tmp_fr_jumpers[0 + j*2];
				x2 = tmp_fr_jumpers[1 + j*2];
				float p, y1, y2;
				int i;

				y1 = tmp_fr_jump_heights[0 + j*2];
				y2 = tmp_fr_jump_heights[1 + j*2];
				p = y1;
				if (y2 > y1) {
					p = y2;
				}

				for(i = x1 ; i < x2 + 1 ; ++i)
				{
					float yp = p  + Mathf.Sin(3.14f/(x2 - x1) * (i - x1)) * area.ambient.coins_height;
					Vector3 vp = new Vector3(0, 0, 0);

					vp.z = i + 0.5f;
					vp.x = - 1 + j; 
					vp.y = yp;

					Transform _coinj= GameObject.Instantiate(_coin_prefab, vp, Quaternion.Euler(0, 0, 0)) as Transform;
					run_object _rcoinj = _coinj.gameObject.GetComponent<run_object>();
					_rcoinj.pattern = area_patterns_offset;
					_rcoinj.unique_pattern_id = unique_pattern_id;
					if (_rcoinj.type == 100) {
						if (!has_chest || ( (chest_opened_pattern_bits[unique_pattern_id >> 4] & ((uint) 1 << (unique_pattern_id & 15) )) != 0 )) {
							_rcoinj.free_coin();
						}							
					}
					blocks[n_blocks ++ % blocks.Length] = _coinj;
					_rcoinj.initialize(zb);
					_coinj.transform.parent = layer.transform;
				}

				tmp_fr_jumpers[0 + j*2] = tmp_fr_jumpers[1 + j*2] = 0;
			}
		}
		
		tiles_map_row++;
		
		if (end_block || tiles_map_row >= tiles_map.tilemapWidth) {
			tiles_map_row = 0;
			tmp_fr_jumpers[0] = 0;
			tmp_fr_jumpers[2] = 0;
			tmp_fr_jumpers[4] = 0;
			tmp_fr_jumpers[1] = 0;
			tmp_fr_jumpers[3] = 0;
			tmp_fr_jumpers[5] = 0;
			pattern_end = true;
			choose_pattern ();
			unique_pattern_id ++;
			fruit_type = (int)(UnityEngine.Random.value * 6);
		}
	}

	Transform get_tile_prefab(int r, int h) {
		Transform prefab = null;
		area_descriptor _area_descriptor = _gamedata.get_blocks_area_descriptor(is_next_area);
		if (_area_descriptor == null) {
			return null;
		}

		Transform[] bb = null;
		switch (r) {
		case 0: bb = _area_descriptor.blocks.dash_short; break;
		case 1: bb = _area_descriptor.blocks.half; break;
		case 2: bb = _area_descriptor.blocks.dash_tall; break;
		case 3: bb = _area_descriptor.blocks.tall; break;
		case 4: bb = _area_descriptor.blocks.ramp; break;
		case 5: bb = _area_descriptor.blocks.tunnel; break;
		case 6: bb = _area_descriptor.blocks.falling; break;
		case 7: bb = _area_descriptor.blocks.vehicle; break;
		case 8: bb = _area_descriptor.blocks.car_a; break;
		case 9: bb = _area_descriptor.blocks.car_b; break;
		case 10: bb = _area_descriptor.blocks.up; break;
		case 11: bb = _area_descriptor.blocks.tutorial; break;
		case 14: bb = _area_descriptor.blocks.generic; break;
		}

		if (bb != null && h < bb.Length) {
			prefab = bb [h];
		}

		return prefab;
	}

	// state_resurrect
	//========================================================================
	private void state_resurrect()	{	
		if (_gamedata.fade_white > 0.0)	{
			_gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
			if (_gamedata.fade_white <= 0.0) {
				_gamedata.fade_white = 0;
			}
		}
		
	    if(state == GameState.Resurrect && _gamedata.fade_white <= 0.0f) {
	        if(input_class.get_click()) {
	            if(!pressed) {
	            	pressed = true;
					this.action(GameState.StartGame);
	            }
	        } else {
	            pressed = false;
	        }
	    }
	    if(Input.GetKeyDown(KeyCode.Escape)) {
			this.action(GameState.StartGame);
	    }
	}
	
	// state_record
	//========================================================================
	private void state_record() {
		
		if (_gamedata.fade_white > 0.0)	{
			_gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
			if (_gamedata.fade_white <= 0.0) {
				_gamedata.fade_white = 0;
			}
		}	
	
	    if(state == GameState.Record && _gamedata.fade_white <= 0.0f) {
	        if(input_class.get_click()) {
	            if(!pressed) {
	            	pressed = true;
					
					this.prev_state = GameState.FrontEnd; 
					this.start_results();					
	            }
	        } else {
	            pressed = false;
	        }
	    }
	    if(Input.GetKeyDown(KeyCode.Escape)) {
			this.prev_state = GameState.FrontEnd;
			this.start_results();
	    }
	}
}
