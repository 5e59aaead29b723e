/*
 * Each frame, shows the child "dot" with "!" text while the player's owls count is zero or below,
 * and hides it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class owls_button : MonoBehaviour {
	private game_data _gamedata;

	private Transform dot;

	void Start () {
		_gamedata = game_data.Instance();
		dot = transform.FindChild("dot");
	}

	void Update () {
		if (_gamedata.plr_data.owls <= 0) {
			dot.gameObject.SetActive(true);
			dot.transform.FindChild("txt").gameObject.GetComponent<Text>().text = "!";
		}
		else {
			dot.gameObject.SetActive(false);
		}
	}
}
