/*
 * Turns a collider into a clickable button. Each frame it checks whether a new press hits this
 * object's collider, and if so sends "button_click" (or "button_click_wrong" when wrong is set) to
 * receiver. The message carries an int[4] of function_id, data, 0, 0. The pressed flag requires a
 * release between clicks, and inactive_time is a cooldown that only counts down while released.
 */
using UnityEngine;

public class collider_button : MonoBehaviour {
	
	public Transform receiver;	//destination of message
	public bool locked;		//if disabled
	public bool working;		//if active or not
	
	public bool wrong;
	public bool autoreset = true; //if set for single click only
	public bool self_destroy;	//if the button remove itself or not
	
	public int function_id;
	public int data;			//for example achievement id
	
	private bool selected;	//highlight buttons
	private bool pressed;
	public Camera camera;
	private input input_class;
	private float inactive_time;
	private float frame_internal=0;
	private bool start_inside = false;
	
	void Start () {
		// Starting as pressed means a press already held when the button appears is ignored until
		// it is released.
		pressed = true;
		
		input_class = gameObject.GetComponent <input>();
		
		reset();
		
	}
	
	public void reset(){
		selected = false;
		pressed = true;
		inactive_time = 0.025f;
	}
	
	void Update () { 
		if(!working){
			return;
		}
		
		if(locked){
			return;
		}
		
		// Once clicked, the button stays inert until reset, unless autoreset clears it at once.
		if(selected){
			return;
		}
		
		if(input_class.get_click(0)){
			
			if(inactive_time<=0 && !pressed){
			
				Ray ray = camera.ScreenPointToRay(new Vector3(input_class.get_click_pos().x, input_class.get_click_pos().y, camera.nearClipPlane));
				
				RaycastHit[] hits = Physics.RaycastAll(ray, 500f);
				
				foreach(RaycastHit hitobject in hits){
					if(hitobject.collider.transform == transform){
						call_function();
						break;
					}
				}
			}
			
			// Set on every held frame, so holding the press fires at most once.
			pressed = true;
		}else{
			pressed = false;
			inactive_time-=Time.deltaTime;
		}
	}

	void call_function(){
		
		int[] data_get = new int[4]; 
		
		selected = true;
		
		data_get[0] = function_id;
		data_get[1] = data;
		
		if(receiver!= null){

			if(wrong){
				receiver.gameObject.SendMessage("button_click_wrong",data_get);
			}else{
				receiver.gameObject.SendMessage("button_click",data_get);
			}
		}
		
		if(autoreset){
			reset();
		}
		
		if(self_destroy){
			Destroy(gameObject);
		}
		
		// A 0.25 s cooldown, applied after any reset's 0.025 s, blocks an immediate repeat click.
		inactive_time = 0.25f;
	}
}
