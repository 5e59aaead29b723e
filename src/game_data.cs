using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The game's own state and settings: one instance, reached through Instance(), that every
/// screen and the run share.
/// </summary>
public class game_data {
	static game_data	_instance;

	/// <summary>
	/// Raised by assign_bonus for each bonus type; runner.Start hooks them before Instance().
	/// </summary>
	public static Action<bonus_data>	OnAssignBonusCollectible, OnAssignBonusQuestCollectible, OnAssignBonusArmour,
										OnAssignBonusMagnet, OnAssignBonusAmmos, OnAssignBonusChests, OnAssignBonusShields,
										OnAssignBonusOwls, OnAssignBonusCoins, OnAssignBonusCarpet, OnAssignBonusDoubleCoins,
										OnAssignBonusDoubleScore;

	// player
	public player_data	plr_data;
	public int			lives_max = 10;
	/// <summary>Minutes after lives_time until lives refill.</summary>
	public int			lvs_time = 20;
	public DateTime		lives_time;
	/// <summary>The mission counters, by ItemCounter.</summary>
	public float[]		counters = new float[(int)ItemCounter.collectibles + 1];
	public bool			wear_shield;
	public bool			wear_weapon;

	// settings
	public int			sounds = 1;
	public int			music = 1;
	public int			notifies = 1;
	public int			cheats;
	public int			rated;
	/// <summary>1 on the first start of the game ever, else 0.</summary>
	public int			real_first_boot;
	/// <summary>When the daily prizes last rolled over; the day starts at its time of day.</summary>
	public DateTime		first_date;

	// run state
	public float		temp_score;
	public int			temp_coins;
	public float		temp_meters;
	public float		area_meters;
	public bool			coins_doubled;
	public int			score_mode;
	public bool			tutorial_play;
	public bool			tutorial_done;
	public int			current_tutorial_msg;
	/// <summary>How many "str_tip_" strings the language pack holds.</summary>
	public int			num_tips;
	public bool			play_pressed;
	public bool			play_clicked;
	public float		fade_white = 1f;
	public float		fade_wait;
	public int			fade_idx;
	public float		drag_time;
	public float		clip_factor = 1f;
	public float		average_fps;
	public bool			reset_dampers;
	public Texture2D	screen_texture;
	public int			ar_camera_step;
	/// <summary>0: the map from the menu, 1: the map after a death.</summary>
	public int			map_mode;
	public GameState	shop_enter = GameState.FrontEnd;
	public int			shop_news;
	public bool			open_prize;
	public int			book_prize;
	public bool			purchase_wait;
	public bool			saveme_elapsed;

	// areas and checkpoints
	public area_descriptor	spawn_area;
	public int			valid_checkpoint_offset;
	public bool			checkpoint_bought;
	public bool			checkpoint_over;
	public ObscuredInt	continue_cost = 1;
	public int			over_pattern;
	public int			over_pattern_len;
	public int			doors_over;
	area_descriptor[]	area_descriptors = new area_descriptor[0];
	area_data[]			areas = new area_data[0];

	// quests
	public quest_descriptor	quest;
	public int			quest_count;

	// scores
	public int			newrecord_score;
	public int			newrecord_distance;
	public bool			use_playservice;
	public bool			playservice_connected;
	public int			playservice_rank = -1;
	public bool			leaderboard_loading;
	public bool			leaderboard_loaded;
	public bool			leaderboard_updated;
	/// <summary>Score (0) and distance (1) tables of 50 entries, best first.</summary>
	hiscore_item[][]	hiscores;
	static readonly string[]	leaderboard_ids = {"leaderboard_score", "leaderboard_distance"};

	// store
	public List<GoogleProductTemplate>	products_list;
	/// <summary>Eight discount slots: the item's skudisc_id (0 is empty) and when it started.</summary>
	public int[]		discounts_items = new int[8];
	public DateTime[]	discounts = new DateTime[8];

	// strings
	Dictionary<string, locale_string>	strings = new Dictionary<string, locale_string>();

