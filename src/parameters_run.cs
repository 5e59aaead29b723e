/*
 * Holds tuning values set in the Unity inspector, with the defaults shown here. Start and Update
 * are empty, so the component only keeps these public fields for reading.
 */
using UnityEngine;

public class parameters_run : MonoBehaviour {
	public int test_pattern;
	public bool test_sequence;

	/// <summary>
	/// Both flags default to true when the component is added.
	/// </summary>
	public bool skip_intro = true;
	public bool curve = true;

	public float player_x_damp = .15f;
	public float player_double_jump_height = 1.5f;
	public float player_jump_height = 0.75f;
	public float player_jump_time = 0.5f;
	public float player_rope_jump_height = 0.75f;
	public float player_rope_jump_time = 0.5f;
	public float player_dash_time = 0.5f;
	public float player_swipe_h_threshold = .075f;
	public float player_swipe_v_threshold = .125f;
	/// <summary>
	/// These _cm thresholds are kept apart from the swipe thresholds above, and no conversion links
	/// them here.
	/// </summary>
	public float player_swipe_h_threshold_cm = .5f;
	public float player_swipe_v_threshold_cm = .5f;
	public float player_roll = 30f;
	public float player_roll_damp = .125f;
	public float player_gravity = 10f;
	public float player_forced_down_gravity = 10f;

	public float game_fade_speed = 2f;
	public float game_die_wait = 2f;

	public float ground_speed = 3f;

	public int ammo_units = 5;
	public int wings_units = 5;
	public int coinbag_units = 20;

	/// <summary>
	/// These string arrays have no default and hold only what the inspector assigns.
	/// </summary>
	public string[] tutorial_msg_strings;
	public float tutorial_msg_time = 1f;
	public string[] map_jafar_good;
	public string[] map_jafar_bad;

	public Transform get_coin_ptc;

	void Start () {
	}

	void Update () {
	}
}
