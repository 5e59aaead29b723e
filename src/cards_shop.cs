/*
 * Runs a card shop screen: a scrollable strip of card items and a preview model on a turntable.
 * init must run before Update, since it finds the child transforms, sizes the arrays, builds the
 * strip from the card prefabs and spawns the preview for index. Update bobs and sways the cards,
 * then handles one drag at a time. A press on the strip scrolls it and snaps to a card on release,
 * a press on a "current" child equips it, and any other press turns the model. button_click
 * rebuilds the strip for a page or closes the shop.
 */
using UnityEngine;
using UnityEngine.UI;




public class cards_shop : MonoBehaviour {
	
	public Camera camera;
	
	runner _game;
	input input_class;
	
	float man_dmp=0;
	Transform _man;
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
	float man_angle=0f;
	float target_angle=0f;
	float angle_dmp=0;
	
	/// <summary>
	/// These are per-page arrays indexed by current_page, which runs 1 to 5, so slot 0 is never
	/// used.
	/// </summary>
	float[] offset;
	int index=0;
	
	float[] offset_dmp;
	
	float[] target_offset;
	
	Vector3[] start_positions;
	float[] start_angles;
	Transform[] items;
	int items_count;
	
	Vector2 swipe;		
	Vector2 prev_pos;
	
	bool pressed;
	bool swiped;
	/// <summary>
	/// The drag mode is fixed when the press starts: 0 means a current item was tapped, 1 turns the
	/// model, and 2 scrolls the strip.
	/// </summary>
	int _flag_raycast;
	
	Transform canvas;
	RectTransform area_characters;
	RectTransform area_items;
	
	float item_index;	
	Transform obj;
	
	float swipe_time=0;
	
	int current_page;
	
	public Transform stand_prefab;
	
	arthur_shop_items shop_items;
	
	// Use this for initialization
	public void init () {
	
		_man=transform.FindChild("_man_");
		_items=transform.FindChild("items");
		_current=_items.transform.FindChild("selected");
		
		_gamedata = game_data.Instance();
		_game = GameObject.Find("game").GetComponent<runner>();
		input_class=gameObject.GetComponent<input>();
		
		parms=_game.get_parms ();
		
		canvas=transform.FindChild("Canvas");
		
		// One slot is filled per card, so the card list may hold at most 100 entries.
		start_positions=new Vector3[100];
		start_angles=new float[100];
		items=new Transform[100];
		
		offset=new float[6];
		offset_dmp=new float[6];
		target_offset=new float[6];
		
		current_page=1;
		
		shop_items=parms.gameObject.GetComponent<arthur_shop_items>();
		
		clear_items ();
		set_page_items ();
		generate_object(); 
	}
	
	void Start () {
		
	}
	

	
	
	public void button_action(){
		bool do_open=false;
		bool do_units=true;
	}
	
	public void fold_all(int _exclude){
	}
	
	void generate_object(){
		int _index=index;
		if (obj!=null){
			Destroy (obj.gameObject);
			obj=null;
		}
			Transform _transform=null;
			
			// index must be a valid position in cards. Release clamps it to 0 to items_count-1.
			_transform=shop_items.cards[_index].gameObject.GetComponent<arthur_card>().model_prefab;	
			
			// Unowned cards, and cards without a model, show stand_prefab instead.
			if (_transform==null || !_gamedata.owned_card(_index)){
				_transform=stand_prefab;
			}
			
			if (_transform!=null){
				
				obj=Instantiate(_transform,new Vector3(0,0,0),Quaternion.Euler(0,180,0)) as Transform;
				obj.transform.parent=_man;
				obj.transform.localPosition=new Vector3(0,0,0);
				obj.transform.localRotation=Quaternion.Euler(0, 0, 0);
				
				float cs=shop_items.cards[_index].gameObject.GetComponent<arthur_card>().model_scale;
				// Scale comes from the card's own model_prefab even when the stand is shown; a card
				// without a model takes the stand's own scale.
				Transform _scale_prefab=shop_items.cards[_index].gameObject.GetComponent<arthur_card>().model_prefab;
				obj.transform.localScale=((_scale_prefab!=null)?_scale_prefab:_transform).transform.localScale*0.5f;
				obj.name="object";
				
				Animation _cur_anim=obj.GetComponent<Animation>();
		 	 	if (_cur_anim!=null){
					AnimationClip _clip=_cur_anim.GetClip("card");
					if (_clip!=null){
						_cur_anim.Play("card");
					}
				}
				
			}
	}
	
