/*
 * Drives one expandable shop entry. init reads the descriptor, finds named child objects, chooses
 * which price, buy, set, get and skip controls start visible, and then folds the entry. Child
 * canvas_buttons report presses through add_button_clicked; LateUpdate picks one press by priority
 * and passes its function id and data to button_click, which broadcasts to the receiver or toggles
 * folding. Update moves extend_time between 0 and 1 and grows the height from item_size up to
 * twice that. It shows the large controls when the entry is fully open and the short ones when
 * fully closed, and it also refreshes the discount countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class shop_item : MonoBehaviour {
	/// <summary>
	/// Sent with "button_set" and "fold_all"; not otherwise read here.
	/// </summary>
	public int					_id;
	public Sprite[]				icons;
	/// <summary>
	/// Indexed by descriptor.background minus one, because background 0 disables the Image instead;
	/// background 1 uses backs[0].
	/// </summary>
	public Sprite[]				backs;
	public shop_item_descriptor	descriptor;

	private int					action_id;

	private Text 				title_big;
	private Text 				title;
	private Text 				short_desc;
	private Text 				long_desc;

	private Transform			completion_panel;

	/// <summary>
	/// Indices into pressed_buttons, ordered by button priority, with -1 marking an empty slot;
	/// cleared at the end of every LateUpdate.
	/// </summary>
	private int[]				btns;

	private Transform			discount;

	private Transform			buy;
	private Transform			buy_short;
	private Transform			get;
	private Transform			get_short;
	private Transform			skip;
	private Transform			skip_short;
	private Transform			set_short;
	private Transform			icn;
	private Transform			halo_icn;
	private Transform			halo_title;
	private Transform			price;
	private Transform			coins_price;
	private Transform			coll_price;
	private Transform			daily_price;

	private Vector2				pos;
	/// <summary>
	/// Goes from 0 when folded to 1 when unfolded, moving 4 per second, so a full open or close
	/// takes a quarter second.
	/// </summary>
	private float				extend_time;
	/// <summary>
	/// Starts true so that the fold() at the end of init passes its guard, hides the large controls
	/// and leaves the entry closed.
	/// </summary>
	private bool				unfolded = true;

	private bool				_button_over;

	private game_data			_gamedata;
	private runner				_game;

	/// <summary>
	/// Folded height; Update makes the fully open height twice this.
	/// </summary>
	private float				item_size = 100;

	public Transform			receiver;

	/// <summary>
	/// -1 means the icon comes from descriptor.icon.
	/// </summary>
	public int					override_icon = -1;

	private canvas_button[] 	pressed_buttons;
	/// <summary>
	/// Presses recorded since the last LateUpdate; init sizes the array to four.
	/// </summary>
	private int					num_pressed_buttons;
	private RectTransform		_rtt;

	public void add_button_clicked(canvas_button _btn) {
		pressed_buttons[num_pressed_buttons++] = _btn;
	}

	public void set_size(float s) {
		item_size = s;
	}

	public float get_size() {
		return item_size;
	}

	public bool get_unfolded() {
		return unfolded;
	}

	/// <summary>
	/// Consumable items keep their purchase controls. Every other item switches to the owned look:
	/// halo on, price and buy/set controls off.
	/// </summary>
	public void bought() {
		if(descriptor != null && descriptor.consumable) return;

		halo_icn.gameObject.SetActive(true);
		price.gameObject.SetActive(false);
		buy.gameObject.SetActive(false);
		buy_short.gameObject.SetActive(false);
		set_short.gameObject.SetActive(false);
	}

	public void get_off() {
		get.gameObject.SetActive(false);
		get_short.gameObject.SetActive(false);
		coins_price.gameObject.SetActive(false);
		coll_price.gameObject.SetActive(false);
		daily_price.gameObject.SetActive(false);
	}

	/// <summary>
	/// Marks the task as finished by setting completion to 1 and the done count to the target, then
	/// redraws the progress bar.
	/// </summary>
	public void skip_off() {
		skip.gameObject.SetActive(false);
		skip_short.gameObject.SetActive(false);
		coins_price.gameObject.SetActive(false);
		coll_price.gameObject.SetActive(false);
		daily_price.gameObject.SetActive(false);
		descriptor.completion_percentage = 1.0f;
		descriptor.completion_done = descriptor.completion_tobedone;
		update_completion();
	}

	public float get_extend_time() {
		return extend_time;
	}

	/// <summary>
	/// Extra 50 units for the discount badge.
	/// </summary>
	public float get_offset() {
		return (descriptor.discounted)?50:0;
	}

	/// <summary>
	/// Full height including the badge. With item_size 100, a discount and extend_time 0.5: 100 +
	/// 50 + 50 = 200.
	/// </summary>
	public float get_extension() {
		return item_size + ((descriptor.discounted)?50:0) + extend_time * item_size;
	}

	/// <summary>
	/// Scales the timer bar by p horizontally and moves it right as p grows. With a bar width of
	/// 200 and p 0.25: scale 0.25, x = 100 - 100 * 0.75 = 25; at p 1, x = 100.
	/// </summary>
	public void update_completion() {
		if(descriptor.completion) {
			short_desc.gameObject.SetActive(false);
			completion_panel.gameObject.SetActive(true);
			float p = descriptor.completion_percentage;
			RectTransform rtt = completion_panel.transform.FindChild("timer").gameObject.GetComponent<RectTransform>();
			rtt.localScale = new Vector3(p, 1, 1);
			rtt.anchoredPosition3D = new Vector3((rtt.sizeDelta.x / 2) - (rtt.sizeDelta.x / 2) * (1.0f - p), 0, 0);
			completion_panel.transform.FindChild("txt").gameObject.GetComponent<Text>().text = descriptor.completion_done.ToString() + " / " + descriptor.completion_tobedone.ToString();
		}
	}

	public void mini_folded() {
	}
	public void mini_unfolded() {
	}
	/// <summary>
	/// Caches child controls and sets their first visibility. Every other method depends on these
	/// fields, so it must run first; Start calls it.
	/// </summary>
	public void init() {
		btns = new int[5];
		for(int i=0; i<5; i++) 
			btns[i] = -1;

		_gamedata = game_data.Instance();
		_rtt = gameObject.GetComponent<RectTransform>();

		// The runner is only needed for the collectible price icon.
		GameObject go = GameObject.Find("game");
		if(go)    _game = go.GetComponent<runner>();

		pressed_buttons = new canvas_button[4];
		num_pressed_buttons = 0;

		discount = transform.FindChild("discount");
		// Hidden first and shown only for discounted items; Update keeps it in step afterwards.
		discount.gameObject.SetActive(false);
		
		if(descriptor.discounted) {
			discount.transform.FindChild("txt").gameObject.GetComponent<Text>().text = descriptor.discount_amount;
			discount.transform.FindChild("timer").transform.FindChild("txt").gameObject.GetComponent<Text>().text = "00:00:00";
			if(!discount.gameObject.activeSelf)
				discount.gameObject.SetActive(true);
		}

		title = transform.FindChild("title").gameObject.GetComponent<Text>();
		title_big = transform.FindChild("title_big").gameObject.GetComponent<Text>();
		short_desc = transform.FindChild("short_description").gameObject.GetComponent<Text>();
		long_desc = transform.FindChild("long_description").gameObject.GetComponent<Text>();
		buy = transform.FindChild("buy");
		buy_short = transform.FindChild("buy_short");
		get = transform.FindChild("get");
		get_short = transform.FindChild("get_short");
		set_short = transform.FindChild("set_short");
		skip = transform.FindChild("skip");
		skip_short = transform.FindChild("skip_short");
		icn = transform.FindChild("icon");
		halo_icn = transform.FindChild("halo_icn");
		halo_title = transform.FindChild("halo_title");
		price = transform.FindChild("price");
		coins_price = transform.FindChild("coins_price");
		coll_price = transform.FindChild("coll_price");
		daily_price = transform.FindChild("daily_price");
		completion_panel = transform.FindChild("completion");
		completion_panel.gameObject.SetActive(false);

		buy.gameObject.SetActive(false);
		buy_short.gameObject.SetActive(false);
		set_short.gameObject.SetActive(false);
		get.gameObject.SetActive(false);
		get_short.gameObject.SetActive(false);
		skip.gameObject.SetActive(false);
		skip_short.gameObject.SetActive(false);
		halo_icn.gameObject.SetActive(false);
		halo_title.gameObject.SetActive(false);
		coll_price.gameObject.SetActive(false);
		daily_price.gameObject.SetActive(false); 
		transform.FindChild("armour_info").gameObject.SetActive(false);
		transform.FindChild("weapon_info").gameObject.SetActive(false);
		transform.FindChild("shield_info").gameObject.SetActive(false);
		transform.FindChild("owl_info").gameObject.SetActive(false);
		transform.FindChild("char_info").gameObject.SetActive(false);

		// The child buttons use the same camera as this item's own canvas_button.
		get.gameObject.GetComponent<canvas_button>().camera = this.gameObject.GetComponent<canvas_button>().camera;
		get_short.gameObject.GetComponent<canvas_button>().camera = this.gameObject.GetComponent<canvas_button>().camera;
		buy.gameObject.GetComponent<canvas_button>().camera = this.gameObject.GetComponent<canvas_button>().camera;
		buy_short.gameObject.GetComponent<canvas_button>().camera = this.gameObject.GetComponent<canvas_button>().camera;
		skip.gameObject.GetComponent<canvas_button>().camera = this.gameObject.GetComponent<canvas_button>().camera;
		skip_short.gameObject.GetComponent<canvas_button>().camera = this.gameObject.GetComponent<canvas_button>().camera;

		// IN APP PURCHASES LOGIC
		bool bought = _gamedata.plr_data.check_bought(descriptor.sku_id);
		
		// Pricing is chosen in a fixed order: a daily price wins over a collectible price, which
		// wins over coins. A bought item with no daily or collectible price still enters the third
		// branch.
		if(descriptor != null) {
			// Items with an sku but no positive sku_id take their owned state from the descriptor,
			// not from the player data.
			if(descriptor.sku != null && descriptor.sku.Length > 0 && descriptor.sku_id <= 0) bought = descriptor.bought;
			
			if(descriptor.daily_price > 0) {
				daily_price.gameObject.SetActive(true);
					if(bought) {
						daily_price.transform.FindChild("halo_icn").gameObject.SetActive(true);
						daily_price.transform.FindChild("set_short").gameObject.SetActive(true);
					} else {
						daily_price.transform.FindChild("halo_icn").gameObject.SetActive(false);
						daily_price.transform.FindChild("set_short").gameObject.SetActive(false);
					}
				// Shown as "3x" for a daily price of 3; the halo and set marks appear only when
				// the item is owned.
				daily_price.gameObject.GetComponent<Text>().text = descriptor.daily_price.ToString()+"x";
				coins_price.gameObject.SetActive(false);
				coll_price.gameObject.SetActive(false);
				buy_short.gameObject.SetActive(false);
			} else if(descriptor.collectible_price > 0) 
			{
				coll_price.gameObject.SetActive(true);
				// The currency icon is taken from the runner's collectible bonus prefab selected
				// by collectible_type.
				coll_price.transform.FindChild("icn").gameObject.GetComponent<Image>().sprite = _game.bonus_prefabs.collectibles[(int)descriptor.collectible_type].gameObject.GetComponent<arthur_bonus>().icon;
				if(bought) {
						coll_price.transform.FindChild("halo_icn").gameObject.SetActive(true);
						coll_price.transform.FindChild("set_short").gameObject.SetActive(true);
				} else {
						coll_price.transform.FindChild("halo_icn").gameObject.SetActive(false);
						coll_price.transform.FindChild("set_short").gameObject.SetActive(false);
				}
				coll_price.gameObject.GetComponent<Text>().text = descriptor.collectible_price.ToString()+"x";
				daily_price.gameObject.SetActive(false);
				coins_price.gameObject.SetActive(false);
				buy_short.gameObject.SetActive(false);
			} else if(descriptor.coins_price > 0 || bought) 
			{
				// Extra options
				if(descriptor.skippable) {
					if(descriptor.completion_percentage < 1)
						skip_short.gameObject.SetActive(true);
				} else if(descriptor.buy_short) {
					if(bought) {
						set_short.gameObject.SetActive(true);
						buy_short.gameObject.SetActive(false);
					} else {
						set_short.gameObject.SetActive(false);
						buy_short.gameObject.SetActive(true);
					}
				} else if(descriptor.prize && !descriptor.deployed && descriptor.completion_percentage >=1) { // Completed - ready to be claimed
					get_short.gameObject.SetActive(true);		
				}
			}
		
			title.text = descriptor.title;
			title_big.text = descriptor.title;
			short_desc.text = descriptor.short_description;
			long_desc.text = descriptor.long_description;
			// Items with no long description, or with an sku, cannot expand to reach the large buy
			// button. So they also get buy_short, unless they are a prize, owned, or priced in
			// collectibles or daily rewards.
			if(!descriptor.title_only) {
				if(long_desc.text == null || long_desc.text.Length <= 0 || ((descriptor.sku != null) && descriptor.sku.Length > 0)) {
					if(!descriptor.prize && !bought && descriptor.collectible_price <= 0 && descriptor.daily_price <= 0) 
						buy_short.gameObject.SetActive(true);
				}
			}

			// Complete percentage indicator
			update_completion();

			price.gameObject.GetComponent<Text>().text = descriptor.price.ToString();
			if(!descriptor.deployed)
				coins_price.gameObject.GetComponent<Text>().text = descriptor.coins_price.ToString();
		} 
		
		pos = _rtt.anchoredPosition;
		// Title-only entries show only the big title; all descriptive and price controls are
		// hidden.
		if(descriptor.title_only) {
			buy.gameObject.SetActive(false);
			short_desc.gameObject.SetActive(false);
			long_desc.gameObject.SetActive(false);
			title.gameObject.SetActive(false);
			icn.gameObject.SetActive(false);
			price.gameObject.SetActive(false);
			coins_price.gameObject.SetActive(false);
			coll_price.gameObject.SetActive(false);
			daily_price.gameObject.SetActive(false);
		} else {
			title_big.gameObject.SetActive(false);
		}
		if(descriptor.background == 0) {
			gameObject.GetComponent<Image>().enabled = false;
		} else {
			gameObject.GetComponent<Image>().sprite = backs[descriptor.background-1];
		}

		if(override_icon != -1) {
			icn.gameObject.GetComponent<Image>().sprite = icons[override_icon];
		} else {
			icn.gameObject.GetComponent<Image>().sprite = icons[descriptor.icon];
		}

		// IN APP PURCHASES LOGIC
		// The title has already been set
		price.gameObject.SetActive(false);
		coins_price.gameObject.SetActive(false);

		if(!bought && descriptor.price != null) price.gameObject.SetActive(true);
		if(!bought && !descriptor.deployed && descriptor.coins_price > 0) {
			if(!descriptor.skippable || descriptor.completion_percentage < 1)
				coins_price.gameObject.SetActive(true);
		}
		// The halo marks deployed, completed, or owned sku items.
		if(descriptor.deployed || descriptor.completion_percentage >= 1 || (bought && descriptor.sku != null && descriptor.sku.Length > 0))
			halo_icn.gameObject.SetActive(true);
		
		fold();
	}
	void Start() {
		init();
	}

	/// <summary>
	/// The guard makes repeated calls harmless. Only the large controls are hidden here; the short
	/// ones come back when the collapse animation reaches 0.
	/// </summary>
	public void fold() {
		if(unfolded) {
			long_desc.gameObject.SetActive(false);
			buy.gameObject.SetActive(false);
			skip.gameObject.SetActive(false);
			get.gameObject.SetActive(false);
			unfolded = false;		
		}
	}

	/// <summary>
	/// Entries without a long description never open. The short skip or get button is hidden at
	/// once; its large version appears in Update when extend_time reaches 1. buy_short items never
	/// set unfolded, so they do not expand.
	/// </summary>
	public void unfold() {
		if(long_desc.text == null || long_desc.text.Length <= 0) return;

		// IN APP PURCHASES LOGIC
		if(descriptor.skippable) {
			if(descriptor.completion_percentage < 1) {
				skip.gameObject.SetActive(false);
				skip_short.gameObject.SetActive(false);	
			}
		} else if(descriptor.prize) {
			// Hide the prize button if it's completed
			if(descriptor.completion_percentage >= 1) {
				get.gameObject.SetActive(false);
				get_short.gameObject.SetActive(false);
			}
		} 

		if(!descriptor.buy_short) unfolded = true;
	}
	
	/// <summary>
	/// Only the first entry of btns is dispatched, which is the press with the lowest priority
	/// value; presses with a priority outside 0 to 3 are dropped. For example, presses with
	/// priorities 2 and 0 give btns = [1, 0, ...], so pressed_buttons[1] is handled.
	/// </summary>
	void LateUpdate() {
		_button_over = false;
		
		if(num_pressed_buttons > 0) {
			int[] _data = new int[4];
			canvas_button _b = null;

			int c = 0;
			for(int i=0; i<4; i++) {
				for(int j=0; j<num_pressed_buttons; j++) {
					if(pressed_buttons[j].priority == i) btns[c++] = j;
				}
			}
			for(int i=0; i<1; i++) {
				if(btns[i] == -1) continue;

				_b = pressed_buttons[btns[i]];

				if(_b != null) {
					_data[0]=_b.function_id;
					_data[1]=_b.data;
					button_click(_data);
				}
			}
		}
		
		num_pressed_buttons = 0;
		for(int i=0; i<5; i++) btns[i] = -1;

		// IN APP PURCHASES LOGIC
		if(descriptor.deployed || descriptor.completion_percentage >= 1)
			halo_icn.gameObject.SetActive(true);

		// Uses real time, so the halo turns 15 degrees per second even while the time scale is
		// changed.
		halo_icn.transform.localRotation = Quaternion.Euler(0, 0, Time.realtimeSinceStartup * 15);
	}
	
	void Update() {
		// Deployed items are drawn at half opacity.
		if(descriptor != null && descriptor.deployed) gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);

		// The flag is cleared before bought() runs, so each purchase notice is handled only once.
		if(descriptor.bought_update) {
			descriptor.bought_update = false;
			bought();
		}

		if(unfolded) {
			if(extend_time < 1) {
				
				extend_time+=Time.deltaTime*4.0f;

				// The large controls appear only once the opening animation finishes: skip for
				// unfinished skippable items, get for a finished prize that is not deployed, buy
				// for items with a coins price.
				if(extend_time >= 1) {
					extend_time = 1;
					if(long_desc.text != null && long_desc.text.Length > 0) 
						long_desc.gameObject.SetActive(true);

					// IN APP PURCHASES LOGIC
					if(descriptor.skippable) {
						if(descriptor.completion_percentage < 1) {
							skip.gameObject.SetActive(true);
						}
					} else if(descriptor.prize) {
						if(!descriptor.deployed && descriptor.completion_percentage >= 1)
							get.gameObject.SetActive(true);
					} else if(descriptor.coins_price > 0) { 
						buy.gameObject.SetActive(true);
					}
				}
			}
		} else {
			if(extend_time>0) {
				
				extend_time-=Time.deltaTime * 4.0f;

				// At the end of the collapse, the short get or skip button returns under the same
				// conditions as in init.
				if(extend_time <= 0) {
					extend_time = 0;

					// IN APP PURCHASES LOGIC
					if(!descriptor.deployed && descriptor.prize && descriptor.completion_percentage >= 1) 
						get_short.gameObject.SetActive(true);

					if(descriptor.skippable && descriptor.completion_percentage < 1) 
						skip_short.gameObject.SetActive(true);
				}
			}
		}

		// IN APP PURCHASES CODE
		// Discount badge control
		if(descriptor.discounted) {
			
			// Finds the item's slot among the first eight discount entries and counts down to that
			// slot's clock time on the next day. With a stored time of 18:30:00 and a current time
			// of 20:00:00, it shows "22:30:0", because the fields are not zero-padded.
			for(int i=0; i<8; i++) {
				if(_gamedata.discounts_items[i] == descriptor.skudisc_id) {
					DateTime _fn = _gamedata.discounts[i];
					DateTime now = DateTime.Now;
					DateTime t = new DateTime(now.Year, now.Month, now.Day, _fn.Hour, _fn.Minute, _fn.Second);
					t = t.AddDays(1);

					TimeSpan ts = t - now;
					discount.transform.FindChild("timer").transform.FindChild("txt").gameObject.GetComponent<Text>().text = ts.Hours.ToString() + ":" + ts.Minutes.ToString() + ":" + ts.Seconds.ToString();
					break;
				}
			}

			discount.transform.FindChild("txt").gameObject.GetComponent<Text>().text = descriptor.discount_amount;
			if(!discount.gameObject.activeSelf) 
				discount.gameObject.SetActive(true);

		} else {
			if(discount.gameObject.activeSelf) 
				discount.gameObject.SetActive(false);
		}
		
		Vector2 newSize = _rtt.sizeDelta;
		
		// Height grows from item_size to 2 * item_size; the discount offset from get_extension is
		// not added here.
		newSize.y = item_size + extend_time * item_size;
		_rtt.sizeDelta = newSize;
	}

	public void button_over() {
	}

	/// <summary>
	/// Ignored while a purchase is pending and for title-only entries. Function ids: 10000 info,
	/// 100 get, 101 buy, 102 set, 103 skip, 0 toggle.
	/// </summary>
	public void button_click(int[] fn) {

		if(_gamedata.purchase_wait) return;
		if(descriptor != null && !descriptor.title_only) {
			switch(fn[0]) {
				case 10000: // info
					receiver.gameObject.BroadcastMessage("legenda_show_hide");
					break;

				case 100: //get
					receiver.gameObject.BroadcastMessage("button_get", transform);
					get_short.gameObject.SetActive(false);
					get.gameObject.SetActive(false);

					// IN APP PURCHASE LOGIC
					coins_price.gameObject.SetActive(false);
					break;
				case 101: //buy
					receiver.gameObject.BroadcastMessage("button_buy", transform);
					break;
				case 102: //set
					receiver.gameObject.BroadcastMessage("button_set", _id);
					break;
				
				case 103: //skip/skip_short
					receiver.gameObject.BroadcastMessage("button_skip", transform);
					break;
				case 0: //toggle
					if(!descriptor.buy_short) {
						// "fold_all" goes to the parent and all of its children before this entry
						// toggles, so other entries can react first.
						transform.parent.BroadcastMessage("fold_all", _id);
						if(unfolded) {
							fold();
						} else {
							unfold();
						}
					}
					break;
			}
		}
	}
}
