/*
 * A scrolling leaderboard of pooled score_slot rows. Update turns drags into a clamped scroll
 * offset, and it refills the rows whenever game_data.leaderboard_updated is false. When a Google
 * Play board exists for the current mode, it first asks the runner to load scores and waits for
 * leaderboard_loaded; otherwise it fills the rows from the local hiscores. reset and button_click
 * clear those shared flags, which forces a rebuild on the next Update. LateUpdate then stacks the
 * active rows down from offset.
 */
using UnityEngine;
using UnityEngine.UI;



public class score_table : MonoBehaviour
{

	private bool paused;
	private GPLeaderBoard loadedLeaderBoard;
	private float y = -7f;
	private int num_scores = 50;

	private int plr_score = 2000;

	public Texture2D faces;

	game_data _gamedata;
	runner _game;

	score_slot[] items;
	RectTransform[] items_rect;

	Transform btn_connect;
	Transform[] btn_ranks;
	Transform[] btn_modes;
	Transform[] btn_timespan;
	/// <summary>
	/// Timespan 0 is all time, 1 is week and 2 is today, per the switch in Update.
	/// </summary>
	int current_timespan = 1;

	bool first_time_only = true;

	public float offset;
	/// <summary>
	/// target_offset is the drag target, copied into offset every frame; initial_offset is the
	/// lower scroll limit.
	/// </summary>
	private float offset_dmp;
	private float target_offset;
	private float initial_offset;

	public Transform score_prefab;
	public Camera inner_cam;

	public bool online;

	private int num_real_scores;

	/// <summary>
	/// current_ranks 0 is global and 1 is friends. current_mode selects the leaderboard id and
	/// hiscore list and is mirrored into score_mode.
	/// </summary>
	int current_ranks;
	int current_mode;

	input input_class;

	float clip_size;

	bool pressed;
	private Vector2 drag_start;
	bool dragging;
	float drag_offset_start;
	bool any_score;
	public void set_player_score(int sc)
	{
		plr_score = sc;
	}

	public void pause()
	{
		paused = true;
	}

	public void unpause()
	{
		paused = false;
	}

	public void reset_pos()
	{
		y = -7f;
	}

	// Use this for initialization
	void Start ()
	{
		_gamedata = game_data.Instance();
		_game = GameObject.Find("game").GetComponent<runner>();
		input_class = gameObject.GetComponent<input>();

		btn_ranks = new Transform[2];
		btn_modes = new Transform[2];
		btn_timespan = new Transform[3];

		// The buttons live under the parent's canvas_buttons; only the selected rank button shows
		// its "hi" child.
		Transform canvas_buttons = this.transform.parent.transform.FindChild("canvas_buttons");

		btn_ranks[0] = canvas_buttons.transform.FindChild("btn_global");
		btn_ranks[1] = canvas_buttons.transform.FindChild("btn_friends");
		btn_modes[0] = canvas_buttons.transform.FindChild("btn_score");
		btn_modes[1] = canvas_buttons.transform.FindChild("btn_distance");
		btn_connect = canvas_buttons.transform.FindChild("btn_gplay");

		for (int i = 0; i < 2; i++)
			btn_ranks[i].transform.FindChild("hi").gameObject.SetActive(false);
		btn_ranks[current_ranks].transform.FindChild("hi").gameObject.SetActive(true);
	}

	/// <summary>
	/// Clearing all three leaderboard flags makes the next Update reload. While disconnected, the
	/// rank buttons are hidden and global is forced; in both cases the timespan restarts at all
	/// time and the scroll returns to 0.
	/// </summary>
	public void reset()
	{

		_gamedata.score_mode = current_mode;
		_gamedata.leaderboard_updated = false;
		_gamedata.leaderboard_loaded = false;
		_gamedata.leaderboard_loading = false;
		if (items != null)
		{
			for (int i = 0; i < items.Length; i++)
			{

				items[i].gameObject.SetActive(false);
			}
		}
		num_real_scores = 0;

		for (int i = 0; i < 2; i++)
			btn_ranks[i].transform.FindChild("hi").gameObject.SetActive(false);

		if (!_gamedata.playservice_connected)
		{
			for (int i = 0; i < 2; i++)
				btn_ranks[i].gameObject.SetActive(false);
			current_ranks = 0;
			current_timespan = 0;

			if (btn_connect != null)
				btn_connect.gameObject.SetActive(true);
		}
		else
		{
			current_timespan = 0;
			for (int i = 0; i < 2; i++)
				btn_ranks[i].gameObject.SetActive(true);

			if (btn_connect != null)
				btn_connect.gameObject.SetActive(false);
		}

		btn_ranks[current_ranks].transform.FindChild("hi").gameObject.SetActive(true);


		offset = target_offset = initial_offset = 0;
	}

