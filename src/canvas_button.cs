/*
 * Turns a UI RectTransform into a tap button that reports to receiver objects. Update records
 * whether a press began inside the rectangle, using the input component's click position and the
 * camera. On release it calls call_function if the release is also inside, the shared drag time is
 * short and the inactivity delay has passed. call_function sends function_id and data to the
 * receiver, or hands the button to a shop_item receiver. It then may reset or destroy the button
 * and starts a shrink pulse.
 */
using UnityEngine;
using UnityEngine.UI;

public class canvas_button : MonoBehaviour {
	
	RectTransform rectTransform;
	public Camera camera;
	public Canvas canvas;

	public int function_id;
	public int data;
	public bool locked	 = false;
	bool selected;
	public int priority;
	public bool signal_button_over;
	public bool working = false;
	public bool wrong = false;
	public bool self_destroy;
	public bool inside_only;
	
	public Transform receiver;
	public Transform[] receivers;
	
	bool pressed;
	
	input input_class;
	
	public bool btn_feedback = true;
	
	public bool autoreset=true;
	public float inactivity_time=0.25f;
	float inactive_time=0f;
	
	float frame_internal=0f;

	bool start_inside = false;

	private game_data _gamedata;

	Vector3 scale;
	float feedback;
	bool clicked;

	// Use this for initialization
	void Start () {
	
		// With pressed true and start_inside false, a release that arrives before a fresh press
		// inside can never fire a click.
		pressed=true;
		_gamedata = game_data.Instance();		

		input_class=GetComponent<input>();		
		reset();
		scale = transform.localScale;
	}
	
	public void reset(){
		
		feedback=0;
		clicked=false;
		
		selected=false;
		pressed=true;
		inactive_time=0.025f;
		rectTransform = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
		
		if (btn_feedback){
			// The scale dips to 80% at mid-pulse: feedback 0.5 gives 1 - sin(1.57)*0.2 = 0.8.
			// Feedback falls 8 per second, so the pulse lasts 1/8 s.
			float val=1-Mathf.Sin(feedback*3.14f)*0.2f;
			transform.localScale=new Vector3(scale.x*val, scale.y*val, scale.z);
			if (feedback>0){
				feedback-=Time.deltaTime*8f;
				if (feedback<=0){
					feedback=0;
				}
			}
		}
		
		if (!working)return;
		
		if (locked)return;
		
		// selected is set by call_function and cleared only by reset, so without autoreset the
		// button fires once.
		if (selected)return;
		
		// The hover check runs every frame, even with no press, and sends button_over to every
		// receiver.
		if (signal_button_over){
			bool inside=false;
			
			Vector2 _pos=input_class.get_click_pos();
			RectTransform r = GetComponent<RectTransform>();
			

			
			
			if (RectTransformUtility.RectangleContainsScreenPoint(r, _pos, camera)) {
				inside=true;
			}
			
			if (inside){
				if (receivers!=null)
				for (int i=0; i<receivers.Length; i++){				
					
					receivers[i].gameObject.SendMessage("button_over");

				
				}
				if (receiver!=null)
				receiver.gameObject.SendMessage("button_over");

			}
			
			
		}
		
		if (input_class.get_click(0) ){
			
			// start_inside is sampled only on the first frame of a press.
			if (!pressed){
				start_inside=false;
				Vector2 _pos=input_class.get_click_pos();

				RectTransform r = GetComponent<RectTransform>();
				if (RectTransformUtility.RectangleContainsScreenPoint(r, _pos, camera)) {
					start_inside=true;			
				}
			}
			
			pressed=true;
		}
		else {


			inactive_time-=Time.deltaTime;
			
			// A click fires on release only if the touch began and ended inside, the drag
			// lasted under 0.25 s, so a swipe does not count, and the inactivity delay is over.
			if (pressed  && _gamedata.drag_time<0.25f && inactive_time<=0){
				Vector2 _pos=input_class.get_click_pos();
				RectTransform r = GetComponent<RectTransform>();
			
				if (RectTransformUtility.RectangleContainsScreenPoint(r, _pos, camera) && start_inside) {
					call_function();
				}
			}
			
			pressed=false;
		}
	}
	
	void call_function(){
		
		int[] fn=new int[4];
		selected=true;
		fn[0]=function_id;
		fn[1]=data;
		
		if (receiver!=null){
			// A shop_item receiver gets the button itself instead of a message, and for it the
			// wrong flag is not checked.
			shop_item si = receiver.gameObject.GetComponent<shop_item>();
			if (si!=null){
				si.add_button_clicked(this);
			}
			else if (wrong)
				receiver.gameObject.SendMessage("button_click_wrong", fn);	
			else 			
				receiver.gameObject.SendMessage("button_click", fn);	
		}
		
		if (autoreset){
			reset();
		}
		
		if (self_destroy){
			Destroy(gameObject);
		}
		// This is set after reset so that it overrides reset's 0.025 s delay; for inactivity_time
		// seconds after a click, releases are ignored.
		inactive_time=inactivity_time;
		clicked=true;
		feedback=1;
	}

	void check_button(){
		Vector2 _pos;



		_pos=input_class.get_click_pos();
		
		RectTransform r = GetComponent<RectTransform>();
		if (RectTransformUtility.RectangleContainsScreenPoint(r, _pos, camera)) {
			call_function();
		}
	}
}
