using UnityEngine;
using System;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using UnityEngine.Rendering;

public class shop : MonoBehaviour {
	float welcome_wait = 0.5f;
	public AudioClip jafar;
	public Camera camera;
	public Camera ar_camera;
	public Transform prefab_shop_env;
	public Transform prefab_shop_item;
	public Transform item_shadow_prefab;
	public Transform item_current_gray_prefab;
	public Sprite[] icons;

	runner _game;
	input input_class;
	float man_dmp;
	Transform _man;
	Transform _shop_env;
	Transform _shop_mini;
	Image _shop_mini_icon;
	Transform _shop_mini_buttons;
	Text _shop_mini_title;
	Transform _items;
	Transform _current;
	game_data _gamedata;
	parameters_run parms;
	Vector3 drag_start;
	float drag_time;
	float drag_offset_start;
	float drag_angle_start;
	float man_angle;
	float target_angle;
	float angle_dmp;
	float[] offset; 
	int[] index;
	float[] offset_dmp;
	float[] target_offset;
	Vector3[] start_positions;
	float[] start_angles;
	Transform[] items;
	Transform[] grays;
	Transform legenda;
	Transform btn_ar;
	shop_item_descriptor[] descriptors;
	int items_count;
	Vector2 swipe;
	Vector2 prev_pos;
	bool pressed;
	bool swiped;
	int moveby;
	Transform canvas;
	Transform ar_canvas;
	RectTransform area_characters;
	RectTransform area_items;
	float item_index;
	float character_index;
	Transform chr;
	bool _first_update;
	shop_item _shop_item;
	float swipe_time;
	shop_item_descriptor descriptor;
	int current_page;
	int previous_page;

	arthur_shop_items shop_items;

	public void init() 
	{
		welcome_wait = 0.5f;
		_first_update = true;

		_man = transform.FindChild("_man_");
		_items = transform.FindChild("items");
		_current = _items.transform.FindChild("selected");
		_gamedata = game_data.Instance();
		_game = GameObject.Find("game").GetComponent<runner>();
		input_class = gameObject.GetComponent<input>();
		parms = _game.get_parms();

		camera.gameObject.SetActive(true);
		ar_camera.gameObject.SetActive(false);

		canvas = transform.FindChild("canvas");
		ar_canvas = transform.FindChild("ar_canvas");
		btn_ar = canvas.transform.FindChild("btn_ar");

		legenda = canvas.transform.FindChild("legenda");
		_shop_mini = canvas.transform.FindChild("shop_mini");
		_shop_mini_buttons = _shop_mini.transform.FindChild("buttons");
		_shop_mini_icon = _shop_mini.transform.FindChild("icon").gameObject.GetComponent<Image>();
		_shop_mini_title = _shop_mini.transform.FindChild("title").gameObject.GetComponent<Text>();

		_shop_mini_buttons.gameObject.SetActive(false);

		// Earlier instances are destroyed first so that calling init again does not stack
		// environments or panels.
		if (_shop_env != null) {GameObject.Destroy(_shop_env.gameObject); _shop_env = null;}
		_shop_env = Instantiate(prefab_shop_env, prefab_shop_env.transform.localPosition, new Quaternion(0f,0f,0f,1f)) as Transform;
		_shop_env.parent = transform;
		_shop_env.transform.localPosition = prefab_shop_env.transform.localPosition;
		_shop_env.transform.localRotation = prefab_shop_env.transform.localRotation;

		if (_shop_item != null) {GameObject.Destroy(_shop_item.gameObject); _shop_item = null;}
		Transform shop_item_tf = Instantiate(prefab_shop_item, new Vector3(0,0,0), new Quaternion(0f,0f,0f,1f)) as Transform;
		shop_item_tf.gameObject.SetActive(false);
		shop_item_tf.transform.parent = canvas.transform;

		RectTransform shop_item_rt = shop_item_tf.GetComponent<RectTransform>();
		Vector2 oldpos = shop_item_rt.anchoredPosition;
		shop_item_rt.anchorMin = new Vector2(1f,1f);
		shop_item_rt.anchorMax = new Vector2(1f,1f);
		shop_item_rt.pivot = new Vector2(0.5f,0.5f);
		shop_item_rt.transform.localScale = new Vector3(1,1,1);
		shop_item_rt.anchoredPosition = new Vector2(-220, -130);

		shop_item_tf.gameObject.GetComponent<canvas_button>().canvas = null;
		shop_item_tf.gameObject.GetComponent<canvas_button>().camera = null;
		_shop_item = shop_item_tf.gameObject.GetComponent<shop_item>();
		_shop_item.set_size(140);
		descriptor = new shop_item_descriptor();
		descriptor.coins_price = 15000;
		descriptor.title = "pippo";
		descriptor.short_description = "item";
		descriptor.long_description = "this item blah blah";
		_shop_item.descriptor = descriptor;
		
		_shop_item.init();
		_shop_item._id = 0;
		_shop_item.receiver = this.transform;
		_shop_item.gameObject.SetActive(true);

		// Fixed capacities: a page may hold at most 100 items, and page ids, which are used as
		// indices, must be below 6.
		start_positions = new Vector3[100];
		start_angles = new float[100];
		items = new Transform[100];
		grays = new Transform[100];
		descriptors = new shop_item_descriptor[100];
		offset = new float[6];
		index = new int[6];
		offset_dmp = new float[6];
		target_offset = new float[6];
		previous_page = 0;
		// previous_page starts different from the first page, so the first generate_character
		// builds a model.
		current_page = ARTHUR_PAGES.wings;

		shop_items = parms.gameObject.GetComponent<arthur_shop_items>();

		// Order matters here. Items and descriptors must exist before set_indices reads
		// descriptors, and the character is built before set_indices refreshes the panel.
		clear_items();
		set_page_items();
		generate_character();
		set_indices();

		_game.set_prev_state(_gamedata.shop_enter); _gamedata.shop_enter = GameState.FrontEnd;
	}

