/*
 * Shows a browsable row of collectible prefabs next to a displayed object on "_man_". init must
 * run before Update, because Update reads the transforms, parameters and arrays that init fills
 * in. set_page_items builds the row: each prefab gets a shadow and a counter panel showing the
 * player's count. Update animates the row, places each panel under its shadow and handles
 * dragging. A press on the row's box collider slides the row, while a press elsewhere spins
 * "_man_". On release the row snaps to an index, and generate_object swaps in that prefab.
 * button_click rebuilds the row for pages 1 to 5, or closes the shop on 99.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class collectibles : MonoBehaviour {
	public Camera camera;
	public Transform counter_prefab;
	public Transform item_shadow_prefab;

	private runner _game;
	private input input_class;
	private float man_dmp;

	private Transform _man;
	private Transform _shop_mini;
	private Image _shop_mini_icon;
	private Transform _shop_mini_buttons;
	private Text _shop_mini_title;
	private Transform _items;
	private Transform _current;
	private game_data _gamedata;
	private parameters_run parms;

	private Vector3 drag_start;
	private float drag_time;
	private float drag_offset_start;
	private float drag_angle_start;
	private float man_angle;
	private float target_angle;
	private float angle_dmp;
	/// <summary>
	/// Horizontal row offset per page, indexed by current_page (1 to 5), so slot 0 is never used.
	/// </summary>
	private float[] offset;
	private int index;
	/// <summary>
	/// SmoothDamp velocity per page, carried between frames for the release easing.
	/// </summary>
	private float[] offset_dmp;
	private float[] target_offset;
	/// <summary>
	/// Resting local position of each item, which Update bobs around; filled with the arrays below
	/// in set_page_items.
	/// </summary>
	private Vector3[] start_positions;
	private float[] start_angles;
	private Transform[] items;
	private Transform[] shadows;
	private Transform[] panels;
	private int items_count;
	private Vector2 swipe;
	private Vector2 prev_pos;
	private bool pressed;
	private bool swiped;

	private Transform canvas;
	private RectTransform area_characters;
	private RectTransform area_items;

	private float item_index;
	private Transform obj;
	private shop_item _shop_item;
	private float swipe_time;
	private shop_item_descriptor descriptor;
	private int current_page;
	private arthur_shop_items shop_items;

	public void init(){
		_man = transform.FindChild("_man_");
		_items = transform.FindChild("items");
		_current = _items.transform.FindChild("selected");
		
		_gamedata = game_data.Instance ();
		_game = GameObject.Find("game").GetComponent<runner>();
		input_class = gameObject.GetComponent <input>();
		parms = _game.get_parms ();
		
		canvas = transform.FindChild ("Canvas");
		// The per-item arrays have 100 slots, indexed by prefab position in
		// bonus_prefabs.collectibles.
		start_positions = new Vector3[100];
		start_angles = new float[100];
		items = new Transform[100];
		shadows = new Transform[100];
		panels = new Transform[100];
		offset = new float[6];
		offset_dmp = new float[6];
		target_offset = new float[6];
		current_page = 1;
		shop_items = parms.gameObject.GetComponent<arthur_shop_items>();
		clear_items ();
		set_page_items ();
		generate_object ();
		

	}

	void Start(){}

	public void button_action(){

		bool reset_scene = false;
		bool pressed = true;
	}
	
	public void fold_all(int _exclude){

	}

	void generate_object(){
		int i = index;

		if(obj!=null){
			Destroy(obj.gameObject);
			obj = null;
		}

		Transform[] objects = null;
		
		
		objects = _game.bonus_prefabs.collectibles;
		// Builds the object shown on "_man_" from the prefab at index. Any previous one is
		// destroyed first, so only one exists at a time.
		obj = Instantiate (objects[i], new Vector3(0,0,0), Quaternion.Euler(0f,180f,0f)) as Transform;
		// Turning off arthur_bonus keeps the display copy from acting as an in-game pickup;
		// set_page_items does the same for row items.
		obj.gameObject.GetComponent<arthur_bonus>().enabled = false;
		obj.transform.parent = _man;
		obj.transform.localPosition = new Vector3 (0f,0.25f,0f);
		obj.transform.localRotation = Quaternion.Euler (0f,0f,0f);
		obj.name = "object";
	}

	void assign_current_id(int _id){
		// Stores the id in the player-data slot for the open page. A page outside 1 to 5 changes
		// nothing.
		switch(current_page){
			case 1:
				_gamedata.plr_data.current_armour = _id;
				break;
			case 2:
				_gamedata.plr_data.current_shield = _id;
				break;
			case 3:
				_gamedata.plr_data.current_weapon = _id;
				break;
			case 4:
				_gamedata.plr_data.current_owl = _id;
				break;
			case 5:
				_gamedata.plr_data.current_character = _id;
				break;

		}
	}
	
	void clear_items(){
		// Children whose names contain "selected" are kept; every other child of the row,
		// including shadows and counter panels, is destroyed.
		for (int i = 0; i<_items.transform.childCount; i++) {
			Transform item = _items.transform.GetChild(i);
			
			if(item.name.Contains("selected")){
				continue;
			}else{
				Destroy(item.gameObject);
			}
		}
	}

	void set_indices(){
	}

	void set_page_items(){

		Transform[] objects = null;
		
		objects = _game.bonus_prefabs.collectibles;
		generate_object ();
		if(objects!=null){
			for (var i = 0; i<objects.Length; i++) {
			
				Transform item = null;
				Vector3 scale = new Vector3(0.5f,0.5f,0.5f);
				
				item = Instantiate (objects[i], new Vector3(0,0,0), Quaternion.identity) as Transform;
				item.transform.parent = _items.transform;
				// Items are spaced 0.4 apart starting at -0.4: index 0 sits at x -0.4, index 1 at
				// 0 and index 2 at 0.4.
				item.transform.localPosition = new Vector3(-0.4f+i*0.4f,0.125f,0f);
				item.transform.localRotation = Quaternion.identity;
				item.transform.localScale = scale;
				
				Animation animation = item.gameObject.GetComponent<Animation>();
				
				if(animation!=null){
					AnimationClip clip = animation.GetClip("shop");
					if(clip!=null){
						// The clip named "shop" plays only on prefabs that have it.
						animation.Play("shop");
					}
				}
				
				Transform shadow = Instantiate(item_shadow_prefab,new Vector3(-0.4f+i*0.4f,0f,0f),Quaternion.identity) as Transform;
				shadow.transform.SetParent(_items.transform);
				// The shadow sits 0.05 below the row at the item's x, which Update uses as the
				// anchor for projecting the counter panel.
				shadow.transform.localPosition = new Vector3(-0.4f+i*0.4f,-0.05f,0f);
				shadow.transform.localRotation = item_shadow_prefab.localRotation;
				shadow.transform.localScale = item_shadow_prefab.localScale;
				
				arthur_bonus bonus_script = item.gameObject.GetComponent<arthur_bonus>();
				arthur_weapon weapon_script = item.gameObject.GetComponent<arthur_weapon>();
				arthur_shield shield_script = item.gameObject.GetComponent<arthur_shield>();
				arthur_owl owl_script = item.gameObject.GetComponent<arthur_owl>();
				arthur_armour armour_script = item.gameObject.GetComponent<arthur_armour>();
				arthur_character character_script = objects[i].gameObject.GetComponent<arthur_character>();
				arthur_card card_script = objects[i].gameObject.GetComponent<arthur_card>();
			
				// The counter panel is parented to the items row, so clear_items destroys it with
				// the items.
				Transform panel = Instantiate(counter_prefab,new Vector3(0,0,0),Quaternion.identity) as Transform;
				panel.transform.SetParent(_items.transform);
				
				if(bonus_script!=null){
					bonus_script.enabled = false;
				}

				items[i] = item.transform;
				shadows[i] = shadow.transform;
				panels[i] = panel.transform.FindChild("panel");
				start_positions[i] = item.transform.localPosition;
				// A random phase per item so the sway and bob in Update are not in sync across the
				// row.
				start_angles[i] = UnityEngine.Random.value*360f;

				// The counter text shows the player's collectible count at the same index as the
				// prefab.
				panels[i].transform.FindChild("txt").gameObject.GetComponent<Text>().text = _gamedata.plr_data.collectibles[i].ToString();
			
			}
		
			items_count = objects.Length;
		}
		set_indices ();
	}

	public void button_click(int[] fn){
		// Only fn[0] is read. Pages 1 to 5 rebuild the row for that page, and 99 closes the shop.
		switch(fn[0])
		{
		case 1:
			clear_items();
			current_page = 1;
			set_page_items();
			break;
		case 2:
			clear_items();
			current_page = 2;
			set_page_items();
			break;
		case 3:
			clear_items();
			current_page = 3;
			set_page_items();
			break;
		case 4:
			clear_items();
			current_page = 4;
			set_page_items();
			break;
		case 5:
			clear_items();
			current_page = 5;
			set_page_items();
			break;
		case 99:
			//back
			_game.close_shop(true);
			break;
				
		default:
			break;
		}
	}

	void Update () {
		Vector3 local_position = _items.transform.localPosition;
		// The row's x is 0.2 plus the current page's offset, so dragging and easing move the whole
		// row.
		local_position.x = 0.2f+offset[current_page];
		_items.transform.localPosition = local_position;

			for (int i = 0; i<items_count; i++) {
				Transform item = items[i];

				// Sways each item up to 10 degrees either way around y, with its own random phase.
				item.transform.localRotation = Quaternion.Euler (0f,Mathf.Sin(Time.realtimeSinceStartup+start_angles[i])*10f,0f);

				Vector3 pos = start_positions[i];
				// The bob uses the absolute sine, so items only rise, by up to 0.025 above their
				// start position.
				pos.y += Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup/1.75f+start_angles[i])*0.025f); 
				item.transform.localPosition = pos;


			
				RectTransform panel = panels[i].GetComponent<RectTransform>();
				Canvas UIcanvas = panels[i].transform.parent.gameObject.GetComponent<Canvas>();
				float width = UIcanvas.GetComponent<RectTransform>().sizeDelta.x;
				float height = UIcanvas.GetComponent<RectTransform>().sizeDelta.y;
				// Projects the shadow to screen and divides by the screen size, giving a 0 to 1
				// fraction across the screen.
				float ratio_x_on_screen = camera.WorldToScreenPoint(shadows[i].transform.position).x/Screen.width;
				float ratio_y_on_screen = camera.WorldToScreenPoint(shadows[i].transform.position).y/Screen.height;
			
			
				// Maps the fraction into canvas units centred on 0. With width 800 and fraction
				// 0.75, x = 600 - 400 = 200. The panel is then lowered by its own height.
				Vector3 temp_position = new Vector3(width*ratio_x_on_screen-width/2,ratio_y_on_screen*height-height/2);
				temp_position.y -= panel.sizeDelta.y;
				panel.anchoredPosition3D = temp_position;
			}

		Vector2 swipe_threshold = new Vector2 (parms.player_swipe_h_threshold,parms.player_swipe_v_threshold);
		Vector3 world_start = camera.WorldToScreenPoint(_items.transform.position);
		Vector2 pos_click = input_class.get_click_pos ();
		
		
		// The fallback drag point lies at roughly the row's screen depth, so horizontal pointer
		// motion becomes world x motion.
		Vector3 now = camera.ScreenToWorldPoint(new Vector3 (pos_click.x, pos_click.y, world_start.z-camera.nearClipPlane));

		Ray ray = camera.ScreenPointToRay(new Vector3(pos_click.x, pos_click.y, 100f));
		BoxCollider coll = _items.gameObject.GetComponent<BoxCollider>();

		RaycastHit hit;

		// Mode 1 rotates "_man_". Mode 2 drags the row and is chosen only when the ray hits the
		// row's box collider within 10 units.
		int mode = 1;


		if (coll.Raycast(ray, out hit, 10f)){
			now = hit.point;
			mode = 2;
			
		}

		if(input_class.get_click(0)){
			// Any press stops the auto spin, so the manual angle set at the end of Update takes
			// over.
			_man.gameObject.GetComponent<auto_spin>().stop();

			if(!pressed){
				drag_start = now;
				_gamedata.drag_time = 0f;
				switch(mode){
					case 1:
						// The angle is stored in turns: 90 degrees gives 0.25. It is turned back
						// into degrees by multiplying by 360 at the end of Update.
						drag_angle_start = man_angle = _man.transform.localRotation.eulerAngles.y/360f;
						target_angle = man_angle;
						break;
					case 2:
						drag_offset_start = offset[current_page];
						target_offset[current_page] = offset[current_page];
						break;
				}

				pressed = true;

				prev_pos = pos_click;
				swipe = new Vector2(0f,0f);
				swiped = false;
				swipe_time = 0f;

				// On the first press frame, children named with "current" are ray-tested. A hit
				// selects that item's id for the page, rebuilds the display and cancels the press,
				// so no drag starts.
				for (int i = 0; i<_items.transform.childCount; i++) {
					Transform item = _items.transform.GetChild(i);

					if(!item.name.Contains("current")){
						continue;
					}

					SphereCollider coll_this = item.GetComponent<SphereCollider>();
					RaycastHit hit_this;
					if(coll_this!=null && coll_this.Raycast(ray, out hit_this, 10f)){
						int this_item_id = item.gameObject.GetComponent<gray_id>()._id;
						assign_current_id(this_item_id);
						set_indices();
						generate_object();
						mode = 0;
						pressed = false;
						break;
					}
				}
			}else{

				swipe_time+=Time.deltaTime;

				// Accumulates pointer travel in pixels since the press began.
				swipe.x += prev_pos.x-pos_click.x;
				swipe.y += prev_pos.y-pos_click.y;
				prev_pos = pos_click;

				switch(mode){
					case 1:
						// World x movement since the press is added to the starting turn fraction,
						// so dragging left by 0.25 world units adds a quarter turn.
						target_angle = drag_start.x-now.x + drag_angle_start;
						man_angle = target_angle;
						angle_dmp = 0f;
						break;
					case 2:
						// The row follows the pointer directly while held. The damping velocity is
						// zeroed so easing restarts cleanly on release.
						target_offset[current_page] = now.x-drag_start.x+drag_offset_start;
						offset[current_page] = target_offset[current_page];
						offset_dmp[current_page] = 0f;
						break;
				}

				if(!swiped)
				{
					Vector2 swiping = swipe;
					swiping.x /= Screen.width;
					swiping.y /= Screen.height;

					// Converts screen size to centimetres: 1080 px at 432 dpi is 2.5 inches, or
					// 6.35 cm. The swipe fractions are then scaled to centimetres when dpi is
					// known.
					float screen_width_cm = Screen.width / Screen.dpi*2.54f;
					float screen_height_cm = Screen.height / Screen.dpi*2.54f;

					if(Screen.dpi!=0){

						swiping.x *= screen_width_cm;
						swiping.y *= screen_height_cm;

						swipe_threshold = new Vector2 (parms.player_swipe_h_threshold_cm,parms.player_swipe_v_threshold_cm);
					}else{
						swipe_threshold = new Vector2 (parms.player_swipe_h_threshold,parms.player_swipe_v_threshold);
					}
				}
			}
		}else{
			if(pressed && !swiped){
				if(mode == 2){
					//select item closest to middle
					int prev_index = index;
					// Snapping uses 0.2 per index. With target_offset -0.5, the floor of 2.5 gives
					// 2. If the row moved left of where it started, the index becomes 3. Moves of
					// 0.1 or less keep the old index.
					if(Mathf.Abs(offset[current_page]-drag_offset_start)>0.1f){
						index = Mathf.FloorToInt(-target_offset[current_page]/0.2f);
						if(offset[current_page]<drag_offset_start){
							index++;
						
						}
					
					}
					// Clamping keeps the index a valid prefab position even after an overshooting
					// drag.
					index = Mathf.Clamp(index,0,items_count-1);
					if(index!=prev_index){	//selection has changed!
						generate_object();
					}
				
					// After the clamp, the row's resting offset becomes -(index*0.2), so index 3
					// rests at -0.6.
					target_offset[current_page] = -(index*0.2f);
				}

			}
			pressed = false;
			swipe = new Vector2(0,0);
			swiped = false;
			
			// While released, the page offset eases toward its target with a smooth time of 0.125
			// s and a maximum speed of 500.
			offset[current_page] = Mathf.SmoothDamp(offset[current_page],target_offset[current_page],ref offset_dmp[current_page],0.125f,500f);
		}
		
		// While auto_spin is spinning it owns the rotation; otherwise the stored turn fraction is
		// applied.
		if(!_man.gameObject.GetComponent<auto_spin>().get_spinning()){
			_man.transform.localRotation = Quaternion.Euler(0f,man_angle*360f,0f);
		}

	}
}
