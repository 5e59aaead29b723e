/*
 * Drives the runner's per-frame state machine and the screen changes around a run. Update hides
 * the cursor, adjusts far clipping and audio, then calls one handler for the current state. After
 * that it pushes the track curve, ambient and fog values, and sky position into shader globals and
 * scene objects. The start_ methods toggle UI panels and set state, which routes later Update
 * calls to the matching state_ handler. Many handlers ramp _gamedata.fade_white between 0 and 1,
 * and audio volume follows 1 - fade_white. Tutorials run as a cycle: start_tutorial pauses the
 * blocks, state_tutorial animates the hint, and plr_action resumes play once the expected action
 * arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class runner : MonoBehaviour{

    /// <summary>
    /// Runs each frame of the Die state. It fades the white overlay out, runs the save-me
    /// countdown, and leaves once both die_wait has reached parms.game_die_wait and saveme_timer is
    /// no longer positive.
    /// </summary>
    void state_die() {
        if (_gamedata.fade_white > 0.0f) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0.0f) {
                _gamedata.fade_white = 0.0f;
            }
        }
        // Set on every Die frame, not once.
        _gamedata.reset_dampers = true;
        // Input is ignored until saveme_wait has run out, so a tap made at the moment of death
        // cannot cut the countdown.
        if (saveme_wait > 0) {
            saveme_wait -= Time.deltaTime;
        } else {
            if (saveme_timer > 0.0f) {
                if (input_class.get_click(0)) {
                    // The pressed latch makes a held click count once; only a frame without a
                    // click clears it.
                    if (pressed == false) {
                        pressed = true;
                        if (_gamedata.plr_data.first_checkpoint == false) {
                            // Each fresh tap shortens the countdown. For example, 3.0 s drops to
                            // 1.5 s when no first checkpoint was reached, or to 2.5 s when one
                            // was.
                            set_saveme_timer(get_saveme_timer() - 1.5f);
                        } else {
                            set_saveme_timer(get_saveme_timer() - 0.5f);
                        }
                    }
                }
                else {
                    pressed = false;
                }
                // The countdown only runs down with time once first_checkpoint is set; without it,
                // only taps reduce it.
                if ((bool)_gamedata.plr_data.first_checkpoint) {
                    saveme_timer -= Time.deltaTime;
                    if (saveme_timer <= 0) {
                        // When the countdown runs out, the continue cost goes back to 1 and is
                        // written to ObscuredPrefs under "ccost" so it survives a restart.
                        _gamedata.saveme_elapsed = true;
                        _gamedata.continue_cost = (ObscuredInt)1;
                        ObscuredPrefs.SetInt("ccost", (int)_gamedata.continue_cost);
                        ObscuredPrefs.Save();
                    }
                }
            }
        }

        // die_wait adds real seconds up to parms.game_die_wait; the exit choice below is skipped
        // until then.
        if (die_wait < parms.game_die_wait) {
            die_wait += Time.deltaTime;
        } else {
            if (saveme_timer <= 0.0f) {
                // Exit order: a quest run goes to the map in mode 0; otherwise revive leads to
                // Resurrect; otherwise a non-boss area goes to the map in mode 1 with Results as
                // prev_state, and a boss area goes to Results.
                if (_gamedata.quest != null) {
                    _gamedata.map_mode = 0;
                    // State becomes ExitFrontend, so Update calls state_exit_frontend on the next
                    // frame; prev_state and next_state are set in the same step.
                    prev_state = GameState.FrontEnd;
                    state = GameState.ExitFrontend;
                    next_state = GameState.Map;
                }
                else
                if (revive == true) {
                    action(GameState.Resurrect, GameState.Null);
                } else {
                    if (_gamedata.spawn_area.boss_area == false)
                    {
                        _gamedata.map_mode = 1;
                        prev_state = GameState.Results;
                        state = GameState.ExitFrontend;
                        next_state = GameState.Map;
                    }
                    else
                    {
                        prev_state = GameState.FrontEnd;
                        state = GameState.ExitFrontend;
                        next_state = GameState.Results;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fades to full white, then loads the "room" scene. Clamping at 1 stops the branch, so
    /// LoadLevel is requested only once.
    /// </summary>
    void state_quit() {
        if (_gamedata.fade_white < 1.0f) {
            _gamedata.fade_white += Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white >= 1.0f) {
                _gamedata.fade_white = 1.0f;
                Application.LoadLevel("room");
            }
        }
        return;
    }

    /// <summary>
    /// Hides the main camera and fades the white overlay out. Only after the fade has finished does
    /// hiscore_enter count down, at twice real time.
    /// </summary>
    void state_hiscore() {

        main_camera.gameObject.SetActive(false);
        if (_gamedata.fade_white > 0.0f) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0.0f) {
                _gamedata.fade_white = 0.0f;
            }
        }
        else if (hiscore_enter > 0) {
            hiscore_enter -= Time.deltaTime * 2.0f;
        }

        if (_gamedata.fade_white <= 0.0f) {
            // The !pressed test stops a click still held from the previous screen from opening the
            // scores; pressed is cleared only on a frame without a click.
            if (Input.GetKeyDown(KeyCode.Space) || (!pressed && input_class.get_click(0))) {
                start_scores();
            }
        }
        if (!input_class.get_click(0)) pressed = false;
    }

    public void play_music_intro() {
        // Starts music_intro through _gamedata.set_music and logs the event.
        _gamedata.set_music(music_intro, true); Debug.Log("play music intro evt");
    }

    public void end_cutscene() {
        // Goes to FrontEnd through action, with Null as the second state.
        action(GameState.FrontEnd, GameState.Null);
    }

    /// <summary>
    /// Builds the intro cutscene. It clears the level, hides the main camera and player shadow, and
    /// removes the player's "_man_" child if present. Then it instantiates prefab_intro at the
    /// origin under _intro and points IntroCamera at nodes inside that new instance. The state is
    /// set last, after the scene exists.
    /// </summary>
    void start_intro() {
        clear_level();

        main_camera.gameObject.SetActive(false);
        Transform man = plr.FindChild("_man_");
        if (man) {
            Destroy(man.gameObject);
        }
        plr_shadow.gameObject.SetActive(false);
        close_all();
        _intro.gameObject.SetActive(true);
        _intro_scene = Instantiate(prefab_intro, new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0)) as Transform;
        _intro_scene.SetParent(_intro);
        // The intro scene's AnimEvents is given this object's transform as its receiver.
        _intro_scene.gameObject.GetComponent<AnimEvents>().receiver = transform;
        // eye[0] and target[0] point at the Camera001 and Camera001.Target nodes of this instance,
        // so the camera follows the cutscene's own animated camera.
        _intro.transform.FindChild("IntroCamera").gameObject.GetComponent<lookat>().eye[0] = _intro_scene.transform.FindChild("Camera001");
        _intro.transform.FindChild("IntroCamera").gameObject.GetComponent<lookat>().target[0] = _intro_scene.transform.FindChild("Camera001.Target");

        state = GameState.Intro;
    }

    void start_resurrect() {
        // close_all runs first, then the resurrect panel is shown and its enter() is called.
        close_all();
        state = GameState.Resurrect;
        // pressed is set so the handlers here that test pressed treat the current click as already
        // used.
        pressed = true;
        resurrect.gameObject.SetActive(true);
        resurrect.gameObject.GetComponent<resurrect>().enter();
    }

    void start_record() {
        // Same order as start_resurrect, but for the record panel and its new_record component.
        close_all();
        state = GameState.Record;
        pressed = true;
        record.gameObject.SetActive(true);
        record.gameObject.GetComponent<new_record>().enter();
    }

    /// <summary>
    /// Switches to the scores screen. It clears the level, removes the "_man_" child, hides the
    /// hiscore, pause, frontend and hud panels, shows the scores panel, and resets its score_table.
    /// </summary>
    void start_scores() {
        clear_level();
        Transform man = plr.FindChild("_man_");
        if (man) {
            Destroy(man.gameObject);
        }

        // Calls connect on ad_play only when play services are enabled and not yet connected.
        if (_gamedata.use_playservice && !_gamedata.playservice_connected) {
            gameObject.GetComponent<ad_play>().connect();
        }

        state = GameState.Scores;
        pressed = true;
        hiscore.gameObject.SetActive(false);
        pause.gameObject.SetActive(false);
        frontend.gameObject.SetActive(false);
        hud.gameObject.SetActive(false);
        scores.gameObject.SetActive(true);
        Transform score_table = scores.transform.FindChild("score_table");
        score_table.gameObject.GetComponent<score_table>().reset();
    }

    /// <summary>
    /// Packs leaderboard 0's id, the timespan and the rank count as strings into a four-slot array;
    /// the fourth slot stays null. BroadcastMessage sends it as "load_leaderboard" to components on
    /// this GameObject and its children.
    /// </summary>
    public void load_scores(int current_timespan, int current_ranks)
    {
        string[] values = new string[4];
        values[0] = _gamedata.get_leaderboard_id(0);

        values[1] = current_timespan.ToString();
        values[2] = current_ranks.ToString();
        Debug.Log("Load SCORES " + values[1] + " " + values[2]);
        BroadcastMessage("load_leaderboard", values);
    }

    /// <summary>
    /// Keeps the main camera off and fades the overlay out. Escape is routed through button_click
    /// with the values {99, 0}.
    /// </summary>
    void state_scores() {

        main_camera.gameObject.SetActive(false);

        if (_gamedata.fade_white > 0.0f) {
            _gamedata.fade_white -= Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white <= 0.0f) {
                _gamedata.fade_white = 0.0f;
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape)) {
            int[] values = new int[2];
            values[0] = 99;
            values[1] = 0;
            button_click(values);
        }
    }

    void state_pause() {
        // Space leaves the pause by calling pause_exit.
        if (Input.GetKeyDown(KeyCode.Space)) {
            pause_exit();
        }
    }

    /// <summary>
    /// Holds for exit_area_wait seconds (start_exit_area sets 2), then fades to white. At full
    /// white it hides the layer and hud, clears the level, and either moves to the next area or
    /// ends the tutorial.
    /// </summary>
    void state_exit_area() {
        if (exit_area_wait > 0.0f) {
            exit_area_wait -= Time.deltaTime;
        }
        if (exit_area_wait <= 0.0f) {
            if (_gamedata.fade_white < 1.0f) {
                _gamedata.fade_white += Time.deltaTime * parms.game_fade_speed;
                if (_gamedata.fade_white >= 1.0f) {
                    _gamedata.fade_white = 1.0f;
                    layer.gameObject.SetActive(false);
                    hud.gameObject.SetActive(false);
                    clear_level();
                    // Normal play: pattern counters and checkpoint offsets go back to zero, the
                    // area is completed and advanced, both data sets are saved, and a new run
                    // starts through StartGame.
                    if (_gamedata.tutorial_play == false)
                    {
                        revive = false;
                        changed_area = true;
                        create_patterns = true;
                        area_patterns_offset = 0;
                        area_patterns_player_done = 0;
                        area_patterns_player_offset = 0;
                        _gamedata.valid_checkpoint_offset = 0;
                        _gamedata.plr_data.current_checkpoint_offset = (ObscuredInt)0;
                        // complete_area is called for both the finished area and the next one. For
                        // example, current_area 2 marks 2, becomes 3, then marks 3.
                        _gamedata.plr_data.complete_area((int)_gamedata.plr_data.current_area);
                        _gamedata.plr_data.current_area++;
                        _gamedata.plr_data.complete_area((int)_gamedata.plr_data.current_area);
                        _gamedata.plr_data.current_checkpoint_offset = (ObscuredInt)0;
                        Debug.Log("clear initial patterns ");
                        // Every slot of initial_patterns is set to 255 before the save.
                        for (int i = 0; i < _gamedata.plr_data.initial_patterns.Length; i++)
                        {
                            _gamedata.plr_data.initial_patterns[i] = (ObscuredByte)255;
                        }
                        _gamedata.plr_data.save();
                        _gamedata.save();
                        action(GameState.StartGame, GameState.Null);
                    }
                    else
                    {
                        // Tutorial run: goes through ExitFrontend to a Tip screen titled with the
                        // congratulations string and icon 1, with tip_next_state set to Map.
                        _gamedata.map_mode = 0;
                        revive = false;
                        create_patterns = true;
                        prev_state = GameState.FrontEnd;
                        state = GameState.ExitFrontend;
                        next_state = GameState.Tip;
                        tip_title = "str_congratulations_tip";
                        tip_icn = 1;
                        tip_timer = 0.0f;
                        tip_tutorial = true;
                        tip_next_state = GameState.Map;

                        // The first time the tutorial ends here, tutorial_done is set and stored
                        // in PlayerPrefs as 1; later passes skip the write.
                        if (!_gamedata.tutorial_done)
                        {
                            Debug.Log("tutorial skipped");
                            _gamedata.tutorial_done = true;
                            PlayerPrefs.SetInt("tutorial_done", (_gamedata.tutorial_done ? 1 : 0));
                            PlayerPrefs.Save();
                        }
                    }
                }
            }
        }
    }

    public void start_exit_area() {
        // Enters ExitArea with a 2-second hold before the fade, and tells the hud to start its
        // stage-exit display.
        state = GameState.ExitArea;
        exit_area_wait = 2.0f;
        hud.GetComponent<hud_run>().start_stage_exit();
    }

    /// <summary>
    /// Opens tutorial popup number tut, which counts from 1. Calls are ignored while tutorial_idle
    /// is positive; plr_action sets it to 1.5 after each finished step. Every non-null block with a
    /// run_object is paused until plr_action or state_restart unpauses it.
    /// </summary>
    public void start_tutorial(int tut) {
        if (tutorial_idle > 0.0f) {
            return;
        }

        // Seeds the popup fade that state_tutorial plays out.
        tutorial_wait = 0.5f;

        get_hud().stop_tutorial_msg();

        for (int j = 0; j < blocks.Length; j++) {
            if (blocks[j] == null) {
                continue;
            }
            run_object b = blocks[j].gameObject.GetComponent<run_object>();
            if (b != null) {
                b.pause();
            }
        }

        tut_popup.gameObject.SetActive(true);
        plr_run.setup_tutorial_step();
        // tut counts from 1: tut 1 opens tutorials[0], so tut must be at least 1 and at most
        // tutorials.Length.
        tutorials[tut - 1].gameObject.SetActive(true);
        if (tutorial_step >= 0) {
            // The text is chosen by tutorial_step, not by tut, and is skipped while tutorial_step
            // is negative.
            tut_popup.transform.FindChild("Panel").transform.FindChild("txt").gameObject.GetComponent<Text>().text = _gamedata.get_string(tutorial_strings[(int)tutorial_step]);
        }
        // FindChild returns null for a missing child. state_tutorial checks tut_finger and tut_key
        // for null before using them, so a tutorial object may lack either.
        tut_finger = tutorials[tut - 1].transform.FindChild("tut_finger");
        tut_tap = tutorials[tut - 1].transform.FindChild("tut_circle");
        tut_key = tutorials[tut - 1].transform.FindChild("tut_pc_key");
        // The finger starts fully transparent, so it only appears once state_tutorial sets its
        // alpha.
        if (tut_finger && tut_finger.GetComponent<Renderer>() != null) {
            tut_finger.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.0f);
        }

        tut_step = tut;
        state = GameState.Tutorial;
        finger_timer = 0.0f;
    }

    /// <summary>
    /// Fades the popup panel in with alpha = 1 - sin(tutorial_wait * 3.14). tutorial_wait drops at
    /// 2 per second: 0.5 gives alpha 0, 0.25 gives about 0.29, and near 0 gives about 1. The fade
    /// therefore takes 0.25 s.
    /// </summary>
    void state_tutorial() {
        if (tutorial_wait > 0.0f) {
            float alpha = 1.0f - Mathf.Sin(tutorial_wait * 1.57f * 2.0f);
            tut_popup.transform.FindChild("Panel").gameObject.GetComponent<Image>().color = new Color(1, 1, 1, alpha);
            tutorial_wait -= Time.deltaTime * 2.0f;
            if (tutorial_wait <= 0.0f) {
                tutorial_wait = 0.0f;
            }
        }
        // For step 2, the key hint and its parent are recentred at x = 0, keeping their other
        // coordinates.
        if (tut_key != null) {
            Vector3 initial; Vector3 initial2;

            initial = tut_key.transform.localPosition;
            initial2 = tut_key.transform.parent.transform.localPosition;

            initial2.x = 0;
            initial.x = 0;

            switch (tut_step) {
                case 2:
                    tut_key.transform.localPosition = initial;
                    tut_key.transform.parent.transform.localPosition = initial2;
                    break;
                case 3:
                    break;
            }

            // finger_timer grows 1.5 per second, so frame counts 90 per second. Bit 32 flips every
            // 32 counts, about 0.36 s, making the key blink; its first child is lit in the
            // opposite phase.
            int frame = (int)(finger_timer * 60.0f);
            if ((frame & 32) == 0) {
                tut_key.GetComponent<Renderer>().enabled = false;
            } else {
                tut_key.GetComponent<Renderer>().enabled = true;
            }

            if (tut_key.childCount > 0) {
                if ((frame & 32) != 0) {
                    tut_key.GetChild(0).GetComponent<Renderer>().enabled = false;
                } else {
                    tut_key.GetChild(0).GetComponent<Renderer>().enabled = true;
                }
            }
        }

        // Moves and fades the finger hint according to tut_step. Steps without a case leave the
        // position as read.
        if (tut_finger != null) {
            Vector3 initial;

            initial = tut_finger.transform.localPosition;
            // ttimer wraps finger_timer into one sine period, about 2π, for step 5's full swing.
            float ttimer = finger_timer % 6.28f;
            float val = Mathf.Sin(ttimer) * 0.5f;
            switch (tut_step) {
                case 1:
                    // Step 1: the finger dips up to 0.5 down and fades as it goes. Because
                    // finger_timer wraps at 1.57, each dip snaps back to the top and repeats.
                    initial.y = -Mathf.Abs(Mathf.Sin(finger_timer % 1.57f) * 0.5f);
                    if (tut_finger.GetComponent<Renderer>() != null) {
                        tut_finger.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1.0f - Mathf.Abs(Mathf.Sin(finger_timer % 1.57f)));
                    }
                    break;
                case 4:
                    // Step 4: the finger slides right from 0 to about 0.5 and fades, with alpha =
                    // 1 - 2|val|. At finger_timer 0.785, val ≈ 0.354, x ≈ 0.354 and alpha ≈ 0.29.
                    val = Mathf.Sin(finger_timer % 1.57f) * 0.5f;

                    initial.x = Mathf.Abs(val);
                    if (tut_finger.GetComponent<Renderer>() != null) {
                        tut_finger.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1.0f - Mathf.Abs(val * 2.0f));
                    }
                    break;
                case 6:
                    val = Mathf.Sin(finger_timer % 1.57f) * 0.5f;

                    // Step 6 mirrors step 4 to the left.
                    initial.x = -Mathf.Abs(val);
                    if (tut_finger.GetComponent<Renderer>() != null) {
                        tut_finger.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1.0f - Mathf.Abs(val * 2.0f));
                    }
                    break;
                case 5:
                    // Step 5 swings the finger both ways by ±0.5 over a full sine period, fading
                    // at the ends.
                    initial.x = val;
                    if (tut_finger.GetComponent<Renderer>() != null) {
                        tut_finger.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1.0f - Mathf.Abs(val * 2.0f));
                    }
                    break;
                case 2:
                case 3:
                    // Steps 2 and 3 hold the finger still at x = 0, fully opaque and forced
                    // visible.
                    initial.x = 0;
                    if (tut_finger.GetComponent<Renderer>() != null) {
                        tut_finger.GetComponent<Renderer>().enabled = true;
                        tut_finger.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1.0f);
                    }
                    break;
            }
            // Fingers that carry a Canvas keep their position; only their alpha is changed.
            if (tut_finger.GetComponent<Canvas>() == null) {
                tut_finger.transform.localPosition = initial;
            }
        }
        finger_timer += Time.deltaTime * 1.5f;
    }

    /// <summary>
    /// Counts wait_restart down, showing the remaining whole seconds with (int)(wait + 0.99): 2.3
    /// shows 3, and 0.005 shows 0. When it reaches 0, all blocks are unpaused and play resumes. If
    /// wait_restart is already 0 or less on entry, nothing happens and the state stays Restart.
    /// </summary>
    void state_restart() {
        if (wait_restart > 0.0f) {
            wait_restart -= Time.deltaTime;
            restart.gameObject.SetActive(true);
            string sTimer = string.Empty;
            sTimer += (int)(wait_restart + 0.99f);
            restart_text.gameObject.GetComponent<Text>().text = sTimer;
            if (wait_restart <= 0.0f) {
                for (int j = 0; j < blocks.Length; j++) {
                    if (blocks[j] == null) {
                        continue;
                    }
                    run_object b = blocks[j].gameObject.GetComponent<run_object>();
                    if (b != null) {
                        b.unpause();
                    }
                }
                state = GameState.Play;
                restart.gameObject.SetActive(false);
            }
        }

    }


    /// <summary>
    /// Fades to full white and calls start_frontend once; the clamp to 1 keeps it from repeating.
    /// </summary>
    void state_start() {
        if (_gamedata.fade_white < 1.0f) {
            _gamedata.fade_white += Time.deltaTime * parms.game_fade_speed;
            if (_gamedata.fade_white >= 1.0f) {
                _gamedata.fade_white = 1.0f;
                start_frontend();
            }
        }
    }

    void FixedUpdate()
    {
        
    }


    /// <summary>
    /// Runs after every Update. Outside the intro it shows or hides the player shadow from the
    /// area's ground_shadow flag and keeps ground_ptc under the player at shadow height. Then it
    /// places the shadow and runs the slow-motion and boss timers.
    /// </summary>
    void LateUpdate() {
        if (state != GameState.Intro) {
            if (_gamedata.get_current_area_descriptor().ambient.ground_shadow) {
                if (!plr_shadow.gameObject.activeSelf) {
                    plr_shadow.gameObject.SetActive(true);
                }
            } else {
                if (plr_shadow.gameObject.activeSelf) {
                    plr_shadow.gameObject.SetActive(false);
                }
            }
            if (ground_ptc != null) {
                ground_ptc.localPosition = new Vector3(plr.localPosition.x, plr_run.get_shadow_y(), plr.localPosition.z);
            }
        }
        // Runs after the ground_shadow check, so on a dynamic or hole death it hides the shadow
        // again in the same frame. The hole_dead case applies even during Play.
        if ((state != GameState.Play && state != GameState.StartGame) || plr_run.get_hole_dead())
        {
            if (plr_run.dynamic_dead || plr_run.get_hole_dead())
            {
                plr_shadow.gameObject.SetActive(false);
            }
        }
        // The shadow is placed every frame, even while hidden: 0.125 above the shadow height and
        // 0.1 back in z from the player.
        plr_shadow.localPosition = new Vector3(plr.localPosition.x, plr_run.get_shadow_y() + 0.125f, plr.localPosition.z - 0.1f);

        if (this.get_pause_time() <= 0.0f)
        {
            /////////////
            // M A T R I X   E F F E C T
            /////////////
            if (matrix_effect_time > 0.0f)
            {
                // Slow motion scales time by 1 - 0.75 * t: t = 1 gives 0.25 speed, and t = 0.5
                // gives 0.625. Dividing the scaled deltaTime by timeScale turns it back into real
                // seconds, so the effect lasts a fixed real time of about start /
                // matrix_effect_speed_time.
                Time.timeScale = 1.0f - 0.75f * matrix_effect_time;
                matrix_effect_time -= Time.deltaTime / Time.timeScale * matrix_effect_speed_time;

                if (matrix_effect_time <= 0.0f)
                {
                    // Normal speed is restored on the frame the effect runs out.
                    Time.timeScale = 1.0f;
                }
            }

            if (boss_time > 0)
            {
                // boss_time counts down in real seconds too, scaled by matrix_effect_speed_time,
                // and clamps at 0. Both timers are frozen while get_pause_time() is positive.
                boss_time -= Time.deltaTime / Time.timeScale * matrix_effect_speed_time;
                if (boss_time <= 0.0f)
                {
                    boss_time = 0.0f;
                }
            }
        }

    }

    /// <summary>
    /// Called with the player's action while a tutorial is open; outside Tutorial it does nothing.
    /// Each step accepts one action code, step 5 accepts either 4 or 6, and steps 11 and 12 also
    /// clear the action mask to -1. Steps with no case, or a wrong action, leave the tutorial open.
    /// </summary>
    public void plr_action(int plr_act) {
        if (state == GameState.Tutorial) {
            bool tut_replaced = false;
            switch (tut_step) {
                case 1:
                    if (plr_act == 1) {
                        tut_replaced = true;
                    }
                    break;
                case 2:
                    if (plr_act == 2) {
                        tut_replaced = true;
                    }
                    break;
                case 3:
                    if (plr_act == 3) {
                        tut_replaced = true;
                    }
                    break;
                case 4:
                    if (plr_act == 6) {
                        tut_replaced = true;
                    }
                    break;
                case 5:
                    if (plr_act == 4 || plr_act == 6) {
                        tut_replaced = true;
                    }
                    break;
                case 6:
                    if (plr_act == 4) {
                        tut_replaced = true;
                    }
                    break;
                case 7:
                    if (plr_act == 7) {
                        tut_replaced = true;
                    }
                    break;
                case 8:
                    if (plr_act == 8) {
                        tut_replaced = true;
                    }
                    break;
                case 9:
                    if (plr_act == 9) {
                        tut_replaced = true;
                    }
                    break;
                case 11:
                    if (plr_act == 1)
                    {
                        plr_run.set_actions_mask(-1);
                        tut_replaced = true;
                    }
                    break;
                case 12:
                    if (plr_act == 1)
                    {
                        plr_run.set_actions_mask(-1);
                        tut_replaced = true;
                    }
                    break;
            }
            // On a match, every tutorial object is hidden, play resumes, and tutorial_idle 1.5
            // blocks a new start_tutorial. The blocks paused by start_tutorial are then unpaused
            // and the popup is closed.
            if (tut_replaced) {
                for (int i = 0; i < tutorials.Length; i++) {
                    if (tutorials[i]) {
                        tutorials[i].gameObject.SetActive(false);
                    }
                }
                state = GameState.Play;
                tutorial_idle = 1.5f;
                tut_step = 0;
                for (int j = 0; j < blocks.Length; j++) {
                    if (blocks[j] == null) {
                        continue;
                    }
                    run_object b = blocks[j].gameObject.GetComponent<run_object>();
                    if (b != null) {
                        b.unpause();
                    }
                }
                tut_popup.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets the far clip to the area's far_range times clip_factor. clip_factor eases toward 0.7
    /// while average_fps exceeds 0.025, and back toward 1.0 otherwise, over about 0.75 s. The sky
    /// position below uses the same factor.
    /// </summary>
    void Update() {
        Cursor.visible = false;
        main_camera.GetComponent<Camera>().farClipPlane = _gamedata.get_amb_area_descriptor().ambient.far_range * _gamedata.clip_factor;
        if (_gamedata.average_fps > (0.025f))
        {
            _gamedata.clip_factor = Mathf.SmoothDamp(_gamedata.clip_factor, 0.7f, ref frame_dmp, 0.75f, 500);
        } else
        { 
            _gamedata.clip_factor = Mathf.SmoothDamp(_gamedata.clip_factor, 1.0f, ref frame_dmp, 0.75f, 500);
        }
        // With sounds at 0, the source is stopped and disabled; otherwise it is kept playing.
        if (_gamedata.sounds == 0) {
            if (audio_source.isPlaying) audio_source.Stop();
            audio_source.enabled = false;
        } else {
            if (!audio_source.isPlaying) audio_source.Play();
            audio_source.enabled = true;
        }
        // flat_ambient stays true for menu-style states. Play, Die, Pause, Restart, StartGame,
        // ExitFrontend, Tutorial and ExitArea clear it, so only they get the area's ambient and
        // fog.
        bool flat_ambient = true;

        // Exactly one state handler runs per frame; a state with no case runs none.
        switch (state) {

            case GameState.Intro:
                state_intro();
                break;

            case GameState.Play:
                state_play();
                flat_ambient = false;
                break;

            case GameState.Resurrect:
                state_resurrect();
                break;

            case GameState.Record:
                state_record();
                break;

            case GameState.Die:
                state_die();
                flat_ambient = false;
                break;

            case GameState.Scores:
                state_scores();
                break;

            case GameState.Start:
                state_start();
                break;

            case GameState.Quit:
                state_quit();
                break;

            case GameState.Pause:
                state_pause();
                flat_ambient = false;
                break;

            case GameState.Restart:
                state_restart();
                flat_ambient = false;
                break;

            case GameState.Hiscore:
                state_hiscore();
                break;

            case GameState.FrontEnd:
                state_frontend();
                break;

            case GameState.StartGame:
                state_start_game();
                flat_ambient = false;
                break;

            case GameState.ExitFrontend:
                state_exit_frontend();
                flat_ambient = false;
                break;

            case GameState.Tutorial:
                state_tutorial();
                flat_ambient = false;
                break;

            case GameState.Shop:
                state_shop();
                break;

            case GameState.ExitArea:
                state_exit_area();
                flat_ambient = false;
                break;

            case GameState.Map:
                state_map();
                break;

            case GameState.Tip:
                state_tip();
                break;

            case GameState.CardsShop:
                state_cards_shop();
                break;

            case GameState.Collectibles:
                state_collectibles();
                break;

            case GameState.Death:
                state_death();
                break;

            case GameState.Chests:
                state_chest();
                break;

            case GameState.Options:
                state_options();
                break;

            case GameState.Legenda:
                state_legenda();
                break;

            case GameState.Daily:
                state_daily();
                break;

            case GameState.Store:
                state_store();
                break;

            case GameState.Results:
                state_results();
                break;
        }
        if (parms.curve && state != GameState.StartGame) {

            area_descriptor area;

            area = _gamedata.get_curve_area_descriptor();

            Vector2 curve_target;
            float factor;
            float angle;
            // Both terms use argument x * freq / 100, since x / (1 / freq * 100) reduces to that,
            // with x = _off + random_off. The product is remapped from -1..1 to 0..1. With both x
            // frequencies at 1 and x = 78.5: 0.707 * 0.707 = 0.5, so factor becomes 0.75.
            factor = Mathf.Sin((_off + random_off) / (1.0f / area.curve.freq_a.x * 100.0f)) * Mathf.Cos((_off + random_off) / (1.0f / area.curve.freq_b.x * 100.0f));
            factor *= 0.5f;
            factor += 0.5f;
            angle = Mathf.Cos((_off + random_off) / (1.0f / area.curve.freq_a.y * 100.0f)) * Mathf.Sin((_off + random_off) / (1.0f / area.curve.freq_b.y * 100.0f));
            angle *= 0.5f;
            angle += 0.5f;
            // The curve limits are stored as ten-thousandths: factor bends the track sideways,
            // angle vertically.
            curve_target.x = area.curve.min.x / 10000.0f + factor * (area.curve.max.x / 10000.0f - area.curve.min.x / 10000.0f);
            // For example, min.x -10000 and max.x 10000 with factor 0.75 give curve_target.x = -1
            // + 0.75 * 2 = 0.5.
            curve_target.y = area.curve.min.y / 10000.0f + angle * (area.curve.max.y / 10000.0f - area.curve.min.y / 10000.0f);
            // The sideways bend follows its target at once. The vertical bend snaps only when
            // curve_immediate is set, eases over about 5 s during Play, and holds its value in
            // other states.
            curve_world.x = curve_target.x;
            if (curve_immediate) {
                curve_world.y = curve_target.y;
            }
            else if (state == GameState.Play) {
                curve_world.y = Mathf.SmoothDamp(curve_world.y, curve_target.y, ref curve_spd.y, 5, 500);
            }
            // curve_immediate is cleared each frame, so a snap lasts one frame.
            curve_immediate = false;
            // ExitFrontend never writes the curve here and keeps the last value. curve_factor
            // scales both axes and only eases toward 1 during Play.
            if (state != GameState.ExitFrontend) Shader.SetGlobalVector("curve", new Vector4(curve_world.x * curve_factor, curve_world.y * curve_factor, 0, 0));
            if (state == GameState.Play) {
                curve_factor = Mathf.SmoothDamp(curve_factor, 1.0f, ref curve_factor_spd, 5, 500);
            }
        } else {
            if (state != GameState.ExitFrontend) Shader.SetGlobalVector("curve", new Vector4(0, 0, 0, 0));
        }
        // Menu-style states use white ambient and fog with fog_factor 1. Outside ExitFrontend they
        // also reset the curve to zero, overriding the curve set above in the same frame.
        if (flat_ambient) {
            Shader.SetGlobalColor("amb_color", new Color(1, 1, 1, 1));
            Shader.SetGlobalColor("fog_color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
            Shader.SetGlobalFloat("fog_factor", 1.0f);
            if (state != GameState.ExitFrontend) Shader.SetGlobalVector("curve", new Vector4(0, 0, 0, 0));
        } else {
            area_descriptor area = _gamedata.get_blocks_area_descriptor(false);
            if (area != null) {
                // During a quest the area's quest ambient colour is used; the camera background is
                // matched to the fog colour. Nothing is set when the descriptor is null.
                Shader.SetGlobalColor("amb_color", _gamedata.quest != null ? area.ambient.quest_ambient_color : area.ambient.ambient_color);
                Shader.SetGlobalColor("fog_color", area.ambient.fog_color);
                Shader.SetGlobalFloat("fog_factor", area.ambient.fog_factor);
                if (Camera.main != null) {
                    Camera.main.backgroundColor = area.ambient.fog_color;
                }
            }
        }
        if (state != GameState.StartGame && sky != null) {
            area_descriptor area = _gamedata.get_amb_area_descriptor();
            Vector3 pos;
            pos = sky.transform.localPosition;
            // Keeps the sky at sky_distance * clip_factor ahead of _off, so it moves with the run
            // and is pulled in along with the far clip.
            pos.z = area.ambient.sky_distance * _gamedata.clip_factor + _off;
            sky.transform.localPosition = pos;
        }
        // coin_pitch goes back to 0 once coin_pitch_timer runs out.
        if (coin_pitch_timer > 0) {
            coin_pitch_timer -= Time.deltaTime;
            if (coin_pitch_timer <= 0.0f) {
                coin_pitch = 0.0f;
            }
        }
        // Polls jukebox.check_availability every 5 s once fetch_timer is positive; at 0 or less it
        // never fires from here.
        if (fetch_timer > 0.0f) {
            fetch_timer -= Time.deltaTime;
            if (fetch_timer <= 0.0f) {
                jukebox.check_availability();
                fetch_timer = 5;
            }
        }
        check_lives_timer();
        // Volume eases toward 1 - fade_white over about 0.1 s: a fade of 0.4 targets 0.6, and full
        // white silences the music.
        audio_source.volume = Mathf.SmoothDamp(audio_source.volume, 1.0f - _gamedata.fade_white, ref vol_dmp, 0.1f, 500);
    }

    void check_quest_completion(){
        // Without an active quest there is nothing to check.
        if (_gamedata.quest == null) return;
        switch (_gamedata.quest.type){
            case QuestType.Run:
                // Run quests count whole meters, so 99.9 m counts as 99.
                _gamedata.quest_count = (int)_gamedata.temp_meters;
                break;
        }
        if (_gamedata.quest != null && _gamedata.quest_count >= (_gamedata.quest.get_target())){
            // quest_completion_time is reset to 0.5 on every call while the target is met, not
            // only the first time.
            quest_completion_time = 0.5f;
        }
        // With cheats on, the Space key sets the quest count straight to its target.
        if (_gamedata.cheats != 0 && Input.GetKeyDown(KeyCode.Space)) _gamedata.quest_count = _gamedata.quest.get_target();
    }
}
