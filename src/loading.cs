/*
 * Fades in from white during a 1.5 s wait. It then fills a bar by elapsed time alone over about
 * five seconds, and once the bar is full it fades to white and loads the "runner" scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class loading : MonoBehaviour {
	game_data	_gamedata;
	public AudioClip	music;
	input		input_class;
	bool		exit;

	Transform	loading_bar;
	Transform	full_bar;
	Transform	canvas;
	float		wait_time = 1.5f;
	float		lowest;

	// Use this for initialization
	void Start () {
		Cursor.visible = false;
		_gamedata = game_data.Instance();
		_gamedata.set_music(music , true);
		input_class = gameObject.GetComponent<input>();

		canvas = transform.FindChild("canvas");
		loading_bar = canvas.transform.FindChild("loading_bar");
		full_bar = loading_bar.transform.FindChild("full");
	}

	void Update () {
		if((!exit) && (_gamedata.fade_white > 0f)){
			_gamedata.fade_white -= Time.deltaTime;
			if( _gamedata.fade_white <= 0.0f ){
				_gamedata.fade_white = 0f;
			}
		}
		// The fade-in above runs before this early return, so it progresses during the wait.
		if (wait_time > 0){
			wait_time -= Time.deltaTime;
			return;
		}

		if (lowest<1f){
			// lowest starts at 0 and gains deltaTime/5 each frame, so it reaches 1 after about 5
			// s.
			lowest += Time.deltaTime/5;
		}
		RectTransform rtt = full_bar.gameObject.GetComponent<RectTransform>();
		float _amount = lowest;
		full_bar.transform.localScale = new Vector3(_amount , 1f , 1f);
		// Scale and position change together: at 0.5 the bar has half its scale and is anchored at
		// 0.5/2*300 = 75.
		rtt.anchoredPosition = new Vector2(_amount/2*300 , 0f);
		if (lowest>=1f){
			exit = true;
		}


		// fade OUT
		if( exit && (_gamedata.fade_white<1f) ){
			_gamedata.fade_white += Time.deltaTime;
			if (_gamedata.fade_white>=1f){
				_gamedata.fade_white = 1f;
				Application.LoadLevel("runner");
			}
		}
	}
}
