/*
 * Shows a tip panel between two game states. enter, which relies on the transforms cached in
 * Start, stores the previous and next states and fills in the tip text, title and optional icon.
 * With a timer, Update fills a loading bar over that many seconds and then calls
 * _game.action(next, prev). Without one, a close button appears instead, and button_click with
 * option 1 makes the same transition.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class tip : MonoBehaviour 
{
	public Sprite[] icons;

	private runner _game;
	private game_data _gamedata;

	private float timer;
	private float time;

	private Transform loading_bar;
	private Transform full_bar;
	private Transform canvas;
	private Transform accept_button;

	private float bar_width = 240;

	private GameState prev;
	private GameState next;

	private int tip_num;

	// Use this for initialization
	void Start () 
	{
		_gamedata = game_data.Instance();
		_game = GameObject.Find("game").GetComponent<runner>();
		canvas = transform.FindChild("canvas");

		loading_bar = canvas.transform.FindChild("loading_bar");
		full_bar = loading_bar.transform.FindChild("full");
		accept_button = canvas.transform.FindChild("tip").transform.FindChild("btn_close");

		// Random starting tip index in the range 0 to num_tips-1.
		tip_num = Mathf.FloorToInt( UnityEngine.Random.value * 999 ) % _gamedata.num_tips;
	}
	
	public void enter( GameState _prev,  GameState _next, string title, int icn=0, float _timer=0 ,bool tiptut=false )
	{
		prev = _prev;
		next = _next;
		timer = _timer;
		time = 0; // reset

		if ( timer > 0 )
		{
			accept_button.gameObject.SetActive( false );
			loading_bar.gameObject.SetActive( true );

			RectTransform rtt = full_bar.gameObject.GetComponent<RectTransform>();
			// The full bar's width is read each time a timed tip is entered, so the Update scaling
			// matches the bar's layout.
			bar_width = rtt.sizeDelta.x;
		}
		else
		{
			accept_button.gameObject.SetActive( true );
			loading_bar.gameObject.SetActive( false );
		}

		
		// Steps ahead by 1 to 3 with wraparound, so the same tip never repeats back to back when
		// num_tips is greater than 3; for example, 8 + 3 with 10 tips gives 1.
		tip_num += Mathf.FloorToInt( UnityEngine.Random.value * 3 )+1;
		tip_num %= _gamedata.num_tips;

		string txt;
		// Builds a two-digit string key such as str_tip_07 for get_string.
		txt = string.Format( "str_tip_{0:00}", tip_num );
		if ( tiptut ) txt = "str_tutorial_done";
		

		Transform pannel = canvas.transform.FindChild("tip");

		pannel.transform.FindChild("text").gameObject.GetComponent<Text>().text = _gamedata.get_string( txt );
		pannel.transform.FindChild("title").gameObject.GetComponent<Text>().text = _gamedata.get_string( title );

		// Icon index 0 means no icon, so icons[0] is never shown.
		if ( icn != 0 )
		{
			pannel.transform.FindChild("icon").gameObject.SetActive( true );
			pannel.transform.FindChild("icon").gameObject.GetComponent<Image>().sprite = icons[icn];
		}
		else
		{
			pannel.transform.FindChild("icon").gameObject.SetActive( false );
		}

	}


	public void button_click( int[] fn )
	{
		// Only the first element of fn selects the action.
		int option = fn[0];
		
		switch( option )
		{
			case 1:	// skip
				_game.action( next,prev );
				break;
			default:
				break;
		}
	}


	// Update is called once per frame
	void Update () 
	{
		if ( timer > 0 )
		{
			RectTransform rtt = full_bar.gameObject.GetComponent<RectTransform>();
			
			float w = time / timer;
			w = Mathf.Clamp ( w,0,1 );

			full_bar.transform.localScale = new Vector3( w,1,1 );
			// Shifts the bar by half its scaled width; for example, w 0.5 with width 240 moves it
			// 60 units.
			rtt.anchoredPosition = new Vector2( w/2 * bar_width,0 );

			if ( time < timer )
			{
				time += Time.deltaTime;
			}
			else
			{
				_game.action( next,prev );
			}

		}


	}
}
