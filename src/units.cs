/*
 * Keeps an "x N" label on a UI canvas over a world object. pop must run first to set the text,
 * target, camera, canvas and height offset. Each LateUpdate destroys the label once the target is
 * gone or inactive. Otherwise calc_pos projects the target through the camera, adds the runner's
 * world bend, and converts the screen point into a canvas position, shrinking the label with
 * distance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Net.Sockets;



public class units : MonoBehaviour
{
	

	public Vector2 offset2d;
	public float self_kill_time;

	private Transform attach_node;
	private Text txt;
	private RectTransform rtt;
	private Canvas canvas;
	private Camera camera;
	private float offset;

	private runner _game;
	private game_data _gamedata;

	void Start()
	{
		_game = GameObject.Find("game").GetComponent<runner>();
		_gamedata = game_data.Instance();
	}

	void Update()
	{
		if ( self_kill_time > 0 )
		{
			self_kill_time -= Time.deltaTime;
			if ( self_kill_time <= 0 )
			{
			}
		}
	}

	public void LateUpdate()
	{
		// LateUpdate runs after all Update calls, so the label follows the target's final position
		// for the frame.
		if ( attach_node == null || attach_node.gameObject.activeSelf == false ) Destroy( gameObject );
		calc_pos();
	}


	public void pop( int units, Transform atch, Camera cam, Canvas cnv, float off )
	{
		txt = transform.FindChild("txt").gameObject.GetComponent<Text>();
		offset = off;

		attach_node = atch;
		txt.text = 'x'+units.ToString();
		canvas = cnv;
		camera = cam;
	}

	public void calc_pos()
	{
		
		if ( attach_node != null )
		{
			RectTransform rect = gameObject.GetComponent<RectTransform>();
			Vector3 slidePos;

			float width = canvas.GetComponent<RectTransform>().sizeDelta.x;
			float height = canvas.GetComponent<RectTransform>().sizeDelta.y;

			Vector2 bend = _game.get_curve_world_final();
			Vector3 offset_pos;
			Vector3 local_pos = camera.transform.InverseTransformPoint( attach_node.transform.position );

			// The bend grows with the square of camera-space depth; at z 10 with bend.x 0.01, x
			// shifts by 1.
			offset_pos = new Vector3( local_pos.z*local_pos.z * bend.x,local_pos.z*local_pos.z * bend.y,0 ); 

			Vector3 pos = attach_node.transform.position;
			pos.x += offset_pos.x;
			pos.y += offset_pos.y;
			pos.y += offset;

			

			Vector3 screenPos = camera.WorldToScreenPoint( pos );

			if ( screenPos.z <= camera.nearClipPlane ) Destroy( gameObject );

			float scale = 0;
			// Scale is 1 at the camera and 0 from half the far clip distance onward; with far 1000
			// and z 250, scale is 0.5.
			if ( screenPos.z > camera.farClipPlane/2 ) scale = 0;
			else
			{
				scale = screenPos.z / ( camera.farClipPlane/2 );
				scale = 1 - Mathf.Clamp( scale,0,1 );
			}

			// The label is hidden while the white fade is active.
			if ( _gamedata.fade_white > 0 )	scale = 0;

			transform.localScale = new Vector3( scale,scale,scale );
			
			float percentX = screenPos.x / Screen.width;
			float percentY = screenPos.y / Screen.height;

			// Converts the screen fraction into canvas units centred on zero; a point at
			// mid-screen maps to 0.
			slidePos = new Vector3 ( width * percentX - (width / 2), percentY * height - (height / 2));
			rect.anchoredPosition = new Vector2 ( slidePos.x + offset2d.x,slidePos.y + offset2d.y); 
			            

		}
	}

}
