/*
 * Drives a chest button: each frame it shows a badge with the prize count, or, when no prizes
 * remain, enables the button only while a video is available. A click spends a prize to open a
 * chest directly, or plays a video, and video_completed then opens the chest.
 */
using UnityEngine;
using UnityEngine.UI;
public class chests_button : MonoBehaviour {
	
	private runner _game;
	private game_data _gamedata;
	private Transform dot;
	private video_jukebox jukebox;
	
	// Use this for initialization
	void Start () {
		_game = GameObject.Find("game").GetComponent<runner>();
		_gamedata = game_data.Instance();
		dot = transform.FindChild("dot");
		jukebox = _game.get_jukebox();
		
	}
	
	// Update is called once per frame
	void Update () {
		// The jukebox may be missing at Start, so the lookup is retried every frame until it
		// returns one.
		if(jukebox==null) {
			jukebox = _game.get_jukebox();
		}
		
		if(_gamedata.plr_data.prizes<=0) {
			dot.gameObject.SetActive(false);
			if(jukebox == null || !jukebox.get_video_available()) {
				this.gameObject.GetComponent<canvas_button>().enabled = false;
				this.gameObject.GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f,0.25f);
			} else {
				this.gameObject.GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f,1.0f);
				this.gameObject.GetComponent<canvas_button>().enabled = true; 					
			}
		} else {
			this.gameObject.GetComponent<Image>().color = new Color(1.0f,1.0f,1.0f,1.0f);
			this.gameObject.GetComponent<canvas_button>().enabled = true; 					
			dot.gameObject.SetActive(true);
			dot.transform.FindChild("txt").gameObject.GetComponent<Text>().text=_gamedata.plr_data.prizes.ToString();
		}			
	}
	
	public void video_failed(int ctx) {
	}
	
	public void video_completed(int ctx) {
		// Dimming after opening lasts only until the next Update reapplies its rules.
		_gamedata.fade_white = 0.99f;
		_game.open_chest();				
		
		this.gameObject.GetComponent<canvas_button>().enabled = false;				
		this.gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f,1.0f,1.0f,0.25f);
	}
	
	public void button_click(int[] fn) {
		// Reset on every click, so open_prize is true only when a stored prize was spent rather
		// than a video watched.
		_gamedata.open_prize = false;
		int cmd = fn[0];
		
		switch(cmd) {
			
		case 0x19A: //EVT_CHESTS_OPEN
			if(_gamedata.plr_data.prizes<=0) {
				jukebox.play_video(this.gameObject,-1,1);
			} else {
				_gamedata.open_prize = true;				
				_gamedata.fade_white = 0.99f;
				_game.open_chest();				
				this.gameObject.GetComponent<canvas_button>().enabled = false;				
				this.gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(1.0f,1.0f,1.0f,0.25f);
			}
			break;
		}
	}
	
}
