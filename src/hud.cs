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
		// Max speed per second is the larger of the shown and the target score over 1.2, so the
		// count also runs down to a target of 0.
		score = Mathf.SmoothDamp(score , _score , ref cn_dmp , 0.125f ,(Mathf.Max(score, _score)/1.2f));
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
		shields = Mathf.SmoothDamp(shields , _shields , ref cn_dmp , 0.125f ,(Mathf.Max(shields, _shields)/1.2f));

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
		wings = Mathf.SmoothDamp(wings , _wings , ref cn_dmp , 0.125f , (Mathf.Max(wings, _wings)/1.2f));

		if (Mathf.Abs(wings-_wings)<=2.0f){
			wings = _wings;
			cn_dmp = 0f;
		}
		_text.text = Mathf.FloorToInt(wings).ToString();
	}

}



/// <summary>
/// Same easing counter as hud_score, driven by what value() reads from game_data.
/// </summary>
public abstract class hud_counter : MonoBehaviour {

	protected game_data	_gamedata;

	private float		shown;
	private float		cn_dmp;

	private Text		_text;

	protected abstract float value();

	void Start () 	{
		_gamedata = game_data.Instance();

		_text = transform.FindChild("text").gameObject.GetComponent<Text>();
	}

	public void reset()
	{
		shown = 0f;
		cn_dmp = 0f;
	}

	void Update () 	{
		float _value = (int)value();
		shown = Mathf.SmoothDamp(shown , _value , ref cn_dmp , 0.125f , (Mathf.Max(shown, _value)/1.2f));

		if (Mathf.Abs(shown-_value)<=2.0f){
			shown = _value;
			cn_dmp = 0f;
		}
		_text.text = Mathf.FloorToInt(shown).ToString();
	}
}

/// <summary>The player's coins.</summary>
public class hud_coins : hud_counter {
	protected override float value() {return _gamedata.plr_data.coins;}
}

/// <summary>The player's potions.</summary>
public class hud_potions : hud_counter {
	protected override float value() {return _gamedata.plr_data.potions;}
}

/// <summary>The run's meters.</summary>
public class hud_distance : hud_counter {
	protected override float value() {return _gamedata.temp_meters;}
}

/// <summary>The coins collected in the run.</summary>
public class hud_coins_collected : hud_counter {
	protected override float value() {return _gamedata.temp_coins;}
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
