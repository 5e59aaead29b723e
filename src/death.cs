/*
 * Drives the screen shown after the player dies. enter() rebuilds two posed copies of the current
 * character and resets the HUD panels. Update() then slides the second copy across the inner
 * camera, keeps the checkpoint buy button and its price current, and reveals the shop buttons
 * after a delay. UI events reach button_click as an action code in fn[0], which leads to buying a
 * checkpoint, the mini shop for four consumable items, the full shop, continuing with a life, or
 * rewarded videos. init() resolves every child transform once; Start() and enter() both call it
 * before anything else uses those fields. Coins, lives and item counts live in the game_data
 * singleton, which is saved after a charge is bought and after coins are doubled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class death : MonoBehaviour
{
    public Transform prefab_jafar;
    public Sprite[] icons;

    public Camera camera;
    bool pressed;
    /// <summary>
    /// Seconds left before Update shows the buttons and coin panels; only its initializer sets it,
    /// so the countdown runs once per component and is not restarted by enter().
    /// </summary>
    float wait_shop = 1.0f;
    bool route_ask;

    Transform distance;
    Transform attention;
    Transform reminder;
    bool reminded;
    Camera inner_cam;

    runner _game;
    input input_class;
    game_data _gamedata;

    Transform man;
    Transform man_point;

    Transform cam_man;
    /// <summary>
    /// X offset the sliding model starts from; enter() sets it to 999.9 and Update adds the slide
    /// distance to it.
    /// </summary>
    float cam_man_pos;
    float cam_man_dmp;
    /// <summary>
    /// Counts down from 1.0 in Update; while it runs, the model slides, and when it reaches zero
    /// the "shop_armour" animation plays once.
    /// </summary>
    float cam_man_wait_pos;

    parameters_run parms;

    bool initialized;

    Transform jafar;
    Transform chr;
    Transform cam_chr;
    /// <summary>
    /// Set false by enter(); while false, Update shows the continue button instead of the play
    /// button.
    /// </summary>
    bool _continue;

    /// <summary>
    /// Selected mini-shop page, 1 to 4, matching _buttons[current_items - 1]; the shown code only
    /// ever assigns values in that range.
    /// </summary>
    int current_items;

    Transform canvas;
    Transform _shop_mini;
    Transform shop_item;
    Transform newpath;
    Transform buy_button;
    Transform checkpoint;
    Transform buttons;
    Transform button_play;
    /// <summary>
    /// Page buttons in page order; each has a "hi" child used as the selection highlight.
    /// </summary>
    Transform[] _buttons;
    Transform button_continue;
    Transform panel_coins;
    Transform panel_coins_collected;
    Image _shop_mini_icon;
    Transform _shop_mini_buttons;
    Text _shop_mini_title;

	arthur_shop_items shop_items;

    public Transform prefab_parameters;

    video_jukebox jukebox;
    Transform route_play_btn;
    Transform route_buy_btn;

    /// <summary>
    /// Called each time the screen opens. Old model instances are destroyed first, so repeated
    /// calls never pile up copies under man or cam_man.
    /// </summary>
    public void enter()
    {
        reminded = false;
        init();

        _continue = false;
        if (jafar != null) { Destroy(jafar.gameObject); jafar = null; }
        if (chr != null) { Destroy(chr.gameObject); chr = null; }
        if (cam_chr != null) { Destroy(cam_chr.gameObject); cam_chr = null; }

        jafar = Instantiate(prefab_jafar, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)) as Transform;
        jafar.SetParent(man);
        jafar.transform.localPosition = new Vector3(-0.125f, 0, 0.125f);
        jafar.transform.localRotation = new Quaternion(0, 0, 0, 1);

        // Resets the distance, coin and collected-coin HUD panels for this death.
        distance.transform.FindChild("panel_dst").gameObject.GetComponent<hud_distance>().reset();
        panel_coins.gameObject.GetComponent<hud_coins>().reset();
        panel_coins_collected.gameObject.GetComponent<hud_coins_collected>().reset();

		// The character prefab is picked by current_character; the naked model or the skin for
		// current_armour is then instantiated from it. The same choice is repeated for the second
		// copy below.
		GameObject _char = parms.gameObject.GetComponent<arthur_shop_items>().characters[(int)_gamedata.plr_data.current_character].gameObject;
        chr = Instantiate(_game.get_player_run().get_naked() ? _char.GetComponent<arthur_character>().naked :
														_char.GetComponent<arthur_character>().skins[(int)_gamedata.plr_data.current_armour], 
						new Vector3(0, 0, 0), Quaternion.Euler(0, 180, 0)) as Transform;
        chr.SetParent(man);
        chr.transform.localPosition = new Vector3(0.125f, 0, 0);
        chr.transform.localRotation = Quaternion.Euler(0, 180, 0);

        // This call leaves out inactive children, unlike the second copy's search below, which
        // passes true; every "Wings" renderer found is hidden.
        Transform[] ts = chr.GetComponentsInChildren<Transform>();
        foreach (Transform t in ts)
        {
            if (t.name.Contains("Wings"))
            {
                t.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
            }
        }

        // This copy carries the current shield and weapon and starts on "Dead". The copy under
        // cam_man gets -1 for both and starts on "Run".
        int s = (int)_gamedata.plr_data.current_shield;
        int w = (int)_gamedata.plr_data.current_weapon;
        if (_game.get_player_run().get_naked())
            chr.gameObject.GetComponent<arthur>().set_dress(false);
        chr.gameObject.GetComponent<arthur>().set_shield(s);
        chr.gameObject.GetComponent<arthur>().set_weapon(w);
        chr.gameObject.GetComponent<arthur>().set_shop(true);
        chr.gameObject.GetComponent<arthur>().set_init_anim("Dead");

        cam_chr = Instantiate(_game.get_player_run().get_naked() ? _char.GetComponent<arthur_character>().naked :
																_char.GetComponent<arthur_character>().skins[(int)_gamedata.plr_data.current_armour], 
							new Vector3(0, 0, 0), Quaternion.Euler(0, 180, 0)) as Transform;
        cam_chr.SetParent(cam_man);
        cam_chr.transform.localPosition = new Vector3(0, 0, 0);
        cam_chr.transform.localRotation = Quaternion.Euler(0, -90, 0);
        cam_chr.transform.localScale = new Vector3(1, 1, 1);


        Transform[] ts2 = cam_chr.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in ts2)
        {
            if (t.name.Contains("Wings"))
            {
                t.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
            }
        }

        if (_game.get_player_run().get_naked())
            cam_chr.gameObject.GetComponent<arthur>().set_dress(false);
        cam_chr.gameObject.GetComponent<arthur>().set_shield(-1);
        cam_chr.gameObject.GetComponent<arthur>().set_weapon(-1);
        cam_chr.gameObject.GetComponent<arthur>().set_shop(true);
        cam_chr.gameObject.GetComponent<arthur>().set_init_anim("Run");

        // Only x is changed. y and z keep the position init() gave cam_man, and Update slides x
        // from cam_man_pos as cam_man_wait_pos counts down.
        Vector3 pp = cam_man.transform.localPosition;
        cam_man_pos = pp.x = 999.9f;
        cam_man_wait_pos = 1.0f;
        cam_man.transform.localPosition = pp;
        cam_man_dmp = 0;

        checkpoint.gameObject.SetActive(false);
        attention.gameObject.SetActive(false);
        // The attention panel appears only while the first checkpoint is still unused and a
        // checkpoint offset is valid. While it shows, button_click ignores every code in its
        // second switch.
        if (!_gamedata.plr_data.first_checkpoint && _gamedata.valid_checkpoint_offset > 0)
        {
            attention.gameObject.SetActive(true);
        }
        reminder.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs its body only once, guarded by initialized. parms is read from the runner here, then
    /// replaced further down by the parameters_run on prefab_parameters, and shop_items comes from
    /// that same object.
    /// </summary>
    void init()
    {
        if (!initialized)
        {
            _gamedata = game_data.Instance();
            _game = GameObject.Find("game").GetComponent<runner>();
            input_class = gameObject.GetComponent<input>();
            parms = _game.get_parms();

            distance = transform.FindChild("distance");
            attention = transform.FindChild("attention");
            reminder = transform.FindChild("reminder");
            man_point = distance.transform.FindChild("panel_dst").transform.FindChild("point");
            attention.gameObject.SetActive(false);
            reminder.gameObject.SetActive(false);

            // The point's world position goes to viewport space through camera and back to world
            // space through the same camera; the result becomes cam_man's local position.
            RectTransform rt = man_point.GetComponent<RectTransform>();
            Vector3 v3_pos = man_point.transform.position;
            inner_cam = transform.FindChild("inner_cam").gameObject.GetComponent<Camera>();
            v3_pos = camera.WorldToViewportPoint(v3_pos);

            man = transform.FindChild("_man_");
            cam_man = transform.FindChild("inner_cam").transform.FindChild("cam_man");

            v3_pos = camera.ViewportToWorldPoint(v3_pos);
            cam_man.transform.localPosition = v3_pos;

            initialized = true;

            jukebox = _game.get_jukebox();

            canvas = transform.FindChild("Canvas");
            buttons = canvas.transform.FindChild("buttons");

            _buttons = new Transform[4];
            _buttons[0] = buttons.transform.FindChild("btn_boots");
            _buttons[1] = buttons.transform.FindChild("btn_shields");
            _buttons[2] = buttons.transform.FindChild("btn_weapons");
            _buttons[3] = buttons.transform.FindChild("btn_owls");

            // Every highlight is cleared here, and only the first page's highlight is turned back
            // on at the end, matching current_items = 1.
            for (int i = 0; i < 4; ++i)
            {
                _buttons[i].transform.FindChild("hi").gameObject.SetActive(false);
            }

            button_play = buttons.transform.FindChild("btn_play");
            button_continue = buttons.transform.FindChild("btn_continue");

            inner_cam.gameObject.SetActive(false);
            distance.gameObject.SetActive(false);
            button_play.gameObject.SetActive(false);
            button_continue.gameObject.SetActive(false);

            newpath = transform.FindChild("newpath");
            buy_button = distance.transform.FindChild("panel_dst").transform.FindChild("buy");
            checkpoint = distance.transform.FindChild("panel_dst").transform.FindChild("checkpoint");
            checkpoint.gameObject.SetActive(false);
            buy_button.gameObject.SetActive(false);
            panel_coins = canvas.transform.FindChild("panel_coins");
            panel_coins_collected = canvas.transform.FindChild("panel_coins_collected");
            _shop_mini = canvas.transform.FindChild("shop_mini");
            _shop_mini_buttons = _shop_mini.transform.FindChild("buttons");
            _shop_mini_icon = _shop_mini.transform.FindChild("icon").gameObject.GetComponent<Image>();
            _shop_mini_title = _shop_mini.transform.FindChild("title").gameObject.GetComponent<Text>();
            parms = prefab_parameters.gameObject.GetComponent<parameters_run>();
            shop_items = parms.gameObject.GetComponent<arthur_shop_items>();
            current_items = 1;
            _buttons[0].transform.FindChild("hi").gameObject.SetActive(true);
        }
    }

	// Use this for initialization
	void Start ()
	{
        init();
    }

    public void button_over()
    {
    }


    /// <summary>
    /// Buys when coins cover get_checkpoint_cost(), or for free while first_checkpoint is false.
    /// Otherwise it switches the game to the Store state. On success it hides newpath and the buy
    /// button and shows the checkpoint marker; checkpoint_bought also makes Update keep the button
    /// hidden.
    /// </summary>
    public void button_buy()
    {
        if ((int)_gamedata.plr_data.coins >= _gamedata.get_checkpoint_cost() || !_gamedata.plr_data.first_checkpoint)
        {
            _game.buy_checkpoint();
            newpath.gameObject.SetActive(false);
            buy_button.gameObject.SetActive(false);
            panel_coins.gameObject.GetComponent<hud_coins>().reset();
            checkpoint.gameObject.SetActive(true);
            _gamedata.checkpoint_bought = true;
        }
        else
        {
            _game.action(GameState.Store, GameState.Null);
        }
    }

    void mini_folded()
    {
        Debug.Log("shop-mini folded");
    }

    void mini_unfolded()
    {
        Debug.Log("shop-mini unfolded");


    }

    /// <summary>
    /// Fills the mini shop for current_items (1 to 4: wings, shields, weapons, owls) as the shop
    /// fills it for a page, highlights its button and shows how many of the item the player holds.
    /// </summary>
    void set_items()
    {
        item_recharge ir = null;
        _shop_mini.gameObject.SetActive(true);
        // The icon index is offset by the page number, so page 2 uses icons[ICON_ITEMS_SET_AT +
        // 2].
        _shop_mini_icon.sprite = icons[ARTHUR_PAGES.ICON_ITEMS_SET_AT + current_items];
        switch (current_items)
        {
            case 1: ir = shop_items.shop_wings_recharge; _shop_mini_title.text = _gamedata.plr_data.wings.ToString(); break;
            case 2: ir = shop_items.shop_shields_recharge; _shop_mini_title.text = _gamedata.plr_data.shields.ToString(); break;
            case 3: ir = shop_items.shop_weapons_recharge; _shop_mini_title.text = _gamedata.plr_data.ammos.ToString(); break;
            case 4: ir = shop_items.shop_owls_recharge; _shop_mini_title.text = _gamedata.plr_data.owls.ToString(); break;
        }

        // Lights only the selected page's highlight; for current_items 3 that is _buttons[2].
        for (int i = 0; i < 4; ++i)
        {
            _buttons[i].transform.FindChild("hi").gameObject.SetActive(i == current_items - 1);
        }

        // Button names are 1-based, so charge 0 fills "buy_short_1" and "coins_price_1".
        for (int i = 0; i < ir.charges.Length; i++)
        {
            Transform coins_price = _shop_mini_buttons.transform.FindChild("coins_price_" + (i + 1).ToString());
            Transform buy_btn = _shop_mini_buttons.transform.FindChild("buy_short_" + (i + 1).ToString());
            if (coins_price != null)
            {
                coins_price.gameObject.GetComponent<Text>().text = ir.charges[i].cost.ToString();
            }
            if (buy_btn != null)
            {
                buy_btn.transform.FindChild("txt").gameObject.GetComponent<Text>().text = "+" + ir.charges[i].units.ToString();
            }
        }
    }

    /// <summary>
    /// _id indexes the selected page's charges array and must be inside it. Example: coins 120 and
    /// a charge costing 50 for 3 units leaves 70 coins, adds 3 to the item and shows the new count.
    /// If the player can't afford it, the game switches to the Store state instead.
    /// </summary>
    public void button_buy_charge(int _id)
    {
        Debug.Log("buy charge " + _id.ToString());
        item_recharge ir = null;

        _shop_mini.gameObject.SetActive(true);
        switch (current_items)
        {
            case 1: ir = shop_items.shop_wings_recharge; break;
            case 2: ir = shop_items.shop_shields_recharge; break;
            case 3: ir = shop_items.shop_weapons_recharge; break;
            case 4: ir = shop_items.shop_owls_recharge; break;
        }

        // ir is null only if current_items is outside 1 to 4; the null test sends that case to the
        // Store branch.
        if (ir != null && (int)_gamedata.plr_data.coins >= ir.charges[_id].cost)
        {
            _gamedata.consume_coins(ir.charges[_id].cost);
            _game.spend_coins();
            switch (current_items)
            {
                case 1: _gamedata.collect_wings(ir.charges[_id].units); _shop_mini_title.text = _gamedata.plr_data.wings.ToString(); break;
                case 2: _gamedata.collect_shields(ir.charges[_id].units); _shop_mini_title.text = _gamedata.plr_data.shields.ToString(); break;
                case 3: _gamedata.collect_ammos(ir.charges[_id].units); _shop_mini_title.text = _gamedata.plr_data.ammos.ToString(); break;
                case 4: _gamedata.collect_owls(ir.charges[_id].units); _shop_mini_title.text = _gamedata.plr_data.owls.ToString(); break;
            }
            // Both player data and game data are saved, so the spent coins and the gained units
            // are stored together.
            _gamedata.plr_data.save();
            _gamedata.save();
        }
        else
        {
            _game.action(GameState.Store, GameState.Null);
        }
    }


	/// <summary>
	/// fn[0] is the action code. While route_ask is set, only 999, 1000 and 1001 pass the gate, and
	/// neither switch has a case for them. The first switch handles the reminder and the checkpoint
	/// purchase. The second runs only while neither the attention nor the reminder panel is shown.
	/// </summary>
	public void button_click (int[] fn)
	{
		if (!route_ask || fn[0] == 999 || fn[0] == 1000 || fn[0] == 1001)
        {
            switch (fn[0])
            {
                case 101:
                    if (reminder.gameObject.activeSelf)
                    {
                        reminder.gameObject.SetActive(false);
                    }
                    break;
                // 101 only hides the reminder, and 102 leaves through close_death(false); both act
                // only while the reminder is shown. That reminder is the one death_continue
                // opened.
                case 102:
                    if (reminder.gameObject.activeSelf)
                    {
                        _game.close_death(false);
                    }
                    break;
                // Ignored while the reminder is up. Hiding attention here lets the second switch
                // run for later clicks; 500 itself has no case there.
                case 500:
                    if (!reminder.gameObject.activeSelf)
                    {
                        this.button_buy();
                        attention.gameObject.SetActive(false);
                    }
                    break;
            }

            if (!attention.gameObject.activeSelf && !reminder.gameObject.activeSelf)
            {
                switch (fn[0])
                {
                    // Saves the current runner state in shop_enter before moving to the Shop
                    // state.
                    case 400:
                        _gamedata.shop_enter = _game.get_state();
                        _game.action(GameState.Shop, GameState.Null);
                        break;
                    // When no jukebox is cached yet, this click only fetches it and plays nothing.
                    // Otherwise it plays a video with context 3, which video_completed answers by
                    // doubling the coins from this run.
                    case 2000:
                        if (jukebox == null)
                        {
                            jukebox = _game.get_jukebox();
                        }
                        else
                        {
                            jukebox.play_video(gameObject, -1, 3);
                        }
                        break;
                    // With a life left, one is consumed, the time is recorded and saved, and
                    // close_death(true) is called. With no lives, a context 2 video plays if one
                    // is available, and video_completed passes it to the runner. If no video is
                    // available, nothing happens.
                    case 100:
                        if ((int)_gamedata.plr_data.lives > 0)
                        {
                            _gamedata.consume_lives();
                            _gamedata.save_lives_time_now();
                            _gamedata.save();
                            _game.close_death(true);
                        }
                        else
                        {
                            if (jukebox.get_video_available())
                            {
                                _gamedata.fade_white = 0.99f;
                                jukebox.play_video(gameObject, -1, 2);
                            }
                            else
                            {
                            }
                        }
                        break;

                    case 99:
                        this.death_continue();
                        break;

                    // Codes 1 to 4 select the mini-shop page directly, so fn[0] becomes
                    // current_items.
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        current_items = fn[0];
                        set_items();
                        break;

                }
            }
        }
	}

    /// <summary>
    /// The first call shows the reminder when a checkpoint is valid, affordable, not bought and not
    /// over. Any later call, or any call where one of those fails, closes the screen with
    /// close_death(false). reminded is cleared only in enter().
    /// </summary>
    public void death_continue()
    {
        if (!reminded && _gamedata.valid_checkpoint_offset > 0 && (int)_gamedata.plr_data.coins >= _gamedata.get_checkpoint_cost() && !_gamedata.checkpoint_bought && !_gamedata.checkpoint_over)
        {
            reminder.gameObject.SetActive(true);
            reminded = true;
        }
        else
        {
            _game.close_death(false);
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        // The slide distance is (1 - cam_man_wait_pos) times 0.25, or times 0.1 once
        // checkpoint_over is set. Example: with the wait at 0.6, x is cam_man_pos + 0.4 * 0.25 =
        // cam_man_pos + 0.1. The wait can end slightly below zero, leaving the offset just past
        // 0.25.
        Vector3 pp = cam_man.transform.localPosition;
        pp.x = cam_man_pos + (1.0f - cam_man_wait_pos) * (_gamedata.checkpoint_over ? 0.1f : 0.25f);
        cam_man.transform.localPosition = pp;
        if (cam_man_wait_pos > 0)
        {
            cam_man_wait_pos -= Time.deltaTime;
            // This fires on the single frame the wait crosses zero; the outer test then stays
            // false, so "shop_armour" is not started again.
            if (cam_man_wait_pos <= 0)
            {
                Animator animator = cam_chr.gameObject.GetComponent<Animator>();
                animator.Play("shop_armour");
            }
        }

        if (route_ask)
        {
            if (jukebox == null)
            {
                jukebox = _game.get_jukebox();
            }
            if (jukebox == null || !jukebox.get_video_available())
            {
                route_play_btn.gameObject.SetActive(false);
            }

            if ((int)_gamedata.plr_data.coins < 100)
            {
                route_buy_btn.gameObject.SetActive(false);
            }

            if ((int)_gamedata.plr_data.coins >= 100)
            {
                route_buy_btn.gameObject.SetActive(true);
                route_play_btn.gameObject.SetActive(false);
            }
            else if (jukebox != null && jukebox.get_video_available())
            {
                route_play_btn.gameObject.SetActive(true);
                route_buy_btn.gameObject.SetActive(false);
            }

        }

        if (!_continue)
        {
            button_play.gameObject.SetActive(false);
            button_continue.gameObject.SetActive(true);
        }
        distance.gameObject.SetActive(true);
        inner_cam.gameObject.SetActive(true);

        // The "free" label and the price are reset to their defaults each frame, then changed
        // below when the checkpoint is free.
        buy_button.transform.FindChild("buy_btn").FindChild("free").gameObject.SetActive(false);
        buy_button.transform.FindChild("buy_btn").transform.FindChild("coins_price").gameObject.SetActive(true);
        if (!_gamedata.checkpoint_bought && !_gamedata.checkpoint_over)
        {
            buy_button.gameObject.SetActive(true);
            int cost = _gamedata.get_checkpoint_cost();
            // While the first checkpoint is unused the cost is forced to 0, matching the free
            // purchase button_buy allows, and the "free" label replaces the price.
            if (!_gamedata.plr_data.first_checkpoint)
                cost = 0;
            if (cost <= 0)
            {
                buy_button.transform.FindChild("buy_btn").FindChild("free").gameObject.SetActive(true);
                buy_button.transform.FindChild("buy_btn").transform.FindChild("coins_price").gameObject.SetActive(false);
            }
            else
            {
                buy_button.transform.FindChild("buy_btn").transform.FindChild("coins_price").transform.FindChild("coins_price").gameObject.GetComponent<Text>().text =
                            cost.ToString();
            }
        }
        else
        {
            // A checkpoint bought while not over keeps its marker shown; in both cases the buy
            // button stays hidden.
            if (_gamedata.checkpoint_bought && !_gamedata.checkpoint_over)
            {
                checkpoint.gameObject.SetActive(true);
            }
            buy_button.gameObject.SetActive(false);
        }


        // After about one second of frames, the buttons and coin panels are turned on every frame.
        if (wait_shop > 0)
        {
            wait_shop -= Time.deltaTime;
        }
        else
        {
            buttons.gameObject.SetActive(true);
            panel_coins.gameObject.SetActive(true);
            panel_coins_collected.gameObject.SetActive(true);
        }

        
    }

    /// <summary>
    /// The failure context is not checked; every failed video only sets fade_white.
    /// </summary>
    public void video_failed(int ctx)
    {
        _gamedata.fade_white = 0.99f;
    }

    public void music_stop()
    {
        GameObject game_music = GameObject.Find("GameMusic");
        if (game_music)
        {
            game_music.GetComponent<AudioSource>().Stop();
        }
    }

    /// <summary>
    /// Does nothing when the music setting is 0. Both music methods act only if an object named
    /// "GameMusic" exists.
    /// </summary>
    public void music_play()
    {
        if (_gamedata.music == 0) return;
        GameObject game_music = GameObject.Find("GameMusic");
        if (game_music)
        {
            game_music.GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Context 2 is passed to the runner, and context 4 does nothing. Context 3 adds this run's
    /// temp_coins to the saved coins and then doubles temp_coins. Example: coins 100 and temp_coins
    /// 40 become coins 140 and temp_coins 80. Both HUD coin panels are reset before the coins
    /// change.
    /// </summary>
    public void video_completed(int ctx)
    {
        switch (ctx)
        {
            case 2: _game.video_completed(ctx); break;
            case 4:
                break;
            case 3:
                panel_coins.gameObject.GetComponent<hud_coins>().reset();
                panel_coins_collected.gameObject.GetComponent<hud_coins_collected>().reset();
            player_data d = _gamedata.plr_data;
            // ObscuredInt is read as int, the coins are added, and the sum is cast back so it can
            // be stored in the player data.
            d.coins = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)((int)d.coins + _gamedata.temp_coins);
            _gamedata.temp_coins *= 2;
                _gamedata.plr_data.save();
            _gamedata.save();
                _gamedata.coins_doubled = true;
                _gamedata.fade_white = 0.99f;
                break;
        }
    }
}
