/*
 * Part of the runner class that handles menu actions and platform callbacks. It covers the rating
 * dialog result, unlocking shop items once the player's currencies reach their prices, and Play
 * Games connection and leaderboard callbacks that set flags in the shared game_data. It also
 * handles screen changes, ad and rewarded-video callbacks, checkpoint purchases, music and sound,
 * and the play button. Most methods communicate only through the _gamedata singleton and the
 * state, prev_state and next_state fields. For example, play_button calls action, and
 * play_button's video request comes back through video_completed with context 2.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;



public partial class runner : MonoBehaviour
{
	/// <summary>
	/// Rated and declined both set rated to 1 and save it, which stops action from counting down to
	/// the prompt again. Remind leaves rated at 0, so the dialog returns after another five map
	/// visits.
	/// </summary>
	void OnRatePopUpClose(AndroidDialogResult result)
	{
		switch (result)
		{
		case AndroidDialogResult.RATED:
			_gamedata.rated = 1;
			_gamedata.prefs_save();
			break;
		case AndroidDialogResult.REMIND:
			Debug.Log("REMIND button pressed");
			break;
		case AndroidDialogResult.DECLINED:
			Debug.Log("DECLINED button pressed");
			_gamedata.rated = 1;
			_gamedata.prefs_save();
			break;
		}
	}



	/// <summary>
	/// Gathers the shop_item descriptor of every entry in the five category lists on parms'
	/// arthur_shop_items. It then buys, by numeric id, each item whose collectible or daily price
	/// the player's current counts reach.
	/// </summary>
	public void update_shop_items()
	{
		arthur_shop_items ush = parms.gameObject.GetComponent<arthur_shop_items>();

		Transform[] list = null;

		shop_item_descriptor[] items = new shop_item_descriptor[1000];

		int items_cnt = 0;

		string strsku = "id_";

		// ii selects the category: 1 armours, 2 shields, 3 weapons, 4 owls, 5 characters. A null
		// category list is skipped.
		for (int ii = 1; ii < 6; ii++)
		{

			switch (ii)
			{
				case 1:
					list = ush.armours;
					break;
				case 2:
					list = ush.shields;
					break;
				case 3:
					list = ush.weapons;
					break;
				case 4:
					list = ush.owls;
					break;
				case 5:
					list = ush.characters;
					break;
			}

			if (list != null)
				for (int i = 0; i < list.Length; i++)
				{
					arthur_weapon wpn_script = list[i].gameObject.GetComponent<arthur_weapon>();
					arthur_shield shd_script = list[i].gameObject.GetComponent<arthur_shield>();
					arthur_owl owl_script = list[i].gameObject.GetComponent<arthur_owl>();
					arthur_armour amr_script = list[i].gameObject.GetComponent<arthur_armour>();
					arthur_character chr_script = list[i].gameObject.GetComponent<arthur_character>();

					shop_item_descriptor itm = null;

					// When an object carries several of these components, the last non-null one in
					// this order supplies the descriptor.
					if (wpn_script != null)
						itm = wpn_script.shop_item;
					if (shd_script != null)
						itm = shd_script.shop_item;
					if (owl_script != null)
						itm = owl_script.shop_item;
					if (amr_script != null)
						itm = amr_script.shop_item;
					if (chr_script != null)
						itm = chr_script.shop_item;

					items[items_cnt] = itm;
					items_cnt++;

				}
		}

		for (int i = 0; i < items_cnt; i++)
		{
			// The sku minus its "id_" prefix is parsed as the purchase id, e.g. "id_12" gives 12.
			// A remainder that is not an integer makes Int32.Parse throw.
			string num2 = items[i].sku.Replace(strsku, string.Empty);
			int id2 = Int32.Parse(num2);


			// A price of 0 means the item cannot be bought with that currency. collectible_type
			// selects which collectible count is compared.
			if (items[i].collectible_price > 0 &&
				_gamedata.plr_data.collectibles[(int)items[i].collectible_type] >= items[i].collectible_price)
			{
				_gamedata.plr_data.buy(id2);
				_gamedata.shop_news++; //notify new purchase

			}

			if (items[i].daily_price > 0 &&
				_gamedata.plr_data.current_daily >= items[i].daily_price)
			{
				_gamedata.plr_data.buy(id2);
				_gamedata.shop_news++; //notify new purchase

			}
		}


	}

	/// <summary>
	/// Marks the board as loaded and clears leaderboard_updated, so score_table rebuilds its rows
	/// on its next Update. It then copies the player's all-time global score from board 0 into
	/// hi_score when that score is positive.
	/// </summary>
	public void leaderboard_loaded()
	{
		_gamedata.leaderboard_loaded = true;
		_gamedata.leaderboard_loading = false;
		_gamedata.leaderboard_updated = false;
		GPLeaderBoard loadedLeaderBoard = SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(_gamedata.get_leaderboard_id(0));
		if (loadedLeaderBoard != null)
		{
			var playerScore = loadedLeaderBoard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
			if (((int)playerScore.score) > 0)
			{
				_gamedata.plr_data.hi_score = (int)playerScore.score;
				_gamedata.save();
			}
		}
	}
	/// <summary>
	/// Stores 0 under "plrsvc"; unlike play_service_connected, no PlayerPrefs.Save call follows.
	/// </summary>
	public void play_service_disconnected()
	{
		_gamedata.playservice_connected = false;
		Debug.Log("play service discconnected");
		_gamedata.use_playservice = false;
		PlayerPrefs.SetInt("plrsvc", 0);
	}

	public void play_service_connected()
	{
		_gamedata.playservice_connected = true;

		Debug.Log("play service connected");
		_gamedata.use_playservice = true;
		PlayerPrefs.SetInt("plrsvc", 1);
		
		// When the connection arrives while the Scores or Results screen is showing, that same
		// screen is queued again through ExitFrontend, with FrontEnd recorded as the previous
		// state.
		if (state == GameState.Scores) {
			prev_state = GameState.FrontEnd;
			next_state = GameState.Scores;
			state = GameState.ExitFrontend;
		} 
		
		if (state == GameState.Results) {
			prev_state = GameState.FrontEnd;
			next_state = GameState.Results;
			state = GameState.ExitFrontend;
		}
		PlayerPrefs.Save();
	}


	public void set_prev_state(GameState st) { prev_state = st; }
	/// <summary>
	/// Common entry point for screen changes. It clears the pause flag, drag time, canvas and
	/// tutorial popup, then records prev_state as the current state, or as _prev when one is given
	/// (Null means none). Finally it sets state to ExitFrontend and next_state to st.
	/// </summary>
	public void action(GameState st, GameState _prev = GameState.Null)
	{
		book_pause_enter = false;
		_gamedata.drag_time = 0;
		clear_canvas();
		tut_popup.gameObject.SetActive(false);

		prev_state = state;
		if (_prev != GameState.Null)
			prev_state = _prev;
		state = GameState.ExitFrontend;
		next_state = st;

		play_sound(sound_select, 1f);
		// Each Map visit while unrated decrements the counter, and the dialog appears at 0 or
		// below. The counter is then reset to 5, e.g. counter 1 shows the dialog on this visit and
		// again five visits later.
		if (_gamedata.rated == 0 && st == GameState.Map)
		{
			ask_rating_counter--;
			if (ask_rating_counter <= 0)
			{
				string storeLink = "market://details?id=com.example.app";
				AndroidRateUsPopUp dialog = AndroidRateUsPopUp.Create("Rate Us", "Like this game?", storeLink);
				dialog.OnComplete += OnRatePopUpClose;

				ask_rating_counter = 5;
			}



		}



	}



	/// <summary>
	/// Ended clears both ad flags; cached marks an ad as ready and ends caching.
	/// </summary>
	public void interstitial_ended()
	{
		ad_cached = false; 
		ad_caching = false;
	}

	public void interstitial_cached()
	{
		ad_cached = true; 
		ad_caching = false;
	}


	/// <summary>
	/// Only purchases after the first cost coins, because first_checkpoint is set to true at the
	/// end.
	/// </summary>
	public void buy_checkpoint()
	{

		if ((bool)_gamedata.plr_data.first_checkpoint)
		{			
			_gamedata.consume_coins(_gamedata.get_checkpoint_cost());
		} 

		spend_coins();

		string ring = string.Empty;

		// The bound includes area_patterns_player_done itself, e.g. a value of 2 excludes patterns
		// 0, 1 and 2. The logged numbers are 1-based.
		for (int i = 0; i < area_patterns_player_done + 1; i++) {
			ring += " " + (area_patterns [i].ptn+1).ToString();
			_gamedata.plr_data.push_to_exclusion_ring ((byte)area_patterns [i].ptn);
		}


		for (int i = 0; i < _gamedata.plr_data.initial_patterns.Length; i++) {
			// 255 marks an empty slot, so empty slots and over_pattern are not excluded.
			if ((byte)_gamedata.plr_data.initial_patterns [i] != 255 &&
				(byte)_gamedata.plr_data.initial_patterns [i] != _gamedata.over_pattern) {
				_gamedata.plr_data.push_to_exclusion_ring ((byte)_gamedata.plr_data.initial_patterns [i]);
			}
		}


		Debug.Log ("on BUY CHECKPOINT excluding patterns :" + ring + 
			" over ptn " + (_gamedata.over_pattern+1).ToString () 
			+ "ptn done : " + area_patterns_player_done.ToString ());        

		// Every slot is emptied first, so slots that run past the area's pattern count stay 255.
		// E.g. offset 8, count 10 and four slots give patterns 8 and 9 in slots 0 and 1, with
		// slots 2 and 3 set to 255.
		for (int i = 0; i < _gamedata.plr_data.initial_patterns.Length; i++) {
			_gamedata.plr_data.initial_patterns [i] = 255;
		}

		for (int i = 0; i < _gamedata.plr_data.initial_patterns.Length; i++) {
			if (_gamedata.valid_checkpoint_offset + i < area_patterns_count)
				_gamedata.plr_data.initial_patterns [i] = 
					(byte)area_patterns [_gamedata.valid_checkpoint_offset + i].ptn;
		}



		Debug.Log ("ON BUY CHECKPOINT");
		_gamedata.plr_data.debug_initial_patterns ();

		//valid checkpoint index

		_gamedata.plr_data.current_checkpoint_offset += _gamedata.valid_checkpoint_offset;
		// Clamps to the area's last pattern index.
		if (_gamedata.plr_data.current_checkpoint_offset
			>= _gamedata.get_current_area().total_patterns)
			_gamedata.plr_data.current_checkpoint_offset = 
				_gamedata.get_current_area().total_patterns - 1;

		_gamedata.plr_data.first_checkpoint = true;
		_gamedata.continue_cost = 1;

		_gamedata.plr_data.save();
		_gamedata.save();

	}

	/// <summary>
	/// The music object is looked up by name on each call, and nothing happens if it is absent.
	/// </summary>
	public void music_stop()
	{
		GameObject music = GameObject.Find("GameMusic");
		if (music)
		{
			AudioSource music_src = music.GetComponent<AudioSource>();
			music_src.Stop();
		}
	}

	public void music_play()
	{
		// A music setting of 0 blocks playback.
		if (_gamedata.music == 0) return;
		GameObject music = GameObject.Find("GameMusic");
		if (music)
		{
			AudioSource music_src = music.GetComponent<AudioSource>();
			music_src.Play();
		}
	}




	/// <summary>
	/// The context is ignored; this restores the fade and play state that play_button set before
	/// the video.
	/// </summary>
	public void video_failed(int ctx)
	{
		_gamedata.fade_white = 0.99f;
		_gamedata.play_pressed = false;
	}

	public void video_completed(int ctx)
	{
		switch (ctx)
		{
		// Context 2 is what play_button passes to play_video. It grants three lives, saves, and
		// forwards the event to the map when the map is showing.
		case 2: // play_button
			_gamedata.plr_data.lives += 3;
			_gamedata.plr_data.save();
			_gamedata.save_lives_time_now();
			_gamedata.save();
			_gamedata.fade_white = 0.99f;
			_gamedata.play_pressed = false;
			if (state == GameState.Map)
				map.gameObject.BroadcastMessage("video_completed", ctx);
			break;
		}
	}

	public void activate_matrix_effect()
	{
		matrix_effect_time = 1f;
		matrix_effect_speed_time = 1f;
	}

	/// <summary>
	/// Starts the matrix effect, then halves its speed time.
	/// </summary>
	public void activate_boss_time()
	{
		activate_matrix_effect();
		matrix_effect_speed_time = 0.5f;
		boss_time = 1f;
	}


	public Vector3 get_crystal_pos()
	{
		return crystals.get_slot_pos(collected_crystal);
	}

	public Transform get_crystals()
	{
		return crystals.transform;
	}

	public hud_run get_hud()
	{
		return hud.gameObject.GetComponent<hud_run>();
	}

	public void play_sound(AudioClip clip, float vol = 1f)
	{
		// Skipped when the clip or source is missing or sounds are off. PlayOneShot lets clips
		// overlap.
		if (clip != null && audio_source!=null && _gamedata.sounds!=0)
		{
			audio_source.PlayOneShot(clip, vol);
		}
	}

	public void free_roam()
	{
		revive = false;
	}

	/// <summary>
	/// Ignored while fade_white is above 0. An unfinished tutorial forces tutorial play.
	/// </summary>
	public void play_button(bool _tut = false)
	{
		if (!(bool)_gamedata.tutorial_done)
			_tut = true;
		_gamedata.tutorial_play = _tut;
		if (_gamedata.fade_white <= 0)
		{
			// Tutorial play and unlimited lives start without spending a life; only normal limited
			// play consumes one.
			if (_gamedata.plr_data.lives > 0 || (bool)_gamedata.plr_data.unlives || _tut)
			{
				if (!_tut)
				{
					if (!(bool)_gamedata.plr_data.unlives)
					{
						_gamedata.consume_lives();
						_gamedata.save_lives_time_now();
						_gamedata.save();
					}
				}
				action(GameState.StartGame);
			}
			else
			{
				// With no lives left, a rewarded video is offered instead. Context 2 makes
				// video_completed grant three lives.
				if (jukebox.get_video_available())
				{

					_gamedata.fade_white = 0.99f;

					jukebox.play_video(this.gameObject, -1, 2);
				}
				else
				{
					_gamedata.play_pressed = false;
				}

			}
		}
	}


}
