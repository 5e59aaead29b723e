using UnityEngine;
using UnityEngine.UI;

// riceve un array di shop_item descriptors e crea una scrollable list di item con quelle caratteristiche.
// questo script va attaccato sullo slave della lista, ovvero l'oggetto lista che dev'essere scrollato.
// richiede l'oggetto clip parent che faccia sì che la lista scrolli.
// gestisce il fold/unfold delle liste.
// supporta liste bloccate, irremovibili, oppure unlocked.

public class map_quests : MonoBehaviour {
	public bool locked;
	public Transform prefab_item;
	public Camera camera;	//riceve la camera principale

	public float offset;
	private float offset_dmp;
	private float target_offset;
	private float initial_offset;
	private float clip_size;		//w size della clip mask.

	private shop_item[] items;
	private RectTransform[] items_rect;
	private input input_class;
	private bool pressed;
	private Vector2 drag_start;
	private float drag_time;
	private float drag_offset_start;
	
	private game_data _gamedata;

	public shop_item[] get_items() {
		return items;
	}

	// invia un array di descrittori di item e un transform di quello che riceverà il btn_action.
	// riceve un parent transform dei receiver.
	public void init(shop_item_descriptor[] descriptors, Transform rcvr=null) {
		// A null or empty array leaves any existing list in place rather than clearing it.
		if (descriptors == null || descriptors.Length <= 0) {
			return;
		}
		
		// Destroys the previous entries before rebuilding, so calling init again replaces the list
		// instead of appending to it.
		if (items != null) {
			for(int i=0; i<items.Length; i++) {
				Destroy(items[i].gameObject);
			}
			items = null;
		}
		
		items_rect = new RectTransform[descriptors.Length];
		items = new shop_item[descriptors.Length];

		// These placeholder instances are overwritten in the next loop by the components taken
		// from each instantiated prefab.
		for(int i=0; i<items.Length; i++) {
			items[i] = new shop_item();
		}
		
		for(int i=0; i<items.Length; i++) {
			// questo og sarà il genitore dello shop item.
			Transform c = Instantiate(prefab_item, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1)) as Transform;
		 	// The clone stays inactive while it is reparented and wired, and is only activated
		 	// once its descriptor, receiver and id are set.
		 	c.gameObject.SetActive(false);
			
			c.parent = this.transform;
			
			RectTransform rct = c.GetComponent<RectTransform>();
			Vector2 p = rct.anchoredPosition;
			
			// Reparenting can change the scale the clone inherits, so it is forced back to 1.
			rct.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			// The prefab must carry canvas_button, shop_item and RectTransform components, or
			// these lookups fail.
			c.gameObject.GetComponent<canvas_button>().canvas = this.gameObject.GetComponent<Canvas>();
			c.gameObject.GetComponent<canvas_button>().camera = camera;

			items[i] = c.gameObject.GetComponent<shop_item>();
			items_rect[i] = items[i].gameObject.GetComponent<RectTransform>();

			items[i].descriptor = descriptors[i];
			// With no receiver given, button actions go to this object.
			items[i].receiver = (rcvr != null) ? rcvr : this.transform;		//default al map_quests owner.
			items[i].init();
			
			// The id is the entry's index in the descriptors array, which fold_all uses to skip an
			// entry.
			items[i]._id = i;
			
			c.gameObject.SetActive(true);
		}
		
		// setta il clip rect per la scrollability.
		Transform tclip = this.transform.FindChild("clip");
		
		// clip_size is left unchanged when there is no child named "clip".
		if (tclip != null) {
			RectTransform rtclip = tclip.GetComponent<RectTransform>();
			
			clip_size = Mathf.Abs(rtclip.sizeDelta.y);
			// Example: a clip 600 high gives a clip_size of 500.
			clip_size -= 100.0f;
		}
		
		// For a locked list the offsets keep their earlier values; otherwise all three start at a
		// quarter of the list height, negated (height 800 gives -200).
		if (!locked) {
			RectTransform rt = this.GetComponent<RectTransform>();
			this.offset = this.target_offset = this.initial_offset = -rt.sizeDelta.y / 4.0f;
		}
	}
	
	
	
	// Use this for initialization
	void Start () {
		_gamedata = game_data.Instance();
		input_class = this.gameObject.GetComponent<input>();
	}
	
	/// <summary>
	/// Folds every entry except the one at index _exclude; passing -1 folds them all. items must
	/// already be set by init.
	/// </summary>
	void fold_all(int _exclude) {
		for (int i=0; i<items.Length; i++) {
			if (i == _exclude) {
				continue;
			}
			
			items[i].fold();
		}
	}

	
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	// riceve dagli elementi child item in lista.
	public void button_action(int _id) {
		Debug.Log("btn " + _id.ToString());
	}
	
	
	
	
	
	
	
	// late update
	void LateUpdate () {
		
	}
}
