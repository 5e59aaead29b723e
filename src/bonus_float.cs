/*
 * Bobs the object by at most 0.05 around its starting local height and swings its world yaw by up
 * to 30 degrees; a random time offset keeps copies out of step.
 */
using UnityEngine;

public class bonus_float : MonoBehaviour {

    private Vector3 _start;
	private float off_t = 0;

	// Use this for initialization
	void Start () {
        _start = transform.localPosition;
		off_t = Random.value*1000;
	}
	
	// Update is called once per frame
	void Update () {
        float _t = Time.realtimeSinceStartup + off_t;
        transform.localPosition = new Vector3(_start.x, _start.y + Mathf.Sin(_t * 2.5f) * Mathf.Cos(_t * 1.7f) * 0.05f, _start.z);
        transform.rotation = Quaternion.Euler(0, Mathf.Sin(_t * 5.5f) * Mathf.Cos(_t * 3.7f) * 30, 0);
	}
}
