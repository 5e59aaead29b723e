/*
 * Builds a vertically scrolling list of shop rows from shop_item_descriptor data and scrolls it by
 * dragging. init replaces any previous rows with one prefab_item instance per descriptor, wires
 * its canvas_button and receiver, and measures the "clip" child as the visible height. Update
 * turns the drag into a clamped target offset unless locked, and LateUpdate stacks the rows down
 * from that offset. Input is ignored while game_data.purchase_wait is set.
 */
using UnityEngine;

using UnityEngine.UI;

[System.Serializable]
public class shop_item_descriptor {
    public string sku;
    public string title;
    public string short_description;
    public string long_description;

    public float units;

    public int icon;

    public int sku_id;

    public float coins_price;
    public string price;

    public float daily_price;
    public float collectible_price;

    public CollectibleType collectible_type;

    public int background;
    public bool consumable = true;

    public bool title_only = false;

    public int done;
    public int todo;
    public bool completion;

    public bool skippable;
    public bool buy_short;
    public bool prize;

    public bool discounted;
    public string discount_amount;
    public System.TimeSpan discount_time;

    public bool deployed = false;

    //items info
    public float completion_percentage;
    public int completion_done;
    public int completion_tobedone;

    public bool owned;
    public bool bought;
    public bool bought_update;
    public ItemCounter type;

    public int count;


	public int skudisc_id;

    public shop_item_descriptor() {
        background = 1;
        coins_price = 0f;
        price = string.Empty;
    }
}

public class arthur_shop : MonoBehaviour {

	public bool locked = false;
	
	public Transform prefab_item;
	public Camera camera;
	
	public float offset = 0;
	private float offset_dmp = 0;
	private float target_offset = 0;
	private float initial_offset = 0;

	private shop_item[] items;
	private RectTransform[] items_rect;

	private input input_class;
	private bool pressed = false;
	private Vector2 drag_start;
	private float drag_time = 0;
	private float drag_offset_start;
	private float clip_size;

    private game_data _gamedata;

	public shop_item[] get_items() {
		return items;
	}

	public void init(shop_item_descriptor[] descriptors, Transform rcvr = null) {
	
		// A null or empty array returns early and leaves the current rows in place.
		if(descriptors == null || descriptors.Length <= 0) return;
		if(items != null) {
		for(int i=0;i<items.Length;i++) {
			Destroy(items[i].gameObject);	
		}
		items = null;
		}
		
		items_rect = new RectTransform[descriptors.Length];
		
		items = new shop_item[descriptors.Length];
		for (int i=0;i<items.Length;i++) {
			items[i] = new shop_item();
		}
		for (int i=0;i<items.Length;i++) {
			Transform _btn = Instantiate(prefab_item, new Vector3(0,0,0), new Quaternion(0,0,0,1)) as Transform;
			// Each row stays inactive until its descriptor, receiver, init and _id are set, then
			// it is switched on.
			_btn.gameObject.SetActive(false);
			_btn.transform.parent = transform;
            RectTransform rt = _btn.GetComponent<RectTransform>();
			Vector2 _v = rt.anchoredPosition;
			rt.transform.localScale = new Vector3(1,1,1);
            _btn.gameObject.GetComponent<canvas_button>().canvas = gameObject.GetComponent<Canvas>();
			_btn.gameObject.GetComponent<canvas_button>().camera = camera;
			items[i] = _btn.gameObject.GetComponent<shop_item>();
			items_rect[i] = items[i].gameObject.GetComponent<RectTransform>();

            items[i].descriptor = descriptors[i];
			// Row actions go to rcvr when given, otherwise to this shop.
			items[i].receiver = rcvr!=null?rcvr:transform;

            items[i].init();
            items[i]._id = i;
			_btn.gameObject.SetActive(true);
		}
		Transform _clip = transform.FindChild("clip");
		if(_clip != null) {
			RectTransform _rect = _clip.GetComponent<RectTransform>();
            clip_size = Mathf.Abs(_rect.sizeDelta.y);
			// The usable view is the clip height minus 100, for example 800 gives 700; with no
			// clip child, clip_size keeps its previous value.
			clip_size -= 100;
		}
		// A locked shop keeps its scroll position when rebuilt.
		if(!locked) {
		RectTransform _myrect = GetComponent<RectTransform>();
		offset = target_offset = initial_offset = 0;
		}
    }

	// Use this for initialization
	void Start () {
        _gamedata = game_data.Instance();
		input_class = gameObject.GetComponent<input>();
	}

	private void fold_all(int _exclude) {
		for (int i=0;i<items.Length;i++) {
			if(i == _exclude) continue;
			items[i].fold();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(_gamedata.purchase_wait) return;

		Vector2 _pos = input_class.get_click_pos();
		
		if(input_class.get_click(0)) {
			// The first frame of a press records the pointer and offset; later frames drag
			// relative to them.
			if(!pressed) {
				drag_start = _pos;
				_gamedata.drag_time = 0;
				drag_offset_start = offset;
				pressed = true;
			}else {
				if(!locked) {
				// Dividing by the canvas scaleFactor turns pixels into canvas units, for example a
				// 200 px drag at scale 2 adds 100 to the start offset.
				target_offset = (_pos.y-drag_start.y)/gameObject.GetComponent<Canvas>().scaleFactor + drag_offset_start;
				if(target_offset < initial_offset) target_offset = initial_offset;
				float _y = 0;
				// Example: three rows with extension 400 each, clip_size 700 and initial 0 give a
				// maximum of 500; with a total of 600, _y is -100 and Max keeps 0.
				for(int i=0;i<items.Length;i++) {
					_y += items[i].get_extension();
				}
				// Maximum offset is the total row extension minus the visible span, so the last
				// row can reach the view but not pass it; rows that fit the view keep the initial offset.
				_y -= clip_size+Mathf.Abs(initial_offset);
				if(target_offset > _y) target_offset = Mathf.Max(_y,initial_offset);
				}
			}
			// Counts how long the press has lasted, in game_data, reset on each new press.
			_gamedata.drag_time += Time.deltaTime;
		}else {
			pressed = false;
		}
		if(!locked) {
			// The offset jumps straight to the target with no smoothing.
			offset = target_offset;
		}
	}

	public void button_action(int _id) {
		
		Debug.Log("btn "+_id.ToString());
	}

	/// <summary>
	/// Each row's top is the running offset, moved down by half its size scaled by its extend time
	/// and by its own offset; the next row starts 2 units plus this row's extension lower, for
	/// example size 100, extend 1 and offset 0 put the first row at -50.
	/// </summary>
	void LateUpdate() {
		float rel = offset;
		if(items != null && items_rect != null ) {
		for(int i=0;i<items.Length;i++) {

			Vector2 pos = items_rect[i].anchoredPosition;
			pos.x = 0;
			pos.y = rel;
			pos.y += -items[i].get_size()/2*items[i].get_extend_time();
			pos.y -= items[i].get_offset();
			items_rect[i].anchoredPosition3D = new Vector3(pos.x,pos.y,0);
			rel -= 2;
			rel -= items[i].get_extension();
			
		}
		}

	}
}
