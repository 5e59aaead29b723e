/*
 * While the click is held, moves the object to the mirror image of the pointer's world point in x
 * and y, keeping its own z.
 */
using UnityEngine;

public class cubecontrol : MonoBehaviour {
	private input input_class;

	void Start () {
		input_class = gameObject.GetComponent <input>();
	}
	
	void Update () {
		Vector2 pos_click = input_class.get_click_pos ();
		Vector3 mouse_position = Camera.main.ScreenToWorldPoint(new Vector3 (pos_click.x, pos_click.y, transform.localPosition.z-Camera.main.nearClipPlane));

		if(input_class.get_click (0)){

			Vector3 pos = transform.localPosition;
			pos.x = -mouse_position.x;
			pos.y = -mouse_position.y;
			transform.localPosition = pos;
		}
	}
}