	public void close()
	{
		if (_shop_mini != null) {
			if (_shop_mini.gameObject.activeSelf) {
				_shop_mini.gameObject.GetComponent<short_shop_item>().fold();
			}
		}
	}

	void Start () 
	{
	}

	public void button_buy_charge(int _id) {
		Debug.Log("buy charge " + _id.ToString());
		item_recharge charges = null;
		_shop_mini.gameObject.SetActive(true);

		switch (current_page) {
		case ARTHUR_PAGES.wings:
			charges = shop_items.shop_wings_recharge;
			break;
		case ARTHUR_PAGES.shields:
			charges = shop_items.shop_shields_recharge;
			break;
		case ARTHUR_PAGES.weapons:
			charges = shop_items.shop_weapons_recharge;
			break;
		case ARTHUR_PAGES.owls:
			charges = shop_items.shop_owls_recharge;
			break;
		}

		// Coins are checked before anything is consumed. If there are not enough, or the page has
		// no refills, the player is sent to the coin store instead.
		if (charges != null && _gamedata.plr_data.coins >= charges.charges[_id].cost) {
			_gamedata.consume_coins(charges.charges[_id].cost);
			_game.spend_coins();

			switch (current_page) {
			case ARTHUR_PAGES.wings:
				_gamedata.collect_wings(charges.charges[_id].units);
				break;
			case ARTHUR_PAGES.shields:
				charges = shop_items.shop_shields_recharge;
				_gamedata.collect_shields(charges.charges[_id].units);
				break;
			case ARTHUR_PAGES.weapons:
				charges = shop_items.shop_weapons_recharge;
				_gamedata.collect_ammos(charges.charges[_id].units);
				break;
			case ARTHUR_PAGES.owls:
				charges = shop_items.shop_owls_recharge;
				_gamedata.collect_owls(charges.charges[_id].units);
				break;
			}
		
			// Both the player record and the game data are saved, so the spent coins and the added
			// units persist together.
			_gamedata.plr_data.save();
			_gamedata.save();
			_shop_mini.gameObject.GetComponent<short_shop_item>().alert_off();
		} else {
			_game.action(GameState.Store, GameState.Null);
		}
	}

	public void button_buy(Transform caller) {
		int _id = caller.gameObject.GetComponent<shop_item>()._id;

		// An item already owned cannot be bought again. Pressing buy on it does nothing.
		if (!_gamedata.plr_data.check_bought(descriptors[_id].sku_id)) {
			// The price is read from the panel's descriptor, which update_shop_item_descriptor
			// keeps in step with the selected row index.
			if (_gamedata.plr_data.coins >= _shop_item.descriptor.coins_price) {
				_gamedata.consume_coins(Mathf.FloorToInt(_shop_item.descriptor.coins_price));
				_game.spend_coins();
 
				grays[_id].gameObject.SetActive(true);
				

				// An sku_id of 0 is charged but not recorded as bought.
				if (descriptors[_id].sku_id != 0) {
					_gamedata.plr_data.buy(descriptors[_id].sku_id);
				}

				grays[_id].gameObject.SetActive(true);

				assign_current_id(_id);
				set_indices();
				generate_character();

				_gamedata.plr_data.save();
				_gamedata.save();
			} else {
				_game.action(GameState.Store, GameState.Null);
			}
		}
	}

	public void button_set(int _id) {
		// Equipping is allowed only for an owned item.
		if (_gamedata.plr_data.check_bought(_shop_item.descriptor.sku_id)) {
			grays[_id].gameObject.SetActive(true);
			assign_current_id(_id);
			set_indices();
			generate_character();
		}
	}