	public void button_click(int[] fn)
	{
		Debug.Log("button_click " + fn[0]);

		// Codes 1-2 set ranks, 3-5 set the timespan and 6-7 set the mode, e.g. 5 gives timespan 2
		// and 7 gives mode 1.
		switch (fn[0])
		{
			case 1:
			case 2:
				current_ranks = fn[0] - 1;
				break;
			case 4:
			case 5:
			case 3:
				current_timespan = fn[0] - 3;
				break;
			case 6:
			case 7:
				current_mode = fn[0] - 6;
				break;
		}

		_gamedata.score_mode = current_mode;
		// reset() starts a visit at all time; a tapped timespan is kept.
		int timespan = current_timespan;
		reset();
		current_timespan = timespan;
	}


	/// <summary>
	/// Destroys the previous pool and creates num_scores fresh inactive rows under the table. It
	/// reads the clip height used by the scroll limit, then scrolls toward the player's local rank.
	/// </summary>
	public void prepare_table()
	{
		initial_offset = 0f;
		if (items != null)  //pre delete prevous pool with destroy
		{
			for (int i = 0; i < items.Length; i++)
			{
				Destroy(items[i].gameObject);

			}
			items = null;
		}


		items_rect = new RectTransform[num_scores];
		items = new score_slot[num_scores];
		for (int i = 0; i < items.Length; i++)
		{
			items[i] = new score_slot();
		}

		for (int i = 0; i < items.Length; i++)
		{
			Transform ss = ((Transform)Instantiate(this.score_prefab, new Vector3(0f, 0f, 0f), new Quaternion(0f, 0f, 0f, 1f)));
			ss.gameObject.SetActive(false);
			ss.transform.SetParent(transform);
			RectTransform rt = ss.GetComponent<RectTransform>();
			Vector2 pv = rt.anchoredPosition;
			ss.transform.localScale = new Vector3(1, 1, 1);

			items[i] = ss.gameObject.GetComponent<score_slot>();

			items_rect[i] = items[i].gameObject.GetComponent<RectTransform>();

		}

		Transform scrollClip = transform.FindChild("clip");

		if (scrollClip != null)
		{
			RectTransform clip = scrollClip.GetComponent<RectTransform>();
			this.clip_size = Mathf.Abs(clip.sizeDelta.y);
		}

		RectTransform rect = GetComponent<RectTransform>();

		offset = target_offset = initial_offset = 0;

		int player_pos = _gamedata.get_player_score_pos(_gamedata.get_hiscores(0));
		// A negative position means the player is not listed and the scroll stays at 0. Otherwise
		// it is 80 units per position plus five extra past position 5, e.g. position 10 gives 15,
		// which gives 1200.
		if (player_pos >= 0 && player_pos < num_scores)
		{
			if (player_pos > 5) player_pos += 5;
			offset = target_offset = 80 * player_pos;
		}






	}






	// Update is called once per frame
	void LateUpdate()
	{
		// Active rows stack 92 units apart, starting 90 below offset; inactive rows take no space.
		// E.g. offset 0 places rows at -90, -182 and -274.
		float off = offset;

		if (this.items != null && this.items_rect != null)
			for (int i = 0; i < items.Length; i++)
			{
				if (!items[i].gameObject.activeSelf) continue;

				Vector2 pv = items_rect[i].anchoredPosition;

				pv.x = 0;
				pv.y = off;
				pv.y += -180f / 2;
				items_rect[i].anchoredPosition3D = new Vector3(pv.x, pv.y, 0);

				off -= 2;
				off -= 90;
			}

	}


