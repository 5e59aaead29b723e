/*
 * Runs the intro logo sequence as chained countdown timers in Update. The scene fades in from
 * white, then shows logo_naps, then logo_brilebex, then logo_team with the legal text, then
 * logo_game. Each step starts only when the timer before it reaches zero. After the team step, a
 * click, touch or space fades back to white and loads the "room" scene. The shared game_data
 * fade_white value carries both fades.
 */
using UnityEngine;
using UnityEngine.UI;

public class intro : MonoBehaviour {
	game_data	_gamedata;
	public AudioClip	music;
	input		input_class;
	bool		exit;

	Transform	logo_naps;
	Transform	logo_game;
	Transform	logo_team;
	Transform	logo_brilebex;
	Transform	legal;
	float		time_wait = 1f;
	float		time_team = 1.0f;
	float		time_game = 1.0f;
	float		time_naps = 4.0f;
	float		time_brilebex = 1.0f;

	Vector3		dol_spd;
	Vector3		dol_scale_spd;

	// Use this for initialization
	void Start () {
		Cursor.visible = false;
		_gamedata = game_data.Instance();
		_gamedata.set_music(music , true);
		input_class = gameObject.GetComponent<input>();

		logo_game = transform.FindChild("logo_game");
		logo_naps = transform.FindChild("logo_naps");
		logo_team = transform.FindChild("logo_team");
		logo_brilebex = transform.FindChild("logo_brilebex");

		// Only logo_naps starts active; the other three are switched on as the sequence reaches
		// them, and all four start fully transparent.
		logo_brilebex.gameObject.SetActive(false);
		logo_team.gameObject.SetActive(false);
		logo_game.gameObject.SetActive(false);

		logo_naps.gameObject.GetComponent<Renderer>().material.color = new Color(1,1,1,0);
		logo_brilebex.gameObject.GetComponent<Renderer>().material.color = new Color(1,1,1,0);
		logo_game.gameObject.GetComponent<Renderer>().material.color = new Color(1,1,1,0);
		logo_team.gameObject.GetComponent<Renderer>().material.color = new Color(1,1,1,0);

		legal = transform.FindChild("canvas").FindChild("legal");
		// The legal text starts as transparent black and takes its content from the string table
		// entry str_legal.
		legal.gameObject.GetComponent<Text>().color = new Color(0,0,0,0);
		legal.gameObject.GetComponent<Text>().text = _gamedata.get_string("str_legal");

	}
	
	void Update () {
		// fade in
		if((!exit) && (_gamedata.fade_white > 0f)){
			// fade_white drops by one unit per second and is clamped at zero; the logos and input
			// only run once it is zero.
			_gamedata.fade_white -= Time.deltaTime;
			if( _gamedata.fade_white <= 0.0f ){
				_gamedata.fade_white = 0f;
			}
		}

		// show
		if( _gamedata.fade_white <= 0f ){
			// wait
			if (time_wait > 0){
				time_wait -= Time.deltaTime;
			}

			// naps
			if ((time_wait <= 0) && (time_naps > 0)){
				// Alpha is sin(time_naps/4*3.14), with time_naps counting from 4 to 0, so the logo
				// fades in and back out; at 3 s left, sin(0.75*3.14) ≈ 0.71, and it peaks near 1
				// at 2 s left.
				logo_naps.gameObject.GetComponent<Renderer>().material.color = new Color(1,1,1, Mathf.Sin((time_naps/4)*3.14f));
				time_naps -= Time.deltaTime;
				if (time_naps <= 0){
					logo_naps.gameObject.SetActive(false);
					logo_brilebex.gameObject.SetActive(true);
				}
			}

			// brilebex
			if ((time_naps <= 0) && (time_brilebex > 0)){
				time_brilebex -= Time.deltaTime;
				// cos(t*1.57), with t counting from 1 down to 0, raises alpha from about 0 to 1;
				// at 0.5 s left, cos(0.785) ≈ 0.71. The team logo, the game logo and the legal
				// text use the same curve.
				logo_brilebex.gameObject.GetComponent<Renderer>().material.color = new Color(1,1,1, Mathf.Cos((time_brilebex)*1.57f));
			}
			

			if ((time_brilebex <= 0f) && (time_team > 0)){
				logo_team.gameObject.SetActive( true );
				logo_team.gameObject.GetComponent<Renderer>().material.color = new Color(1,1,1, Mathf.Cos((time_team)*1.57f))	;
				time_team -= Time.deltaTime;
				legal.gameObject.GetComponent<Text>().color = new Color(0,0,0, Mathf.Cos( time_team*1.57f ));
				if (time_team <= 0){
					// logo_game is switched on in the frame time_team ends, so the next step has a
					// visible object to fade in.
					logo_game.gameObject.SetActive( true );
				}

				// While the team logo fades in, the brilebex logo eases toward position (2.5, -4)
				// and scale (4, 2).
				Vector3 pos = logo_brilebex.transform.localPosition;
				Vector3 scale = logo_brilebex.transform.localScale;
				// The 500 speed cap hardly limits the motion; the easing runs only while time_team
				// is above zero, so after that second logo_brilebex stays wherever it reached.
				pos.x = Mathf.SmoothDamp( pos.x , 2.5f , ref dol_spd.x , 0.125f , 500);
				pos.y = Mathf.SmoothDamp( pos.y , -4f , ref dol_spd.y , 0.125f , 500);
				scale.x = Mathf.SmoothDamp( scale.x , 4f , ref dol_scale_spd.x , 0.25f , 500);
				scale.y = Mathf.SmoothDamp( scale.y , 2f , ref dol_scale_spd.y , 0.25f , 500);
				logo_brilebex.transform.localPosition = pos;
				logo_brilebex.transform.localScale = scale;
			 }

			if ((time_team <= 0f) && (time_game > 0)){
				time_game -= Time.deltaTime;
				logo_game.gameObject.GetComponent<Renderer>().material.color = new Color(1,1,1, Mathf.Cos((time_game)*1.57f));
			}

		}




		// wait for key or touch
		if( (!exit) && (_gamedata.fade_white <= 0f) ){
			// Escape quits at any point after the fade-in, until exit is set.
			if(Input.GetKeyDown(KeyCode.Escape)){
				Application.Quit();
			}

			// A click or space is accepted only once time_team has reached zero. Setting exit
			// stops both the fade-in block and these input checks.
			if ((time_team <= 0)&&( input_class.get_click(0) || Input.GetKeyDown("space"))){
				exit = true;
			}
		}




		// fade OUT
		if( exit && (_gamedata.fade_white<1f) ){
			// fade_white rises by one unit per second; when it reaches 1 it is clamped and the
			// "room" scene loads.
			_gamedata.fade_white += Time.deltaTime;
			if (_gamedata.fade_white>=1f){
				_gamedata.fade_white = 1f;
				Application.LoadLevel("room");
			}
		}
	}
}
