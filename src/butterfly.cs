/*
 * Moves and tilts the object along a wandering path in front of the main camera. Each frame Update
 * measures the view's edge at the object's depth, builds a target point from sine and cosine
 * products of real time, eases the object toward it with SmoothDamp, and then sets a swaying
 * rotation and a varying speed on every animation clip.
 */
using UnityEngine;

public class butterfly : MonoBehaviour {
	
	
	float x_walls;
	public float radius;
	Vector3 angular_speed;
	Vector3 r;
	float acc_y;
	float acc_x;
	Vector3 _pos;
	Vector3 spd;
	Animation anim;

	void Start ()
	{
		_pos=transform.position;
		angular_speed=new Vector3(-1+Random.value*2, -1+Random.value*2, -1+Random.value*2);
		
		acc_y=0;
		acc_x=0;
		
		anim=gameObject.GetComponent<Animation>();
	}
	
	void Update ()
	{
		int screenWidth=Screen.width;
		int screenHeight=Screen.height;
		
		float z=_pos.z;
		
		
		Vector3 v,w;
		Vector3 pos=Camera.main.transform.localPosition;
		
		w=new Vector3(screenWidth, screenHeight, z-pos.z);	
		v=Camera.main.ScreenToWorldPoint(w);	 
		
		// This is the world x of the screen's right edge at this depth. The x target stays between
		// -x_walls and x_walls because the sine-cosine product is within [-1, 1].
		x_walls=Mathf.Abs(v.x);
		
		_pos.x = Mathf.Sin(Time.realtimeSinceStartup/2.2f)*Mathf.Cos(Time.realtimeSinceStartup/1.4f)*x_walls;
		_pos.y = Mathf.Cos(Time.realtimeSinceStartup/1.3f)*Mathf.Sin(Time.realtimeSinceStartup/1.1f)*0.125f+0.25f;
		
		
		Vector3 pp = transform.localPosition;
		
		pp.x = Mathf.SmoothDamp(pp.x, _pos.x, ref spd.x, 0.125f, 500);
		pp.y = Mathf.SmoothDamp(pp.y, _pos.y, ref spd.y, 0.125f, 500);
		
		r.x= Mathf.Sin(Time.realtimeSinceStartup/4.2f)*Mathf.Cos(Time.realtimeSinceStartup/2.1f)*35;
		r.z= Mathf.Cos(Time.realtimeSinceStartup/2.2f)*Mathf.Sin(Time.realtimeSinceStartup/1.1f)*35;
		
		 
		foreach (AnimationState clip in anim) {			
			// Speed runs from -1 to 2, so clips play backwards for part of each cycle.
			clip.speed=0.5f+Mathf.Sin(Time.realtimeSinceStartup*2.1f)*1.5f;
		}
		
		transform.localPosition=pp;
		
		transform.rotation=Quaternion.Euler(r.x, r.y, r.z);	
	}
}
