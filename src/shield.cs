using UnityEngine;

public class shield : MonoBehaviour {
	private Vector3 r; // rotation of this object
	public Vector3 angular_speed = new Vector3(1,1,1); // speed to rotate on all axis

	// Use this for initialization
	void Start () {
		r = new Vector3(0,0,0);
	}

	// Update is called once per frame
	void Update () {
		// Rotate
		r.x += angular_speed.x*4 * Time.deltaTime * 50;
		// Each axis turns angular_speed*200 degrees per second, so the default 1 gives 200 degrees
		// per second, independent of frame rate.
		r.y += angular_speed.y*4 * Time.deltaTime * 50;
		r.z += angular_speed.z*4 * Time.deltaTime * 50;

		transform.rotation = Quaternion.Euler(r.x, r.y, r.z);
	}
}