	AudioSource			music_source;
	static readonly BonusType[]	game_bonuses = {BonusType.Crystal, BonusType.Coins, BonusType.Ammos, BonusType.Shields, BonusType.Owls, BonusType.Wings,
		BonusType.Armour, BonusType.DoubleCoins, BonusType.DoubleScore, BonusType.Magnet, BonusType.Carpet, BonusType.Chest};
	static readonly BonusType[]	prize_bonuses = {BonusType.Coins, BonusType.Ammos, BonusType.Shields, BonusType.Owls, BonusType.Potions, BonusType.Collectible};

	public static game_data Instance() {
		if (_instance == null) {_instance = new game_data();}
		return _instance;
	}

	/// <summary>
	/// Reads back the player, the settings, the scores, the discounts and the timers that an
	/// earlier instance saved.
	/// </summary>
	game_data() {
		plr_data = new player_data();
		plr_data.load();

		sounds = ObscuredPrefs.GetInt("sounds", 1);
		music = ObscuredPrefs.GetInt("music", 1);
		notifies = ObscuredPrefs.GetInt("notifies", 1);
		cheats = ObscuredPrefs.GetInt("cheats", 0);
		rated = ObscuredPrefs.GetInt("rated", 0);
		use_playservice = PlayerPrefs.GetInt("plrsvc", 0) != 0;
		tutorial_done = PlayerPrefs.GetInt("tutorial_done", 0) != 0;
		continue_cost = ObscuredPrefs.GetInt("ccost", 1);
		for (int i = 0; i < counters.Length; i++) {counters[i] = ObscuredPrefs.GetFloat("cnt_" + i, 0);}

		real_first_boot = ObscuredPrefs.HasKey("first_boot") ? 0 : 1;
		ObscuredPrefs.SetInt("first_boot", 1);

		lives_time = DateTime.FromBinary(ObscuredPrefs.GetLong("lvstime", DateTime.Now.ToBinary()));
		if (ObscuredPrefs.HasKey("daydt")) {
			first_date = DateTime.FromBinary(ObscuredPrefs.GetLong("daydt"));
		} else {
			first_date = DateTime.Now;
			ObscuredPrefs.SetLong("daydt", first_date.ToBinary());
			generate_daily_sequence();
		}

		hiscores = new hiscore_item[leaderboard_ids.Length][];
		for (int m = 0; m < hiscores.Length; m++) {
			hiscores[m] = new hiscore_item[50];
			for (int i = 0; i < hiscores[m].Length; i++) {
				hiscores[m][i] = new hiscore_item();
				string k = "hs_" + m + "_" + i;
				hiscores[m][i].set(ObscuredPrefs.GetString(k + "n", string.Empty), ObscuredPrefs.GetInt(k + "s", 0), ObscuredPrefs.GetInt(k + "f", 0), ObscuredPrefs.GetBool(k + "p", false));
			}
		}

		for (int i = 0; i < discounts_items.Length; i++) {
			discounts_items[i] = ObscuredPrefs.GetInt("disc_" + i, 0);
			discounts[i] = DateTime.FromBinary(ObscuredPrefs.GetLong("disct_" + i, 0));
		}
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// The runner on the "game" object, or null without one.
	/// </summary>
	runner game() {
		GameObject g = GameObject.Find("game");
		return g != null ? g.GetComponent<runner>() : null;
	}

	// ---------------------------------------------------------------- saving

	/// <summary>Saves the player and the mission counters.</summary>
	public void save() {
		plr_data.save();
		for (int i = 0; i < counters.Length; i++) {ObscuredPrefs.SetFloat("cnt_" + i, counters[i]);}
		ObscuredPrefs.Save();
	}

	/// <summary>Saves the settings.</summary>
	public void prefs_save() {
		ObscuredPrefs.SetInt("sounds", sounds);
		ObscuredPrefs.SetInt("music", music);
		ObscuredPrefs.SetInt("notifies", notifies);
		ObscuredPrefs.SetInt("cheats", cheats);
		ObscuredPrefs.SetInt("rated", rated);
		ObscuredPrefs.Save();
	}

	public void save_scores() {
		for (int m = 0; m < hiscores.Length; m++) {
			for (int i = 0; i < hiscores[m].Length; i++) {
				string k = "hs_" + m + "_" + i;
				ObscuredPrefs.SetString(k + "n", hiscores[m][i].name);
				ObscuredPrefs.SetInt(k + "s", hiscores[m][i].score);
				ObscuredPrefs.SetInt(k + "f", hiscores[m][i].face);
				ObscuredPrefs.SetBool(k + "p", hiscores[m][i].player);
			}
		}
		ObscuredPrefs.Save();
	}

	public void save_discounts() {
		for (int i = 0; i < discounts_items.Length; i++) {
			ObscuredPrefs.SetInt("disc_" + i, discounts_items[i]);
			ObscuredPrefs.SetLong("disct_" + i, discounts[i].ToBinary());
		}
		ObscuredPrefs.Save();
	}

	/// <summary>Starts the lives refill timer from now.</summary>
	public void save_lives_time_now() {
		lives_time = DateTime.Now;
		ObscuredPrefs.SetLong("lvstime", lives_time.ToBinary());
		ObscuredPrefs.Save();
	}

	// ---------------------------------------------------------------- settings

	public void set_sounds(int v) {sounds = v;}
	public void set_cheats(int v) {cheats = v;}

	/// <summary>Turns the music on or off; the clip on the music player starts or stops with it.</summary>
	public void set_music(int v) {
		music = v;
		if (music_source != null) {set_music(music_source.clip, music_source.loop);}
	}

	/// <summary>Turns notifications on or off; off cancels those scheduled.</summary>
	public void set_notifies(int v) {
		notifies = v;
		if (notifies == 0) {cancel_notifications();}
	}

	/// <summary>
	/// Starts clip on the music player, looped when loop is set; it is heard only while the music
	/// setting is on.
	/// </summary>
	public void set_music(AudioClip clip, bool loop) {
		if (music_source == null) {
			// The scene's "GameMusic" player, which the screens also stop and start.
			GameObject go = GameObject.Find("GameMusic");
			if (go == null) {go = new GameObject("GameMusic", typeof(AudioSource));}
			music_source = go.GetComponent<AudioSource>();
		}
		music_source.clip = clip;
		music_source.loop = loop;
		if (music != 0 && clip != null) {music_source.Play();} else {music_source.Stop();}
	}

	public DateTime get_first_date() {return first_date;}

	/// <summary>The day's three crystals to find (of the five slots), each a crystal of the bonus list.</summary>
	public void generate_daily_sequence() {
		bonus_list bl = (game() != null ? game().bonus_prefabs : null);
		int n = (bl != null && bl.crystals != null && bl.crystals.Length > 0) ? bl.crystals.Length : 1;
		for (int i = 0; i < plr_data.daily_crystals.Length; i++) {
			plr_data.daily_crystals[i] = (ushort)UnityEngine.Random.Range(0, n);
		}
	}

	// ---------------------------------------------------------------- player

	public void earn_coins(int n) {
		plr_data.coins += n;
		plr_data.earned_coins += n;
	}

	public void consume_coins(int n) {
		plr_data.coins -= n;
		plr_data.spent_coins += n;
	}

	public void consume_lives() {plr_data.lives--;}

	public void collect_potions(int n) {plr_data.potions += n;}
	public void collect_shields(int n) {plr_data.shields += n;}
	public void collect_ammos(int n) {plr_data.ammos += n;}
	public void collect_owls(int n) {plr_data.owls += n;}
	public void collect_wings(int n) {plr_data.wings += n;}
	public void collect_chests(int n) {plr_data.chests += n;}

	public void consume_shields() {plr_data.shields--; counters[(int)ItemCounter.shields_used]++;}
	public void consume_ammos() {plr_data.ammos--; counters[(int)ItemCounter.ammo_used]++;}
	public void consume_wings() {plr_data.wings--; counters[(int)ItemCounter.double_jumps]++;}
	public void consume_owls() {plr_data.owls--; counters[(int)ItemCounter.owls_used]++;}
	public void consume_armours() {counters[(int)ItemCounter.lost_armors]++;}
	public void consume_magnet() {counters[(int)ItemCounter.magnets_used]++;}
	public void consume_carpet() {counters[(int)ItemCounter.carpets_used]++;}

	public bool owned_card(int id) {return plr_data.check_card_owned(id);}

	public void count_jumps() {counters[(int)ItemCounter.jumps]++;}
	public void count_rolls() {counters[(int)ItemCounter.rolls]++;}
	public void count_slot_changes() {counters[(int)ItemCounter.slot_changes]++;}

	/// <summary>A crashed jar or chest counts for a Crash quest.</summary>
	public void crash_jar() {
		counters[(int)ItemCounter.jars_crashed]++;
		if (quest != null && quest.type == QuestType.Crash) {quest_count++;}
	}
	public void crash_chest() {
		counters[(int)ItemCounter.chests_crashed]++;
		if (quest != null && quest.type == QuestType.Crash) {quest_count++;}
	}

	/// <summary>Keeps the best score reached.</summary>
	public void reach_score(int score) {
		counters[(int)ItemCounter.reach_score] = Mathf.Max(counters[(int)ItemCounter.reach_score], score);
	}

	/// <summary>Adds dt to the time run at full speed.</summary>
	public void reach_max_speed(float dt) {counters[(int)ItemCounter.max_speed_time] += dt;}

	// ---------------------------------------------------------------- bonuses

	/// <summary>
	/// A bonus for the track: any run bonus; one released by an object (not external: the map's
	/// markers are) is never a crystal. In a Collect quest a marker's bonus is the quest collectible.
	/// </summary>
	public bonus_data choose_game_bonus(bool external) {
		if (external && quest != null && quest.type == QuestType.Collect) {return make_bonus(BonusType.QuestCollectible, 1);}
		int first = external ? 0 : 1;
		return make_bonus(game_bonuses[UnityEngine.Random.Range(first, game_bonuses.Length)], 1);
	}

	/// <summary>
	/// A bonus to win: one of the prizes when prize is set (else a run bonus), a collectible when
	/// collectible is set; its units are multiplied by mult.
	/// </summary>
	public bonus_data choose_bonus(bool prize, int mult, bool collectible = false) {
		BonusType[] list = prize ? prize_bonuses : game_bonuses;
		BonusType t = collectible ? BonusType.Collectible : list[UnityEngine.Random.Range(0, list.Length)];
		return make_bonus(t, mult);
	}

	/// <summary>
	/// A bonus of type t with its prefab from the runner's bonus list, and units from the run
	/// parameters (coin bags, ammos, wings) or 1, times mult.
	/// </summary>
	bonus_data make_bonus(BonusType t, int mult) {
		bonus_data b = new bonus_data();
		b.type = t;
		b.scale = 1;
		b.units = mult;
		Transform pt = (game() != null ? game().prefab_parameters : null);
		parameters_run parms = pt != null ? pt.GetComponent<parameters_run>() : null;
		if (parms != null) {
			if (t == BonusType.Coins) {b.units = parms.coinbag_units * mult;}
			if (t == BonusType.Ammos) {b.units = parms.ammo_units * mult;}
			if (t == BonusType.Wings) {b.units = parms.wings_units * mult;}
		}
		bonus_list bl = (game() != null ? game().bonus_prefabs : null);
		if (bl == null) {return b;}
		switch (t) {
			case BonusType.Coins: b.prefab = bl.bonus_money_bag; break;
			case BonusType.Ammos: b.prefab = bl.bonus_ammos; break;
			case BonusType.Shields: b.prefab = bl.bonus_shields; break;
			case BonusType.Owls: b.prefab = bl.bonus_owls; break;
			case BonusType.Wings: b.prefab = bl.bonus_wings; break;
			case BonusType.Armour: b.prefab = bl.bonus_armour; break;
			case BonusType.Potions: b.prefab = bl.bonus_potion; break;
			case BonusType.QuestCollectible: b.prefab = bl.quest_collectible; break;
			case BonusType.DoubleCoins: b.prefab = bl.bonus_double_coins; break;
			case BonusType.DoubleScore: b.prefab = bl.bonus_double_score; break;
			case BonusType.Magnet: b.prefab = bl.bonus_magnet; break;
			case BonusType.Carpet: b.prefab = bl.bonus_carpet; break;
			case BonusType.Chest: b.prefab = bl.bonus_chest; break;
			case BonusType.BossKey: b.prefab = bl.bonus_boss_key; break;
			case BonusType.Collectible:
				b.subtype = UnityEngine.Random.Range(0, bl.collectibles.Length);
				b.prefab = bl.collectibles[b.subtype];
				break;
			case BonusType.Crystal:
				b.subtype = UnityEngine.Random.Range(0, bl.crystals.Length);
				b.prefab = bl.crystals[b.subtype];
				break;
		}
		return b;
	}

	/// <summary>
	/// Gives a collected bonus (ctx 0: in a run, 1: a prize) and raises its callback. Run coins go
	/// to the run's coins, prize coins to the player's; ammos, shields and chests are counted by
	/// the runner's callbacks.
	/// </summary>
	public void assign_bonus(bonus_data b, int ctx) {
		switch (b.type) {
			case BonusType.Coins:
				if (ctx == 0) {temp_coins += b.units;} else {earn_coins(b.units);}
				OnAssignBonusCoins?.Invoke(b);
				break;
			case BonusType.Owls: collect_owls(b.units); OnAssignBonusOwls?.Invoke(b); break;
			case BonusType.Wings: collect_wings(b.units); break;
			case BonusType.Potions: collect_potions(b.units); break;
			case BonusType.Collectible:
				plr_data.collectibles[b.subtype] += Mathf.Max(b.units, 1);
				counters[(int)ItemCounter.collectibles]++;
				OnAssignBonusCollectible?.Invoke(b);
				break;
			case BonusType.QuestCollectible: OnAssignBonusQuestCollectible?.Invoke(b); break;
			case BonusType.Ammos: OnAssignBonusAmmos?.Invoke(b); break;
			case BonusType.Shields: OnAssignBonusShields?.Invoke(b); break;
			case BonusType.Armour: OnAssignBonusArmour?.Invoke(b); break;
			case BonusType.Magnet: OnAssignBonusMagnet?.Invoke(b); break;
			case BonusType.Carpet: OnAssignBonusCarpet?.Invoke(b); break;
			case BonusType.Chest: OnAssignBonusChests?.Invoke(b); break;
			case BonusType.DoubleCoins: OnAssignBonusDoubleCoins?.Invoke(b); break;
			case BonusType.DoubleScore: OnAssignBonusDoubleScore?.Invoke(b); break;
		}
	}

	// ---------------------------------------------------------------- areas and checkpoints

	/// <summary>The areas are the children of prefab_areas that carry an area_descriptor, in order.</summary>
	public void set_prefab_areas(Transform prefab_areas) {
		List<area_descriptor> l = new List<area_descriptor>();
		for (int i = 0; i < prefab_areas.childCount; i++) {
			area_descriptor ad = prefab_areas.GetChild(i).GetComponent<area_descriptor>();
			if (ad != null) {l.Add(ad);}
		}
		area_descriptors = l.ToArray();
		areas = new area_data[area_descriptors.Length];
		for (int i = 0; i < areas.Length; i++) {
			areas[i] = new area_data();
			areas[i].prefab_name = areas[i].localized_name = area_descriptors[i].gameObject.name;
		}
	}

	public int get_num_areas() {return areas.Length;}
	public area_data get_area(int i) {return areas[i];}
	public area_data get_current_area() {return areas[plr_data.current_area];}

	/// <summary>The area played: the runner's tutorial area in a tutorial run, else the player's area.</summary>
	public area_descriptor get_current_area_descriptor() {
		if (tutorial_play) {
			area_descriptor t = (game() != null ? game().prefab_area_tutorial : null);
			if (t != null) {return t;}
		}
		return area_descriptors[plr_data.current_area];
	}

	/// <summary>The area whose blocks are laid: the next one (the last stays last) when next is set.</summary>
	public area_descriptor get_blocks_area_descriptor(bool next) {
		if (!next || tutorial_play) {return get_current_area_descriptor();}
		return area_descriptors[Mathf.Min(plr_data.current_area + 1, area_descriptors.Length - 1)];
	}

	public area_descriptor get_env_area_descriptor() {return get_current_area_descriptor();}
	public area_descriptor get_amb_area_descriptor() {return get_current_area_descriptor();}
	public area_descriptor get_curve_area_descriptor() {return get_current_area_descriptor();}
	/// <summary>The area whose camera cam_id (0 ground, 1 flying, 2 tunnel) is used.</summary>
	public area_descriptor get_cam_area_descriptor(int cam_id) {return get_current_area_descriptor();}

	/// <summary>A checkpoint costs 100 coins for each door passed in the run.</summary>
	public int get_checkpoint_cost() {return 100 * doors_over;}

	// ---------------------------------------------------------------- scores

	public hiscore_item[] get_hiscores(int mode) {return hiscores[mode];}

	public string get_leaderboard_id(int mode) {return leaderboard_ids[mode];}

	/// <summary>
	/// Puts the score at its place in table (best first), moving the lower ones down and dropping
	/// the last; the player's score takes the place of the player's one entry, only when it beats
	/// it. False when it is not placed.
	/// </summary>
	public bool insert_score(string name, int score, int face, bool player, hiscore_item[] table) {
		int last = get_player_score_pos(table);
		if (!player || last < 0) {last = table.Length - 1;}
		for (int i = 0; i <= last; i++) {
			if (score > table[i].score) {
				for (int j = last; j > i; j--) {table[j] = table[j - 1];}
				table[i] = new hiscore_item();
				table[i].set(name, score, face, player);
				return true;
			}
		}
		return false;
	}

	/// <summary>The place of the player's best entry in table, or -1.</summary>
	public int get_player_score_pos(hiscore_item[] table) {
		for (int i = 0; i < table.Length; i++) {
			if (table[i].player) {return i;}
		}
		return -1;
	}

	// ---------------------------------------------------------------- store

	/// <summary>Puts the item's discount in the first free slot, from now; an item already discounted is left.</summary>
	public void add_discount(int id) {
		if (Array.IndexOf(discounts_items, id) >= 0) {return;}
		int i = Array.IndexOf(discounts_items, 0);
		if (i < 0) {return;}
		discounts_items[i] = id;
		discounts[i] = DateTime.Now;
		save_discounts();
	}

	/// <summary>Frees the slots of discounts a day old or more.</summary>
	public void check_discounts() {
		for (int i = 0; i < discounts_items.Length; i++) {
			if (discounts_items[i] != 0 && (DateTime.Now - discounts[i]).TotalDays >= 1) {discounts_items[i] = 0;}
		}
		save_discounts();
	}

	// ---------------------------------------------------------------- strings

	public void init_strings(int capacity) {
		strings = new Dictionary<string, locale_string>(capacity);
		num_tips = 0;
	}

	/// <summary>entry[0] is the key, entry[1] to entry[5] its texts in the pack's languages.</summary>
	public void add_string(string[] entry) {
		locale_string ls = new locale_string();
		ls._locale_string(entry[0], entry[1], entry[2], entry[3], entry[4], entry[5]);
		if (!strings.ContainsKey(entry[0]) && entry[0].StartsWith("str_tip_")) {num_tips++;}
		strings[entry[0]] = ls;
	}

	/// <summary>The text of key in the first language, or "----" for a key not held.</summary>
	public string get_string(string key) {
		locale_string ls;
		return strings.TryGetValue(key, out ls) ? ls.get_text(0) : "----";
	}

	// ---------------------------------------------------------------- notifications

	public void cancel_notifications() {
		SA_Singleton<AndroidNotificationManager>.instance.CancelAllLocalNotifications();
	}

	/// <summary>With notifications on, asks the player back a day from now.</summary>
	public void schedule_remindme_notification() {
		if (notifies == 0) {return;}
		SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("Hello", "Come back and run!", 24 * 3600);
	}

	/// <summary>With notifications on, warns an hour before the first discount to end ends.</summary>
	public void schedule_discounts_reminder() {
		if (notifies == 0) {return;}
		int secs = int.MaxValue;
		for (int i = 0; i < discounts_items.Length; i++) {
			if (discounts_items[i] != 0) {secs = Mathf.Min(secs, (int)(discounts[i].AddDays(1) - DateTime.Now).TotalSeconds - 3600);}
		}
		if (secs != int.MaxValue && secs > 0) {
			SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("Hello", "Your discount ends soon", secs);
		}
	}
}