	void assign_current_id(int _id){
		// Pages 1 to 5 set armour, shield, weapon, owl and character; any other page changes
		// nothing.
		switch (current_page){
		case 1: _gamedata.plr_data.current_armour=_id;break;
		case 2: _gamedata.plr_data.current_shield=_id;break;
		case 3: _gamedata.plr_data.current_weapon=_id;break;
		case 4: _gamedata.plr_data.current_owl=_id;break;
		case 5: _gamedata.plr_data.current_character=_id;break;
		}
	}
	
	void clear_items(){
		for (int i=0;i<_items.childCount; i++){
			Transform chd=_items.GetChild(i);
			// Destroy is deferred to the end of the frame, so childCount does not shrink during
			// this loop.
			if (chd.name.Contains("selected"))continue;
			Destroy (chd.gameObject);
		}
	}
	
	void set_indices(){
	}
	
	void set_page_items(){
		
		Transform[] shop=null;
		
		shop = shop_items.cards;
		
		
		generate_object();	
			
		if (shop!=null){
			items_count=shop.Length;
			
			for (int i=0;i<shop.Length;i++){
				Transform inst;
				Vector3 _scale=new Vector3(0.4f,0.4f,0.4f);
				
				inst = Instantiate(shop[i], new Vector3(0,0,0), new Quaternion(0,0,0,1)) as Transform;
				inst.transform.parent=_items.transform;
				// Cards are placed 0.4 apart starting at x -0.4; for example, card 2 sits at 0.4.
				inst.transform.localPosition=new Vector3(-0.4f+i*0.4f, -0.125f, 0);
				
				
				inst.transform.localRotation=new Quaternion(0,0,0,1);
				inst.transform.localScale=_scale;
				
				
				Animation _cur_anim=inst.gameObject.GetComponent<Animation>();
				if (_cur_anim!=null){
					AnimationClip _clip=_cur_anim.GetClip("shop");
					if (_clip!=null){
						_cur_anim.Play("shop");
					}
				}

				items[i]=inst.transform;
				start_positions[i]=inst.transform.localPosition;
				start_angles[i]=Random.value*360;
			}
		}
		
		
		set_indices();
	}
	/// <summary>
	/// fn is the array built by canvas_button, with fn[0] holding its function_id.
	/// </summary>
	public void button_click(int[] fn){
		
		switch (fn[0]){
			case 1:		
				clear_items();
				current_page=1;
				set_page_items();
			break;
			case 2:
				clear_items();
				current_page=2;
				set_page_items();
			break;
			case 3:
				clear_items();
				current_page=3;
				set_page_items();
			break;
			case 4:
				clear_items();
				current_page=4;
				set_page_items();
			break;
			case 5:
				clear_items();
				current_page=5;
				set_page_items();
			break;
			
			case 99:
				_game.close_shop(true);	
			break;
		}
	}
	
