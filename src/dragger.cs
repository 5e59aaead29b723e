/*
 * While click 1 is held, drags the object across a tile grid by snapping its destination to tile
 * multiples. Once the click is released, it stores the resting x and y in PlayerPrefs.
 */
using UnityEngine;
public class dragger : MonoBehaviour {
	
	input 				input_class;
	Vector3 			drag_offset;
	Vector3 			pos_start;
	Vector3 			dest_pos;
	Transform page_map;
	bool 				dragging;
	
	void Start () {
		input_class = gameObject.GetComponent<input>();
		dest_pos = transform.localPosition;		
		int th = gameObject.GetComponent<napsmap>().tilemapHeight;
	}

	void Update () {
		if(input_class.get_click(1)) {
			Vector2 	mcp = input_class.get_click_pos();
			Vector3		mwp = Camera.main.ScreenToWorldPoint(
					new Vector3(mcp.x, mcp.y, 0));	

			// The first held frame only records where the pointer grabbed the object, so later
			// frames keep that same grab offset.
			if(!dragging) {
				pos_start = transform.localPosition;
				drag_offset = new Vector2(mwp.x-pos_start.x, mwp.y-pos_start.y);
				dragging = true;
			} else {
				float tw = gameObject.GetComponent<napsmap>().tileWidth;
				float th = gameObject.GetComponent<napsmap>().tileHeight;
				// With a tile width of 16 and the pointer minus the offset at 37, floor(2.31)
				// gives 2, so x snaps to 32.
				dest_pos.x = (float)Mathf.FloorToInt((mwp.x-drag_offset.x)/tw)*tw;
				dest_pos.y = (float)Mathf.FloorToInt((mwp.y-drag_offset.y)/th)*th;
				dest_pos.z = 10;
				
				int uh, uv;
				int mh = gameObject.GetComponent<napsmap>().tilemapHeight;
			}

		} else {
			// Runs on every frame the click is up, so the prefs are rewritten each frame and not
			// only on release.
			dragging = false;
			PlayerPrefs.SetFloat("ed_pos_x", dest_pos.x);
			PlayerPrefs.SetFloat("ed_pos_y", dest_pos.y);
			PlayerPrefs.Save();
		}
		transform.localPosition = dest_pos;
	}
}
