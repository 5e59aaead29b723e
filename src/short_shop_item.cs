/*
 * Drives a compact shop entry that grows from 60 to 240 units tall to reveal a panel with three
 * buy buttons. Purchase clicks go to the receiver as "button_buy_charge" carrying the button's
 * data. fold and unfold set the state, notify the receiver through mini_folded or mini_unfolded,
 * and refresh the alert dot. They call init themselves if Start has not yet run. Update animates
 * the height toward the chosen state.
 */
using UnityEngine;
using UnityEngine.UI;

public class short_shop_item : MonoBehaviour {
	public bool 	alert;				// If alert is true, it puts the yellow dot on
	public int		_id;

	public Sprite[]	backs;
	public Sprite[]	icons;

	private Text 	title;
	private Transform buttons;
	private Transform[] buy;
	private Transform icn;
	private Transform[] coins_price;

	private Vector2	pos;
	private float	extend_time;

	private bool	unfolded = false;
	private float 	item_size = 60;
	private float	item_large_size = 240;

	private game_data			_gamedata;
	public Transform			receiver;

	/// <summary>
	/// Lets fold and unfold run before Start by calling init on demand.
	/// </summary>
	private bool				initialized;

	public float get_size() {
		return item_size;
	}

	public bool get_unfolded() {
		return unfolded;
	}

	public float get_extend_time() {
		return extend_time;
	}

	public float get_extension() {
		return item_size + extend_time * item_size * 2;
	}


	public void init() {
		_gamedata = game_data.Instance();

		title = transform.FindChild("title").gameObject.GetComponent<Text>();

		buy = new Transform[3];
		coins_price = new Transform[3];
		buttons = transform.FindChild("buttons");
		buy[0] = buttons.transform.FindChild("buy_short_a");
		buy[1] = buttons.transform.FindChild("buy_short_b");
		buy[2] = buttons.transform.FindChild("buy_short_c");

		icn = transform.FindChild("icon");
		coins_price[0] = buttons.transform.FindChild("coins_price_a");
		coins_price[1] = buttons.transform.FindChild("coins_price_b");
		coins_price[2] = buttons.transform.FindChild("coins_price_c");

		initialized = true;
		fold();
	}

	// Use this for initialization
	void Start () {
		RectTransform rtt = gameObject.GetComponent<RectTransform>();
		// Taken before any resizing; Update places the entry relative to this saved position.
		pos = rtt.anchoredPosition;
		
		init();
		
	}

	public void alert_off() {
		alert = false;
		icn.transform.FindChild("dot").gameObject.SetActive(false);
	}

	public void fold() {
		// The buttons panel is hidden at once on folding; unfolding shows it only when the
		// animation completes.
		if(!initialized) init();

		if(buttons != null)
			buttons.gameObject.SetActive(false);

		unfolded = false;

		if(receiver != null && receiver.gameObject.activeSelf) receiver.SendMessage("mini_folded");
		if(alert)
			icn.transform.FindChild("dot").gameObject.SetActive(true); 
		else
			icn.transform.FindChild("dot").gameObject.SetActive(false); 
	}

	public void unfold() {
		if(!initialized) init ();

		unfolded = true;

		if(receiver != null && receiver.gameObject.activeSelf) receiver.SendMessage("mini_unfolded");
		if(alert)
			icn.transform.FindChild("dot").gameObject.SetActive(true); 
		else
			icn.transform.FindChild("dot").gameObject.SetActive(false); 
	}
	
	// Update is called once per frame
	void Update () {
		if(unfolded) {
			if(extend_time < 1) {
				// Opens at 8 per second (an eighth of a second) but closes at 4 per second (a
				// quarter second).
				extend_time+=Time.deltaTime * 8.0f;
				if(extend_time >= 1) {
					extend_time = 1;
					buttons.gameObject.SetActive(true);
				}
			}
		} else {
			if(extend_time>0) {
				extend_time-=Time.deltaTime * 4.0f;
				if(extend_time <= 0) {
					extend_time = 0;
				}
			}
		}
		
		RectTransform rtt = gameObject.GetComponent<RectTransform>();
		Vector2 newSize = rtt.sizeDelta;
		newSize.y = item_size + extend_time * (item_large_size - item_size);
		// Moves the anchored y down by half the height: y = pos.y - 30 at 60 tall and pos.y - 120
		// at 240 tall.
		rtt.anchoredPosition = new Vector2(pos.x, pos.y - newSize.y/2);
		rtt.sizeDelta = newSize;
		
	}

	public void button_click(int[] fn) {
		// All three purchase ids share one handler and differ only by the data value in fn[1].
		switch(fn[0]) {
			case 200: //purchase
			case 201: //purchase
			case 202: //purchase
				receiver.gameObject.BroadcastMessage("button_buy_charge", fn[1]);
				break;
			case 0: //toggle
				if(unfolded) {
					fold();
				} else {
					unfold();
				}
				break;
		}
	}
	
}
