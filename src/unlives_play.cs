using UnityEngine;
using UnityEngine.UI;

public class unlives_play : MonoBehaviour {

	private game_data _gamedata;
	private Text _text;

	private RectTransform rtt;



	// Use this for initialization
	void Start () 
	{
		_gamedata = game_data.Instance();
		rtt = transform.FindChild("txt").gameObject.GetComponent<RectTransform>(); 
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Moves the text aside to make room once unlives is set; it is never moved back.
		if ( (bool)_gamedata.plr_data.unlives )
		{
			rtt.anchoredPosition = new Vector2( 80,0 );
		}
	}
}
