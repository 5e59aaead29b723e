using UnityEngine;
using UnityEngine.UI;

public class shields_button : MonoBehaviour {
	
	private game_data _gamedata;
	private Transform dot;

	// Use this for initialization
	void Start () {
		_gamedata = game_data.Instance();
		// Needs a child "dot" holding a child "txt" with a Text component, or Update fails every
		// frame.
		dot = transform.FindChild("dot");
	}
	
	// Update is called once per frame
	void Update () {
		// Zero or negative shields both show the badge.
		if((int)_gamedata.plr_data.shields<=0){
			dot.gameObject.SetActive(true);
			dot.transform.FindChild("txt").gameObject.GetComponent<Text>().text = "!";
		}else{
			dot.gameObject.SetActive(false);
		}
	}
}
