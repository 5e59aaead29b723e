/*
 * Reports whether the pointer is down and where it is: on Android and iPhone any touch counts and
 * the first touch gives the position, and on other platforms the mouse button and mouse position
 * are used.
 */
using UnityEngine;
using UnityEngine.UI;

public class input : MonoBehaviour {
	Vector2			last_touch;

	game_data		_gamedata;


	// Use this for initialization
	void Start () {
		_gamedata = game_data.Instance();
	}

	void Update () {
	}


	public bool get_click(int btn = 0)
	{
		if((Application.platform == RuntimePlatform.Android)||(Application.platform == RuntimePlatform.IPhonePlayer)){
			return Input.touchCount>0;
		}

		return Input.GetMouseButton(btn);
	}

	public Vector2 get_click_pos()
	{
		if((Application.platform == RuntimePlatform.Android)||(Application.platform == RuntimePlatform.IPhonePlayer)){
			if (Input.touchCount>0){
				last_touch.x = Input.touches[0].position.x;
				last_touch.y = Input.touches[0].position.y;
			}
		}else{
			last_touch.x = Input.mousePosition.x;
			last_touch.y = Input.mousePosition.y;
		}
		// On a touch platform with no touch this frame, last_touch keeps the previous point, so
		// the caller gets where the finger last was.
		return last_touch;
	}


}
