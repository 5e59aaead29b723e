/*
 * Shows a short-lived bar over a world object. pop sets the from and to values, the lives count
 * and the node to follow. Update animates and fades the bar over one second and then destroys it,
 * while LateUpdate keeps it placed on the parent canvas above the node. The placement adds the
 * runner's curve bend, scaled by the square of the node's depth in front of the camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class life_bar : MonoBehaviour {

	private Transform		attach_node;

	private Image			life_rest;
	private Image			lv_max;
	private Text			txt;
	private float			time = 1;
	private float			life_from = 1;
	private float			life_to;
	private int				lives = 1;

	private Image			img;
	private RectTransform	rtt;
	private Canvas			canvas;
	private Camera			camera;
	private float			offset;


	private runner	_game;


	//////////////////////////////////////
	// Use this for initialization
	void Start () {
		_game = GameObject.Find("game").GetComponent<runner>();
	}

	//////////////////////////////////////
	public void pop(float lf_from , float lf_to , int lvs , Transform atch , float off , Camera cam){
		// pop looks up the runner and the child parts itself, so it works when called right after
		// the object is created, before Start has run.
		_game = GameObject.Find("game").GetComponent<runner>();
		set_childs();
		offset = off;
		// 1 s total: Update's t_factor moves the bar from lf_from to lf_to in the first 0.5 s,
		// then it shows lf_to and fades out in the last 0.25 s.
		time = 1f;
		life_from = lf_from;
		life_to = lf_to;
		lives = lvs;
		attach_node = atch;
		txt.text = lives.ToString();
		// The parent must carry a Canvas, because calc_pos reads its size.
		canvas = transform.parent.gameObject.GetComponent<Canvas>();
		camera = cam;

		Debug.Log("life to "+life_to.ToString());

	}

	//////////////////////////////////////
	public void LateUpdate() {
		calc_pos();
	}

	//////////////////////////////////////
	public void calc_pos()
	{
		if (attach_node != null){

			RectTransform rtt = gameObject.GetComponent<RectTransform>();
			Vector3 screenPos;

			float csx = canvas.GetComponent<RectTransform>().sizeDelta.x;
			float csy = canvas.GetComponent<RectTransform>().sizeDelta.y;

			// bend offset
			Vector2 bend_offset = _game.get_curve_world_final();
			Vector3 pos_offset;

			Vector3 dist2cam = camera.transform.InverseTransformPoint( attach_node.transform.position );;
			
			// The shift grows with depth squared: a node 10 units ahead with a bend of (0.01, 0)
			// moves 10*10*0.01 = 1 unit in x.
			pos_offset = new Vector3( dist2cam.z*dist2cam.z*bend_offset.x , dist2cam.z*dist2cam.z*bend_offset.y , 0f );

			// screen
			Vector3 node_pos = attach_node.transform.position + pos_offset;
			node_pos.y += offset;

			Vector3 node_vp = Camera.main.WorldToScreenPoint( node_pos );

			// Pixel positions become 0..1 screen fractions and then canvas units measured from the
			// centre; a node at mid-screen on an 800-wide canvas gives x = 0.
			float dx = node_vp.x / Screen.width;
			float dy = node_vp.y / Screen.height;

			screenPos = new Vector3( csx*dx - csx/2 , dy*csy - csy/2);
			rtt.anchoredPosition = new Vector2( screenPos.x , screenPos.y );

			// A point at or behind the camera (depth ≤ 0) removes the bar.
			if (node_vp.z <= 0){
				Destroy( gameObject );
			}
		}
	}

	//////////////////////////////////////
	private void set_childs()
	{
		life_rest = transform.FindChild("life_rest").gameObject.GetComponent<Image>();
		lv_max = transform.FindChild("lv_max").gameObject.GetComponent<Image>();
		img = gameObject.GetComponent<Image>();
		txt = transform.FindChild("txt").gameObject.GetComponent<Text>();
		rtt = life_rest.gameObject.GetComponent<RectTransform>();
	}

	//////////////////////////////////////
	void Update () {

		// animation
		float t_factor;
		// t_factor falls from 1 at time 1 to 0 at time 0.5. At time 0.75 it is 0.5, so the bar's x
		// scale is halfway between life_from and life_to, and from 0.5 s on it shows life_to.
		if (time > 0.5f){
			t_factor = ((time-0.5f)*2);
		}else{
			t_factor = 0f;
		}
		float x = Mathf.Lerp( life_to , life_from , t_factor ); 
		life_rest.transform.localScale = new Vector3(x , 1f , 1f);

		// transparency
		float trp_factor = time>0.25f ? 1f : time*4;

		// Alpha stays at 1 until 0.25 s remain and then equals time*4; at 0.1 s left it is 0.4.
		// The same alpha goes to the bar, the text, lv_max and the background image.
		Color old = life_rest.color;
		old.a = trp_factor;
		life_rest.color = old;

		// text
		old = txt.color;
		old.a = trp_factor;
		txt.color = old;

		// lvmax
		old = lv_max.color;
		old.a = trp_factor;
		lv_max.color = old;

		// img
		old = img.color;
		old.a = trp_factor;
		img.color = old;

		// time --
		time-=Time.deltaTime;

		// destroy if timeout
		if (time<=0){
			Destroy( gameObject );
		}
	}


}
