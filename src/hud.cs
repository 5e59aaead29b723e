using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the running score, easing the shown number toward game_data.temp_score instead of jumping.
/// </summary>
public class hud_score : MonoBehaviour {

	private game_data	_gamedata;

	private float		score;
	private float		cn_dmp;

	private Text		_text;



	//////////////////////////////////////
	// Use this for initialization

	void Start () 	{
		_gamedata = game_data.Instance();

		_text = transform.FindChild("text").gameObject.GetComponent<Text>();
	
	}


	//////////////////////////////////////
	public void reset()
	{
		cn_dmp = 0f;
		score = 0f;
	}

	//////////////////////////////////////
	// Update is called once per frame
	void Update () 	{
		float _score = _gamedata.temp_score;
		// Max speed is target/1.2 per second, so a target of 0 or less gives no movement; the snap
		// below then covers it.
		score = Mathf.SmoothDamp(score , _score , ref cn_dmp , 0.125f ,(_score/1.2f));
		// Within 2 points, snap and zero the velocity so the count stops exactly on target instead
		// of creeping toward it.
		if (Mathf.Abs(score-_score)<=2.0f){
			score = _score;
			cn_dmp = 0f;
		}
		_text.text = Mathf.FloorToInt(score).ToString();

	}

}



/// <summary>
/// Same easing counter as hud_score, driven by the player's shields.
/// </summary>
public class hud_shields : MonoBehaviour {

	private game_data	_gamedata;

	private float		shields;
	private float		cn_dmp;

	private Text		_text;



	//////////////////////////////////////
	// Use this for initialization

	void Start () 	{
		_gamedata = game_data.Instance();

		_text = transform.FindChild("text").gameObject.GetComponent<Text>();
	
	}

	//////////////////////////////////////
	public void reset()
	{
		shields = 0f;
		cn_dmp = 0f;
	}

	//////////////////////////////////////
	// Update is called once per frame
	void Update () 	{
		// Cast to int so fractional shields never show as a moving count.
		float _shields = (int)_gamedata.plr_data.shields;
		shields = Mathf.SmoothDamp(shields , _shields , ref cn_dmp , 0.125f ,(_shields/1.2f));

		if (Mathf.Abs(shields-_shields)<=2.0f){
			shields = _shields;
			cn_dmp = 0f;
		}
		_text.text = Mathf.FloorToInt(shields).ToString();
	}

}



/// <summary>
/// Same easing counter as hud_score, driven by the player's wings.
/// </summary>
public class hud_wings : MonoBehaviour {

	private game_data	_gamedata;

	private float		wings;
	private float		cn_dmp;

	private Text		_text;



	//////////////////////////////////////
	// Use this for initialization

	void Start () 	{
		_gamedata = game_data.Instance();

		_text = transform.FindChild("text").gameObject.GetComponent<Text>();
	
	}

	
	//////////////////////////////////////
	public void reset()
	{
		wings = 0f;
		cn_dmp = 0f;
	}

	//////////////////////////////////////
	// Update is called once per frame
	void Update () 	{
		float _wings = (int)_gamedata.plr_data.wings;
		wings = Mathf.SmoothDamp(wings , _wings , ref cn_dmp , 0.125f , (_wings/1.2f));

		if (Mathf.Abs(wings-_wings)<=2.0f){
			wings = _wings;
			cn_dmp = 0f;
		}
		_text.text = Mathf.FloorToInt(wings).ToString();
	}

}