	public void fold_all(int _exclude) {
	}

	void generate_character() {
		int _id = index[current_page];

		// Outside the chars page the model always uses the owned character, and the row index
		// picks only the armour, shield or weapon.
		if (current_page != ARTHUR_PAGES.chars)  {_id = _gamedata.plr_data.current_character;}

		// The model is re-instantiated on a page change, and always on the wings and chars pages,
		// because those pages swap the whole skin. Shields and weapons on the same page only
		// re-equip the existing model. previous_page still holds the old page here, because it is
		// updated only at the end of this method.
		if ( (current_page != previous_page) || (current_page == ARTHUR_PAGES.wings) || (current_page == ARTHUR_PAGES.chars) ) {
			arthur_character ch = parms.gameObject.GetComponent<arthur_shop_items>().characters[_id].gameObject.GetComponent<arthur_character>();

			if (chr != null) {GameObject.Destroy(chr.gameObject); chr = null;}

			int armour_id = index[current_page];
			if (current_page != ARTHUR_PAGES.wings)  {armour_id = _gamedata.plr_data.current_armour;}
			// The chars page previews the naked model. Every other page uses the skin chosen by
			// armour_id, which must be a valid index into skins.
			chr = Instantiate( (current_page == ARTHUR_PAGES.chars) ? ch.naked : ch.skins[armour_id], new Vector3(0,0,0), Quaternion.Euler(0, 180, 0)) as Transform;
		}

		int shield_id = _gamedata.plr_data.current_shield;
		if (current_page == ARTHUR_PAGES.shields) {shield_id = index[current_page];}

		int weapon_id = _gamedata.plr_data.current_weapon;
		if (current_page == ARTHUR_PAGES.weapons) {weapon_id = index[current_page];}

		if (current_page == ARTHUR_PAGES.chars) {
			chr.gameObject.GetComponent<arthur>().set_dress(false);
		}

		chr.gameObject.GetComponent<arthur>().set_shield(shield_id);
		chr.gameObject.GetComponent<arthur>().set_weapon(weapon_id);
		chr.gameObject.GetComponent<arthur>().set_shop(true);

		// Wing meshes start hidden and are shown only while the mini shop is unfolded on the wings
		// page. See mini_unfolded.
		Transform[] tnfs = chr.GetComponentsInChildren<Transform>();
		foreach (Transform tn in tnfs) {
			if (tn.name.Contains("Wings")) {
				tn.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
			}
		}

		// The equip animation plays only when the player changes item within the same page.
		// Entering a page instead sets the page's initial animation below.
		if (current_page == previous_page) {
			if (current_page == ARTHUR_PAGES.shields) {
				chr.gameObject.GetComponent<arthur>().wear_shield();
				chr.gameObject.GetComponent<arthur>().play_anim("shop_shield");
			}
			
			if (current_page == ARTHUR_PAGES.weapons) {
				chr.gameObject.GetComponent<arthur>().wear_weapon();
				chr.gameObject.GetComponent<arthur>().play_anim("shop_sword");
			}
		}

		if ( (current_page != previous_page) || (current_page == ARTHUR_PAGES.wings) || (current_page == ARTHUR_PAGES.chars) ) {
			switch (current_page) {
				case ARTHUR_PAGES.wings:	chr.gameObject.GetComponent<arthur>().set_init_anim("shop_armour"); break;
				case ARTHUR_PAGES.shields:	chr.gameObject.GetComponent<arthur>().set_init_anim("shop_shield"); break;
				case ARTHUR_PAGES.weapons: case ARTHUR_PAGES.owls:	chr.gameObject.GetComponent<arthur>().set_init_anim("shop_sword"); break;
				case ARTHUR_PAGES.chars: chr.gameObject.GetComponent<arthur>().set_init_anim("shop_naked"); break;
			}

			chr.transform.parent = _man;
			chr.transform.localPosition = new Vector3(0,0,0);
			chr.transform.localRotation = Quaternion.Euler(0,0,0);
			chr.name = "character";
		}

		// This must stay last, because both rebuild checks above compare against the page shown
		// before this call.
		previous_page = current_page;
	}

