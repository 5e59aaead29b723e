/*
 * Each frame, shows the dot badge with the shop news count when it is positive, otherwise with "!"
 * when shields, ammos, wings or owls is zero or below, and hides it in every other case.
 */
using UnityEngine;
using UnityEngine.UI;

public class shop_button : MonoBehaviour {
	private game_data	_gamedata;
	private Transform	dot;

	// Use this for initialization
	void Start () {
		_gamedata = game_data.Instance();
		dot = transform.FindChild("dot");
	}
	// Update is called once per frame
	void Update () {
		int	nd = 0;

		nd = _gamedata.shop_news;
		if(nd > 0) {
			dot.gameObject.SetActive(true);
			dot.transform.FindChild("txt").gameObject.GetComponent<Text>().text = nd.ToString();
		} else if(_gamedata.plr_data.shields <= 0 || _gamedata.plr_data.ammos <= 0 || _gamedata.plr_data.wings <= 0 || _gamedata.plr_data.owls <= 0) {
			dot.gameObject.SetActive(true);
			dot.transform.FindChild("txt").gameObject.GetComponent<Text>().text = "!";
		} else {
			dot.gameObject.SetActive(false);
		}
	}
}
