/*
 * Draws a button from one cell of a 4 by 8 texture atlas and can pin it to a screen-relative spot.
 * It tests clicks against its local unit square and, on a hit, sends button_click or
 * button_click_wrong to receiver with function_id and data. By default it fires on the first frame
 * of a new press. With avoid_drag it fires on release instead, and only if the pointer moved less
 * than 4% of the screen. selected latches after a hit and blocks input until reset clears it.
 */
using UnityEngine;
public class floating_button : MonoBehaviour {

	public bool 		locked;
	public bool 		working;
	public bool 		hud;
	public bool 		wrong;
	public bool			flip;
	bool 				selected;
	public bool			align_to_screen = true;
	public bool			down;
	public bool			avoid_drag;
	public bool 		autoreset = true;
	public bool			free_pos;
	
	public int 			function_id;
	public int 			texture_id;
	public int 			data;
	Vector3 			scale;
	Vector3				pos;
	public bool	 		self_destroy;
	public Transform	 		receiver;

	/// <summary>
	/// pressed starts true and is set true again by reset, so a click already held down must be
	/// released before it counts.
	/// </summary>
	bool		 		pressed;
	input 				input_class;
	/// <summary>
	/// A cooldown that counts down only on frames without a click. A hit sets it to 0.25 seconds
	/// and reset sets it to 0.025.
	/// </summary>
	float 				inactive_time;
	
	Vector3 			_start_click_pos;
	Vector3 			_end_click_pos;
	
	float				frame_internal;
	
	void Start () {
		pressed = true;
		input_class = GetComponent<input>();
		scale = transform.localScale;
		pos = transform.localPosition;
		reset();
	}

	/// <summary>
	/// Also picks the atlas cell. For texture_id 9, px is 1 and py is 2, giving offset (0.25,
	/// 0.625) and scale (0.25, 0.125). Flip makes the x scale negative and moves the start a
	/// quarter to the right, so the same cell is sampled mirrored.
	/// </summary>
	public void reset() {
		selected = false;
		pressed = true;
		inactive_time = 0.025f;
		float px = texture_id % 4;
		float py = Mathf.FloorToInt(texture_id / 4.0f);
		float nx = (px*(1.0f/4.0f)) + (flip ? (1.0f/4.0f) : 0);
		float ny = (0.125f*py)+0.125f;
		GetComponent<Renderer> ().material.mainTextureScale = new Vector2(flip ? -(1.0f/4.0f) : 
			(1.0f/4.0f), 0.125f);
		GetComponent<Renderer> ().material.mainTextureOffset = new Vector2(nx, 1.0f-ny);
	}
	
	void Update () {
		
		if(locked) {
			GetComponent<Renderer>().material.color = new Color(0.5f, 0.5f, 0.5f, 0.75f);
		} else {
			GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1f);
		}
		

		
		// Rebuilds the atlas cell on every frame, so changes to texture_id or flip show without
		// calling reset.
		float px = texture_id % 4;
		float py = Mathf.FloorToInt(texture_id / 4.0f);
		float nx = (px*(1.0f/4.0f)) + (flip ? (1.0f/4.0f) : 0);
		float ny = (0.125f*py)+0.125f;
		GetComponent<Renderer> ().material.mainTextureScale = new Vector2(flip ? -(1.0f/4.0f) : 
			(1.0f/4.0f), 0.125f);
		GetComponent<Renderer> ().material.mainTextureOffset = new Vector2(nx, 1.0f-ny);
		if(!working){return;}
		
		// Treats the position captured at Start as coordinates from -1 to 1 and maps them to
		// pixels. For example, (0.5, -1) becomes 75% of the width at the bottom edge. z stays as
		// the depth passed to ScreenToWorldPoint.
		if(align_to_screen) {
			Vector3 ntpos = pos;
			
			ntpos.x *= 0.5f;
			ntpos.x += 0.5f;
			
			ntpos.y *= 0.5f;
			ntpos.y += 0.5f;
			
			ntpos.x *= Screen.width;
			ntpos.y *= Screen.height;
			
			ntpos = Camera.main.ScreenToWorldPoint(ntpos);

			transform.position = ntpos;
		}
		
		// A locked button is greyed out and still placed on screen, but it ignores input.
		if(locked) {return;}
		
		if(selected) {return;}
		if(input_class.get_click(0)) {
			if(!pressed) {
				// The first frame of a press records the start point, and the end point too for a
				// one-frame tap. Later frames record the end point.
				_start_click_pos 	= _end_click_pos = input_class.get_click_pos();
			} else {
				_end_click_pos 		= input_class.get_click_pos();
			}

			if((!avoid_drag) && (inactive_time <= 0) && (!pressed)) {check_button();}
			pressed = true;
		} else {
		
			// Runs on the release frame, while pressed still holds the last frame's value. On a
			// 1920 by 1080 screen, a 40 pixel move gives about 0.021, which is under 0.04, so the
			// button fires.
			if(avoid_drag && pressed) {
				Vector2 delta = _start_click_pos - _end_click_pos;
				delta.x /= Screen.width;
				delta.y /= Screen.height;
				if((delta.magnitude < 0.04f) && (inactive_time <= 0) && (pressed)) {
					check_button();
				}
			}
			
			pressed = false;
			inactive_time -= Time.deltaTime;
		}
		
		// Wobbles by up to 5 degrees and 10% of its scale. texture_id shifts the phases so that
		// different buttons move out of step.
		if(hud) {
			frame_internal += Time.deltaTime;			
			transform.localRotation = Quaternion.Euler(0, 0, Mathf.Cos(frame_internal+(texture_id+1))*Mathf.Sin(frame_internal/10.0f*(texture_id+1))*5.0f);
			transform.localScale = new Vector3(scale.x + Mathf.Cos(frame_internal+(texture_id+5))*Mathf.Sin(frame_internal/13.0f*(texture_id+1)) * scale.x/10.0f,
				scale.y + Mathf.Sin(frame_internal/15.0f+(texture_id+1))*Mathf.Cos(frame_internal*(texture_id+1)/15.0f) * scale.y/10.0f,
				scale.z);
		}
	}
	
	/// <summary>
	/// Projects the click at the button's own depth into its local space. A hit means both local x
	/// and y lie within 0.5 of the centre.
	/// </summary>
	void check_button() {
		Vector2		clickpos = input_class.get_click_pos();
		
		Vector3 worldPos = transform.position;
		
		Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
		
		worldPos = Camera.main.ScreenToWorldPoint(new Vector3(clickpos.x, clickpos.y, screenPos.z));
		
		Vector3 localPos = transform.InverseTransformPoint(worldPos);
		
		if((Mathf.Abs(localPos.x) < 0.5f) && (Mathf.Abs(localPos.y) < 0.5f)) {	
		Vector3		up;
		
		selected = true;
		
		// The message carries four ints; only the first two are filled, and the rest stay 0.
		int[]			data_array = new int[4];
		data_array[0] = function_id;
		data_array[1] = data;

		if(receiver != null) {
			if(wrong) {
				receiver.gameObject.SendMessage("button_click_wrong", data_array);}
			else {
				receiver.gameObject.SendMessage("button_click", data_array);}
		}
		// Without autoreset, selected stays set and the button ignores clicks until reset is
		// called.
		if(autoreset) {reset();}
		if(self_destroy) {Destroy(gameObject);}
		inactive_time = 0.25f;
		}
	}
	
}