	void assign_current_id(int _id) {
		switch (current_page) {
			case ARTHUR_PAGES.wings: _gamedata.plr_data.current_armour = _id; break;
			case ARTHUR_PAGES.shields: _gamedata.plr_data.current_shield = _id; break;
			case ARTHUR_PAGES.weapons: _gamedata.plr_data.current_weapon = _id; break;
			case ARTHUR_PAGES.owls: _gamedata.plr_data.current_owl = _id; break;
			case ARTHUR_PAGES.chars: _gamedata.plr_data.current_character = _id; break;
		}
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so childCount does not shrink during this loop
	/// and every child is visited. The "selected" marker is kept because _current refers to it.
	/// </summary>
	void clear_items() {
		for (int i=0; i<_items.childCount; i++) {
			Transform child = _items.GetChild(i);

			if (child.name.Contains("selected")) {
				continue;
			}

			GameObject.Destroy(child.gameObject);
		}
	}
		
	void set_indices() {
		legenda.gameObject.SetActive(false);

		switch (current_page) {
		case ARTHUR_PAGES.wings:
			index[current_page] = _gamedata.plr_data.current_armour;
			// The marker sits at the same x as slot i (-0.4 + i * 0.4) and at z -0.1, just in
			// front of the item.
			_current.transform.localPosition = new Vector3(-0.4f + _gamedata.plr_data.current_armour * 0.4f, 0, -0.1f);
			_shop_mini.gameObject.GetComponent<short_shop_item>().alert = _gamedata.plr_data.wings <= 0 ? true : false;
			break;
		case ARTHUR_PAGES.shields:
			index[current_page] = _gamedata.plr_data.current_shield;
			_current.transform.localPosition = new Vector3(-0.4f + _gamedata.plr_data.current_shield * 0.4f, 0, -0.1f);
			_shop_mini.gameObject.GetComponent<short_shop_item>().alert = _gamedata.plr_data.shields <= 0 ? true : false;
			break;
		case ARTHUR_PAGES.weapons:
			index[current_page] = _gamedata.plr_data.current_weapon;
			_current.transform.localPosition = new Vector3(-0.4f + _gamedata.plr_data.current_weapon * 0.4f, 0, -0.1f);
			_shop_mini.gameObject.GetComponent<short_shop_item>().alert = _gamedata.plr_data.ammos <= 0 ? true : false;
			break;
		case ARTHUR_PAGES.owls:
			index[current_page] = _gamedata.plr_data.current_owl;
			_current.transform.localPosition = new Vector3(-0.4f + _gamedata.plr_data.current_owl * 0.4f, 0, -0.1f);
			_shop_mini.gameObject.GetComponent<short_shop_item>().alert = _gamedata.plr_data.owls <= 0 ? true : false;
			break;
		case ARTHUR_PAGES.chars:
			index[current_page] = _gamedata.plr_data.current_character;
			_current.transform.localPosition = new Vector3(-0.4f + _gamedata.plr_data.current_character * 0.4f, 0, -0.1f);
			_shop_mini.gameObject.GetComponent<short_shop_item>().alert = false;

			break;
		}

		_shop_mini.gameObject.GetComponent<short_shop_item>().fold();

		// The offset target for slot i is -i * 0.2. Slot 3 gives -0.6.
		target_offset[current_page] = -(index[current_page] * 0.2f);

		update_shop_item_descriptor();
	}

	void update_shop_item_descriptor()
	{
		legenda.gameObject.SetActive(false);

		// Both descriptors and items are indexed by the row index, so the index must be below the
		// number of items built for this page.
		_shop_item.descriptor = descriptors[index[current_page]];
		
		_shop_item.override_icon = ARTHUR_PAGES.ICON_SET_GUI_SET + current_page;
		_shop_item.init();
		_shop_item._id = index[current_page];

		Transform armour_info = _shop_item.transform.FindChild("armour_info");
		Transform weapon_info = _shop_item.transform.FindChild("weapon_info");
		Transform shield_info = _shop_item.transform.FindChild("shield_info");
        Transform owl_info = _shop_item.transform.FindChild("owl_info");
        Transform char_info = _shop_item.transform.FindChild("char_info");
		
		armour_info.gameObject.SetActive(false);
		weapon_info.gameObject.SetActive(false);
		shield_info.gameObject.SetActive(false);
		owl_info.gameObject.SetActive(false);
		char_info.gameObject.SetActive(false);

		Transform selected_item = items[index[current_page]];
		arthur_weapon wpn = selected_item.gameObject.GetComponent<arthur_weapon>();
		arthur_shield sld = selected_item.gameObject.GetComponent<arthur_shield>();
		arthur_owl owl = selected_item.gameObject.GetComponent<arthur_owl>();
		arthur_armour amr = selected_item.gameObject.GetComponent<arthur_armour>();

		switch (current_page) {
		case ARTHUR_PAGES.chars:
			break;
		case ARTHUR_PAGES.wings:
			armour_info.gameObject.SetActive(true);
			
			if (amr != null) {
				armour_info.transform.FindChild("magnet").gameObject.SetActive( (amr.has_magnet) ? true : false );
			}
			
			break;
		case ARTHUR_PAGES.weapons:
			weapon_info.gameObject.SetActive(true);

			if (wpn != null) {
				weapon_info.transform.FindChild("magnet").gameObject.SetActive( wpn.has_magnet ? true : false );
				weapon_info.transform.FindChild("neverloose").gameObject.SetActive( wpn.never_loose ? true : false );
				weapon_info.transform.FindChild("power/text").gameObject.GetComponent<Text>().text = wpn.damage.ToString();
			}
			break;

		case ARTHUR_PAGES.shields:
			shield_info.gameObject.SetActive(true);

			if (sld != null) {
				shield_info.transform.FindChild("magnet").gameObject.SetActive( sld.has_magnet ? true : false );
				shield_info.transform.FindChild("neverloose").gameObject.SetActive( sld.never_loose ? true : false );
				shield_info.transform.FindChild("duration/text").gameObject.GetComponent<Text>().text = sld.duration_time.ToString();
			}

			break;

		case ARTHUR_PAGES.owls:
			owl_info.gameObject.SetActive(true);

			if (owl != null) {
				owl_info.transform.FindChild("duration/text").gameObject.GetComponent<Text>().text = owl.duration_time.ToString();
			}

			break;
		}
	}

	public void mini_folded() {
		if (current_page == ARTHUR_PAGES.wings) {
			Transform[] tnfs = chr.GetComponentsInChildren<Transform>();

			foreach (Transform tn in tnfs) {
				if (tn.name.Contains("Wings")) {
					tn.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
				}
			}
		}
	}

	public void mini_unfolded() {
		if (current_page == ARTHUR_PAGES.wings) {
			Transform[] tnfs = chr.GetComponentsInChildren<Transform>();
			
			foreach (Transform tn in tnfs) {
				if (tn.name.Contains("Wings")) {
					tn.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = true;
				}
			}
		}
	}

	void set_page_items() {
		Transform[] arr = null;
		item_recharge charges = null;
		_shop_mini.gameObject.SetActive(true);

		switch (current_page) {
			case ARTHUR_PAGES.wings:
				arr = shop_items.armours; 
				_shop_mini_icon.sprite = icons[ARTHUR_PAGES.ICON_ITEMS_SET_AT + ARTHUR_PAGES.wings];
				charges = shop_items.shop_wings_recharge;
				break;
			case ARTHUR_PAGES.shields: 
				arr = shop_items.shields; 
				_shop_mini_icon.sprite = icons[ARTHUR_PAGES.ICON_ITEMS_SET_AT + ARTHUR_PAGES.shields];
				charges = shop_items.shop_shields_recharge;
				break;
			case ARTHUR_PAGES.weapons:
				arr = shop_items.weapons;
				_shop_mini_icon.sprite = icons[ARTHUR_PAGES.ICON_ITEMS_SET_AT + ARTHUR_PAGES.weapons];
				charges = shop_items.shop_weapons_recharge;
				break;
			case ARTHUR_PAGES.owls: 
				arr = shop_items.owls; 
				_shop_mini_icon.sprite = icons[ARTHUR_PAGES.ICON_ITEMS_SET_AT + ARTHUR_PAGES.owls];
				charges = shop_items.shop_owls_recharge;
				break;
			case ARTHUR_PAGES.chars: 
				arr = shop_items.characters; 
				_shop_mini.gameObject.SetActive(false);
				break;
		}

		if (charges != null) {
			// Button names are 1-based, so charge 0 fills "buy_short_1" and "coins_price_1". A
			// missing button is skipped.
			for (int i=0; i<charges.charges.Length; i++) {
				string buy_short_txt_id = "buy_short_" + (i+1).ToString();
				string coins_price_id = "coins_price_" + (i+1).ToString();
				Transform coins_price = _shop_mini_buttons.transform.FindChild(coins_price_id);
				Transform buy_btn = _shop_mini_buttons.transform.FindChild(buy_short_txt_id);

				if (coins_price != null) {
					coins_price.gameObject.GetComponent<Text>().text = charges.charges[i].cost.ToString();
				}

				if (buy_btn != null) {
					buy_btn.transform.FindChild("txt").gameObject.GetComponent<Text>().text = "+" + charges.charges[i].units.ToString();
				}
			}
		}

		if (arr != null) {
			for (int i=0; i<arr.Length; i++) {
				Transform armour = null;
				Vector3 size = new Vector3(1,1,1);

				if (current_page == ARTHUR_PAGES.owls) {
					size = new Vector3(1.5f, 1.5f, 1.5f);
				}

				// Characters are previewed as naked models with random animation phase and speed,
				// so the row does not animate in lockstep.
				if (current_page == ARTHUR_PAGES.chars) {
					_gamedata.wear_weapon = false;
					_gamedata.wear_shield = false;
					arthur_character character = arr[i].gameObject.GetComponent<arthur_character>();
					armour = Instantiate(character.naked, new Vector3(0,0,0), Quaternion.Euler(0, 180, 0)) as Transform;
					armour.gameObject.GetComponent<arthur>().set_dress(false);
					armour.gameObject.GetComponent<arthur>().set_shop(true);
					size = new Vector3(0.75f, 0.75f, 0.75f);

					Transform[] tnfs = armour.GetComponentsInChildren<Transform>();
					foreach (Transform tn in tnfs) {
						if (tn.name.Contains("Wings")) {
							tn.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
						}
					}

					Animator anim = armour.GetComponent<Animator>();
					anim.Play("Idle", -1, UnityEngine.Random.value);
					Animation an = armour.gameObject.GetComponent<Animation>();
					if (an != null) {
						foreach (AnimationState state in an) {
							state.speed = 0.75f + UnityEngine.Random.value * 0.5f;
							state.time = UnityEngine.Random.value * 4f;
						}
					}
				} else {
					armour = Instantiate(arr[i], new Vector3(-0.4f + i * 0.4f, 0,0), new Quaternion(0,0,0,1)) as Transform;
				}
	
				armour.transform.parent = _items.transform;
				armour.transform.localPosition = new Vector3(-0.4f + i * 0.4f, 0,0);
				armour.transform.localRotation = new Quaternion(0,0,0,1);
				armour.transform.localScale = size;

				Animation anim_component = armour.gameObject.GetComponent<Animation>();

				if (anim_component != null) {
					AnimationClip clip = anim_component.GetClip("shop");
					if (clip != null) {
						anim_component.Play("shop");
					}

					foreach (AnimationState state in anim_component) {
						// Speeds fall in 0.75–1.25 and start times in 0–4 s.
						state.speed = 0.75f + UnityEngine.Random.value * 0.5f;
						state.time = UnityEngine.Random.value * 4f;
					}
				}
				
				Transform shadow = Instantiate(item_shadow_prefab, new Vector3(-0.4f + i * 0.4f, 0,0), new Quaternion(0,0,0,1)) as Transform;
				shadow.transform.parent = _items.transform;
				shadow.transform.localPosition = new Vector3(-0.4f + i * 0.4f, -0.05f,0);
 				shadow.transform.localRotation = item_shadow_prefab.localRotation;
				shadow.transform.localScale = item_shadow_prefab.localScale;

				arthur_weapon weapon = armour.gameObject.GetComponent<arthur_weapon>();
				arthur_shield shield = armour.gameObject.GetComponent<arthur_shield>();
				arthur_owl owl = armour.gameObject.GetComponent<arthur_owl>();
				arthur_armour armour_item = armour.gameObject.GetComponent<arthur_armour>();
				arthur_character character_item = arr[i].gameObject.GetComponent<arthur_character>();

				Transform gray = Instantiate(item_current_gray_prefab, new Vector3(0,0,0), new Quaternion(0,0,0,1)) as Transform;
				
				gray.gameObject.GetComponent<gray_id>()._id = i;
				gray.transform.parent = _items.transform;
				// The gray marker sits at z -0.099, just in front of its item, so it can be hit by
				// the tap raycast in Update.
				gray.transform.localPosition = new Vector3(-0.4f + i * 0.4f, 0,-0.099f);
				gray.transform.localRotation = item_current_gray_prefab.localRotation;
				gray.transform.localScale = item_current_gray_prefab.localScale;

				if (weapon != null) {
					weapon.enabled = false;
					descriptors[i] = weapon.shop_item;
				}

				if (shield != null) {
					shield.enabled = false;
					// Shields are raised by 0.125 so they stand on the shadow like the other
					// items.
					armour.transform.localPosition = new Vector3(-0.4f + i * 0.4f, 0.125f,0);
					descriptors[i] = shield.shop_item;
				}

				if (owl != null) {
					owl.enabled = false;
					descriptors[i] = owl.shop_item;
				}

				if (armour_item != null) {
					armour_item.enabled = false;
					descriptors[i] = armour_item.shop_item;
				}

				if (character_item != null) {
					descriptors[i] = character_item.shop_item;
				}

				// Without a set sku, the prefab's name is used.
				if ( (descriptors[i].sku == null) || (descriptors[i].sku.Length <= 0) ) {
					descriptors[i].sku = arr[i].gameObject.name;
				}

				if ( (descriptors[i].sku != null) && (descriptors[i].sku.Length > 0) ) {
					// After "id_" is removed, the rest must be an integer, because int.Parse
					// throws FormatException otherwise.
					string sku_clean = descriptors[i].sku.Replace("id_", string.Empty);
					descriptors[i].sku_id = int.Parse(sku_clean);
				}

				// The gray marker stays visible only for owned items, which makes them selectable
				// by tapping.
				if (!_gamedata.plr_data.check_bought(descriptors[i].sku_id)) {
					gray.gameObject.SetActive(false);
				}

				descriptors[i].buy_short = true;

				items[i] = armour.transform;
				grays[i] = gray.transform;
				// The rest position is stored after the shield lift, because Update rebuilds each
				// frame's position from it.
				start_positions[i] = armour.transform.localPosition;
				start_angles[i] = UnityEngine.Random.value * 360f;
			}

			items_count = arr.Length;
		}

		set_indices();
		generate_character();
	}

	public void legenda_show_hide()
	{
		if (legenda.gameObject.activeSelf) {
			legenda.gameObject.SetActive(false);
		}
		else {
			legenda.gameObject.SetActive(true);
		}
	}

	public void button_click(int[] fn)
	{
		// Page buttons are ignored while a white fade is running.
		if (_gamedata.fade_white > 0f) {return;}

		switch (fn[0]) {
		case ARTHUR_PAGES.INFO_FN:
			legenda_show_hide();
			break;
		case ARTHUR_PAGES.wings:
			clear_items();
			current_page = ARTHUR_PAGES.wings;
			set_page_items();
			break;
		case ARTHUR_PAGES.shields:
			clear_items();
			current_page = ARTHUR_PAGES.shields;
			set_page_items();
			break;
		case ARTHUR_PAGES.weapons:
			clear_items();
			current_page = ARTHUR_PAGES.weapons;
			set_page_items();
			break;
		case ARTHUR_PAGES.owls:
			clear_items();
			current_page = ARTHUR_PAGES.owls;
			set_page_items();
			break;
		case ARTHUR_PAGES.chars:
			clear_items();
			current_page = ARTHUR_PAGES.chars;
			set_page_items();
			break;
		case ARTHUR_PAGES.EXIT_FN:
			_game.close_shop(true);
			break;
		}
	}

	public void exit_ar_camera()
	{
	}

	void Update() {
		if (welcome_wait > 0f) {
			welcome_wait = welcome_wait - Time.deltaTime;
			// This fires once, on the frame the countdown crosses zero.
			if (welcome_wait <= 0) {
				gameObject.GetComponent<AudioSource>().PlayOneShot(jafar);
			}
		}
		
		// The panel is refreshed once more on the first frame after init.
		if (_first_update) {
			update_shop_item_descriptor();
			_first_update = false;
		}
		
		Vector3 item_pos = _items.transform.localPosition;
		// The row's x is 0.2 plus the page offset, so with index 2 the target offset is -0.4 and
		// the row settles at x = -0.2.
		item_pos.x = 0.2f + offset[current_page];
		_items.transform.localPosition = item_pos;

		// Each item bobs and sways from its stored start pose every frame. start_angles gives each
		// item its own phase so they do not move in step.
		for (int i=0; i<items_count; i++) {
			Transform item = items[i];
			// The sway is a sine of real time, so it keeps running while Time.timeScale is zero.
			item.transform.localRotation = Quaternion.Euler(0, Mathf.Sin(Time.realtimeSinceStartup + start_angles[i]) * 10, 0);
			Vector3 pos = start_positions[i];
			pos.y = pos.y + Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup / 1.75f + start_angles[i]) * 0.025f);
			item.transform.localPosition = pos;
		}