	void Update()
	{
		Vector2 click_pos = input_class.get_click_pos();

		if (input_class.get_click(0))
		{
			// A press starts a drag only inside inner_cam's vertical viewport range. drag_time
			// restarts on each new press.
			if (!pressed)
			{
				if (inner_cam != null)
				{
					Vector3 viewport = inner_cam.ScreenToViewportPoint(click_pos);

					if (viewport.y <= 1 && viewport.y >= 0)
					{
						dragging = true;
						drag_start = click_pos;
						drag_offset_start = offset;
					}
				}
				pressed = true;
				_gamedata.drag_time = 0f;
			}
			else
			{
				if (dragging)
				{
					// Pixel movement is divided by the canvas scale factor, then clamped between
					// initial_offset and end_table.
					target_offset = (click_pos.y - drag_start.y) / gameObject.GetComponent<Canvas>().scaleFactor + drag_offset_start;
					if (target_offset < initial_offset)
						target_offset = initial_offset;

					float end_table = 0;

					// 92 units per real row, less the visible clip height, plus 320 slack, caps
					// the scroll; e.g. 50 rows and clip 600 give 4320.
					for (int i = 0; i < num_real_scores; i++)
					{
						end_table += 92;
					}
					end_table -= (clip_size + Mathf.Abs(initial_offset));
					end_table += 320;

					if (target_offset > end_table)
						target_offset = end_table;

				}
			}

			_gamedata.drag_time += Time.deltaTime;
		}
		else
		{
			pressed = false;
			dragging = false;
		}

		offset = target_offset;

		// Looked up every frame for the current mode; a null board selects the offline branch.
		loadedLeaderBoard = SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(_gamedata.get_leaderboard_id(current_mode));
		if (loadedLeaderBoard != null)
		{

			if (!_gamedata.leaderboard_updated)
			{
				// Setting loading stops repeat requests until runner.leaderboard_loaded sets
				// loaded.
				if (_gamedata.playservice_connected && !_gamedata.leaderboard_loaded && !_gamedata.leaderboard_loading)
				{
					_game.load_scores(current_timespan, current_ranks);
					_gamedata.leaderboard_updated = false;
					_gamedata.leaderboard_loading = true;
				}
				if (_gamedata.leaderboard_loaded && loadedLeaderBoard != null)
				{
					GooglePlayerTemplate player = SA_Singleton<GooglePlayManager>.instance.player;

					Debug.Log("PREPARE SCORES TABLE");
					prepare_table();
					_gamedata.leaderboard_updated = true;
					any_score = false;
					num_real_scores = 0;
					// Ranks 1 to num_scores are requested. Missing ranks hide their row, and
					// num_real_scores counts the shown rows for the scroll limit.
					for (int i = 1; i <= num_scores; i++)
					{
						if (items[i - 1] != null)
						{
							GPBoardTimeSpan timespan = GPBoardTimeSpan.ALL_TIME;
							GPCollectionType gpcoll = GPCollectionType.GLOBAL;

							switch (current_timespan)
							{
								case 0:
									timespan = GPBoardTimeSpan.ALL_TIME;
									break;
								case 1:
									timespan = GPBoardTimeSpan.WEEK;
									break;
								case 2:
									timespan = GPBoardTimeSpan.TODAY;
									break;
							}


							switch (current_ranks)
							{
								case 0:
									gpcoll = GPCollectionType.GLOBAL;
									break;
								case 1:
									gpcoll = GPCollectionType.FRIENDS;
									break;
							}


							GPScore sc = loadedLeaderBoard.GetScore(i, timespan, gpcoll);

							if (sc != null)
							{
								any_score = true;
								GooglePlayerTemplate plr = SA_Singleton<GooglePlayManager>.instance.GetPlayerById(sc.playerId);
								if (plr != null)
								{
									// playservice_rank is zero-based. Only the local player's row
									// receives a player object, which drives the highlight.
									if (plr == player) _gamedata.playservice_rank = i - 1;

									if (plr.icon != null)
										items[i - 1].set(plr.name, plr.icon, (int)sc.score, i, 0, plr == player ? plr : null);
									else if (plr.image != null)
										items[i - 1].set(plr.name, plr.image, (int)sc.score, i, 0, plr == player ? plr : null);
									else
										items[i - 1].set(plr.name, null, (int)sc.score, i, 0, plr == player ? plr : null);
								}
								else
								{
									items[i - 1].set("Unknown", null, (int)sc.score, i, 0, null);
								}
								items[i - 1].gameObject.SetActive(true);
								num_real_scores++;
							}
							else
								items[i - 1].gameObject.SetActive(false);
						}
					}
				}
			}
		}
		else  //PLAYSERVICE not used - OFFLINE TABLES
		{
			if (!_gamedata.leaderboard_updated)
			{
				// items_src must hold at least num_scores entries, since every row is indexed.
				// Rows use the faces atlas with online false.
				hiscore_item[] items_src = _gamedata.get_hiscores(current_mode);
				prepare_table();
				_gamedata.leaderboard_updated = true;
				any_score = false;
				num_real_scores = 0;

				bool player_found_index = false;
				GooglePlayerTemplate playerx = new GooglePlayerTemplate("1", "me", "", "", "", "");

				for (int i = 1; i <= num_scores; i++)
				{
					// Local player entries show face 0 and get the placeholder template, so they
					// are highlighted.
					items[i - 1].set(items_src[i - 1].name, faces, items_src[i - 1].score, i, 
						items_src[i - 1].player ? 0 : items_src[i - 1].face, items_src[i - 1].player ? playerx : null, false);

					items[i - 1].gameObject.SetActive(true);
					num_real_scores++;

					if (_gamedata.plr_data.hi_score >= items_src[i - 1].score)
						player_found_index = true;
				}
				_gamedata.leaderboard_updated = true;
				_gamedata.leaderboard_loading = false;
				_gamedata.leaderboard_loaded = true;
			}
		}
	}
}
