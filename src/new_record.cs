/*
 * Runs the new-record screen: enter builds the record prop and the current character under the
 * "_man_" child and fills the score and distance panels from game_data, and Update counts
 * auto_exit_timer down before handing over to the runner's results. The timer starts at 0, so
 * Update does nothing until enter has run.
 */
using UnityEngine;
using UnityEngine.UI; 

public class new_record : MonoBehaviour {

	public Transform prefab_record; 
	public float auto_exit_timer = 5.0f; 

	private float timer; 

	private runner _game; 
	private input input_class; 
	private game_data _gamedata; 

	private Transform man; 
	private Transform _record;
	private Transform chr; 
	
	private parameters_run parms = null; 

	private Transform panel_score;
	private Transform panel_distance; 

	void Awake ()
	{

	}

	/// <summary>
	/// Clears the record and character made by an earlier entry, so entering again does not stack
	/// copies.
	/// </summary>
	public void enter()
	{
		timer = auto_exit_timer; 

		_gamedata = game_data.Instance (); 

		_game = GameObject.Find ("game").GetComponent<runner> (); 
		input_class = this.gameObject.GetComponent<input> (); 

		man = this.transform.FindChild ("_man_"); 

		parms = _game.get_parms (); 

		if (_record != null) {
			Destroy (_record.gameObject);
			_record = null; 
		}
		
		if (chr != null) {
			Destroy (chr.gameObject);
			chr = null; 
		}
		
		
		_record = Instantiate (prefab_record, new Vector3 (0, 0, 0), new Quaternion (0f, 0f, 0f, 1.0f)) as Transform;
		_record.SetParent (man);
		_record.transform.localPosition = new Vector3 (-0.125f, 0, 0.125f);
		_record.transform.localRotation = new Quaternion (0f, 0f, 0f, 1.0f);
		
		arthur_character pl = parms.gameObject.GetComponent<arthur_shop_items> ().characters [_gamedata.plr_data.current_character].gameObject.GetComponent<arthur_character> ();

		// The naked model is used when the running player is naked; otherwise the skin at the
		// current armour index of the selected character is used.
		chr = Instantiate (_game.get_player_run ().get_naked()?pl.naked:pl.skins[_gamedata.plr_data.current_armour], new Vector3 (0, 0, 0), Quaternion.Euler (0f, 180, 0f))as Transform;
		chr.SetParent (man);
		chr.transform.localPosition = new Vector3 (0.125f, 0, 0);
		chr.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);

		Transform[] ts = chr.GetComponentsInChildren <Transform> ();
		
		// Every child transform whose name contains "Wings" has its SkinnedMeshRenderer hidden, so
		// such children must carry that component.
		foreach (Transform t in ts) {
			if (t.name.Contains ("Wings")) {
				t.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false; 
			}
		}

		panel_score = this.transform.FindChild ("Canvas").transform.FindChild ("panel_score"); 
		panel_distance = this.transform.FindChild ("Canvas").transform.FindChild ("panel_distance"); 


		// Each panel is shown only when its new record is non-zero; a score of 0 hides the score
		// panel.
		if (_gamedata.newrecord_score != 0) {
			panel_score.gameObject.SetActive (true); 
		} else {
			panel_score.gameObject.SetActive (false); 
		}

		if (_gamedata.newrecord_distance != 0) {
			panel_distance.gameObject.SetActive (true); 
		} else {
			panel_distance.gameObject.SetActive (false); 
		}

		panel_score.transform.FindChild ("text").gameObject.GetComponent<Text> ().text = _gamedata.newrecord_score.ToString(); 
		// The distance gets an "m" suffix, so 1250 is shown as "1250m".
		panel_distance.transform.FindChild ("text").gameObject.GetComponent<Text> ().text = _gamedata.newrecord_distance.ToString() + "m"; 

		int sh;
		int wp; 

		sh = _gamedata.plr_data.current_shield; 
		wp = _gamedata.plr_data.current_weapon;
		
		if (_game.get_player_run().get_naked()) {
			chr.GetComponent<arthur>().set_dress(false); 
		}

		chr.GetComponent<arthur>().set_shield(sh);
		chr.GetComponent<arthur>().set_weapon(wp);
		
		
		chr.gameObject.GetComponent<arthur>().set_shop (true);
		chr.gameObject.GetComponent<arthur>().set_init_anim("Record");
	}

	// Update is called once per frame
	void Update ()
	{
		// The hand-over runs once, on the frame the timer first reaches 0 or below.
		if (timer > 0.0f) {
			timer -= Time.deltaTime; 
			if (timer <= 0.0f) {
				_game.set_prev_state(GameState.FrontEnd);
				_game.start_results(); 
			}
		}
	}
}
