/*
 * Runs the runner's screen changes and the effects of bonuses picked up during a run. Most start_*
 * methods set `state`, hide the gameplay panels, then set up and show one screen; close_all and
 * close_shop hide groups of panels. close_death ends a run: outside quests and the tutorial it
 * records the score, then moves to either the record screen or the results screen. The
 * OnAssignBonus* handlers change shared run state such as multipliers, timers and the shield
 * transforms attached to the player. create_bonus and create_collectible spawn pickups under
 * `layer`, and update_store_descriptors rebuilds store prices from `_gamedata.products_list`.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class runner : MonoBehaviour {

	/// <summary>
	/// Hides the run screens, keeps the revive choice in `revive` and clears the level before
	/// deciding which screen comes next.
	/// </summary>
	public void close_death( bool _revive ) {
		revive = _revive;
		layer.gameObject.SetActive(false);
		hud.gameObject.SetActive(false);
		death.gameObject.SetActive(false);
		map.gameObject.SetActive(false);
		_gamedata.fade_wait = 0.99f;
		clear_level();
		
		bool newmax = false;
		bool newmax_caos = false;
		
		// Scores are recorded only for free runs. While a quest is active or the tutorial is
		// playing, newmax stays false and control goes straight to the results screen.
		if ( (_gamedata.quest == null) && !_gamedata.tutorial_play ) {
			_gamedata.reach_score((int)_gamedata.temp_score);
			_gamedata.newrecord_score = 0;
			_gamedata.newrecord_distance = 0;
			
			bool accepted = _gamedata.insert_score( "Me", (int)_gamedata.temp_score, 0, true, _gamedata.get_hiscores(0) );
			// With no play-service connection, a record means local hiscore table 0 accepted a
			// positive score. With a connection, it means beating plr_data.hi_score. For example,
			// a score of 1200 against a stored 1000 sets newmax and newrecord_score to 1200.
			if (!_gamedata.playservice_connected) {
				if (((int)_gamedata.temp_score > 0) && (accepted)) {
					newmax = true;
					_gamedata.newrecord_score = (int)_gamedata.temp_score;
				}
			} else {
				if (_gamedata.temp_score > (int)_gamedata.plr_data.hi_score) {
					newmax = true;
					_gamedata.newrecord_score = (int)_gamedata.temp_score;
				}
			}
			
			string[] param = new string[4];
			param[0] = _gamedata.get_leaderboard_id(0);
			param[1] = _gamedata.get_leaderboard_id(0);
			param[2] = Mathf.FloorToInt(_gamedata.temp_score).ToString();
			
			// BroadcastMessage calls submit_score on this GameObject and its children. The score
			// is submitted whether or not it is a record; the fractional part is floored away.
			BroadcastMessage("submit_score", param);
			
			// Only a new record is persisted. hi_score is updated first so save_scores and save
			// write the new value.
			if (newmax) {
				_gamedata.plr_data.hi_score = _gamedata.newrecord_score;
				_gamedata.save_scores();
				_gamedata.save();
			}
		}
		
		// The record screen is shown with prev_state Results. The plain path uses FrontEnd, which
		// start_results also assigns itself.
		if (newmax || newmax_caos) {
			prev_state = GameState.Results;
			start_record();
		} else {
			prev_state = GameState.FrontEnd;
			start_results();
		}
	}
	
	/// <summary>
	/// Hides every panel listed here, including the intro, but leaves `state` unchanged.
	/// start_options and start_legenda set state first, call this, then show their own screen.
	/// </summary>
	public void close_all() {
		tip.gameObject.SetActive(false);
		map.gameObject.SetActive(false);
		hud.gameObject.SetActive(false);
		pause.gameObject.SetActive(false);
		hiscore.gameObject.SetActive(false);
		resurrect.gameObject.SetActive(false);
		record.gameObject.SetActive(false);
		scores.gameObject.SetActive(false);
		death.gameObject.SetActive(false);
		chest.gameObject.SetActive(false);
		shop.gameObject.SetActive(false);
		store.gameObject.SetActive(false);
		cards_shop.gameObject.SetActive(false);
		collectibles.gameObject.SetActive(false);
		achievements.gameObject.SetActive(false);
		daily.gameObject.SetActive(false);
		missions.gameObject.SetActive(false);
		results.gameObject.SetActive(false);
		frontend.gameObject.SetActive(false);
		options.gameObject.SetActive(false);
		legenda.gameObject.SetActive(false);
		_intro.gameObject.SetActive(false);
	}

	/// <summary>
	/// The shop component's close() runs before its object is deactivated. Tip, map, hud, pause,
	/// frontend and hiscore are left as they are. With _action true, control returns to prev_state
	/// through action(prev_state, GameState.Null); with false, panels are only hidden.
	/// </summary>
	public void close_shop( bool _action = true ) {
		options.gameObject.SetActive(false);
		legenda.gameObject.SetActive(false);
		shop.gameObject.GetComponent<shop>().close();
		resurrect.gameObject.SetActive(false);
		record.gameObject.SetActive(false);
		scores.gameObject.SetActive(false);
		death.gameObject.SetActive(false);
		chest.gameObject.SetActive(false);
		shop.gameObject.SetActive(false);
		cards_shop.gameObject.SetActive(false);
		collectibles.gameObject.SetActive(false);
		achievements.gameObject.SetActive(false);
		daily.gameObject.SetActive(false);
		missions.gameObject.SetActive(false);
		results.gameObject.SetActive(false);
		store.gameObject.SetActive(false);
		if (_action) action(prev_state, GameState.Null);
	}

	/// <summary>
	/// Copies the current crystal count into collected_crystal as a short, then shows the crystals
	/// widget and passes it the collected crystal's transform and the _correct flag.
	/// </summary>
	public void collect_crystal( int t, Transform cr, bool _correct ) {
		collected_crystal = (short)_gamedata.plr_data.current_crystal;
		crystals.gameObject.SetActive(true);
		crystals.activate( _correct, cr );
		play_sound( sound_crystal, 1.0f );
	}
	
	/// <summary>
	/// The armour bonus dresses the player only when plr_run reports them naked; otherwise the
	/// sound is its only effect.
	/// </summary>
	public void OnAssignBonusArmour( bonus_data bdata ) {
		if (plr_run.get_naked()) {
			plr_run.dress();
		}
		play_sound( sound_bonus, 1.0f );
	}
	
	/// <summary>
	/// Uses up one stored carpet and starts a fresh continue shield. force_end_continue_shield runs
	/// before cnt_shield is overwritten, so the earlier shield is ended first.
	/// </summary>
	public void OnAssignBonusCarpet( bonus_data bdata ) {
		_gamedata.consume_carpet();
		plr_run.activate_carpet(false);
		Transform man = plr.FindChild("_man_");
		force_end_continue_shield();
		cnt_shield = Instantiate( prefab_continue_shield, new Vector3(0,0,0), new Quaternion(0,0,0,1) ) as Transform;
		cnt_shield.transform.SetParent(man.transform);
		cnt_shield.transform.localPosition = new Vector3(0,0.25f,0);
		// The shield is placed 0.25 above `_man_` and then reparented to Bip01. SetParent keeps
		// world position by default, so the offset survives the move; only the local rotation is
		// reset afterwards.
		cnt_shield.transform.SetParent(man.transform.FindChild("Bip01"));
		cnt_shield.transform.localRotation = Quaternion.Euler(0,0,0);
		// The shield outlasts the carpet by 2. For example, a get_carpet_on value of 5 gives
		// continue_shield_time 7.
		continue_shield_time = get_carpet_on() + 2;
		cnt_shield.gameObject.SetActive(true);
		play_sound( sound_bonus, 1.0f );
	}
	
	/// <summary>
	/// The timer and multiplier are assigned, not added. A second pickup restarts the timer at 10
	/// instead of stacking to 20 or raising the multiplier to 4.
	/// </summary>
	public void OnAssignBonusDoubleCoins( bonus_data bdata ) {
		play_sound( sound_bonus, 1.0f );
		hud.GetComponent<hud_run>().start_coin_multiplier( 2 );
		multicoins_bonus_time = 10;
		coins_multiplier = 2;
	}
	
	/// <summary>
	/// Same rules as double coins, applied to score: the timer resets to 10 and the multiplier
	/// stays 2.
	/// </summary>
	public void OnAssignBonusDoubleScore( bonus_data bdata ) {
		play_sound( sound_bonus, 1.0f );
		hud.GetComponent<hud_run>().start_score_multiplier( 2 );
		multiscore_bonus_time = 10;
		score_multiplier = 2;
	}
	
	/// <summary>
	/// Replaces any magnet shield and sets magnet_time to 3600. Unlike OnAssignBonusMagnet, it
	/// tolerates a missing `_man_` (the timer is still set, with no visual), does not consume a
	/// stored magnet, and names the shield object "mgt_shield".
	/// </summary>
	public void infinite_magnet() {
		if (mgt_shield != null) {
			Destroy( mgt_shield.gameObject ); mgt_shield = null;
		}
		magnet_time = 3600;
		Transform man = plr.FindChild("_man_");
		if (man != null) {
			mgt_shield = Instantiate( prefab_magnet_shield, new Vector3(0,0,0), new Quaternion(0,0,0,1) ) as Transform;
			mgt_shield.transform.SetParent(man.transform);
			mgt_shield.transform.localPosition = new Vector3(0,0.25f,0);
			mgt_shield.transform.SetParent(man.transform.FindChild("Bip01"));
			mgt_shield.transform.localRotation = Quaternion.Euler(0,0,0);
			mgt_shield.name = "mgt_shield";
		}
	}
	
	public void OnAssignBonusMagnet( bonus_data bdata ) {
		play_sound( sound_bonus, 1.0f );
		if (mgt_shield != null) {
			Destroy( mgt_shield.gameObject ); mgt_shield = null;
		}

		// magnet_time is raised to 5 only when no magnet is running. A pickup during an active
		// magnet, including the 3600 from infinite_magnet, keeps the remaining time, while the
		// shield visual is still rebuilt.
		if (magnet_time <= 0)
		{
			magnet_time = 5;
		}

		Transform man = plr.FindChild("_man_");
		mgt_shield = Instantiate( prefab_magnet_shield, new Vector3(0,0,0), new Quaternion(0,0,0,1) ) as Transform;
		mgt_shield.transform.SetParent(man.transform);
		mgt_shield.transform.localPosition = new Vector3(0,0.25f,0);
		mgt_shield.transform.SetParent(man.transform.FindChild("Bip01"));
		mgt_shield.transform.localRotation = Quaternion.Euler(0,0,0);
		// Each magnet pickup consumes one stored magnet, even when the timer was already running.
		_gamedata.consume_magnet();
	}
	
	/// <summary>
	/// Adds bdata.units to the stored ammo and then may refresh the weapon model.
	/// </summary>
	public void OnAssignBonusAmmos( bonus_data bdata ) {
		Transform man = plr.FindChild("_man_");
		
		_gamedata.collect_ammos(bdata.units);
		// The weapon is refreshed only when the player is not wearing a weapon or plr_data.ammos
		// is not positive, and only during Play in an area of type 0. set_weapon(-1) is used when
		// plr_run reports no available ammo; otherwise the current weapon index is used.
		if ((!_gamedata.wear_weapon) || ((int)(_gamedata.plr_data.ammos) <= 0)) {
			if ((state == GameState.Play) && (_gamedata.get_current_area_descriptor().area_type == 0)) {
				if (plr_run.get_available_ammos() <= 0) {
					man.gameObject.GetComponent<arthur>().set_weapon( -1 );
				} else {
					man.gameObject.GetComponent<arthur>().set_weapon( (int)(_gamedata.plr_data.current_weapon) );
				}
				plr_run.wear_weapon();
			}
		}
		play_sound( sound_bonus, 1.0f );
	}
	
	public void OnAssignBonusChests( bonus_data bdata ) {
		_gamedata.collect_chests(bdata.units);
		play_sound( sound_bonus, 1.0f );
	}
	
	public void OnAssignBonusShields( bonus_data bdata ) {
		Transform man = plr.FindChild("_man_");
		
		_gamedata.collect_shields(bdata.units);
		// Mirrors the ammo rule for shields. Here a null `_man_` skips only the model change, and
		// wear_shield still runs.
		if ((!_gamedata.wear_shield) || ((int)(_gamedata.plr_data.shields) <= 0)) {
			if ((state == GameState.Play) && (_gamedata.get_current_area_descriptor().area_type == 0)) {
				if (man != null) {
					if (plr_run.get_available_shields() <= 0) {
						man.gameObject.GetComponent<arthur>().set_shield( -1 );
					} else {
						man.gameObject.GetComponent<arthur>().set_shield( (int)(_gamedata.plr_data.current_shield) );
					}
				}
			    plr_run.wear_shield();
			}
		}
		play_sound( sound_bonus, 1.0f );
	}
	
	/// <summary>
	/// Coins and owls only play a sound here; this handler changes no counters.
	/// </summary>
	public void OnAssignBonusCoins( bonus_data bdata ) {
		play_sound( sound_bonus, 1.0f );
	}
	
	public void OnAssignBonusOwls( bonus_data bdata ) {
		play_sound( sound_bonus, 1.0f );
	}
	
	/// <summary>
	/// update_shop_items runs so the shop reflects the newly collected item.
	/// </summary>
	public void OnAssignBonusCollectible( bonus_data bdata ) {
		play_sound( sound_bonus, 1.0f );
		update_shop_items();
	}
	
	public void OnAssignBonusQuestCollectible( bonus_data bdata ) {
		play_sound( sound_bonus, 1.0f );
		// A pickup counts toward quest_count only while a Collect quest is active.
		if ((_gamedata.quest != null) && (_gamedata.quest.type == QuestType.Collect)) {
			_gamedata.quest_count ++;
		}
	}
	
	/// <summary>
	/// Spawns a potion 0.4 above p inside a bonus container parented to `layer`. It returns the
	/// inner bonus transform, not the container.
	/// </summary>
	public Transform instantiate_potion( Vector3 p, GameObject obj, Vector3 off ) {
		p.y += 0.4f;
		Transform container = Instantiate( bonus_prefabs.bonus_container, p, new Quaternion(0,0,0,1) ) as Transform;
		Transform bonus = Instantiate( bonus_prefabs.bonus_potion, p, new Quaternion(0,0,0,1) ) as Transform;
		bonus.transform.SetParent(container);
		bonus.gameObject.GetComponent<arthur_bonus>().offset = off;
		container.transform.SetParent(layer);
		return bonus;
	}

	public Transform instantiate_collectible( int bon, Vector3 p, GameObject obj, Vector3 off ) {
		p.y += 0.4f;
		Transform container = Instantiate( bonus_prefabs.bonus_container, p, new Quaternion(0,0,0,1) ) as Transform;
		// bon indexes bonus_prefabs.collectibles directly, so it must be in range;
		// create_collectible passes only non-negative values.
		Transform bonus = Instantiate( bonus_prefabs.collectibles[bon], p, new Quaternion(0,0,0,1) ) as Transform;
		bonus.transform.SetParent(container);
		bonus.gameObject.GetComponent<arthur_bonus>().offset = off;
		container.transform.SetParent(layer);
		return bonus;
	}

	public void create_collectible( Vector3 p, GameObject obj, bool _forced ) {
		int bon = choose_collectible(_forced);
		// The 10% potion roll comes before the check on bon. A potion can therefore appear even
		// when choose_collectible returns a negative index, and that result is then ignored.
		if (Random.value < 0.1f) {
			instantiate_potion( p, obj, new Vector3(0,0,0) );
		} else if (bon >= 0) {
			instantiate_collectible( bon, p, obj, new Vector3(0,0,0) );
		}
	}

	public void create_bonus( Vector3 p, GameObject obj, bool external = false ) {
		// Picks the bonus through choose_game_bonus, passes `external` along, and spawns it with
		// the overload below.
		bonus_data bdata = _gamedata.choose_game_bonus(external);
		create_bonus( bdata, p, obj, external );
	}
	
	public void create_bonus( bonus_data bdata, Vector3 p, GameObject obj, bool external = false ) {
		// A None bonus spawns nothing.
		if (bdata.type == BonusType.None) return;
		
		Vector3 off = new Vector3(0,0,0);
		p.y += 0.4f;
		// A non-crystal bonus gets a container, and its arthur_bonus receives type, units, subtype
		// and a zero offset, plus a uniform scale. A crystal gets no container: subtype goes to
		// crystal_bonus.data, and its spinning child stops facing the camera.
		if (bdata.type != BonusType.Crystal) {
			Transform container = Instantiate( bonus_prefabs.bonus_container, p, new Quaternion(0,0,0,1) ) as Transform;
			Transform bonus = Instantiate( bdata.prefab, p, new Quaternion(0,0,0,1) ) as Transform;
			bonus.transform.SetParent(container);
			bonus.gameObject.GetComponent<arthur_bonus>().bonus = bdata.type;
			bonus.gameObject.GetComponent<arthur_bonus>().units = bdata.units;
			bonus.gameObject.GetComponent<arthur_bonus>().subtype = bdata.subtype;
			bonus.gameObject.GetComponent<arthur_bonus>().offset = off;
			bonus.transform.localScale = new Vector3(bdata.scale,bdata.scale,bdata.scale);
			container.transform.SetParent(layer);
		} else {
			Transform bonus = Instantiate( bdata.prefab, new Vector3(0,0,0), new Quaternion(0,0,0,1) ) as Transform;
			bonus.gameObject.GetComponent<crystal_bonus>().data = bdata.subtype;
			// localPosition is set while the object has no parent, so it equals world position p,
			// already raised 0.4. SetParent then keeps that world position under `layer`.
			bonus.transform.localPosition = p;
			bonus.transform.localRotation = new Quaternion(0,0,0,1);
			bonus.transform.SetParent(layer);
			bonus.transform.FindChild("crystal").gameObject.GetComponent<spin>().lookatcam = false;
		}
	}
	
	private void create_sky() {
		area_descriptor adesc = _gamedata.get_current_area_descriptor();
		// When the area has no sky prefab, the existing sky is left in place. Otherwise it is
		// replaced, and the prefab's local position, rotation and scale are copied after parenting
		// to `layer`.
		if (adesc.ambient.prefab_sky == null) return;
		
		if (sky != null) {
			Destroy( sky.gameObject ); sky = null;
		}
		
		sky = Instantiate( adesc.ambient.prefab_sky, new Vector3(0,0,0), new Quaternion(0,0,0,1) ) as Transform;
		sky.gameObject.name = "sky";
		sky.transform.SetParent(layer.transform);
		sky.transform.localPosition = adesc.ambient.prefab_sky.localPosition;
		sky.transform.rotation = adesc.ambient.prefab_sky.rotation;
		sky.transform.localScale = adesc.ambient.prefab_sky.localScale;
	}

	////////////////////////////////////////////
	private void start_death() {
		_gamedata.set_music( music_jafar , true );
		state = GameState.Death;
		scores.gameObject.SetActive(false);
		hiscore.gameObject.SetActive(false);
		resurrect.gameObject.SetActive(false);
		record.gameObject.SetActive(false);
		pause.gameObject.SetActive(false);
		frontend.gameObject.SetActive(false);
		hud.gameObject.SetActive(false);
		
		// The death screen's shop item is pointed at shop_newpath, set to buy_short, and told to
		// report to the death screen. It is initialized before the screen is shown and enter is
		// called.
		Transform shop_item = death.transform.FindChild("Canvas").transform.FindChild("shop_item");
		shop_item.gameObject.GetComponent<shop_item>().descriptor = shop_newpath;
		shop_item.gameObject.GetComponent<shop_item>().descriptor.buy_short = true;
		shop_item.gameObject.GetComponent<shop_item>().receiver = death;
		shop_item.gameObject.GetComponent<shop_item>().init();
		
		death.gameObject.SetActive(true);
		death.gameObject.GetComponent<death>().enter();
	}

	////////////////////////////////////////////
	private void start_chest() {
		state = GameState.Chests;
		scores.gameObject.SetActive(false);
		hiscore.gameObject.SetActive(false);
		resurrect.gameObject.SetActive(false);
		record.gameObject.SetActive(false);
		pause.gameObject.SetActive(false);
		frontend.gameObject.SetActive(false);
		hud.gameObject.SetActive(false);
		// With open_prize set, the prize count is passed with true and mode 1. Otherwise the chest
		// count is passed, with true only when that count is above zero, and mode 0.
		if (_gamedata.open_prize) {
			chest.gameObject.GetComponent<chests_shop>().init((int)_gamedata.plr_data.prizes, true, 1);
		} else {
			chest.gameObject.GetComponent<chests_shop>().init((int)_gamedata.plr_data.chests, ((int)_gamedata.plr_data.chests>0?true:false), 0);
		}
		// Chest music plays only when the chest screen has a clip assigned.
		if (chest.gameObject.GetComponent<chests_shop>().music != null) {
			_gamedata.set_music( chest.gameObject.GetComponent<chests_shop>().music , true );
		}
		// Both counts and the prize flag are cleared and saved right after being handed to
		// chests_shop, so the same chests cannot be opened twice.
		_gamedata.open_prize = false;
		_gamedata.plr_data.prizes = 0;
		_gamedata.plr_data.chests = 0;
		_gamedata.plr_data.save();
		_gamedata.save();
		
		chest.gameObject.SetActive(true);
	}
	
	public void start_store() {
		state = GameState.Store;
		scores.gameObject.SetActive(false);
		hiscore.gameObject.SetActive(false);
		resurrect.gameObject.SetActive(false);
		record.gameObject.SetActive(false);
		pause.gameObject.SetActive(false);
		frontend.gameObject.SetActive(false);
		hud.gameObject.SetActive(false);
		
		shop_item_descriptor[] store = parms.gameObject.GetComponent<arthur_shop_items>().store;

		_gamedata.check_discounts();
		// Each item's discounted flag is reset, then set if its skudisc_id matches any of the
		// first 8 discounts_items entries. Zero entries are skipped, so an item with skudisc_id 0
		// is never marked.
		for ( int k=0; k<store.Length; k++ ) {
			store[k].discounted = false;
			for ( int j=0; j<8; j++ ) {
				if ((_gamedata.discounts_items[j] != 0) && (_gamedata.discounts_items[j] == store[k].skudisc_id)) {
					store[k].discounted = true;
					break;
				}
			}
		}
		// Prices are refreshed after the flags are set, because update_store_descriptors picks the
		// discount SKU from them.
		update_store_descriptors();
		
		// `this.store` is the screen field; the local `store` array shadows it within this method.
		this.store.transform.FindChild("canvas_shop").gameObject.GetComponent<arthur_shop>().init( parms.gameObject.GetComponent<arthur_shop_items>().store, transform );
		this.store.gameObject.SetActive(true);
	}

	public void update_store_descriptors() {
		shop_item_descriptor[] store = parms.gameObject.GetComponent<arthur_shop_items>().store;
		// With no product list, nothing changes, and earlier prices and labels stay as they were.
		if ((_gamedata.products_list != null) && (_gamedata.products_list.Count > 0)) {
			for ( int k=0; k<store.Length; k++ ) {
			    long t1 = 0;
			    long t2 = 0;
			    string sk = store[k].sku;
				// Discounted items read their current price from the SKU with "_discount"
				// appended.
				if (store[k].discounted) sk = sk + "_discount";
				for ( int j=0; j<_gamedata.products_list.Count; j++ ) {
					GoogleProductTemplate prod = _gamedata.products_list[j];
					// t1 comes from the base SKU, while t2 and the displayed price come from sk.
					// The price changes only when sk is found in the list.
					if (prod.SKU.CompareTo(store[k].sku) == 0) {
						t1 = long.Parse( prod.priceAmountMicros );
						break;
					}
				}
				for ( int j=0; j<_gamedata.products_list.Count; j++ ) {
				    GoogleProductTemplate prod = _gamedata.products_list[j];
					if (prod.SKU.CompareTo(sk) == 0) {
						t2 = long.Parse( prod.priceAmountMicros );
						store[k].price = prod.price;
						break;
					}
				}
				// Worked example: a base price of 2,000,000 micros (t1) and a discounted price of
				// 1,000,000 (t2) give 100 - 50 = 50, shown as "-50%". With no discount, sk equals
				// the base SKU, so t2 equals t1 and the label reads "-0%".
				store[k].discount_amount = "-" + Mathf.FloorToInt(100 - ((float)t2 / (float)t1 * 100)).ToString() + "%";
			}
		}
	}

	public void start_results() {
		prev_state = GameState.FrontEnd;
		state = GameState.Results;
		scores.gameObject.SetActive(false);
		hiscore.gameObject.SetActive(false);
		resurrect.gameObject.SetActive(false);
		record.gameObject.SetActive(false);
		pause.gameObject.SetActive(false);
		frontend.gameObject.SetActive(false);
		hud.gameObject.SetActive(false);
		
		// A play-service connection is attempted only when the service is enabled but not yet
		// connected.
		if ((_gamedata.use_playservice) && (!_gamedata.playservice_connected)) {
			gameObject.GetComponent<ad_play>().connect();
		}
		
		// The score table and the score, coins and hearts panels are reset before the results
		// screen is shown.
		Transform table = results.transform.FindChild("score_table");
		table.gameObject.GetComponent<score_table>().reset();
		Transform btns = results.transform.FindChild("canvas_buttons");
		btns.transform.FindChild("panel_score").gameObject.GetComponent<hud_score>().reset();
		btns.transform.FindChild("panel_coins").gameObject.GetComponent<hud_coins>().reset();
		btns.transform.FindChild("panel_hearts").gameObject.GetComponent<hud_potions>().reset();
		
		results.gameObject.SetActive(true);
	}
	
	////////////////////////////////////////////
	private void start_daily() {
		state = GameState.Daily;
		scores.gameObject.SetActive(false);
		hiscore.gameObject.SetActive(false);
		pause.gameObject.SetActive(false);
		frontend.gameObject.SetActive(false);
		hud.gameObject.SetActive(false);
		
		// daily.start() runs before the daily object is activated.
		daily.gameObject.GetComponent<daily>().start();
		daily.gameObject.SetActive(true);
	}
	
	////////////////////////////////////////////
	private void start_options() {
		state = GameState.Options;
		// Options and legenda hide panels through close_all instead of hiding selected ones.
		close_all();
		options.gameObject.SetActive(true);
	}
	
	////////////////////////////////////////////
	private void start_legenda() {
		state = GameState.Legenda;
		close_all();
		legenda.gameObject.SetActive(true);
		legenda.gameObject.GetComponent<legenda>().enter();
	}

	////////////////////////////////////////////
	private void start_collectibles() {
		state = GameState.Collectibles;
		scores.gameObject.SetActive(false);
		hiscore.gameObject.SetActive(false);
		pause.gameObject.SetActive(false);
		frontend.gameObject.SetActive(false);
		hud.gameObject.SetActive(false);
		
		collectibles.gameObject.GetComponent<collectibles>().init();
		collectibles.gameObject.SetActive(true);
	}

	////////////////////////////////////////////
	private void start_cards_shop() {
		state = GameState.CardsShop;
		scores.gameObject.SetActive(false);
		hiscore.gameObject.SetActive(false);
		pause.gameObject.SetActive(false);
		frontend.gameObject.SetActive(false);
		hud.gameObject.SetActive(false);
		
		cards_shop.gameObject.GetComponent<cards_shop>().init();
		cards_shop.gameObject.SetActive(true);
	}
	
	////////////////////////////////////////////
	private void start_shop() {
		state = GameState.Shop;
		// Shop items are refreshed before shop.init(), and shop_news is cleared once the shop is
		// open.
		update_shop_items();
		scores.gameObject.SetActive(false);
		hiscore.gameObject.SetActive(false);
		pause.gameObject.SetActive(false);
		frontend.gameObject.SetActive(false);
		hud.gameObject.SetActive(false);
		
		shop.gameObject.GetComponent<shop>().init();
		shop.gameObject.SetActive(true);
		
		_gamedata.shop_news = 0;
	}

	////////////////////////////////////////////
	private void start_map() {
		state = GameState.Map;
		scores.gameObject.SetActive(false);
		hiscore.gameObject.SetActive(false);
		pause.gameObject.SetActive(false);
		frontend.gameObject.SetActive(false);
		hud.gameObject.SetActive(false);

		shop.gameObject.SetActive(false);
		map.gameObject.SetActive(true);
		map.gameObject.GetComponent<map>().enter();

		// revive is cleared after the map is entered, so a revive choice made in close_death does
		// not carry past the map.
		revive = false;
	}

	////////////////////////////////////////////
	private void start_tip() {
		state = GameState.Tip;
		scores.gameObject.SetActive(false);
		hiscore.gameObject.SetActive(false);
		pause.gameObject.SetActive(false);
		frontend.gameObject.SetActive(false);
		hud.gameObject.SetActive(false);
		shop.gameObject.SetActive(false);
		tip.gameObject.SetActive(true);
		// The tip screen reads prev_state and the tip_* fields, so these must be set before this
		// runs.
		tip.gameObject.GetComponent<tip>().enter(prev_state, tip_next_state, tip_title, tip_icn, tip_timer, tip_tutorial);
	}

	private void start_selection() {
	}
	
	private void start_game() {
		// Starting the game here only hides the HUD's stage-exit indicator.
		hud.GetComponent<hud_run>().hide_stage_exit();
	}

}
