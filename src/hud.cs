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



/// <summary>
/// Same easing counter as hud_score, driven by the player's coins.
/// </summary>
public class hud_coins : MonoBehaviour {

	private game_data	_gamedata;

	private float		coins;
	private float		cn_dmp;

	private Text		_text;

	void Start () 	{
		_gamedata = game_data.Instance();

		_text = transform.FindChild("text").gameObject.GetComponent<Text>();
	}

	public void reset()
	{
		coins = 0f;
		cn_dmp = 0f;
	}

	void Update () 	{
		float _coins = (int)_gamedata.plr_data.coins;
		coins = Mathf.SmoothDamp(coins , _coins , ref cn_dmp , 0.125f , (_coins/1.2f));

		if (Mathf.Abs(coins-_coins)<=2.0f){
			coins = _coins;
			cn_dmp = 0f;
		}
		_text.text = Mathf.FloorToInt(coins).ToString();
	}
}


/// <summary>
/// Same easing counter as hud_score, driven by the player's potions.
/// </summary>
public class hud_potions : MonoBehaviour {

	private game_data	_gamedata;

	private float		potions;
	private float		cn_dmp;

	private Text		_text;

	void Start () 	{
		_gamedata = game_data.Instance();

		_text = transform.FindChild("text").gameObject.GetComponent<Text>();
	}

	public void reset()
	{
		potions = 0f;
		cn_dmp = 0f;
	}

	void Update () 	{
		float _potions = (int)_gamedata.plr_data.potions;
		potions = Mathf.SmoothDamp(potions , _potions , ref cn_dmp , 0.125f , (_potions/1.2f));

		if (Mathf.Abs(potions-_potions)<=2.0f){
			potions = _potions;
			cn_dmp = 0f;
		}
		_text.text = Mathf.FloorToInt(potions).ToString();
	}
}


/// <summary>
/// Same easing counter as hud_score, driven by the run's meters.
/// </summary>
public class hud_distance : MonoBehaviour {

	private game_data	_gamedata;

	private float		meters;
	private float		cn_dmp;

	private Text		_text;

	void Start () 	{
		_gamedata = game_data.Instance();

		_text = transform.FindChild("text").gameObject.GetComponent<Text>();
	}

	public void reset()
	{
		meters = 0f;
		cn_dmp = 0f;
	}

	void Update () 	{
		float _meters = (int)_gamedata.temp_meters;
		meters = Mathf.SmoothDamp(meters , _meters , ref cn_dmp , 0.125f , (_meters/1.2f));

		if (Mathf.Abs(meters-_meters)<=2.0f){
			meters = _meters;
			cn_dmp = 0f;
		}
		_text.text = Mathf.FloorToInt(meters).ToString();
	}
}


/// <summary>
/// Same easing counter as hud_score, driven by the coins collected in the run.
/// </summary>
public class hud_coins_collected : MonoBehaviour {

	private game_data	_gamedata;

	private float		coins;
	private float		cn_dmp;

	private Text		_text;

	void Start () 	{
		_gamedata = game_data.Instance();

		_text = transform.FindChild("text").gameObject.GetComponent<Text>();
	}

	public void reset()
	{
		coins = 0f;
		cn_dmp = 0f;
	}

	void Update () 	{
		float _coins = (int)_gamedata.temp_coins;
		coins = Mathf.SmoothDamp(coins , _coins , ref cn_dmp , 0.125f , (_coins/1.2f));

		if (Mathf.Abs(coins-_coins)<=2.0f){
			coins = _coins;
			cn_dmp = 0f;
		}
		_text.text = Mathf.FloorToInt(coins).ToString();
	}
}



/// <summary>
/// Panel that counts from value to dest after a wait, then closes auto_close_time seconds later
/// (0 leaves it open).
/// </summary>
public class hud_generic : MonoBehaviour {

	public float		value;
	public float		dest;
	public float		auto_close_time;

	private float		wait;
	private float		cn_dmp;

	public void reset(float _wait)
	{
		wait = _wait;
		cn_dmp = 0f;
	}

	void Update () 	{
		if (wait > 0f) {
			wait -= Time.deltaTime;
		} else if (value != dest) {
			value = Mathf.SmoothDamp(value , dest , ref cn_dmp , 0.25f , Mathf.Max(Mathf.Abs(dest-value) , 10f) * 2f);
			if (Mathf.Abs(value-dest) < 1f) {value = dest;}
		} else if (auto_close_time > 0f) {
			auto_close_time -= Time.deltaTime;
			if (auto_close_time <= 0f) {gameObject.SetActive(false);}
		}
		transform.FindChild("text").gameObject.GetComponent<Text>().text = Mathf.FloorToInt(value).ToString();
	}
}



/// <summary>
/// The row of the day's crystals under the camera: collected crystals fly to its slots.
/// </summary>
public class hud_crystals : MonoBehaviour {

	public float		slot_spacing = 0.3f;

	/// <summary>
	/// Shows the row, as the daily screen opens.
	/// </summary>
	public void enter()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// A crystal reaches the row: a correct one fills the next slot of the day, which is saved.
	/// </summary>
	public void activate(bool correct, Transform cr)
	{
		if (correct) {
			game_data _gamedata = game_data.Instance();
			_gamedata.plr_data.current_crystal++;
			_gamedata.plr_data.save();
		}
	}

	/// <summary>
	/// The local position of a slot: three slots centred on the row.
	/// </summary>
	public Vector3 get_slot_pos(int slot)
	{
		return new Vector3((slot - 1) * slot_spacing, 0f, 0f);
	}
}