		Vector2 swipe_threshold = new Vector2(parms.player_swipe_h_threshold, parms.player_swipe_v_threshold);

		Camera cam = camera;

		Vector3 world_pos = cam.WorldToScreenPoint(_items.transform.position);
		Vector2 click_pos = input_class.get_click_pos();

		Vector3 touch_position_2d_camera = cam.ScreenToWorldPoint(new Vector3(click_pos.x, click_pos.y, world_pos.z - cam.nearClipPlane));
		
		Ray touch_ray_in_world =  cam.ScreenPointToRay(new Vector3(click_pos.x, click_pos.y,  100f));
		RaycastHit hitInfo;
	
		BoxCollider bc = _items.GetComponent<BoxCollider>();
		if (!pressed) moveby = 1;
		
		// moveby records what the current press drags, set at the press and kept until release. 1
		// turns the character, 2 slides the item row when the ray hits the row's box collider,
		// and 0 means the press hit a gray marker.
		if (bc.Raycast(touch_ray_in_world, out hitInfo, 10f)) {
			touch_position_2d_camera = hitInfo.point;
			if (!pressed) moveby = 2;
		}
		
		if (input_class.get_click(0)) {
			if (!pressed) {
				drag_start = touch_position_2d_camera;
				_gamedata.drag_time = 0f;

				switch (moveby) {
				// The angle is stored as turns, not degrees, because the drag below adds
				// world-unit distance to it. Dragging 0.5 units adds 0.5 turns, which is 180
				// degrees.
				case 1: drag_angle_start = man_angle / 360f; break;
				case 2: 
					drag_offset_start = offset[current_page];  
					// The target is pinned to the current offset so the row does not keep easing
					// toward an old target under the finger.
					target_offset[current_page] = offset[current_page];
					break;
				}
				
				pressed = true;
				prev_pos = click_pos;
				swipe = new Vector2(0,0);
				swiped = false;
				swipe_time = 0f;

				// Tapping a gray "current" marker selects that item at once and ends the drag for
				// this touch, so the touch does not also drag.
				for (int i=0; i<_items.childCount; i++) {
					Transform child = _items.GetChild(i);

					if (child.name.Contains("current")) {
						RaycastHit hitInfo_child;
						SphereCollider child_bc = child.GetComponent<SphereCollider>();
					
						if (child_bc != null) {
							if (child_bc.Raycast(touch_ray_in_world, out hitInfo_child, 10f)) {
								int gray_id = child.gameObject.GetComponent<gray_id>()._id;
								assign_current_id(gray_id);
								set_indices();
								generate_character();
								moveby = 0;
								break;
							}
						}
					}
				}
			}
			else {
				swipe_time = swipe_time + Time.deltaTime;

				swipe.x = swipe.x + (((prev_pos.x) - (click_pos.x)));
				swipe.y = swipe.y + (((prev_pos.y) - (click_pos.y)));

				switch (moveby) {
				case 1:
					target_angle = (touch_position_2d_camera.x - drag_start.x) + drag_angle_start;
					man_angle = target_angle * 360f;
					angle_dmp = 0f; 
					break;
				case 2:
					target_offset[current_page] = (touch_position_2d_camera.x - drag_start.x) + drag_offset_start;
					// While the finger is down the offset follows it exactly, and the damping
					// velocity is reset so easing restarts from rest on release.
					offset[current_page] = target_offset[current_page];
					offset_dmp[current_page] = 0f;
					break;
				}

				prev_pos = click_pos;
								
				// The swipe is scaled to centimetres only when the screen reports a dpi. With dpi
				// 0, w and h would divide by zero, so the raw thresholds are kept.
				if (!swiped) {
					Vector2 swp = swipe;
					swp.x = swp.x / Screen.width;
					swp.y = swp.y / Screen.height;

					float w = (Screen.width / Screen.dpi * 2.54f);
					float h = (Screen.height / Screen.dpi * 2.54f);

					if (Screen.dpi != 0) {
						swp.x *= w;
						swp.y *= h;
						swipe_threshold = new Vector2(parms.player_swipe_h_threshold_cm, parms.player_swipe_v_threshold_cm);
					} else {
						swipe_threshold = new Vector2(parms.player_swipe_h_threshold, parms.player_swipe_v_threshold);
					}
				}
			}
		} else {
			if (pressed && !swiped) {
				if (moveby == 1) {
				}

				if (moveby == 2) { 
					int last_index = index[current_page];

					// A drag shorter than 0.1 units keeps the old index, so a tap on the row does
					// not change the selection.
					if (Mathf.Abs(offset[current_page] - drag_offset_start) > 0.1f) {
						// Each slot is 0.2 of offset. A target of -0.3 gives floor(1.5) = 1, and
						// the increment below makes it 2 when the row was dragged left, so the
						// snap leans toward the drag direction.
						index[current_page] = Mathf.FloorToInt(-target_offset[current_page] / 0.2f);
						
						if (offset[current_page] < drag_offset_start) {
							index[current_page]++;
						}
					}

					// Clamping keeps the index inside the items built for this page. The upper
					// bound is items_count - 1.
					index[current_page] = Mathf.Clamp(index[current_page], 0, items_count - 1);

					// The character is rebuilt only when the snapped index really changed. The
					// descriptor panel is refreshed either way.
					if (index[current_page] != last_index) {
						generate_character();
					}
					
					update_shop_item_descriptor();
				
					target_offset[current_page] = -(index[current_page] * 0.2f);
				}
			}

			pressed = false;
			swipe = new Vector2(0,0);
			swiped = false;
			// Easing runs only while nothing is pressed, with a smooth time of 0.125 s and a
			// maximum speed of 500.
			offset[current_page] = Mathf.SmoothDamp(offset[current_page], target_offset[current_page], ref offset_dmp[current_page], 0.125f, 500f);
		}
		
		_man.transform.localRotation = Quaternion.Euler(0, -man_angle, 0);

		switch (current_page) {
			case ARTHUR_PAGES.wings:
				_shop_mini_title.text = _gamedata.plr_data.wings.ToString();
				break;
			case ARTHUR_PAGES.shields: 
				_shop_mini_title.text = _gamedata.plr_data.shields.ToString();
				break;
			case ARTHUR_PAGES.weapons:
				_shop_mini_title.text = _gamedata.plr_data.ammos.ToString();
				break;
			case ARTHUR_PAGES.owls: 
				_shop_mini_title.text = _gamedata.plr_data.owls.ToString();
				break;
		}
	}
}
