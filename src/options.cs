/*
 * Drives an options menu. Start caches the shared game_data, the runner on the "game" object and
 * the button images under canvas_buttons. Update repaints those images from game_data flags every
 * frame, so Start must run first. button_click toggles or triggers a setting by code and saves
 * preferences.
 */
using UnityEngine;
using UnityEngine.UI;

public class options : MonoBehaviour {
	/// <summary>
	/// Paired on/off images: 0 and 1 for sounds and cheats, 2 and 3 for music, 4 and 5 for
	/// notifies; a nonzero flag picks the first image of its pair.
	/// </summary>
	public Sprite[] sprites;

	private Image sounds;
	private Image cheats;
	private Image music;
	private Image notifies;
	private Image share;

	private runner _game;
	private game_data _gamedata;

	void Start () {
		_gamedata = game_data.Instance();
		_game = GameObject.Find("game").GetComponent<runner>();

		cheats = transform.FindChild("canvas_buttons").transform.FindChild("cheat").transform.FindChild("btn").gameObject.GetComponent<Image>();
		sounds = transform.FindChild("canvas_buttons").transform.FindChild("sound").transform.FindChild("btn").gameObject.GetComponent<Image>();
		music = transform.FindChild("canvas_buttons").transform.FindChild("music").transform.FindChild("btn").gameObject.GetComponent<Image>();
		notifies = transform.FindChild("canvas_buttons").transform.FindChild("notifies").transform.FindChild("btn").gameObject.GetComponent<Image>();
		share = transform.FindChild("canvas_buttons").transform.FindChild("share").transform.FindChild("btn").gameObject.GetComponent<Image>();
	}

	void Update () {
		if (cheats != null) {
			cheats.sprite = _gamedata.cheats != 0 ? sprites[0] : sprites[1];
		}

		sounds.sprite = _gamedata.sounds != 0 ? sprites[0] : sprites[1];
		music.sprite = _gamedata.music != 0 ? sprites[2] : sprites[3];
		notifies.sprite = _gamedata.notifies != 0 ? sprites[4] : sprites[5];
	}

	/// <summary>
	/// Only fn[0] is read. Codes 1 to 3 flip a flag with XOR and save it (1 ^ 1 = 0, 0 ^ 1 = 1).
	/// Code 4 shares, 5 calls connect on the game's ad_play, and 6 sets every area_mask entry to
	/// 0xffff, flips cheats and saves. Any other code does nothing.
	/// </summary>
	public void button_click (int[] fn) {
		Debug.Log("button " + fn[0]);

		switch (fn[0]) {
		case 1:
			_gamedata.set_sounds(_gamedata.sounds ^ 1);
			_gamedata.prefs_save();
			break;
		case 2:
			_gamedata.set_music(_gamedata.music ^ 1);
			_gamedata.prefs_save();
			break;
		case 3:
			_gamedata.set_notifies(_gamedata.notifies ^ 1);
			_gamedata.prefs_save();
			break;
		case 4:
			AndroidSocialGate.StartShareIntent("Legendary Knight", "Legendary Knight https://play.google.com/store/apps/details?id=com.example.knight", string.Empty);
			break;
		case 5:
			_game.gameObject.GetComponent<ad_play>().connect();
			break;
		case 6:
			for (int i = 0; i < _gamedata.plr_data.area_mask.Length; i++) {
				_gamedata.plr_data.area_mask[i] = 0xffff;
			}

			_gamedata.set_cheats(_gamedata.cheats ^ 1);
			_gamedata.prefs_save();
			break;
		}
	}
}
