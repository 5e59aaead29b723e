/*
 * Waits wait_time seconds and then turns the object about its local y axis at spd degrees per
 * second; stop restarts the wait, and get_spinning reports whether it is turning.
 */
using UnityEngine;

public class auto_spin : MonoBehaviour {

	private float yangle;
	public float wait_time = 3f;
	public float spd = 0.1f;

	private float idle_timer = 3f;

	// Use this for initialization
	void Start () {
		idle_timer = wait_time;
	}

	public bool get_spinning() {
		return idle_timer <= 0;
	}

	public void stop() {
		idle_timer = wait_time;
	}
	
	// Update is called once per frame
	void Update () {
		if(idle_timer > 0) {
			idle_timer -= Time.deltaTime;
			if(idle_timer <= 0) {
				// Takes the current yaw so that spinning continues from it without a jump.
				yangle = transform.localRotation.eulerAngles.y;
			}
		}else {
			yangle += Time.deltaTime*spd;
			Vector3 _e = transform.localRotation.eulerAngles;
			_e.y = yangle;
			transform.localRotation = Quaternion.Euler(_e.x,_e.y,_e.z);
		}
	}
}
