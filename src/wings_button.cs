using UnityEngine;
using UnityEngine.UI;


public class wings_button : MonoBehaviour {
	
	private game_data _gamedata;
	private Transform dot;

	
	// Use this for initialization
	void Start () {
		
		_gamedata = game_data.Instance();
		dot = transform.FindChild( "dot" );
	}

	// Update is called once per frame
	void Update () {
		// Shows a "!" dot once wings are zero or below, and hides it again when wings return.
		if ( _gamedata.plr_data.wings <= 0 ) 
		{
			dot.gameObject.SetActive( true );
			dot.transform.FindChild("txt").gameObject.GetComponent<Text>().text = "!";
		}
		else
		{	
			dot.gameObject.SetActive( false );
		}
	}
}
