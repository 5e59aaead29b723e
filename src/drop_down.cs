/*
 * Drops the object from its starting point under a steady downward pull and stops it once its
 * height is 0.1 or less.
 */
using UnityEngine;
public class drop_down : MonoBehaviour {

	private float 				acc_y;
	private Vector3				_pos;
	private Vector3 			r;
	
	
	void Start () {
		_pos = transform.position;
		acc_y = 0;
	}

	void Update () {
	
		if(_pos.y > 0.1f) {
			_pos.y += acc_y * Time.deltaTime;
		}
		// The falling speed keeps growing after landing but is no longer applied.
		acc_y -= 0.98f*(Time.deltaTime);		
		transform.localPosition = _pos;
		
	}

}
