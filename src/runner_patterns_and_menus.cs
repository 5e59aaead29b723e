/*
 * Runs the menu screens and lays out each run's map patterns. start_frontend resets the continue
 * cost, shows the frontend and gives the intro camera the viewpoints of a spawned frontend prefab.
 * precalculate_patterns turns each 4-row band of the tile map into coin bitmasks.
 * create_area_patterns builds the area_patterns list for a run; choose_pattern takes records from
 * it on the build side, and move_forward advances through it on the player side, while
 * blocks_garbage_manager destroys objects left behind. The state_* handlers step
 * _gamedata.fade_white by Time.deltaTime and read keys; state_exit_frontend fades to white and
 * then starts whatever screen next_state names.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class runner : MonoBehaviour
{
    /// <summary>
    /// Enters the main menu: counts down to an interstitial ad, resets the continue cost, swaps the
    /// visible panels and cameras, and spawns the frontend scene the intro camera looks at.
    /// </summary>
    void start_frontend ()
    {
        // ad_counter drops by one on each entry; at 0 or below an interstitial is requested and
        // the counter goes back to 2. From a counter of 2, the first entry leaves it at 1 with no
        // ad and the second shows one, so after a reset an ad comes every second entry.
        ad_counter--;
        if (ad_counter <= 0) {
            ads_manager.BroadcastMessage ("show_chartboost_interstitial");
            ad_counter = 2;
        }
        _gamedata.set_music (music_frontend, true);

        // The intro objects are torn down only when arriving straight from the Intro state; other
        // routes into the frontend leave them alone.
        if (prev_state == GameState.Intro) {
            _intro.gameObject.SetActive (false);
            Destroy (_intro_scene.gameObject);
        }
        close_all ();
        state = GameState.FrontEnd;
        // chests are zeroed on every return to the menu.
        _gamedata.plr_data.chests = 0;
        // A continue costs 1 once first_checkpoint is set, and 0 before that.
        _gamedata.continue_cost = 1;
        if (!_gamedata.plr_data.first_checkpoint) {
            _gamedata.continue_cost = 0;
        }
        // The cost is written to ObscuredPrefs and saved at once, so it survives a restart before
        // the next run.
        ObscuredPrefs.SetInt ("ccost", _gamedata.continue_cost);
        ObscuredPrefs.Save ();
        intro_shop.gameObject.SetActive (false);
        intro_daily.gameObject.SetActive (false);
        intro_missions.gameObject.SetActive (false);
        intro_achievements.gameObject.SetActive (false);
        intro_buttons.gameObject.SetActive (true);
        frontend.gameObject.SetActive (true);
        hud.gameObject.SetActive (false);
        main_camera.gameObject.SetActive (false);

        // The frontend scene is spawned at z = -15; blocks_garbage_manager destroys it later once
        // the run's _off moves it far enough behind.
        _frontend = Instantiate (prefab_frontend, new Vector3 (0, 0, -15), Quaternion.Euler (0, 0, 0)) as Transform;
        // The intro camera's lookat gets fresh eye and target arrays sized like the spawned
        // scene's. The loops below then copy each Transform into them, so the camera points at the
        // same Transforms but does not share the array objects.
        frontend.FindChild ("IntroCamera").gameObject.GetComponent <lookat> ().eye = new Transform[_frontend.gameObject.GetComponent <lookat> ().eye.Length];
        frontend.FindChild ("IntroCamera").gameObject.GetComponent <lookat> ().target = new Transform[_frontend.gameObject.GetComponent <lookat> ().target.Length];
        for (int i = 0; i < _frontend.gameObject.GetComponent <lookat> ().eye.Length; i++) {
            frontend.FindChild ("IntroCamera").gameObject.GetComponent <lookat> ().eye [i] = _frontend.gameObject.GetComponent <lookat> ().eye [i];
        }
        for (int i = 0; i < _frontend.gameObject.GetComponent <lookat> ().target.Length; i++) {
            frontend.FindChild ("IntroCamera").gameObject.GetComponent <lookat> ().target [i] = _frontend.gameObject.GetComponent <lookat> ().target [i];
        }

        // setup frontend look
        frontend.FindChild ("IntroCamera").gameObject.GetComponent <lookat> ().index = Random.Range (0, _frontend.gameObject.GetComponent <lookat> ().eye.Length);
    }

    /// <summary>
    /// Builds fr_patterns, one coins_pattern per 4-row band of the tile map, from marker tiles in
    /// the map's second layer. Odd half-step entries are added between columns where coins connect.
    /// </summary>
    void precalculate_patterns ()
    {
        // Integer division drops any rows past the last full band: a map 18 rows high gives 4
        // patterns.
        fr_patterns = new coins_pattern[tiles_map.tilemapHeight / 4];

        for (int i = 0; i < tiles_map.tilemapHeight / 4; i++) {
            fr_patterns [i] = new coins_pattern ();
            ushort[] tls = tiles_map.get_tiles ();
            ushort[] tls2 = tiles_map.get_tiles ();
            // mid is the size of one layer (width * height). Adding it to an index reads the same
            // cell in the second layer of the array get_tiles returns.
            int mid = tiles_map.tilemapWidth * tiles_map.tilemapHeight;
            for (int x = 0; x < 60; x++) {
                int y, p;
                int xp, yp;
                // Only rows 0 to 2 of each band are read; the fourth row of a band is never looked
                // at here.
                for (y = 0; y < 3; y++) {
                    p = tls [(y + i * 4) * tiles_map.tilemapWidth + x + mid];
                    // The tile value is split into a column (p % 16) and a row (p / 16). For
                    // example, p = 28 gives xp = 12 and yp = 1, which is a jump marker.
                    xp = p % 16;
                    yp = p / 16;

                    // Only column 12 holds markers. If the first layer has a tile at the same
                    // cell, the tiles bit is set as well. The next pass uses that bit to decide
                    // whether two neighbouring coins can be linked.
                    if (xp == 12) {
                        if (tls2 [(y + i * 4) * tiles_map.tilemapWidth + x] != 0) {
                            // Map columns go to even entries (x * 2), and each row y goes to even
                            // bit y * 2. This leaves the odd entries for half steps between
                            // columns and odd bits 1 and 3 for heights between rows.
                            fr_patterns [i].coins [x * 2].tiles |= (short)(1 << y * 2);
                        }

                        // yp picks the mask: 0 coins, 1 jumps, 2 extra, 3 extra_high, 4 coins_m, 5
                        // coins_l, 6 extra_low. Markers with any other row set only the tiles bit.
                        switch (yp) {
                            case 0:
                                fr_patterns [i].coins [x * 2].coins |= (short)(1 << y * 2);
                                break;
                            case 1:
                                fr_patterns [i].coins [x * 2].jumps |= (short)(1 << y * 2);
                                break;
                            case 2:
                                fr_patterns [i].coins [x * 2].extra |= (short)(1 << y * 2);
                                break;
                            case 3:
                                fr_patterns [i].coins [x * 2].extra_high |= (short)(1 << y * 2);
                                break;
                            case 4:
                                fr_patterns [i].coins [x * 2].coins_m |= (short)(1 << y * 2);
                                break;
                            case 5:
                                fr_patterns [i].coins [x * 2].coins_l |= (short)(1 << y * 2);
                                break;
                            case 6:
                                fr_patterns [i].coins [x * 2].extra_low |= (short)(1 << y * 2);
                                break;
                        }
                    }
                }
            }
            // deploy coins
            for (int x = 0; x < 59; x++) {
                for (int y = 0; y < 3; y++) {
                    // Fills the half-step entry between column x and x + 1 where a coin in x meets
                    // a coin in x + 1 on the same row, the row above or the row below. l[1] and
                    // l[3] read rows (y + 2) % 3 and (y + 1) % 3, meaning y - 1 and y + 1. The y
                    // bounds below keep them from wrapping. Only 59 columns are scanned because
                    // each step also reads x + 1.
                    int c0 = fr_patterns [i].coins [x * 2].coins & (1 << y * 2);
                    int[] l = new int[4];
                    l [0] = fr_patterns [i].coins [x * 2].tiles & (1 << y * 2);
                    l [1] = fr_patterns [i].coins [(x + 1) * 2].coins & (1 << ((y + 2) % 3) * 2);
                    l [2] = fr_patterns [i].coins [(x + 1) * 2].coins & (1 << y * 2);
                    l [3] = fr_patterns [i].coins [(x + 1) * 2].coins & (1 << ((y + 1) % 3) * 2);
                    int[] t = new int[3];
                    t [0] = fr_patterns [i].coins [(x + 1) * 2].tiles & (1 << ((y + 2) % 3) * 2);
                    t [1] = fr_patterns [i].coins [(x + 1) * 2].tiles & (1 << y * 2);
                    t [2] = fr_patterns [i].coins [(x + 1) * 2].tiles & (1 << ((y + 1) % 3) * 2);

                    if (c0 != 0) {
                        if (y <= 1) {
                            if (l [3] != 0) {
                                // A link is made only when the current cell and the target cell
                                // both have a tile or both lack one. It sets odd bit y * 2 + 1,
                                // between rows y and y + 1. Example: coins at (3, 0) and (4, 1)
                                // with no tiles under either set bit 1 of coins[7].
                                if (((l [0] == 0) && (t [2] == 0)) || ((l [0] != 0) && (t [2] != 0))) {
                                    fr_patterns [i].coins [x * 2 + 1].coins |= (short)(1 << (y * 2 + 1));
                                }
                            }
                        }
                        if (y >= 1) {
                            if (l [1] != 0) {
                                if (((l [0] == 0) && (t [0] == 0)) || ((l [0] != 0) && (t [0] != 0))) {
                                    // Same rule towards the row below: for y = 2 with a coin at
                                    // row 1 of the next column, bit 3 (between rows 1 and 2) is
                                    // set.
                                    fr_patterns [i].coins [x * 2 + 1].coins |= (short)(1 << (y * 2 - 1));
                                }
                            }
                        }
                        if (l [2] != 0) {
                            if (((l [0] == 0) && (t [1] == 0)) || ((l [0] != 0) && (t [1] != 0))) {
                                // Same-row link: the half step keeps the even bit of row y.
                                fr_patterns [i].coins [x * 2 + 1].coins |= (short)(1 << (y * 2));
                            }
                        }
                    }
                }
            }
            // deploy big coins
            for (int x = 0; x < 59; x++) {
                for (int y = 0; y < 3; y++) {
                    // Big coins only join across a half step when both neighbouring columns have
                    // one on the same row, and they never slant between rows.
                    int c0 = fr_patterns [i].coins [x * 2].coins_l & (1 << y * 2);
                    int c1 = fr_patterns [i].coins [(x + 1) * 2].coins_l & (1 << y * 2);
                    if ((c0 != 0) && (c1 != 0)) {
                        fr_patterns [i].coins [x * 2 + 1].coins_l |= (short)(1 << y * 2);
                    }
                }
            }
            // middle coins
            for (int x = 0; x < 59; x++) {
                for (int y = 0; y < 3; y++) {
                    // Middle coins follow the same rule as big coins: a half step is filled only
                    // between two marked columns on the same row.
                    int c0 = fr_patterns [i].coins [x * 2].coins_m & (1 << y * 2);
                    int c1 = fr_patterns [i].coins [(x + 1) * 2].coins_m & (1 << y * 2);
                    if ((c0 != 0) && (c1 != 0)) {
                        fr_patterns [i].coins [x * 2 + 1].coins_m |= (short)(1 << y * 2);
                    }
                }
            }

            // free templates loaders
            for (int j = 0; j < tmp_blocks.Length; j++) {
                // Each template still present is destroyed and its slot nulled, so later passes
                // through this loop find every slot empty and skip it.
                if (tmp_blocks [j] != null) {
                    Destroy (tmp_blocks [j].gameObject);
                    tmp_blocks [j] = null;
                }
            }
        }
    }




    /// <summary>
    /// Fills area_patterns for a run. The map holds a pattern in each band of 4 rows (as
    /// precalculate_patterns reads it), from the top down to the first band that does not end
    /// with an end marker (255) inside its width; the last of these is the exit pattern and is
    /// never picked at random. A run goes from the saved checkpoint to the end of the area
    /// (total_patterns - current_checkpoint_offset), ending with the exit pattern: a door record
    /// that places no door (the exit stands in the map), built with the next area's blocks. The
    /// tutorial plays the map's patterns in order; a side quest (on its own map) plays random ones
    /// and has no exit.
    /// Otherwise the first patterns repeat initial_patterns (kept when a checkpoint is bought),
    /// the others are random, out of the exclusion ring when it leaves any, and a door opens every
    /// initial_patterns.Length patterns from the first, so the kept patterns are the ones from a
    /// door to the next (no doors in boss areas). zlim and meters are the z at the end of a
    /// pattern from the start of the run. The 40 records past the end are discarded fillers, for
    /// the look-ahead of choose_pattern, move_forward and get_checkpoint_factor.
    /// </summary>
    void create_area_patterns ()
    {
        // saved marks a normal area run. Only these runs use the exclusion ring, the kept
        // initial_patterns and the periodic doors below.
        area_descriptor ad = _gamedata.get_current_area_descriptor ();
        bool quest = _gamedata.quest != null;
        bool saved = !quest && !ad.tutorial_area;

        int n = 0;
        // Counts usable bands from the top down. A band stops the count when its length is 0 or
        // below, or when it reaches twice the map width. The count is also capped at 255 and at
        // the number of bands. Example: six usable bands give n = 6, exit = 5, and random picks
        // come from 0 to 4.
        while (n < tiles_map.tilemapHeight / 4 && n < 255) {
            int len = get_pattern_length (n);
            if (len <= 0 || len >= tiles_map.tilemapWidth * 2) {
                break;
            }
            n++;
        }
        int exit = n - 1;
        // Mathf.Max keeps at least pattern 0 pickable: with n = 1 the exit pattern 0 is also the
        // only random choice.
        int pick = Mathf.Max (exit, 1);
        int doors = _gamedata.plr_data.initial_patterns.Length;

        // Patterns in the exclusion ring are left out, unless that leaves none.
        bool[] excluded = new bool[pick];
        int allowed = pick;
        // Ring entries are cast to byte. An entry at or past pick, or one already excluded, leaves
        // allowed unchanged, so allowed counts the distinct patterns removed.
        for (int j = 0; saved && j < _gamedata.plr_data.exclusion_ring_patterns.Length; j++) {
            int e = (byte)_gamedata.plr_data.exclusion_ring_patterns [j];
            if (e < pick && !excluded [e]) {
                excluded [e] = true;
                allowed--;
            }
        }
        if (allowed == 0) {
            excluded = new bool[pick];
            allowed = pick;
        }

        // Example for a normal area: total_patterns 20 and checkpoint offset 8 give 12 real
        // records, then 40 fillers, 52 in all.
        if (ad.tutorial_area) {
            area_patterns_count = n;
        } else if (quest) {
            area_patterns_count = _gamedata.get_current_area ().total_patterns;
        } else {
            area_patterns_count = _gamedata.get_current_area ().total_patterns - (int)_gamedata.plr_data.current_checkpoint_offset;
        }

        area_patterns = new pattern_record[area_patterns_count + 40];
        float z = 0;
        for (int i = 0; i < area_patterns.Length; i++) {
            pattern_record r = new pattern_record ();
            // This is tested first, so the exit record takes the last real slot ahead of tutorial
            // order and kept patterns. In the tutorial that slot is n - 1, which is exit anyway.
            if (!quest && i == area_patterns_count - 1) {
                r.ptn = exit;
                r.door = true;
                r.exit_door = true;
                r.next_area = !ad.tutorial_area;
            } else if (i < area_patterns_count && ad.tutorial_area) {
                r.ptn = i;
            } else if (saved && i < doors && i < area_patterns_count &&
                       (byte)_gamedata.plr_data.initial_patterns [i] < n) {
                r.ptn = (byte)_gamedata.plr_data.initial_patterns [i];
            } else {
                // The k-th pattern left free by the ring.
                int k = (int)(Random.value * allowed) % allowed;
                for (int p = 0; p < pick; p++) {
                    if (!excluded [p] && k-- == 0) {
                        r.ptn = p;
                        break;
                    }
                }
            }
            // Fillers never get doors. With four kept patterns, doors land on records 0, 4, 8 and
            // so on, so record 0 always opens a door in such a run.
            if (i >= area_patterns_count) {
                r.discard = true;
            } else if (saved && !ad.boss_area && i % doors == 0) {
                r.door = true;
            }
            // zlim is the running sum of lengths, and meters is its whole part. For lengths 30 and
            // 32, zlim is 30 then 62.
            r.zlen = get_pattern_length (r.ptn);
            z += r.zlen;
            r.zlim = z;
            r.meters = (int)z;
            r.gnd_set = get_pattern_ground (r.ptn);
            r.env_set = get_pattern_env (r.ptn);
            area_patterns [i] = r;
        }
    }

    /// <summary>
    /// Takes the next record of area_patterns as the map block to build, with its length, ground,
    /// scenery and block set, and moves area_patterns_offset past it: read_map_row builds the
    /// record at area_patterns_offset - 1.
    /// </summary>
    void choose_pattern ()
    {
        // area_patterns_offset is the build-side cursor. move_forward keeps its own
        // area_patterns_player_offset, so blocks are read ahead of where the player stands.
        pattern_record r = area_patterns [area_patterns_offset];
        tiles_map_block = r.ptn;
        tiles_map_block_len = r.zlen;
        gnd_type = r.gnd_set;
        env_type = r.env_set;
        is_next_area = r.next_area;
        area_patterns_offset++;
    }

    /// <summary>
    /// Advances the run by dt: moves the player cursor through area_patterns, builds map rows up to
    /// z_base + floor(_off), then frees objects left behind.
    /// </summary>
    public void move_forward (float dt)
    {
        // While pause_time is positive nothing advances, not even the meter counters.
        if (pause_time > 0) {
            return;
        }

        tutorial_idle -= dt;

        // dt is added unchanged to _off and to both meter counters, so _off is a z distance in the
        // same units blocks_garbage_manager compares against.
        _off += dt;
        _gamedata.area_meters += dt;
        _gamedata.temp_meters += dt;

        // check for completed pattern
        float v = plr.transform.position.z - area_patterns_zstart;
        // The player has finished the current record once their z from the area start passes that
        // record's zlim minus area_patterns_player_offset_zstart. At most one record is passed per
        // call.
        float p = area_patterns [area_patterns_player_offset].zlim - area_patterns_player_offset_zstart;
        if (v > p) {
            // tutorial_step moves up on every finished pattern, in tutorial runs or not.
            tutorial_step = (TutorialStep)((int)tutorial_step + 1);
            // Filler records are passed without counting towards area_patterns_player_done.
            if (!area_patterns [area_patterns_player_offset].discard) {
                area_patterns_player_done++;
            }
            area_patterns_player_offset++;
            // The door test is on the record just entered. door_passed keeps doors_over from
            // counting the same record twice, and valid_checkpoint_offset becomes that record's
            // index.
            if (area_patterns [area_patterns_player_offset].door) {
                if (!area_patterns [area_patterns_player_offset].door_passed) {
                    _gamedata.doors_over++;
                    area_patterns [area_patterns_player_offset].door_passed = true;
                }
                _gamedata.valid_checkpoint_offset = area_patterns_player_offset;
                hud.GetComponent <hud_run> ().start_checkpoint_halo ();
            }
            _gamedata.over_pattern = area_patterns [area_patterns_player_offset].ptn;
            // A nonzero test_pattern replaces the reported pattern; since 0 means off, pattern 0
            // cannot be forced this way.
            if (parms.test_pattern != 0) {
                _gamedata.over_pattern = parms.test_pattern;
            }
            BroadcastMessage ("player_pattern_change", _gamedata.over_pattern);
        }

        // Rows are built 2 z-units apart until off passes z_base + floor(_off), so a large step
        // builds several rows in one call. Example: z_base 40 and _off 10.7 keep building while
        // off is at most 50. off still advances after the last real record, but no more rows are
        // read.
        while (off <= z_base + Mathf.FloorToInt (_off)) {
            if (area_patterns_offset <= area_patterns_count) {
                read_map_row (0, off);
            }
            off += 2;

            // Any true pattern_end is cleared after each row step, so it holds for at most the
            // step that set it.
            if (pattern_end == true) {
                pattern_end = false;
            }
        }
        blocks_garbage_manager ();
    }

    /// <summary>
    /// Destroys spawned objects that have fallen behind the run offset _off. Blocks and the
    /// frontend scene go 64 units back, by world z; grounds and scenery go 16 units back, by local
    /// z.
    /// </summary>
    void blocks_garbage_manager ()
    {
        // o is -64. With _off = 100, blocks below world z 36 are freed, while grounds and envs go
        // below local z 84.
        float o = 4 * -16;

        if (_frontend) {
            if (_frontend.transform.position.z < o + _off) {
                Destroy (_frontend.gameObject);
            }
        }
        for (int i = 0; i < blocks.Length; i++) {
            if (blocks [i] != null) {
                run_object rob = blocks [i].gameObject.GetComponent <run_object> ();
                // A block with a run_object whose collect_time is still positive is kept past the
                // line until that time runs out.
                if ((rob == null) || (rob.collect_time <= 0)) {
                    if (blocks [i].transform.position.z < o + _off) {
                        Destroy (blocks [i].gameObject);
                        blocks [i] = null;
                    }
                }
            }
        }
        for (int i = 0; i < grounds.Length; i++) {
            if (grounds [i] != null) {
                if (grounds [i].transform.localPosition.z < -16 + _off) {
                    Destroy (grounds [i].gameObject);
                    grounds [i] = null;
                }
            }
        }
        for (int i = 0; i < envs.Length; i++) {
            if (envs [i] != null) {
                if (envs [i].transform.localPosition.z < -16 + _off) {
                    Destroy (envs [i].gameObject);
                    envs [i] = null;
                }
            }
        }
    }

    /// <summary>
    /// Intro screen: fades in from white and only then reads input. Escape quits; Space or a click
    /// moves to the frontend, but only when real_first_boot is 0.
    /// </summary>
    void state_intro ()
    {
        // fade with intro
        if (_gamedata.fade_white > 0) {
            // fade_white falls at game_fade_speed per second and is clamped to 0, so the input
            // checks below start on the frame it reaches 0.
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
            }
        } 

        if (_gamedata.fade_white <= 0) {
            if (Input.GetKeyDown (KeyCode.Escape)) {
                Application.Quit ();
            }

            if (_gamedata.real_first_boot == 0) {
                if (Input.GetKeyDown (KeyCode.Space) || input_class.get_click (0)) {
                    action (GameState.FrontEnd);
                }
            }
        }
    }

    /// <summary>
    /// Starts the prize animation: the menu canvas is hidden, the prize camera shown, the prize
    /// placed at its start point, and deploy_prize_time set to 1 for state_frontend to run down.
    /// </summary>
    void deploy_prize ()
    {
        frontend_canvas.gameObject.SetActive (false);
        prize_cam.gameObject.SetActive (true);
        prize.transform.localPosition = new Vector3 (0, -2.5f, 1);
        deploy_prize_time = 1;
        play_sound (sound_bonus);
    }

    /// <summary>
    /// Main menu: fades in, plays a pending book prize once the fade is done, and handles Escape
    /// and Space.
    /// </summary>
    void state_frontend ()
    {
        // fade with intro
        if (_gamedata.fade_white > 0) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
                // The play service connection is tried only on the frame the fade reaches 0, and
                // only if enabled and not yet connected.
                if (_gamedata.use_playservice && !_gamedata.playservice_connected) {
                    gameObject.GetComponent <ad_play> ().connect ();
                }
            }
        } 

        if (deploy_prize_time <= 0) {
            if ((_gamedata.fade_white <= 0) && (_gamedata.book_prize != 0)) {
                deploy_prize ();
            }
        } else {
            // deploy_prize_time falls by deltaTime / 3, so 1 lasts three seconds. Above 0.5 (the
            // first 1.5 s) the prize eases towards (0, -0.1, 2). Below 0.125 (the last 0.375 s) it
            // moves faster towards (1.2, 2, 4), and between those times it stays put. Both phases
            // share the dmp_prize velocity.
            Vector3 v = prize.transform.localPosition;
            float dt = deploy_prize_time;
            if (dt > 0.5f) {
                Vector3 d = new Vector3 (0, -0.1f, 2);
                v.x = Mathf.SmoothDamp (v.x, d.x, ref dmp_prize.x, 0.25f, 500);
                v.y = Mathf.SmoothDamp (v.y, d.y, ref dmp_prize.y, 0.25f, 500);
                v.z = Mathf.SmoothDamp (v.z, d.z, ref dmp_prize.z, 0.25f, 500);
                prize.transform.localPosition = v;
            }
            if (dt < 0.25f / 2) {
                Vector3 d = new Vector3 (1.2f, 2, 4);
                v.x = Mathf.SmoothDamp (v.x, d.x, ref dmp_prize.x, 0.25f / 2, 500);
                v.y = Mathf.SmoothDamp (v.y, d.y, ref dmp_prize.y, 0.25f / 2, 500);
                v.z = Mathf.SmoothDamp (v.z, d.z, ref dmp_prize.z, 0.25f / 2, 500);
                prize.transform.localPosition = v;
            }

            deploy_prize_time -= Time.deltaTime / 3;
            // At the end the prize is granted once: book_prize is cleared so it does not replay,
            // prizes is capped at 3, and both player and game data are saved before the menu
            // canvas comes back.
            if (deploy_prize_time <= 0) {
                _gamedata.book_prize = 0;
                _gamedata.plr_data.prizes++;
                if (_gamedata.plr_data.prizes >= 3) {
                    _gamedata.plr_data.prizes = 3;
                }
                _gamedata.plr_data.save ();
                _gamedata.save ();
                frontend_canvas.gameObject.SetActive (true);
                prize_cam.gameObject.SetActive (false);
            }
        }

        if (_gamedata.fade_white <= 0) {
            if (Input.GetKeyDown (KeyCode.Escape)) {
                Application.Quit ();
            }

            if (Input.GetKeyDown (KeyCode.Space)) {
                // Space goes to the map through a tip screen: tip_timer 10 and tip_next_state Map
                // set what the Tip state shows and where it leads.
                _gamedata.map_mode = 0;
                tip_timer = 10;
                tip_title = "str_title_tip";
                tip_icn = 0;
                tip_tutorial = false;
                tip_next_state = GameState.Map;
                action (GameState.Tip);
            }
        }
    }

    /// <summary>
    /// Start of a run: fades in, then after 0.25 s eases the intro camera towards intro_camera_out.
    /// At 2.5 s it hands over to the main camera and enters Play.
    /// </summary>
    void state_start_game ()
    {
        // fade out
        if (_gamedata.fade_white > 0) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
            }
        }
        // apply escape action
        if (intro_escaping >= 0.25f) {
            area_descriptor ad = _gamedata.get_cam_area_descriptor (0);
            float timer = 0.5f;
            Vector3 v = intro_camera.transform.position;
            Vector3 a = intro_camera.transform.rotation.eulerAngles;
            // SmoothDamp is used with a 0.5 s smooth time and a max speed of 500. ic_spd and
            // ica_spd hold the velocities between frames. SmoothDampAngle takes the short way
            // round, so 350 to 10 degrees turns through 0.
            v.x = Mathf.SmoothDamp (v.x, intro_camera_out.transform.position.x, ref ic_spd.x, timer, 500);
            v.y = Mathf.SmoothDamp (v.y, intro_camera_out.transform.position.y, ref ic_spd.y, timer, 500);
            v.z = Mathf.SmoothDamp (v.z, intro_camera_out.transform.position.z, ref ic_spd.z, timer, 500);
            intro_camera.transform.position = v;
            a.x = Mathf.SmoothDampAngle (a.x, intro_camera_out.transform.rotation.eulerAngles.x, ref ica_spd.x, timer, 500);
            a.y = Mathf.SmoothDampAngle (a.y, intro_camera_out.transform.rotation.eulerAngles.y, ref ica_spd.y, timer, 500);
            a.z = Mathf.SmoothDampAngle (a.z, intro_camera_out.transform.rotation.eulerAngles.z, ref ica_spd.z, timer, 500);
            intro_camera.transform.rotation = Quaternion.Euler (a.x, a.y, a.z);
        }
        intro_escaping += Time.deltaTime;
        if (intro_escaping >= 2.5f) {
            // The main camera starts exactly at the intro camera's pose, and immediate is set on
            // camera_run so it does not ease in from a stale position.
            main_camera.transform.localPosition = intro_camera.transform.position;
            main_camera.transform.rotation = intro_camera.transform.rotation;
            main_camera.GetComponent <camera_run> ().immediate = true;
            intro_camera.gameObject.SetActive (false);
            main_camera.gameObject.SetActive (true);
            state = GameState.Play;
            hud.gameObject.SetActive (true);
        }
    }

    /// <summary>
    /// Remaining multi-score time scaled by 10: 10 gives 1.0, 5 gives 0.5, and zero or negative
    /// gives 0.
    /// </summary>
    public float get_multi_score_life ()
    {
        if (multiscore_bonus_time > 0.0f) {
            return multiscore_bonus_time / 10.0f;
        }
        return 0.0f;
    }

    /// <summary>
    /// Same scaling for the multi-coins bonus: 2.5 remaining gives 0.25.
    /// </summary>
    public float get_multi_coins_life ()
    {
        if (multicoins_bonus_time > 0.0f) {
            return multicoins_bonus_time / 10.0f;
        }
        return 0.0f;
    }

    /// <summary>
    /// Leaving the runner: fade_wait delays first, then fade_white rises to 1 and the "room" scene
    /// is loaded. After that fade_white &lt; 1 fails, so the load is requested only once.
    /// </summary>
    void state_exit_runner ()
    {
        if (_gamedata.fade_wait > 0) {
            _gamedata.fade_wait -= Time.deltaTime;
        }
        if ((_gamedata.fade_wait <= 0) && (_gamedata.fade_white < 1)) {
            _gamedata.fade_white += Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white >= 1) {
                _gamedata.fade_white = 1;
                Application.LoadLevel ("room");
            }
        }

    }

    /// <summary>
    /// Fades to white; once it is full, the frontend scene and level are cleared and the screen
    /// named by next_state is started.
    /// </summary>
    void state_exit_frontend ()
    {
        _gamedata.fade_white += Time.deltaTime * parms.game_fade_speed;
        if (_gamedata.fade_white >= 1) {
            _gamedata.fade_white = 1;

            if (_frontend != null) {
                Destroy (_frontend.gameObject);
            }
            clear_level ();
            close_all ();

            switch (next_state) {
                case GameState.StartGame:
                    state = GameState.StartGame;
                    // On a revive the intro camera sweep is skipped and the main camera is
                    // switched on straight away, instead of waiting for state_start_game's
                    // hand-over.
                    if (!revive) {
                        intro_escaping = 0;
                        intro_camera.transform.localPosition = intro_camera_in.transform.localPosition;
                        intro_camera.transform.localRotation = intro_camera_in.transform.localRotation;
                        intro_camera.gameObject.SetActive (true);
                    }
                    frontend.gameObject.SetActive (false);
                    clear_level ();
                    spawn ();
                    if (!revive) {
                        main_camera.gameObject.SetActive (false);
                    } else {
                        main_camera.gameObject.SetActive (true);
                    }
                    plr_run.set_z_pos (0);

                    if (!revive) {
                        // The stage name shows the distance left at 90 per pattern: total_patterns
                        // 20 and checkpoint offset 8 give 1080. It is not shown in quests or boss
                        // areas.
                        int m = _gamedata.get_current_area ().total_patterns * 90;
                        m -= (int)_gamedata.plr_data.current_checkpoint_offset * 90;
                        if ((_gamedata.quest == null) && (!_gamedata.get_current_area_descriptor ().boss_area)) {
                            if (_gamedata.tutorial_play) {
                                hud.GetComponent <hud_run> ().start_stage_name ("Tutorial", m);
                            } else {
                                hud.GetComponent <hud_run> ().start_stage_name (_gamedata.get_current_area ().localized_name, m);
                            }
                        }
                    }
                    break;
                case GameState.FrontEnd:
                    start_frontend ();
                    break;
                case GameState.Scores:
                    start_scores ();
                    break;
                case GameState.Resurrect:
                    start_resurrect ();
                    break;
                case GameState.Record:
                    start_record ();
                    break;
                case GameState.Shop:
                    start_shop ();
                    break;
                case GameState.CardsShop:
                    start_cards_shop ();
                    break;
                case GameState.Collectibles:
                    start_collectibles ();
                    break;
                case GameState.Map:
                    start_map ();
                    break;
                case GameState.Tip:
                    start_tip ();
                    break;
                case GameState.Death:
                    start_death ();
                    break;
                case GameState.Chests:
                    start_chest ();
                    break;
                case GameState.Options:
                    start_options ();
                    break;
                case GameState.Legenda:
                    start_legenda ();
                    break;
                case GameState.Daily:
                    start_daily ();
                    break;
                case GameState.Results:
                    start_results ();
                    break;
                case GameState.Store:
                    start_store ();
                    break;
            }
        }
    }

    /// <summary>
    /// Results screen: fades in. Escape calls button_click(99, 0) even while the fade is still
    /// running, unlike the intro and death screens.
    /// </summary>
    void state_results ()
    {
        if (_gamedata.fade_white > 0) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
            }
        }

        if (Input.GetKeyDown (KeyCode.Escape)) {
            button_click (99, 0);
        }
    }

    /// <summary>
    /// Store screen: fade-in and Escape handling work exactly as on the results screen.
    /// </summary>
    void state_store ()
    {
        if (_gamedata.fade_white > 0) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
            }
        }

        if (Input.GetKeyDown (KeyCode.Escape)) {
            button_click (99, 0);
        }
    }

    /// <summary>
    /// Missions screen: the same fade-in, with Escape going to button_click(99, 0).
    /// </summary>
    void state_missions ()
    {
        if (_gamedata.fade_white > 0) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
            }
        }

        if (Input.GetKeyDown (KeyCode.Escape)) {
            button_click (99, 0);
        }
    }

    /// <summary>
    /// Daily screen: the same fade-in and Escape route as the other menu screens.
    /// </summary>
    void state_daily ()
    {
        if (_gamedata.fade_white > 0) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
            }
        }

        if (Input.GetKeyDown (KeyCode.Escape)) {
            button_click (99, 0);
        }
    }

    /// <summary>
    /// Death screen: Escape counts only after the fade has finished, and continues through the
    /// death component rather than button_click.
    /// </summary>
    void state_death ()
    {
        if (_gamedata.fade_white > 0) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
            }
        }

        if (_gamedata.fade_white <= 0) {
            if (Input.GetKeyDown (KeyCode.Escape)) {
                death.gameObject.GetComponent <death> ().death_continue ();
            }
        }
    }

    /// <summary>
    /// Map screen: fade-in, with Escape going straight to button_click(99, 0).
    /// </summary>
    void state_map ()
    {
        if (_gamedata.fade_white > 0) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
            }
        }
        if (Input.GetKeyDown (KeyCode.Escape)) {
            button_click (99, 0);
        }
    }

    /// <summary>
    /// Tip screen: Escape is ignored until tip_timer runs out. prev_state is set to tip_next_state
    /// before button_click, so the close goes to the state the tip was leading to.
    /// </summary>
    void state_tip ()
    {
        if (_gamedata.fade_white > 0) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
            }
        }
        if (Input.GetKeyDown (KeyCode.Escape)) {
            if (tip_timer <= 0) {
                prev_state = tip_next_state;
                button_click (99, 0);
            }
        }
    }

    /// <summary>
    /// Options screen: the standard fade-in and Escape route.
    /// </summary>
    void state_options ()
    {
        if (_gamedata.fade_white > 0) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
            }
        }
        if (Input.GetKeyDown (KeyCode.Escape)) {
            button_click (99, 0);
        }
    }

    /// <summary>
    /// Legenda screen: the standard fade-in and Escape route.
    /// </summary>
    void state_legenda ()
    {
        if (_gamedata.fade_white > 0) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
            }
        }
        if (Input.GetKeyDown (KeyCode.Escape)) {
            button_click (99, 0);
        }
    }

    /// <summary>
    /// Achievements screen: the standard fade-in and Escape route.
    /// </summary>
    void state_achievements ()
    {
        if (_gamedata.fade_white > 0) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
            }
        }
        if (Input.GetKeyDown (KeyCode.Escape)) {
            button_click (99, 0);
        }
    }

    /// <summary>
    /// Collectibles screen: the standard fade-in and Escape route.
    /// </summary>
    void state_collectibles ()
    {
        if (_gamedata.fade_white > 0) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
            }
        }
        if (Input.GetKeyDown (KeyCode.Escape)) {
            button_click (99, 0);
        }
    }

    /// <summary>
    /// Cards shop screen: the standard fade-in and Escape route.
    /// </summary>
    void state_cards_shop ()
    {
        if (_gamedata.fade_white > 0) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
            }
        }
        if (Input.GetKeyDown (KeyCode.Escape)) {
            button_click (99, 0);
        }
    }

    /// <summary>
    /// Chest screen: the standard fade-in and Escape route.
    /// </summary>
    void state_chest ()
    {
        if (_gamedata.fade_white > 0) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
            }
        }
        if (Input.GetKeyDown (KeyCode.Escape)) {
            button_click (99, 0);
        }
    }

    /// <summary>
    /// Shop screen: Escape counts only after the fade. While the AR camera is active
    /// (ar_camera_step nonzero), Escape leaves that view first; otherwise it closes the shop with
    /// close_shop(true).
    /// </summary>
    void state_shop ()
    {
        if (_gamedata.fade_white > 0) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0) {
                _gamedata.fade_white = 0;
            }
        }
        if (_gamedata.fade_white <= 0) {
            if (Input.GetKeyDown (KeyCode.Escape)) {
                if (_gamedata.ar_camera_step != 0) {
                    shop.gameObject.GetComponent <shop> ().exit_ar_camera ();
                } else {
                    close_shop (true);
                }
            }
        }
    }
}
