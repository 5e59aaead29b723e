/*
 * Replaces a Text's content once, at start, with its translation, using the text itself as the
 * key; a result of "----" leaves the text unchanged.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class localized_text : MonoBehaviour {
	game_data	_gamedata;

	void Start () {
		_gamedata = game_data.Instance();
		Text _text = gameObject.GetComponent<Text>();
		if(_text){
			string str = _gamedata.get_string(_text.text);
			if(str.CompareTo("----")!=0){
				_text.text = str;
			}
		}
	}

	// Update is called once per frame
	void Update () {
	}
}
