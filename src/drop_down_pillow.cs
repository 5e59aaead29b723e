/*
 * Drops the object like a falling body until it reaches 0.05 or below, while easing its x tilt
 * toward 90 degrees.
 */
using UnityEngine;
public class drop_down_pillow : MonoBehaviour {

	private float acc_y;
	private Vector3 _pos;
	private Vector3 r;
	private float rspd;

	void Start () {
		_pos = transform.position;
		acc_y = 0;	
		r = new Vector3 (0, 0, 0);
	}

	void Update () {

		if (_pos.y > 0.05f) {
			_pos.y += acc_y * Time.deltaTime;
		}
		acc_y -= 0.98f * (Time.deltaTime);
		transform.localPosition = _pos;

		// Shows the angle damped on the previous frame. SmoothDamp caps the turn at 500 degrees
		// per second, with 0.25 seconds of smoothing.
		transform.rotation = Quaternion.Euler (r.x, r.y, r.z);

		r.x = Mathf.SmoothDamp(r.x, 90, ref rspd, 0.25f, 500);

	}

}
