/*
 * Equips a character model with a shield and a weapon prefab, taken from the arthur_shop_items
 * component on the runner's parameters object, and parents each onto a child mount found by name.
 * The setters only take effect if called before Start, which finds the mounts, hides their meshes
 * and equips either both items or only those flagged in game_data. The book_wear_* methods defer a
 * re-equip to the next Update. When the parent has a player_run, each equipped item is handed to
 * it and its wear flag in game_data is set.
 */
using UnityEngine;

public class arthur : MonoBehaviour {

	private bool shop;
	private Transform sword;
	private Transform shield;
	private Transform sword_dummy;
	private Transform shield_dummy;
	private runner _game;
	private game_data _gamedata;
	private parameters_run parms;
	/// <summary>
	/// Index into the shields array; a negative value means no shield is created.
	/// </summary>
	private int current_shield = 0;
	private int current_weapon = 0;
	/// <summary>
	/// When true, Start equips both items whatever the saved flags say.
	/// </summary>
	private bool dress = true;
	private bool _book_wear_weapon = false;
	private bool _book_wear_shield = false;
	/// <summary>
	/// Stays empty unless set, in which case Start plays no animation.
	/// </summary>
	private string init_anim = string.Empty;

	public void play_anim(string _s)
	{
		Animator anim = GetComponent<Animator> ();
		anim.Play (_s);
	}



	public void set_init_anim(string _s)
	{
		init_anim = _s;
	}

	public void set_shield(int sh)
	{
		current_shield = sh;
	}
	public void set_weapon(int wp)
	{
		current_weapon = wp;
	}
	public void set_shop(bool _d)
	{
		shop = _d;
	}
	public void set_dress(bool _d)
	{
		dress = _d;
	}
	void Start () {
		_game = GameObject.Find ("game").GetComponent<runner> ();
		_gamedata = game_data.Instance ();
		parms = _game.get_parms ();

		// The array includes this transform itself; the first name containing the case-sensitive
		// substring wins.
		Transform[] allChildren = GetComponentsInChildren<Transform> () ;
		sword_dummy = null;
		foreach (Transform child in allChildren) {
			if (child.name.Contains ("sword")) {
				sword_dummy = child;
				sword_dummy.gameObject.GetComponent<MeshRenderer> ().enabled = false;
				break;
			}
		}

		shield_dummy = null;
		foreach (Transform child in allChildren) {
			if (child.name.Contains ("shield")) {
				shield_dummy = child;
				shield_dummy.gameObject.GetComponent<MeshRenderer> ().enabled = false;
				break;
			}
		}

		// attached_wings is reset first, so it ends up null when no child name contains "Wings".
		player_run p_player_run = transform.parent != null ? transform.parent.gameObject.GetComponent<player_run> () : null;
		if (p_player_run != null) {
			p_player_run.attached_wings = null;
			foreach (Transform child in allChildren) {
				if (child.name.Contains ("Wings")) {
					p_player_run.attached_wings = child;
					p_player_run.attached_wings.gameObject.GetComponent<SkinnedMeshRenderer> ().enabled = false;
					break;
				}
			}

		} 

		if (dress) {
			wear_shield ();
			wear_weapon ();
		} else {
			// These flags become true whenever wear_shield or wear_weapon equips under a
			// player_run parent.
			if (_gamedata.wear_shield)
				wear_shield ();
			if (_gamedata.wear_weapon)
				wear_weapon ();
		}
		if (init_anim.Length > 0) {
			Animator anim = GetComponent<Animator> ();
			anim.Play (init_anim);
		}
	}

	public void book_wear_weapon()
	{
		_book_wear_weapon = true;
	}

	public void book_wear_shield()
	{
		_book_wear_shield = true;
	}

	public void wear_shield ()
	{
		// Destroying the old instance first keeps repeated calls from stacking copies on the
		// mount.
		if (shield != null)
			Destroy (shield.gameObject);
		shield = null;
		if (current_shield >= 0) {
			shield = Instantiate (parms.gameObject.GetComponent<arthur_shop_items>().shields[current_shield], shield_dummy.transform.position, Quaternion.Euler (0, 0, 0)) as Transform;
			shield.parent = shield_dummy.transform;
			// Zeroing the local pose after parenting snaps the item onto the mount point.
			shield.transform.localPosition = new Vector3(0,0,0);
			shield.transform.localRotation = Quaternion.Euler (0, 0, 0);
			if (transform.parent != null) {
				player_run player_run = transform.parent.gameObject.GetComponent<player_run> ();
				if (player_run != null) {
					player_run.attached_shield = shield;
					_gamedata.wear_shield = true;
				}
			}

		}
	}

	public void wear_weapon()
	{
		if (sword != null)
			Destroy (sword.gameObject);
		sword = null;
		if (current_weapon >= 0) {
			sword = Instantiate (parms.gameObject.GetComponent<arthur_shop_items>().weapons[current_weapon], sword_dummy.transform.position, Quaternion.Euler (0, 0, 0)) as Transform;
			sword.gameObject.GetComponent<arthur_weapon> ().play_anim ("idle");
			sword.parent = sword_dummy.transform;
			sword.transform.localPosition = new Vector3(0,0,0);
			sword.transform.localRotation = Quaternion.Euler (0, 0, 0);
			// The worn copy keeps its idle animation but has its script and collision turned off.
			sword.gameObject.GetComponent<arthur_weapon> ().enabled = false;
			sword.gameObject.GetComponent<arthur_weapon> ().disable_collision (sword);
			if (transform.parent != null) {
				player_run player_run = transform.parent.gameObject.GetComponent<player_run> ();
				if (player_run != null) {
					player_run.attached_sword = sword;
					_gamedata.wear_weapon = true;
				}
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if (_book_wear_weapon) {
			Debug.Log ("wearing booked weapon");
			wear_weapon ();
			// Clearing the flag after equipping makes each booking re-equip exactly once.
			_book_wear_weapon = false;
		}
		if (_book_wear_shield) {
			wear_shield ();
			_book_wear_shield = false;
		}
	}
}