	void Update () {
		
		Vector3 _loc=_items.transform.localPosition;
		// The strip sits at 0.2 plus the current page's scroll offset.
		_loc.x=0.2f+offset[current_page];
		_items.transform.localPosition=_loc;
		
		for (int i=0;i<items_count; i++){
			Transform chd=items[i];
			// Each card sways ±10 degrees from a random phase. Cards not owned are turned an extra
			// 180 degrees.
			chd.transform.localRotation=Quaternion.Euler(0,Mathf.Sin(Time.realtimeSinceStartup+start_angles[i])*10+((_gamedata.owned_card(i))?0:180),0);
			
			Vector3 _pos=start_positions[i];
			// Taking the absolute value of the sine means cards only rise, by up to 0.025 above
			// their start.
			_pos.y+=Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup/1.75f+start_angles[i])*0.025f);
			chd.transform.localPosition=_pos;
		}
		
		Vector2 _th=new Vector2(parms.player_swipe_h_threshold, parms.player_swipe_v_threshold);
	
		
		Vector3 _plane=camera.WorldToScreenPoint(_items.transform.position);
		Vector2 _mpos=input_class.get_click_pos();
		// This is the pointer projected to the strip's depth. It is replaced by the collider hit
		// point when the ray hits the strip.
		Vector3 _pos2=camera.ScreenToWorldPoint(new Vector3(_mpos.x, _mpos.y, _plane.z-camera.nearClipPlane));
		
		Ray _ray=camera.ScreenPointToRay(new Vector3(_mpos.x, _mpos.y, 100));
		
		RaycastHit _rchit;
		if (!pressed) _flag_raycast=1;
		
		BoxCollider _strip_collider = _items.GetComponent<BoxCollider>();
		
		// A press on the strip collider starts a scroll drag (2); otherwise the drag spins the model
		// (1). The mode holds until release, wherever the finger goes.
		if (_strip_collider.Raycast(_ray, out _rchit, 10)){
			
			_pos2=_rchit.point;
			if (!pressed) _flag_raycast=2;
		}
			
		if (input_class.get_click(0)){
			_man.gameObject.GetComponent<auto_spin>().stop();
			
			if (!pressed){
				
				drag_start=_pos2;
				
				// This resets the shared drag_time that canvas_button checks to tell taps from
				// swipes.
				_gamedata.drag_time=0;
				
				switch (_flag_raycast){
					case 1:
						// The model angle is kept in turns (degrees/360), and the last lines of
						// Update multiply it by 360.
						drag_angle_start=man_angle=_man.transform.localRotation.eulerAngles.y/360;
						target_angle=man_angle;
						break;
					
					case 2:	
						drag_offset_start=offset[current_page];					
						target_offset[current_page]=offset[current_page];			
					break;					
				}
				
				pressed=true;
				prev_pos=_mpos;
				
				swipe=new Vector2(0,0);

				swiped=false;
		
				swipe_time=0;
				
				// Pressing a child whose name contains "current" equips that child's gray_id for
				// the page and rebuilds the preview. Mode 0 then cancels the drag.
				for (int i=0; i<_items.childCount; i++){
					Transform chd=_items.GetChild(i);
					if (!chd.name.Contains("current"))continue;
					SphereCollider _col=chd.GetComponent<SphereCollider>();
					if (_col!=null){
						if (_col.Raycast(_ray, out _rchit, 10)){
							int _id=chd.gameObject.GetComponent<gray_id>()._id;
							assign_current_id(_id);
								
							set_indices();
							
							generate_object();
							_flag_raycast=0;
							break;
						}
					}
				}
				
			}
			else {

				swipe_time+=Time.deltaTime;
				swipe.x+=prev_pos.x-_mpos.x;
				swipe.y+=prev_pos.y-_mpos.y;
				
				switch (_flag_raycast){
					case 1:
						// Moving the pointer by one world unit turns the model one full turn, in
						// the direction opposite to the x movement.
						target_angle=-_pos2.x+drag_start.x+drag_angle_start;
						man_angle=target_angle;
						angle_dmp=0;
						break;
					
					case 2:	
						// The strip follows the pointer 1:1 in x.
						target_offset[current_page]=_pos2.x-drag_start.x+drag_offset_start;
						offset[current_page]=target_offset[current_page];
						offset_dmp[current_page]=0;
					break;					
				}
				
			
				
				if (!swiped){
					Vector2 _sw=swipe;
					_sw.x/=Screen.width;
					_sw.y/=Screen.height;
					float _sdpw=(float)Screen.width/Screen.dpi*2.54f;
					float _sdph=(float)Screen.height/Screen.dpi*2.54f;
							
					if (Screen.dpi!=0){
						_sw.x*=_sdpw;
						_sw.y*=_sdph;
						_th=new Vector2(parms.player_swipe_h_threshold_cm, parms.player_swipe_v_threshold_cm);
					}
					else {
						_th=new Vector2(parms.player_swipe_h_threshold, parms.player_swipe_v_threshold);
					}
				}

			
				prev_pos=_mpos;
			}
		}
		else {
			if (pressed){ 
				if (!swiped){
							if (_flag_raycast==1){
								
							}
			
							if (_flag_raycast==2){
								
								int _prev_index=index;
								
								// A drag under 0.1 keeps the index and snaps back. Example: from
								// offset 0, a drag to -0.15 gives floor(0.75)=0, plus 1 for moving
								// left, so index 1 and a target of -0.2.
								if (Mathf.Abs(offset[current_page]-drag_offset_start)>0.1f){
									index=Mathf.FloorToInt(-target_offset[current_page]/0.2f);					 
									if (offset[current_page]<drag_offset_start){
										index+=1;								
									}
								}
									
								
								index=Mathf.Clamp(index, 0, items_count-1);
								
								if (index!=_prev_index){
									generate_object();
								}
								
								target_offset[current_page]=-(index*0.2f);
			}
				}
			}
		
			pressed=false;
			
			swipe=new Vector2(0,0);
			swiped=false;
			
			// With no press, the strip eases toward its snap target every frame, including the
			// release frame.
			offset[current_page]=Mathf.SmoothDamp(offset[current_page], target_offset[current_page], ref offset_dmp[current_page],  0.125f, 500);
		}
		
		// While auto_spin is spinning it owns the rotation; any press calls stop on it.
		if (!_man.gameObject.GetComponent<auto_spin>().get_spinning())
			_man.transform.localRotation=Quaternion.Euler(0, man_angle*360f,0);
		
	}
}
