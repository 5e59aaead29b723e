/*
 * Pins a canvas button to a world object. pop stores the node, camera and canvas, and sets the
 * canvas_button's function id, data and receiver. Each LateUpdate then moves the button to the
 * node's screen point plus offset2d.
 */
using UnityEngine;
using UnityEngine.UI;

public class link_to_node : MonoBehaviour {


	public Vector2		offset2d =  new Vector2(0,0);

	private Transform	attach_node;
	private RectTransform rtt;
	private Canvas	canvas;
	private Camera	camera;

	private bool	autodestroy;

	//////////////////////////////////////
	// Use this for initialization
	void Start () {
	}
	
	//////////////////////////////////////
	// Update is called once per frame
	void Update () {

	}

	//////////////////////////////////////
	public void LateUpdate() {
		// With autodestroy, the button removes itself when the node is gone or inactive. calc_pos
		// also removes it when the node's depth is at or below the camera's near clip plane.
		if (autodestroy){
			if ((attach_node == null)||(!attach_node.gameObject.activeSelf)){
				Destroy( gameObject );
			}
		}
		calc_pos();
	}

	//////////////////////////////////////
	public void pop( Transform atch , Camera cam , Canvas cnv , Transform rcvr , int id , int data=0 , bool _autodestroy = true)
	{
		autodestroy = _autodestroy;
		attach_node = atch;
		canvas = cnv;
		camera = cam;
		gameObject.GetComponent<canvas_button>().function_id = id;
		gameObject.GetComponent<canvas_button>().data = data;
		gameObject.GetComponent<canvas_button>().receiver = rcvr;
	}


	//////////////////////////////////////
	public void calc_pos()
	{
		if (attach_node != null){
			RectTransform rtt = gameObject.GetComponent<RectTransform>();
			Vector3 screenPos;

			float csx = canvas.GetComponent<RectTransform>().sizeDelta.x;
			float csy = canvas.GetComponent<RectTransform>().sizeDelta.y;

		
			Vector3 node_pos = attach_node.transform.position;
			Vector3 node_vp = camera.WorldToScreenPoint( node_pos );
			if (autodestroy){
				if (node_vp.z <= camera.nearClipPlane){
					Destroy( gameObject );
				}
			}


			// Screen fractions become canvas units measured from the centre; a node at a quarter
			// of the width on a 1000-wide canvas gives x = -250.
			float dx = node_vp.x / Screen.width;
			float dy = node_vp.y / Screen.height;



			screenPos = new Vector3( csx*dx - csx/2 , dy*csy - csy/2);
			rtt.anchoredPosition = new Vector2( screenPos.x+offset2d.x , screenPos.y+offset2d.y );
		}
	}
}
