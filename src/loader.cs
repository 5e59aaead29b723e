/*
 * Waits 1.5 s, then fades in from white. It sizes a loading bar from the stream progress of all
 * levels, and once every level reports 1 it fades to white and loads the "runner" scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class loader : MonoBehaviour {
	game_data	_gamedata;
	public AudioClip	music;
	input		input_class;
	bool		exit;

	float		wait_time = 1.5f;
	Transform	loading_bar;

	// Use this for initialization
	void Start () {
		Cursor.visible = false;
		_gamedata = game_data.Instance();
		_gamedata.set_music(music , true);
		input_class = gameObject.GetComponent<input>();

		loading_bar = transform.FindChild("loading_bar");

	}

	void Update () {
		if (wait_time > 0){
			wait_time -= Time.deltaTime;
			return;
		}

		// fade in
		if( (!exit) && (_gamedata.fade_white > 0f)){
			_gamedata.fade_white -= Time.deltaTime;
			if( _gamedata.fade_white <= 0.0f ){
				_gamedata.fade_white = 0f;
			}
		}

		float lowest = 1f;
		// lowest ends up as the smallest progress of any level, so the bar stays short until every
		// level is streamed.
		for (int i=0;i<Application.levelCount;i++){
			float prg = Application.GetStreamProgressForLevel(i);
			if (prg <= lowest){
				lowest = prg;
			}
		}

		// The bar's width is lowest*5, and it is moved left by half the missing width so its left
		// edge stays at -2.5; at 0.4 it is 2 wide and centred at -1.5.
		float _amount = lowest*5;
		loading_bar.transform.localPosition = new Vector3( -(5-_amount)/2 , -2.5f , 1f );
		loading_bar.transform.localScale = new Vector3(_amount , 0.5f , 1f);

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
